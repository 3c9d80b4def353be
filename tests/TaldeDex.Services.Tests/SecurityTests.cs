using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace TaldeDex.Services.Tests;

public class SecurityTests : ApiTest
{
    public SecurityTests(ApiFixture fixture) : base(fixture) { }

    [Fact]
    public async Task Login_IssuesASessionTokenWithTheEmployeeClaims()
    {
        // The token is only decoded, not validated, to read its claims: the example employee is
        // UserId 2 with SupervisorId 1.
        var token = new JwtSecurityTokenHandler().ReadJwtToken(await Login(Employee, EmployeePassword));

        Assert.Equal("2", token.Claims.First(c => c.Type == "UserId").Value);
        Assert.Equal(Employee, token.Claims.First(c => c.Type == "UserIdentification").Value);
        Assert.Equal("1", token.Claims.First(c => c.Type == "SupervisorId").Value);
    }

    [Fact]
    public async Task Login_RefusesAWrongOrEmptyPasswordAndAnUnknownUser()
    {
        var (wrong, wrongBody) = await Send(HttpMethod.Post, "Security/login", new { username = Employee, password = "bad" });
        var (unknown, unknownBody) = await Send(HttpMethod.Post, "Security/login", new { username = "0000000000", password = "bad" });
        // An empty password must give 400 rather than the 401 of a wrong password, still with
        // ERR008.
        var (empty, emptyBody) = await Send(HttpMethod.Post, "Security/login", new { username = Employee, password = "" });

        Assert.Equal(HttpStatusCode.Unauthorized, wrong);
        Assert.StartsWith("ERR008", wrongBody.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.Unauthorized, unknown);
        Assert.StartsWith("ERR008", unknownBody.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, empty);
        Assert.StartsWith("ERR008", emptyBody.GetProperty("message").GetString());
    }

    [Fact]
    public async Task Login_WhenTheFirstAccessIsPending_AsksForANewPassword()
    {
        // With the first-access flag set, even the right password gets 400 and RESET_PASSWORD
        // instead of a token.
        AddEmployee("1711000001", "Clave2026!", firstAccess: true);

        var (status, body) = await Send(HttpMethod.Post, "Security/login", new { username = "1711000001", password = "Clave2026!" });

        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Equal("RESET_PASSWORD", body.GetProperty("statusCode").GetString());
    }

    [Fact]
    public async Task ResetPassword_StoresATokenAndMailsTheLink()
    {
        var id = AddEmployee("1711000002", "Clave2026!");

        var (status, _) = await Send(HttpMethod.Post, "Security/reset-password", new { userName = "1711000002" });

        Assert.Equal(HttpStatusCode.OK, status);
        // The stored token must match the one in the mailed link, and Enviado 1 marks the mail
        // header as sent.
        var token = (string)Scalar("SELECT Token FROM SecurityTokens WHERE ModelKey = 'Security' AND ModelId = $id", ("$id", id));
        Assert.Equal(1L, Scalar("SELECT Enviado FROM EnvioMail_Cabecera WHERE EmailTO = '1711000002@taldedex.local'"));
        var mail = Assert.Single(await MailsTo("1711000002@taldedex.local"));
        Assert.Contains("/reset-password?token=" + token, mail);
    }

    [Fact]
    public async Task ResetPassword_ForAnUnknownUser_Answers401()
    {
        var (status, body) = await Send(HttpMethod.Post, "Security/reset-password", new { userName = "0000000000" });

        Assert.Equal(HttpStatusCode.Unauthorized, status);
        Assert.StartsWith("ERR006", body.GetProperty("message").GetString());
    }

    [Fact]
    public async Task ResetPassword_WhenTheMailServiceRefusesTheClient_KeepsTheMailUnsent()
    {
        AddEmployee("1711000003", "Clave2026!");
        // A factory with a wrong client secret makes the mail service refuse the API; the request
        // still answers 200, but the header stays unsent and no mail arrives.
        using var factory = Fixture.CreateFactory("wrong-secret");

        var (status, _) = await Send(factory.CreateClient(), HttpMethod.Post, "Security/reset-password", new { userName = "1711000003" });

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(0L, Scalar("SELECT Enviado FROM EnvioMail_Cabecera WHERE EmailTO = '1711000003@taldedex.local'"));
        // count 0 makes MailsTo return at once, so this reads the outbox without waiting.
        Assert.Empty(await MailsTo("1711000003@taldedex.local", count: 0));
    }

    [Fact]
    public async Task ValidateToken_AcceptsTheMailedTokenAndRefusesAMadeUpOne()
    {
        AddEmployee("1711000004", "Clave2026!");
        await Send(HttpMethod.Post, "Security/reset-password", new { userName = "1711000004" });
        var token = await MailedResetToken("1711000004");

        var (valid, validBody) = await Send(HttpMethod.Post, "Security/token/validate", new { token });
        // A made-up value shaped like a three-part token must give 400.
        var (madeUp, _) = await Send(HttpMethod.Post, "Security/token/validate", new { token = "a.b.c" });

        Assert.Equal(HttpStatusCode.OK, valid);
        Assert.StartsWith("INF008", validBody.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, madeUp);
    }

    [Fact]
    public async Task UpdatePassword_SetsTheNewPasswordOnceAndClearsTheFirstAccess()
    {
        var id = AddEmployee("1711000005", "Vieja2026!", firstAccess: true);
        AddEmployee("1711000006", "Otra2026!");
        await Send(HttpMethod.Post, "Security/reset-password", new { userName = "1711000005" });
        var token = await MailedResetToken("1711000005");
        var request = new { userName = "1711000005", password = "Nueva2026!", authorizedToken = token };

        // The token belongs to 1711000005, so using it for another user must fail with ERR014; the
        // login among the asserts shows that user's password was left as it was.
        var (otherUser, otherUserBody) = await Send(HttpMethod.Post, "Security/update-password", request with { userName = "1711000006" });
        var (status, _) = await Send(HttpMethod.Post, "Security/update-password", request);
        // Reusing the same token after a successful update must fail with ERR016.
        var (again, againBody) = await Send(HttpMethod.Post, "Security/update-password", request);

        Assert.Equal(HttpStatusCode.BadRequest, otherUser);
        Assert.StartsWith("ERR014", otherUserBody.GetProperty("message").GetString());
        await Login("1711000006", "Otra2026!");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(0L, Scalar("SELECT EsPrimerIngreso FROM Funcionario WHERE CodigoFuncionario = $id", ("$id", id)));
        await Login("1711000005", "Nueva2026!");
        var (old, _) = await Send(HttpMethod.Post, "Security/login", new { username = "1711000005", password = "Vieja2026!" });
        Assert.Equal(HttpStatusCode.Unauthorized, old);
        Assert.Equal(HttpStatusCode.BadRequest, again);
        Assert.StartsWith("ERR016", againBody.GetProperty("message").GetString());
    }

    private async Task<string> MailedResetToken(string identification) =>
        Regex.Match((await MailsTo(identification + "@taldedex.local")).Last(), @"token=([^&""]+)").Groups[1].Value;
}
