/*
 * Checks the employee, vacation history, family member and configuration endpoints through
 * ApiTest, logging in before each call. The employee record, family and settings tests rely on the
 * example employee 1700000001 and its supervisor, while the vacation test inserts its own
 * employee, period and vacation slips straight into the database.
 */
using System.Net;
using Xunit;

namespace TaldeDex.Services.Tests;

public class EmployeeTests : ApiTest
{
    public EmployeeTests(ApiFixture fixture) : base(fixture) { }

    [Fact]
    public async Task EmployeeRecord_CarriesTheSupervisor()
    {
        var token = await Login(Employee, EmployeePassword);

        var (status, body) = await Send(HttpMethod.Get, $"Employees/{Employee}", token: token);
        // An unknown identification is checked only by the NOT_FOUND statusCode in the body, not
        // by the HTTP status.
        var (_, unknown) = await Send(HttpMethod.Get, "Employees/0000000000", token: token);

        Assert.Equal(HttpStatusCode.OK, status);
        var data = body.GetProperty("data");
        Assert.Equal("Carlos Andrés Vega Ruiz", data.GetProperty("fullName").GetString());
        Assert.Equal(1, data.GetProperty("supervisorId").GetInt32());
        Assert.Equal(Supervisor, data.GetProperty("supervisorIdentification").GetString());
        Assert.Equal("marta.jimenez@taldedex.local", data.GetProperty("supervisorEmail").GetString());
        Assert.Equal("NOT_FOUND", unknown.GetProperty("statusCode").GetString());
    }

    [Fact]
    public async Task VacationHistory_CountsTheConfirmedDaysOfEachPeriod()
    {
        var id = AddEmployee("1722000001", "Clave2026!");
        var year = DateTime.Now.Year;
        // Dates use SQLite text with seven fractional digits, and the period spans the current
        // year.
        Scalar($"INSERT INTO PeriodoVacacionesFuncionario (CodigoFuncionario, PeriodoVacacion, Desde, Hasta, DiasGanados, DiasGanadosAntiguedad) " +
               $"VALUES ($id, 'P', '{year}-01-01 00:00:00.0000000', '{year}-12-31 00:00:00.0000000', 15, 1.5)", ("$id", id));
        // Worked numbers: the period grants 15 + 1.5 = 16.5 days; the slips marked S add 3 + 2 = 5
        // used days, leaving 11.5; the N slip's 4 days count as anticipated; the R slip's 5 days
        // are in neither total.
        foreach (var (days, state) in new[] { (3, "S"), (2, "S"), (4, "N"), (5, "R") })
            Scalar($"INSERT INTO BoletaVacaciones (CodigoFuncionario, FechaBoletaVacaciones, FechaInicioVacacion, CantidadDiasVacacion, EsConfirmadaBoletaVacaciones) " +
                   $"VALUES ($id, '{year}-01-01', '{year}-03-02 00:00:00.0000000', {days}, '{state}')", ("$id", id));
        var token = await Login("1722000001", "Clave2026!");

        var (status, body) = await Send(HttpMethod.Get, "Vacations/history/1722000001", token: token);

        Assert.Equal(HttpStatusCode.OK, status);
        var period = Assert.Single(body.GetProperty("data").EnumerateArray());
        Assert.Equal(16.5m, period.GetProperty("totalVacationDays").GetDecimal());
        Assert.Equal(5, period.GetProperty("usedDays").GetInt32());
        Assert.Equal(11.5m, period.GetProperty("availableDays").GetDecimal());
        Assert.Equal(4, period.GetProperty("anticipatedDays").GetInt32());
        Assert.Equal($"{year}-01-01", period.GetProperty("startDate").GetString());
    }

    [Fact]
    public async Task Family_CanBeAddedListedWithItsLookupsChangedAndRemoved()
    {
        var token = await Login(Employee, EmployeePassword);
        // employeeId 2 is the example employee, whose token carries UserId 2; the gender,
        // relationship and marital status ids 2, 3 and 5 are expected to resolve to the
        // descriptions checked below.
        var member = new { firstName = "Lucía", lastName1 = "Vega", age = 6, genderId = 2, familyRelationshipId = 3, maritalStatusId = 5, isActive = true, employeeId = 2 };

        var (created, createdBody) = await Send(HttpMethod.Post, "EmployeeFamily", member, token);
        var id = createdBody.GetProperty("data").GetProperty("id").GetInt32();
        var (_, list) = await Send(HttpMethod.Get, "EmployeeFamily/employee/2", token: token);
        // A body id that differs from the route id must be refused with 400.
        var (mismatch, _) = await Send(HttpMethod.Put, $"EmployeeFamily/{id}", new { id = id + 1, firstName = "X" }, token);
        var (updated, _) = await Send(HttpMethod.Put, $"EmployeeFamily/{id}", new { id, firstName = "Lucía", age = 7, genderId = 2, isActive = true, employeeId = 2 }, token);
        var (_, read) = await Send(HttpMethod.Get, $"EmployeeFamily/{id}", token: token);
        var (deleted, _) = await Send(HttpMethod.Delete, $"EmployeeFamily/{id}", token: token);
        var (gone, _) = await Send(HttpMethod.Get, $"EmployeeFamily/{id}", token: token);
        // Id 0 must give 400, unlike the deleted id, which gives 404.
        var (zero, _) = await Send(HttpMethod.Get, "EmployeeFamily/0", token: token);

        Assert.Equal(HttpStatusCode.Created, created);
        var listed = list.GetProperty("data").EnumerateArray().Single(m => m.GetProperty("id").GetInt32() == id);
        Assert.Equal("Femenino", listed.GetProperty("gender").GetProperty("description").GetString());
        Assert.Equal("Hijo/a", listed.GetProperty("familyRelationship").GetProperty("description").GetString());
        Assert.Equal("Soltero/a", listed.GetProperty("maritalStatus").GetProperty("description").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, mismatch);
        Assert.Equal(HttpStatusCode.OK, updated);
        Assert.Equal(7, read.GetProperty("data").GetProperty("age").GetInt32());
        Assert.Equal(HttpStatusCode.OK, deleted);
        Assert.Equal(HttpStatusCode.NotFound, gone);
        Assert.Equal(HttpStatusCode.BadRequest, zero);
    }

    [Fact]
    public async Task ConfigurationSettings_AreTheActiveOnes()
    {
        var token = await Login(Employee, EmployeePassword);

        var (status, body) = await Send(HttpMethod.Get, "General/ConfigurationSettings", token: token);

        Assert.Equal(HttpStatusCode.OK, status);
        var descriptions = body.GetProperty("data").EnumerateArray().Select(s => s.GetProperty("description").GetString()).ToList();
        Assert.Contains("Masculino", descriptions);
        // A retired setting in the example data must be left out, so only active settings are
        // listed.
        Assert.DoesNotContain("Unión de hecho (retirada)", descriptions);
    }
}
