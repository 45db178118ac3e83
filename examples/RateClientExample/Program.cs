/*
 * Reads an application GUID and then objectId=rate pairs from the positional arguments, skipping
 * any that start with "--". For each pair it saves the rate, reads it back as the caller's own
 * rate and prints that object's summary. It then prints all the summaries again with one batch
 * call.
 */
using GALREVAN.CommunicationManagement.Rate.Client;
using GALREVAN.RatingService.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

var builder = Host.CreateApplicationBuilder(args);
builder.Services.RegisterRateClientComponents(builder.Configuration);
var client = builder.Build().Services.CreateScope().ServiceProvider.GetRequiredService<IRateServiceClient>();

var positional = args.Where(a => !a.StartsWith("--")).ToList();
var applicationId = Guid.Parse(positional[0]);
var objectIds = new List<Guid>();
// A pair without '=' has no pair[1], so the rate lookup throws IndexOutOfRangeException, and an
// object id that is not a GUID makes Guid.Parse throw FormatException.
foreach (var pair in positional.Skip(1).Select(p => p.Split('=')))
{
    var objectId = Guid.Parse(pair[0]);
    objectIds.Add(objectId);
    var saved = await client.SaveDetailAsync(applicationId, objectId, new RateDetailRequestModel { Rate = int.Parse(pair[1]) });
    var own = await client.GetDetailByObjectIdAndUserId(applicationId, objectId);
    Console.WriteLine($"{objectId}: saved {saved?.Data?.Rate}, yours {own?.Data?.Rate}");
    Print((await client.GetSummaryByObject(applicationId, objectId))?.Data);
}
(await client.GetSummariesByObjectIds(applicationId, objectIds))?.Data?.ForEach(Print);

void Print(RatingSummaryResponseModel? summary) =>
    Console.WriteLine($"summary {summary?.ObjectId}: {summary?.TotalRates} rates, average {summary?.AverageRate}");
