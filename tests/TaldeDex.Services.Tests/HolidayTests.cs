/*
 * Checks the holiday endpoints: refusal without a token, a list limited to dates from today on,
 * and a create, read, update and delete round trip.
 */
using System.Net;
using Xunit;

namespace TaldeDex.Services.Tests;

public class HolidayTests : ApiTest
{
    public HolidayTests(ApiFixture fixture) : base(fixture) { }

    [Fact]
    public async Task Holidays_WithoutAToken_Answer401()
    {
        var (status, _) = await Send(HttpMethod.Get, "Holidays");

        Assert.Equal(HttpStatusCode.Unauthorized, status);
    }

    [Fact]
    public async Task Holidays_ListsOnlyTheComingOnes()
    {
        var token = await Login(Employee, EmployeePassword);

        var (status, body) = await Send(HttpMethod.Get, "Holidays", token: token);

        Assert.Equal(HttpStatusCode.OK, status);
        var starts = body.GetProperty("data").EnumerateArray().Select(h => h.GetProperty("startDate").GetDateTime()).ToList();
        // Next year's 25 December is expected from the example data, and every listed start must
        // be today or later.
        Assert.Contains(new DateTime(DateTime.Now.Year + 1, 12, 25), starts);
        Assert.All(starts, start => Assert.True(start >= DateTime.Today));
    }

    [Fact]
    public async Task Holiday_CanBeCreatedReadChangedAndRemoved()
    {
        var token = await Login(Employee, EmployeePassword);
        // A date in next year keeps the new holiday in the future whatever day the test runs.
        var day = new DateTime(DateTime.Now.Year + 1, 8, 10);

        var (created, createdBody) = await Send(HttpMethod.Post, "Holidays", new { description = "Primer Grito", startDate = day, endDate = day, monthId = 8 }, token);
        var id = createdBody.GetProperty("data").GetProperty("id").GetInt32();
        // A body id other than the route id must give 400.
        var (mismatch, _) = await Send(HttpMethod.Put, $"Holidays/{id}", new { id = id + 1, description = "x" }, token);
        var (updated, _) = await Send(HttpMethod.Put, $"Holidays/{id}", new { id, description = "Primer Grito de Independencia", startDate = day.AddDays(1), endDate = day.AddDays(1), monthId = 8 }, token);
        var (_, read) = await Send(HttpMethod.Get, $"Holidays/{id}", token: token);
        var (deleted, _) = await Send(HttpMethod.Delete, $"Holidays/{id}", token: token);
        // Deleting the same id a second time must give 404.
        var (deletedAgain, _) = await Send(HttpMethod.Delete, $"Holidays/{id}", token: token);

        Assert.Equal(HttpStatusCode.Created, created);
        Assert.True(id > 0);
        Assert.Equal(HttpStatusCode.BadRequest, mismatch);
        Assert.Equal(HttpStatusCode.OK, updated);
        Assert.Equal("Primer Grito de Independencia", read.GetProperty("data").GetProperty("description").GetString());
        Assert.Equal(day.AddDays(1), read.GetProperty("data").GetProperty("startDate").GetDateTime());
        Assert.Equal(HttpStatusCode.OK, deleted);
        Assert.Equal(HttpStatusCode.NotFound, deletedAgain);
    }
}
