/*
 * Calls the rating service over HTTP for a given application. Each public method builds an
 * absolute URL from that application's base URL, rewrites the shared client's default headers for
 * that application, sends the request and deserializes the JSON body with Newtonsoft. Settings are
 * looked up per application id and fall back to the injected defaults, so headers are rebuilt
 * before every call.
 */
using Microsoft.Extensions.Configuration;
using GALREVAN.CommunicationManagement.Rate.Client.Configs;
using GALREVAN.Framework.ServiceClient;
using System.Text;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Models;
using Newtonsoft.Json;
using GALREVAN.Framework.Configuration;
using GALREVAN.Framework.ApiUtils.Responses;
namespace GALREVAN.CommunicationManagement.Rate.Client;

public class RateServiceClient : BaseServiceClient, IRateServiceClient
{
    /// <summary>
    /// Searched on each call for settings keyed by the application id.
    /// </summary>
    private readonly IConfiguration _configuration;
    private readonly RateServiceSetting _settings;
    public RateServiceClient(IConfiguration configuration, RateServiceSetting settings) : base(settings)
    {
        _configuration = configuration;
        _settings = settings;
    }
    
    /// <summary>
    /// Example: the base URL followed by /v1/rates/by-object/{id}; a null base URL leaves only the
    /// relative path.
    /// </summary>
    protected virtual string BuildUrl(Guid applicationId, string url) => GetRateSettings(applicationId).ServiceBaseUrl + url;
    protected virtual RateServiceSetting GetRateSettings(Guid applicationId)
    {
        var setting = _configuration.GetSetting<RateServiceSetting>(applicationId.ToString());
        // Falls back to the settings injected at construction when none exist for this
        // application.
        return setting ?? _settings;
    }
    /// <summary>
    /// Mutates default headers on the shared Client, so it must run before each request, and its
    /// headers stay on every later call until rewritten.
    /// </summary>
    protected virtual void BuildHttpClient(Guid applicationId)
    {
        var setting = GetRateSettings(applicationId);
        // Removing first keeps a single X-ApplicationId value when the same client is reused
        // across calls.
        Client.DefaultRequestHeaders.Remove("X-ApplicationId");
        Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());

        // Auth headers are only touched when a base URL is configured; otherwise any earlier
        // Authorization header stays in place.
        if (setting != null && !string.IsNullOrEmpty(setting.ServiceBaseUrl))
        {
            Client.DefaultRequestHeaders.Remove("Authorization");
            // Precedence is API key, then basic auth key, then public key; only the first
            // non-empty one is sent, and with none set no Authorization header remains.
            if (!string.IsNullOrEmpty(setting.APIKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", setting.APIKey);
            }
            else if (!string.IsNullOrEmpty(setting.BasicAuthKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", setting.BasicAuthKey);
            }
            else if (!string.IsNullOrEmpty(setting.PublicKey))
            {
                Client.DefaultRequestHeaders.Remove("X-PublicKey");
                Client.DefaultRequestHeaders.Add("X-PublicKey", setting.PublicKey);
                // The public key is sent twice: as X-PublicKey and as a bearer token.
                Client.DefaultRequestHeaders.Add("Authorization", $"Bearer {setting.PublicKey}");
            }
        }
    }
    public async Task<ResponseObject<RatingSummaryResponseModel>> GetSummaryByObject(Guid applicationId, Guid objectId)
    {
        var url = BuildUrl(applicationId, $"{IRateServiceClient.baseUrl}/by-object/{objectId}");
        
        BuildHttpClient(applicationId);

        var response = await Client.GetAsync(url);
        var result = JsonConvert.DeserializeObject<ResponseObject<RatingSummaryResponseModel>>(
            await response.Content.ReadAsStringAsync());

        // Only the body's Data decides the result: a missing body or null Data returns null
        // despite the non-nullable signature, whatever the HTTP status.
        return result?.Data == null ? null! : result;
    }
    
    public async Task<ResponseObject<RatingDetailResponseModel>> SaveDetailAsync(Guid applicationId, Guid objectId, RateDetailRequestModel model)
    {
        var url = BuildUrl(applicationId, $"{IRateServiceClient.baseUrl}/by-object/{objectId}");
        
        BuildHttpClient(applicationId);
        
        // The request model is posted as UTF-8 JSON to the same by-object URL that the summary GET
        // uses.
        var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

        var response = await Client.PostAsync(url, content);
        var result = JsonConvert.DeserializeObject<ResponseObject<RatingDetailResponseModel>>(
            await response.Content.ReadAsStringAsync());

        return result?.Data == null ? null! : result;
    }
    
    public async Task<ResponseObject<RatingDetailResponseModel>> GetDetailByObjectIdAndUserId(Guid applicationId, Guid objectId)
    {
        // No user id is passed; the URL only ends in /by-user.
        var url = BuildUrl(applicationId,$"{IRateServiceClient.baseUrl}/by-object/{objectId}/by-user");
        
        BuildHttpClient(applicationId);
        var response = await Client.GetAsync(url);
        var result = JsonConvert.DeserializeObject<ResponseObject<RatingDetailResponseModel>>(
            await response.Content.ReadAsStringAsync());
        
        return result?.Data == null ? null! : result;
    }

    public async Task<ResponseList<RatingSummaryResponseModel>?> GetSummariesByObjectIds(Guid applicationId,
        List<Guid> objectIds)
    {
        var url = BuildUrl(applicationId, $"{IRateServiceClient.baseUrl}/by-objects/filter");

        BuildHttpClient(applicationId);
        // The ids go in the body as a plain JSON array of GUID strings.
        var content = new StringContent(JsonConvert.SerializeObject(objectIds), Encoding.UTF8, "application/json");

        var response = await Client.PostAsync(url, content);
        
        var result = JsonConvert.DeserializeObject<ResponseList<RatingSummaryResponseModel>>(
            await response.Content.ReadAsStringAsync());
        return result?.Data == null ? null : result;
    }
}
