// Stand-in for GALREVAN.Framework's configuration helpers.
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration;

public static class ConfigurationExtensions
{
    public static T? GetSetting<T>(this IConfiguration configuration, string key) =>
        configuration.GetSection($"{typeof(T).Name}:{key}").Get<T>();
}
