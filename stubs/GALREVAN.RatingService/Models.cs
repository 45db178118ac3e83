// Stand-in for the Rating service's contract models.
namespace GALREVAN.RatingService.Models;

public class RateDetailRequestModel
{
    public int Rate { get; set; }
}

public class RatingDetailResponseModel
{
    public int Rate { get; set; }
}

public class RatingSummaryResponseModel
{
    public Guid ObjectId { get; set; }
    public int TotalRates { get; set; }
    public double AverageRate { get; set; }
}
