// Stand-in for GALREVAN.Framework's base service client.
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Framework.ServiceClient;

public abstract class BaseServiceClient
{
    protected BaseServiceClient(BaseServiceSettings settings)
    {
    }

    protected HttpClient Client { get; } = new();
}
