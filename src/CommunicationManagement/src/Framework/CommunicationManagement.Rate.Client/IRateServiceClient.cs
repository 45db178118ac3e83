/*
 * Declares the contract for calling the rating service per application: reading and saving a
 * rating for one object, and reading summaries for several objects at once.
 */
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Models;

namespace GALREVAN.CommunicationManagement.Rate.Client;

public interface IRateServiceClient
{
    /// <summary>
    /// Shared path prefix; implementations append it to a per-application base URL.
    /// </summary>
    public const string baseUrl = "/v1/rates";
    Task<ResponseObject<RatingSummaryResponseModel>?> GetSummaryByObject(Guid applicationId, Guid objectid);
    Task<ResponseObject<RatingDetailResponseModel>?> SaveDetailAsync(Guid applicationId, Guid objectId,RateDetailRequestModel model);
    Task<ResponseObject<RatingDetailResponseModel>?> GetDetailByObjectIdAndUserId(Guid applicationId,
        Guid objectId);
    Task<ResponseList<RatingSummaryResponseModel>?> GetSummariesByObjectIds(Guid applicationId, List<Guid> objectIds);
}
