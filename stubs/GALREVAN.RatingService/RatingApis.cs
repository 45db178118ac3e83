// Stand-in for the Rating service's routes: rates in memory; the Authorization header names the caller.
using System.Collections.Concurrent;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.RatingService.Models;

namespace GALREVAN.RatingService.Apis;

public static class RatingApis
{
    public static void MapRatingApis(this IEndpointRouteBuilder app)
    {
        var rates = new ConcurrentDictionary<(string Application, Guid ObjectId, string Caller), int>();
        (string Application, Guid ObjectId, string Caller) Key(HttpRequest request, Guid objectId) =>
            (request.Headers["X-ApplicationId"].ToString(), objectId, request.Headers.Authorization.ToString());
        RatingSummaryResponseModel? Summary(HttpRequest request, Guid objectId)
        {
            var key = Key(request, objectId);
            var found = rates.Where(r => r.Key.Application == key.Application && r.Key.ObjectId == objectId).Select(r => r.Value).ToList();
            return found.Count == 0 ? null : new() { ObjectId = objectId, TotalRates = found.Count, AverageRate = found.Average() };
        }

        var group = app.MapGroup("/v1/rates");
        group.MapPost("/by-object/{objectId}", (HttpRequest request, Guid objectId, RateDetailRequestModel model) =>
            new ResponseObject<RatingDetailResponseModel> { Data = new() { Rate = rates[Key(request, objectId)] = model.Rate } });
        group.MapGet("/by-object/{objectId}/by-user", (HttpRequest request, Guid objectId) => new ResponseObject<RatingDetailResponseModel>
        {
            Data = rates.TryGetValue(Key(request, objectId), out var rate) ? new() { Rate = rate } : null
        });
        group.MapGet("/by-object/{objectId}", (HttpRequest request, Guid objectId) =>
            new ResponseObject<RatingSummaryResponseModel> { Data = Summary(request, objectId) });
        group.MapPost("/by-objects/filter", (HttpRequest request, List<Guid> objectIds) =>
            new ResponseList<RatingSummaryResponseModel> { Data = objectIds.Select(id => Summary(request, id)).OfType<RatingSummaryResponseModel>().ToList() });
    }
}
