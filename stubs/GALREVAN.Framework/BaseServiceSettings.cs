// Stand-in for GALREVAN.Framework's service settings.
namespace GALREVAN.Framework.ServiceClient.Configs;

public class BaseServiceSettings
{
    public string? ServiceBaseUrl { get; set; }
    public string? APIKey { get; set; }
    public string? BasicAuthKey { get; set; }
    public string? PublicKey { get; set; }
}
