/*
 * Wires the rating client into dependency injection, binding its default settings from the
 * RateServiceSetting configuration section.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.CommunicationManagement.Rate.Client.Configs;

namespace GALREVAN.CommunicationManagement.Rate.Client;

public static class RateServiceCollectionExtensions
{
    public static IServiceCollection RegisterRateClientComponents(this IServiceCollection services, IConfiguration configuration)
    {
        var setting = configuration.GetSection("RateServiceSetting").Get<RateServiceSetting>();
        // Registered as one shared instance; RateServiceClient uses it as the fallback when no
        // per-application setting exists.
        services.AddSingleton(typeof(RateServiceSetting), setting);
        
        services.AddScoped<IRateServiceClient, RateServiceClient>();
        return services;
    }
}
