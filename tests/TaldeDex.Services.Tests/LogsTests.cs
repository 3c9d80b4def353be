/*
 * Checks the log endpoints: a failed login first writes a Warning, so the current month's log file
 * holds one for the level filter to find.
 */
using System.Net;
using Xunit;

namespace TaldeDex.Services.Tests;

public class LogsTests : ApiTest
{
    public LogsTests(ApiFixture fixture) : base(fixture) { }

    [Fact]
    public async Task Logs_ListsTheMonthlyFileAndFiltersItsEntries()
    {
        await Send(HttpMethod.Post, "Security/login", new { username = Employee, password = "bad" }); // writes a warning
        var token = await Login(Employee, EmployeePassword);

        var (anonymous, _) = await Send(HttpMethod.Get, "logs/files");
        var (files, filesBody) = await Send(HttpMethod.Get, "logs/files", token: token);
        var (latest, latestBody) = await Send(HttpMethod.Get, "logs/latest?lines=20&level=Warning", token: token);

        Assert.Equal(HttpStatusCode.Unauthorized, anonymous);
        Assert.Equal(HttpStatusCode.OK, files);
        // The monthly file name ends in the current year and month written as yyyyMM.
        Assert.Contains($"VALMEBEX_TALDEDEX_SERVICES_{DateTime.Now:yyyyMM}.json",
                        filesBody.GetProperty("data").EnumerateArray().Select(f => f.GetString()));
        Assert.Equal(HttpStatusCode.OK, latest);
        var entries = latestBody.GetProperty("data").EnumerateArray().ToList();
        Assert.NotEmpty(entries);
        Assert.All(entries, e => Assert.Equal("Warning", e.GetProperty("Level").GetString()));
    }

    [Fact]
    public async Task Logs_ForAnUnknownFile_Answers404()
    {
        // A name in the monthly pattern for a month with no log file must give 404.
        var (status, _) = await Send(HttpMethod.Get, "logs/latest?fileName=VALMEBEX_TALDEDEX_SERVICES_190001.json",
                                     token: await Login(Employee, EmployeePassword));

        Assert.Equal(HttpStatusCode.NotFound, status);
    }
}
