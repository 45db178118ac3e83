/*
 * Runs the rate client against the rating routes, which are hosted in process on a loopback port
 * and keep rates in memory. Those routes name each caller by the Authorization header, so
 * different API keys act as different users. Each test builds its clients from in-memory
 * configuration.
 */
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.CommunicationManagement.Rate.Client.Tests;

public class RateServiceClientTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own host and an empty
    /// rate store.
    /// </summary>
    private readonly WebApplication _service = WebApplication.Create();
    private readonly Guid _application = Guid.NewGuid(), _object = Guid.NewGuid();

    public Task InitializeAsync()
    {
        // Port 0 lets the operating system choose a free port, and after StartAsync, Urls holds
        // the bound address that Client reads.
        _service.Urls.Add("http://127.0.0.1:0");
        _service.MapRatingApis();
        return _service.StartAsync();
    }

    public Task DisposeAsync() => _service.StopAsync();

    private IRateServiceClient Client(string apiKey, Guid? applicationWithOwnSection = null)
    {
        // The default section targets the local host with apiKey. The second section is named
        // after applicationWithOwnSection, and with no GUID given its name is empty, so it matches
        // no application.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["RateServiceSetting:ServiceBaseUrl"] = _service.Urls.First(),
            ["RateServiceSetting:APIKey"] = apiKey,
            [$"RateServiceSetting:{applicationWithOwnSection}:ServiceBaseUrl"] = _service.Urls.First(),
            [$"RateServiceSetting:{applicationWithOwnSection}:PublicKey"] = "own"
        }).Build();
        return new ServiceCollection().AddSingleton<IConfiguration>(configuration).RegisterRateClientComponents(configuration)
            .BuildServiceProvider().GetRequiredService<IRateServiceClient>();
    }

    /// <summary>
    /// Builds a new client on each call, so apiKey decides which caller the rate is stored under.
    /// </summary>
    private async Task<RatingDetailResponseModel?> Rate(string apiKey, int rate, Guid? objectId = null) =>
        (await Client(apiKey).SaveDetailAsync(_application, objectId ?? _object, new RateDetailRequestModel { Rate = rate }))?.Data;

    private async Task<int?> OwnRate(string apiKey, Guid application) =>
        (await Client(apiKey).GetDetailByObjectIdAndUserId(application, _object))?.Data?.Rate;

    [Fact]
    public async Task SaveDetailAsync_AnswersTheSavedRate()
    {
        Assert.Equal(4, (await Rate("alice", 4))?.Rate);
    }

    [Fact]
    public async Task GetDetailByObjectIdAndUserId_ReadsOnlyTheCallersOwnRate()
    {
        await Rate("alice", 4);
        // Bob's key names another caller, so his lookup finds no rate.
        Assert.Equal([4, null], [await OwnRate("alice", _application), await OwnRate("bob", _application)]);
    }

    [Fact]
    public async Task GetSummaryByObject_CountsAndAverages_AndIsNullForAnUnratedObject()
    {
        await Rate("alice", 2);
        await Rate("bob", 5);
        var summary = (await Client("alice").GetSummaryByObject(_application, _object))!.Data!;
        // Two callers rated 2 and 5, giving a count of 2 and an average of (2 + 5) / 2 = 3.5.
        Assert.Equal((2, 3.5), (summary.TotalRates, summary.AverageRate));
        // Expects the call itself to give null, not an envelope whose Data is null, for an object
        // nobody rated.
        Assert.Null(await Client("alice").GetSummaryByObject(_application, Guid.NewGuid()));
    }

    [Fact]
    public async Task GetSummariesByObjectIds_AnswersTheRatedObjects()
    {
        var other = Guid.NewGuid();
        await Rate("alice", 1);
        await Rate("alice", 3, other);
        var summaries = await Client("alice").GetSummariesByObjectIds(_application, [_object, other, Guid.NewGuid()]);
        // The unrated third GUID is left out, and the other two keep the order they were requested
        // in.
        Assert.Equal([(_object, 1.0), (other, 3.0)], summaries!.Data!.Select(s => (s.ObjectId, s.AverageRate)));
    }

    [Fact]
    public async Task ApplicationSettings_OwnSectionWins_OthersFallBackToTheDefault()
    {
        var withOwnSection = Guid.NewGuid();
        var client = Client("default", withOwnSection);
        await client.SaveDetailAsync(withOwnSection, _object, new RateDetailRequestModel { Rate = 2 });
        await client.SaveDetailAsync(_application, _object, new RateDetailRequestModel { Rate = 5 });
        // Expects the withOwnSection rate to be stored under "Bearer own" and the other under the
        // default key.
        Assert.Equal([2, 5], [await OwnRate("Bearer own", withOwnSection), await OwnRate("default", _application)]);
    }
}
