// Stand-in for the Rating service's host.
using GALREVAN.RatingService.Apis;

var app = WebApplication.Create(args);
app.MapRatingApis();
app.Run();
