/*
 * Integration tests drive the VacationRequests HTTP endpoints, then check the result directly in
 * the database and in the captured mail. Each test creates its own employee with a distinct
 * identification, so the rows and mailboxes it checks belong to that test. Ask builds a request
 * spanning a given number of calendar days. IdOf reads the new id from the response envelope, and
 * State reads the stored confirmation flag. MailedApprovalTokens waits for the supervisor's
 * approval mail for one request and extracts the approve and reject tokens that the link tests
 * post back.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace TaldeDex.Services.Tests;

public class VacationRequestTests : ApiTest
{
    /// <summary>
    /// MailedApprovalTokens searches only this address for approval mails.
    /// </summary>
    private const string SupervisorMail = "marta.jimenez@taldedex.local";

    public VacationRequestTests(ApiFixture fixture) : base(fixture) { }

    /// <summary>A new employee of the example supervisor, logged in.</summary>
    private async Task<(int Id, string Token)> NewEmployee(string identification)
    {
        // Every employee here shares the same password. The identification is the login name and,
        // as the mail assertions show, also the local part of the employee's mail address.
        var id = AddEmployee(identification, "Clave2026!");
        return (id, await Login(identification, "Clave2026!"));
    }

    /// <summary>
    /// The end date is inclusive, start plus days minus one: a start of 4 February with 5 days ends
    /// on 8 February. The same days value is sent as vacationDays, so the span and the count always
    /// agree.
    /// </summary>
    private async Task<(HttpStatusCode Status, JsonElement Body)> Ask(int employeeId, string token, DateTime start, int days) =>
        await Send(HttpMethod.Post, "VacationRequests", new { employeeId, startDate = start, endDate = start.AddDays(days - 1), vacationDays = days }, token);

    /// <summary>
    /// Reads data.id from the response envelope. GetProperty throws if the body has no such path,
    /// so a refused Ask surfaces here as an exception.
    /// </summary>
    private static int IdOf(JsonElement body) => body.GetProperty("data").GetProperty("id").GetInt32();

    /// <summary>
    /// Returns the one-letter confirmation flag of a request. The tests below show N right after
    /// asking, S once approved and R once rejected.
    /// </summary>
    private string State(int id) => (string)Scalar("SELECT EsConfirmadaBoletaVacaciones FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id));

    /// <summary>The approve and reject tokens of the supervisor's mail for a request.</summary>
    private async Task<(string Approve, string Reject)> MailedApprovalTokens(int id)
    {
        // The subject ends with a newline so that, for example, request 12 does not also match the
        // mail for request 123.
        var subject = $"Subject: Solicitud de vacaciones por aprobar - {id}{Environment.NewLine}";
        // The last matching mail is taken, so a later mail for the same request wins over an
        // earlier one.
        var mail = (await MailsTo(SupervisorMail, count: 0)).LastOrDefault(m => m.Contains(subject));
        // Polls up to 150 times at 100 ms, about 15 seconds, because the mail may arrive after the
        // request has returned. If it never arrives, mail stays null and Regex.Match throws, which
        // fails the test.
        for (int i = 0; mail == null && i < 150; i++)
        {
            await Task.Delay(100);
            mail = (await MailsTo(SupervisorMail, count: 0)).LastOrDefault(m => m.Contains(subject));
        }
        // Captures the token value of the link whose query goes on to action=Approve; the value
        // stops at the next ampersand or double quote. A pattern that does not match yields an
        // empty string, which the callers' NotEmpty checks catch.
        var approve = Regex.Match(mail, @"token=([^&""]+)[^""]*action=Approve").Groups[1].Value;
        var reject = Regex.Match(mail, @"token=([^&""]+)[^""]*action=Reject").Groups[1].Value;
        return (approve, reject);
    }

    [Fact]
    public async Task Ask_StoresAPendingRequestAndMailsTheEmployeeAndTheSupervisor()
    {
        // Asking should create the pending request, two tokens tied to it, a mail to the employee
        // and an approval mail to the supervisor; each is checked in turn.
        var (employeeId, token) = await NewEmployee("1733000001");

        var (status, body) = await Ask(employeeId, token, new DateTime(2030, 1, 7), 3);

        Assert.Equal(HttpStatusCode.Created, status);
        var id = IdOf(body);
        Assert.Equal("N", State(id));
        // Exactly one Approve and one Reject token must exist for this request under this model
        // key.
        Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SecurityTokens WHERE ModelKey = 'BoletaVacaciones' AND ModelId = $id AND Origin IN ('Approve', 'Reject')", ("$id", id)));
        Assert.Contains($"Subject: Solicitud de vacaciones registrada - {id}", Assert.Single(await MailsTo("1733000001@taldedex.local")));
        var (approve, reject) = await MailedApprovalTokens(id);
        Assert.NotEmpty(approve);
        Assert.NotEmpty(reject);
    }

    [Fact]
    public async Task Ask_RefusesAnOverlapWithAPendingOrConfirmedRequestAndAnotherEmployeesId()
    {
        var (employeeId, token) = await NewEmployee("1733000002");
        // Occupies 4 to 8 February 2030, both days included.
        var first = IdOf((await Ask(employeeId, token, new DateTime(2030, 2, 4), 5)).Body); // 4 to 8

        // Starts on 8 February, the last day of the first request, so a single shared day is
        // enough for a refusal with ERR013.
        var (touching, touchingBody) = await Ask(employeeId, token, new DateTime(2030, 2, 8), 2);
        // Starts on 9 February, the day after the first request ends, and must be accepted. This
        // pins the overlap check to inclusive ends without an extra day.
        var (adjacent, _) = await Ask(employeeId, token, new DateTime(2030, 2, 9), 2);
        // Marks the first request rejected directly in the database. A rejected request no longer
        // blocks its dates, so the request starting 5 February is accepted.
        Scalar("UPDATE BoletaVacaciones SET EsConfirmadaBoletaVacaciones = 'R' WHERE IdBoletaVacaciones = $id", ("$id", first));
        var (afterReject, _) = await Ask(employeeId, token, new DateTime(2030, 2, 5), 2);
        // Employee id 1 is not the caller, so asking on another employee's behalf is refused with
        // ERR012.
        var (otherEmployee, otherBody) = await Ask(1, token, new DateTime(2030, 3, 4), 2);

        Assert.Equal(HttpStatusCode.BadRequest, touching);
        Assert.StartsWith("ERR013", touchingBody.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.Created, adjacent);
        Assert.Equal(HttpStatusCode.Created, afterReject);
        Assert.Equal(HttpStatusCode.BadRequest, otherEmployee);
        Assert.StartsWith("ERR012", otherBody.GetProperty("message").GetString());
    }

    [Fact]
    public async Task Ask_MailsThePendingDaysOfTheOtherRequestsOnly()
    {
        var (employeeId, token) = await NewEmployee("1733000003");

        // Each Ask mails the employee the days of other requests still awaiting approval. The
        // first request sees 0. The second sees the 3 days of the first and not its own 2.
        await Ask(employeeId, token, new DateTime(2030, 4, 1), 3);
        await Ask(employeeId, token, new DateTime(2030, 5, 6), 2);

        var mails = await MailsTo("1733000003@taldedex.local", count: 2);
        Assert.Contains("Días pendientes de aprobación: 0.", mails[0]);
        Assert.Contains("Días pendientes de aprobación: 3.", mails[1]);
    }

    [Fact]
    public async Task Requests_AreListedPendingOwnAndAssignedToTheSupervisor()
    {
        var (employeeId, token) = await NewEmployee("1733000004");
        var id = IdOf((await Ask(employeeId, token, new DateTime(2030, 6, 3), 2)).Body);
        var supervisorToken = await Login(Supervisor, SupervisorPassword);

        // The new employee's plain list includes its pending request, while the other employee
        // account's list must not include it.
        var (_, pending) = await Send(HttpMethod.Get, "VacationRequests", token: token);
        var (_, othersPending) = await Send(HttpMethod.Get, "VacationRequests", token: await Login(Employee, EmployeePassword));
        var (_, own) = await Send(HttpMethod.Get, "VacationRequests/me", token: token);
        // IsConfirmed filters the supervisor's assigned requests by flag. The new request must
        // appear under N with the employee's identification and name, and must not appear under S.
        var (_, assigned) = await Send(HttpMethod.Get, "VacationRequests/assigned?IsConfirmed=N", token: supervisorToken);
        var (_, confirmed) = await Send(HttpMethod.Get, "VacationRequests/assigned?IsConfirmed=S", token: supervisorToken);
        var (byId, _) = await Send(HttpMethod.Get, $"VacationRequests/{id}", token: token);
        // An id with no stored row answers 404.
        var (unknown, _) = await Send(HttpMethod.Get, "VacationRequests/999999", token: token);

        Assert.Contains(id, pending.GetProperty("data").EnumerateArray().Select(r => r.GetProperty("id").GetInt32()));
        Assert.DoesNotContain(id, othersPending.GetProperty("data").EnumerateArray().Select(r => r.GetProperty("id").GetInt32()));
        Assert.Equal(id, Assert.Single(own.GetProperty("data").EnumerateArray()).GetProperty("id").GetInt32());
        var mine = assigned.GetProperty("data").EnumerateArray().Single(r => r.GetProperty("id").GetInt32() == id);
        Assert.Equal("1733000004", mine.GetProperty("employeeIdentification").GetString());
        Assert.Equal("Prueba 1733000004", mine.GetProperty("employeeName").GetString());
        // The S list may come back without a data array when nothing matches, so a missing or
        // non-array data is treated as an empty list.
        Assert.DoesNotContain(id, confirmed.TryGetProperty("data", out var data) && data.ValueKind == JsonValueKind.Array
            ? data.EnumerateArray().Select(r => r.GetProperty("id").GetInt32()) : Enumerable.Empty<int>());
        Assert.Equal(HttpStatusCode.OK, byId);
        Assert.Equal(HttpStatusCode.NotFound, unknown);
    }

    [Fact]
    public async Task Request_CanBeChangedByItsOwnerAndRemoved()
    {
        var (employeeId, token) = await NewEmployee("1733000005");
        var id = IdOf((await Ask(employeeId, token, new DateTime(2030, 7, 1), 2)).Body);
        var peerToken = await Login(Employee, EmployeePassword);
        // Moves the request to 2 to 4 July, one day later and 3 days long, so a stored value of 3
        // proves the owner's change was applied.
        var change = new { id, employeeId, startDate = new DateTime(2030, 7, 2), endDate = new DateTime(2030, 7, 4), vacationDays = 3, isConfirmed = "N" };

        // The peer sends the same change but names employee 2. It is refused with ERR012, its
        // delete is refused too, and the stored days stay at 2.
        var (peerUpdate, peerUpdateBody) = await Send(HttpMethod.Put, $"VacationRequests/{id}", change with { employeeId = 2 }, peerToken);
        var (peerDelete, _) = await Send(HttpMethod.Delete, $"VacationRequests/{id}", token: peerToken);
        var peerDays = Scalar("SELECT CantidadDiasVacacion FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id));
        var (updated, _) = await Send(HttpMethod.Put, $"VacationRequests/{id}", change, token);
        var days = Scalar("SELECT CantidadDiasVacacion FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id));
        // The audit column must hold the identification of the owner who made the change.
        var auditUser = Scalar("SELECT UsuarioAuditoria FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id));
        var (deleted, _) = await Send(HttpMethod.Delete, $"VacationRequests/{id}", token: token);

        Assert.Equal(HttpStatusCode.BadRequest, peerUpdate);
        Assert.StartsWith("ERR012", peerUpdateBody.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, peerDelete);
        Assert.Equal(2L, peerDays);
        Assert.Equal(HttpStatusCode.OK, updated);
        Assert.Equal(3L, days);
        Assert.Equal("1733000005", auditUser);
        Assert.Equal(HttpStatusCode.OK, deleted);
        // After the owner's delete, no row with this id remains.
        Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id)));
    }

    [Fact]
    public async Task ApproveByLink_ConfirmsWithTheSupervisorsPasswordAndSpendsBothTokens()
    {
        var (employeeId, token) = await NewEmployee("1733000006");
        var id = IdOf((await Ask(employeeId, token, new DateTime(2030, 8, 5), 2)).Body);
        var (approve, reject) = await MailedApprovalTokens(id);
        // No bearer token is sent on the link flow. The two mailed tokens plus the supervisor's
        // password in credentialKey are what authorise it.
        var request = new { tokenToApprove = approve, tokenToDeny = reject, credentialKey = SupervisorPassword };

        // A wrong password is refused without spending the tokens, since the correct call right
        // after still succeeds.
        var (wrongPassword, _) = await Send(HttpMethod.Post, "VacationRequests/approve", request with { credentialKey = "bad" });
        var (status, _) = await Send(HttpMethod.Post, "VacationRequests/approve", request);
        // Repeating the successful call fails because both tokens are now marked used and invalid.
        var (again, _) = await Send(HttpMethod.Post, "VacationRequests/approve", request);

        Assert.Equal(HttpStatusCode.BadRequest, wrongPassword);
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("S", State(id));
        Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SecurityTokens WHERE ModelId = $id AND ModelKey = 'BoletaVacaciones' AND IsUsed = 1 AND IsValid = 0", ("$id", id)));
        // The last of the employee's mails carries the decision.
        Assert.Contains("fue Aprobada", (await MailsTo("1733000006@taldedex.local", count: 2)).Last());
        Assert.Equal(HttpStatusCode.BadRequest, again);
    }

    [Fact]
    public async Task RejectByLink_StoresTheObservation()
    {
        var (employeeId, token) = await NewEmployee("1733000007");
        var id = IdOf((await Ask(employeeId, token, new DateTime(2030, 9, 2), 2)).Body);
        var (approve, reject) = await MailedApprovalTokens(id);

        // Putting the reject token in tokenToApprove turns the same endpoint into a rejection, and
        // the observation is stored with it.
        var (status, _) = await Send(HttpMethod.Post, "VacationRequests/approve",
            new { tokenToApprove = reject, tokenToDeny = approve, credentialKey = SupervisorPassword, observation = "Cierre de mes" });

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("R", State(id));
        Assert.Equal("Cierre de mes", Scalar("SELECT ObservacionConfirmacion FROM BoletaVacaciones WHERE IdBoletaVacaciones = $id", ("$id", id)));
        Assert.Contains("fue Rechazada", (await MailsTo("1733000007@taldedex.local", count: 2)).Last());
    }

    [Fact]
    public async Task ApproveMany_ConfirmsOrRejectsEachRequestAndSpendsItsTokens()
    {
        var (employeeId, token) = await NewEmployee("1733000008");
        var first = IdOf((await Ask(employeeId, token, new DateTime(2030, 10, 1), 2)).Body);
        var second = IdOf((await Ask(employeeId, token, new DateTime(2030, 10, 8), 2)).Body);
        var third = IdOf((await Ask(employeeId, token, new DateTime(2030, 10, 15), 2)).Body);
        var supervisorToken = await Login(Supervisor, SupervisorPassword);

        // Without a bearer token the bulk endpoint answers 401. Action 0 approves and action 1
        // rejects, as the final states show.
        var (anonymous, _) = await Send(HttpMethod.Post, "VacationRequests/approve/massive", new { ids = new[] { first }, action = 0 });
        // The employee's own token is refused with ERR020, and the state check right after proves
        // neither refusal changed the request.
        var (notResponsible, notResponsibleBody) = await Send(HttpMethod.Post, "VacationRequests/approve/massive", new { ids = new[] { first }, action = 0 }, token);
        var stateAfterRefusals = State(first);
        var (approved, _) = await Send(HttpMethod.Post, "VacationRequests/approve/massive", new { ids = new[] { first, second }, action = 0 }, supervisorToken);
        var (rejected, _) = await Send(HttpMethod.Post, "VacationRequests/approve/massive", new { ids = new[] { third }, action = 1, observation = "Sin cobertura" }, supervisorToken);

        Assert.Equal(HttpStatusCode.Unauthorized, anonymous);
        Assert.Equal(HttpStatusCode.BadRequest, notResponsible);
        Assert.StartsWith("ERR020", notResponsibleBody.GetProperty("message").GetString());
        Assert.Equal("N", stateAfterRefusals);
        Assert.Equal(HttpStatusCode.OK, approved);
        Assert.Equal(HttpStatusCode.OK, rejected);
        Assert.Equal(("S", "S", "R"), (State(first), State(second), State(third)));
        // None of the three requests may keep an unused token after the bulk decisions.
        Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM SecurityTokens WHERE ModelKey = 'BoletaVacaciones' AND ModelId IN ($a, $b, $c) AND IsUsed = 0",
                                ("$a", first), ("$b", second), ("$c", third)));
    }

    [Fact]
    public async Task RegisterMany_StoresEachKnownEmployeeAndTheWorkerMailsThePendingOnes()
    {
        var confirmedId = AddEmployee("1733000009", "Clave2026!");
        var pendingId = AddEmployee("1733000010", "Clave2026!");
        var supervisorToken = await Login(Supervisor, SupervisorPassword);
        // Builds one bulk row for 4 to 5 November. sendNotification decides whether the stored
        // request starts confirmed or pending.
        object Item(string identification, bool notify) => new
        {
            employeeIdentification = identification, startDate = new DateTime(2030, 11, 4), endDate = new DateTime(2030, 11, 5),
            vacationDays = 2, sendNotification = notify,
        };

        // The third identification matches no employee and is skipped, so data holds only two
        // entries.
        var (status, body) = await Send(HttpMethod.Post, "VacationRequests/massive",
            new[] { Item("1733000009", false), Item("1733000010", true), Item("0000000000", true) }, supervisorToken);
        var (empty, _) = await Send(HttpMethod.Post, "VacationRequests/massive", Array.Empty<object>(), supervisorToken);

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(2, body.GetProperty("data").GetArrayLength());
        // The row sent without notification is stored as S, and the one with notification stays N.
        Assert.Equal("S", Scalar("SELECT EsConfirmadaBoletaVacaciones FROM BoletaVacaciones WHERE CodigoFuncionario = $id", ("$id", confirmedId)));
        Assert.Equal("N", Scalar("SELECT EsConfirmadaBoletaVacaciones FROM BoletaVacaciones WHERE CodigoFuncionario = $id", ("$id", pendingId)));
        // Each stored row also adds one BoletaAnticipoVacaciones record for its employee.
        Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM BoletaAnticipoVacaciones WHERE CodigoFuncionario IN ($a, $b)", ("$a", confirmedId), ("$b", pendingId)));
        // Only the employee whose row asked for notification gets a mail.
        Assert.Single(await MailsTo("1733000010@taldedex.local"));
        Assert.Empty(await MailsTo("1733000009@taldedex.local", count: 0));
        // The supervisor still gets an approval mail with tokens for the pending row. The polling
        // in MailedApprovalTokens allows for a delayed send.
        var pendingRequest = Convert.ToInt32(Scalar("SELECT IdBoletaVacaciones FROM BoletaVacaciones WHERE CodigoFuncionario = $id", ("$id", pendingId)));
        Assert.NotEmpty((await MailedApprovalTokens(pendingRequest)).Approve);
        // A batch with no rows is refused.
        Assert.Equal(HttpStatusCode.BadRequest, empty);
    }
}
