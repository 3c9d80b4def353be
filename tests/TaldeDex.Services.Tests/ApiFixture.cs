using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using MailServiceStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SqlServerStandIn;
using TaldeDex.Services.Core.Domain;
using Xunit;

namespace TaldeDex.Services.Tests;

/// <summary>
/// Starts both stand-ins from their own code (free ports, a new database and outbox each run) and
/// the API as Program.cs builds it, pointed at them.
/// </summary>
public sealed class ApiFixture : IAsyncLifetime
{
    public const string ClientSecret = "local-client-secret";
    private TdsServer _sqlServer;
    private WebApplication _mailService;
    private string _mailUrl;

    public string DatabaseFile { get; private set; }
    public string Outbox { get; private set; }
    public WebApplicationFactory<Program> Factory { get; private set; }

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "TaldeDex.Services.sln"))) root = Path.GetDirectoryName(root);
        var work = Directory.CreateTempSubdirectory("taldedex-tests-").FullName;
        DatabaseFile = Path.Combine(work, "nomina.db");
        Outbox = Path.Combine(work, "outbox");

        var engine = new SqlEngine(DatabaseFile, Path.Combine(root, "database", "schema.sql"),
                                   Path.Combine(root, "stubs", "SqlServerStandIn", "example-data.sql"));
        // Port 0 lets the operating system pick a free port, which Port reads back from the
        // listener once it has started.
        _sqlServer = new TdsServer(engine, 0);
        _sqlServer.Start();

        _mailService = MailServer.Build(new[]
        {
            "--urls", "http://127.0.0.1:0", "--MailStandIn:ClientId", "taldedex-local",
            "--MailStandIn:ClientSecret", ClientSecret, "--MailStandIn:Outbox", Outbox,
        });
        await _mailService.StartAsync();
        // After StartAsync the first URL carries the port actually bound, not the 0 passed in
        // --urls.
        _mailUrl = _mailService.Urls.First();
        Factory = CreateFactory(ClientSecret);
    }

    /// <summary>The API with the given client secret for the mail service.</summary>
    public WebApplicationFactory<Program> CreateFactory(string clientSecret) =>
        new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("ConnectionStrings:DefaultConnection", $"Server=127.0.0.1,{_sqlServer.Port};Database=Nomina;User Id=sa;Password=test;Encrypt=False")
            .UseSetting("AppSettings:SecurityProvider:EmailOAuth2:UrlAuth", _mailUrl + "/oauth2/token")
            .UseSetting("AppSettings:SecurityProvider:EmailOAuth2:UrlRedirect", _mailUrl + "/mail/send")
            .UseSetting("AppSettings:SecurityProvider:EmailOAuth2:ClientSecret", clientSecret));

    public async Task DisposeAsync()
    {
        Factory.Dispose();
        await _mailService.StopAsync();
        _sqlServer.Dispose();
    }
}

/// <summary>
/// xUnit runs the tests of one collection one at a time, so tests in these classes do not touch the
/// shared database and outbox in parallel.
/// </summary>
[CollectionDefinition("api")]
public sealed class ApiCollection : ICollectionFixture<ApiFixture> { }

/// <summary>Calls to the API and reads of the stand-ins' database and outbox.</summary>
[Collection("api")]
public abstract class ApiTest
{
    protected const string Employee = "1700000001", EmployeePassword = "Empleado2026!";
    protected const string Supervisor = "1700000002", SupervisorPassword = "Jefe2026!";
    protected readonly ApiFixture Fixture;
    private readonly HttpClient _client;

    protected ApiTest(ApiFixture fixture)
    {
        Fixture = fixture;
        // xUnit builds a new test-class instance for each test, so each test gets its own client
        // on the shared API.
        _client = fixture.Factory.CreateClient();
    }

    protected Task<(HttpStatusCode Status, JsonElement Body)> Send(HttpMethod method, string url, object body = null, string token = null) =>
        Send(_client, method, url, body, token);

    protected static async Task<(HttpStatusCode Status, JsonElement Body)> Send(HttpClient client, HttpMethod method, string url, object body = null, string token = null)
    {
        // Paths are relative to the client's base address, so "Holidays" becomes api/v1/Holidays.
        using var request = new HttpRequestMessage(method, "api/v1/" + url);
        if (body != null) request.Content = JsonContent.Create(body);
        if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        using var response = await client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        // An empty body gives a default JsonElement, on which GetProperty throws; Clone makes the
        // element independent of the parsed document.
        return (response.StatusCode, text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone());
    }

    protected async Task<string> Login(string user, string password)
    {
        var (status, body) = await Send(HttpMethod.Post, "Security/login", new { username = user, password });
        Assert.Equal(HttpStatusCode.OK, status);
        // The status is asserted first, so a failed login ends the calling test here rather than
        // at a missing property.
        return body.GetProperty("data").GetProperty("accessToken").GetString();
    }

    protected object Scalar(string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = new SqliteConnection($"Data Source={Fixture.DatabaseFile}");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        return command.ExecuteScalar();
    }

    /// <summary>A new active employee of the example supervisor; returns its id.</summary>
    protected int AddEmployee(string identification, string password, bool firstAccess = false)
    {
        // The password is encrypted with the same CryptoConfig the API reads from its settings, so
        // the API's login can match it.
        var crypto = Fixture.Factory.Services.GetRequiredService<IOptions<AppSettings>>().Value.CryptoConfig;
        var encrypted = password == null ? null : Crypto.Encrypt(password, crypto.PassPhrase, crypto.SaltValue, crypto.HashAlgorithm,
                                                                 crypto.PasswordIterations, crypto.InitVector, crypto.KeySize);
        // The new row is active with supervisor 1 and relation 1; RETURNING yields its
        // CodigoFuncionario, and a null password is stored as DBNull.
        return Convert.ToInt32(Scalar(
            "INSERT INTO Funcionario (NombreCompleto, IdentificacionFuncionario, CorreoElectronicoFuncionario, EstadoFuncionario, " +
            "CodigoJefeFuncionario, EsPrimerIngreso, CodigoRelacion, Constrasena) VALUES ($name, $id, $mail, 1, 1, $first, 1, $password) " +
            "RETURNING CodigoFuncionario",
            ("$name", "Prueba " + identification), ("$id", identification), ("$mail", identification + "@taldedex.local"),
            ("$first", firstAccess ? 1 : 0), ("$password", (object)encrypted ?? DBNull.Value)));
    }

    /// <summary>The mails delivered to an address, waiting up to 15 s for at least count of them.</summary>
    protected async Task<List<string>> MailsTo(string address, int count = 1)
    {
        // Polls every 100 ms; at i == 150, about 15 s on, it returns whatever it found even if
        // fewer than count, and count 0 returns at once. A mail matches when its text starts with
        // the To line for the address.
        for (int i = 0; ; i++)
        {
            var mails = Directory.Exists(Fixture.Outbox)
                ? Directory.GetFiles(Fixture.Outbox, "*.eml").OrderBy(f => f).Select(File.ReadAllText)
                           .Where(m => m.StartsWith($"To: {address}")).ToList()
                : new List<string>();
            if (mails.Count >= count || i == 150) return mails;
            await Task.Delay(100);
        }
    }
}
