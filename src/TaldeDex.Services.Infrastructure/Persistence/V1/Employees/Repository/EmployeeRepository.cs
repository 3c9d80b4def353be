/*
 * Reads employee rows from NominaDBContext and maps them to DTOs with AutoMapper; one method also
 * writes the first-access flag and password. Every method catches its own exceptions, sets
 * StatusCode to "INTERNAL_SERVER_ERROR" and Message to the exception text, logs, and returns null.
 * A not-found result also returns null, so callers can only tell the two apart through StatusCode
 * and Message. A later successful call does not clear those two properties, so they keep the
 * latest failure seen by this instance.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Repository;

public class EmployeeRepository : IEmployeeRepository
{
    private readonly NominaDBContext _context;
    private readonly IMapper _mapper;
    private readonly ILoggingService _loggingService;

    /// <summary>
    /// Error state shared by all methods: empty after construction and overwritten only inside the
    /// catch blocks below.
    /// </summary>
    public string Message { get; set; }
    public string StatusCode { get; set; }

    /// <summary>
    /// All three dependencies are required, and a null one throws ArgumentNullException here rather
    /// than failing later inside a query.
    /// </summary>
    public EmployeeRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService)
    {
        _context = context ?? throw new ArgumentNullException(nameof(context));
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));

        Message = string.Empty;
        StatusCode = string.Empty;
    }

    public async Task<EmployeeInfoDTO> GetEmployeeInfoAsync(string identificationNumber)
    {
        try
        {
            // A null, empty or whitespace-only number returns null before any database call, with
            // only a warning logged.
            if (string.IsNullOrWhiteSpace(identificationNumber))
            {
                _loggingService.LogWarning("ERR001: The parameter must not be empty.");
                return null;
            }

            _loggingService.LogInfo("gmas_balconv2GetFuncionario " + identificationNumber);

            // EF Core turns the {0} placeholder into a DbParameter. AsEnumerable moves
            // FirstOrDefault to the client because no further query operators can be composed over
            // an EXEC call. Only the first row the procedure returns is kept.
            var result = _context.EmployeeInfo
                        .FromSqlRaw("EXEC gmas_balconv2GetFuncionario @IdentificacionFuncionario = {0}", identificationNumber)
                        .AsNoTracking()
                        .AsEnumerable()
                        .FirstOrDefault();

            if (result is null)
            {
                _loggingService.LogWarning("ERR006: No records found.", identificationNumber);
                return null;
            }

            return _mapper.Map<EmployeeInfoDTO>(result);
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "gmas_balconv2GetFuncionario", identificationNumber);
            return null;
        }
    }

    /// <summary>
    /// Looks up by primary key with no RelationId filter, unlike the identification-based lookups
    /// below.
    /// </summary>
    public async Task<EmployeeDTO?> GetByIdAsync(int id)
    {
        try
        {
            var infoEmployee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == id);

            if (infoEmployee is null)
            {
                _loggingService.LogWarning("ERR006: No records found.", id);
                return null;
            }

            return _mapper.Map<EmployeeDTO>(infoEmployee);
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "FirstOrDefaultAsync", id);
            return null;
        }
    }

    public async Task<EmployeeDTO?> GetByIdentificationAsync(string identification)
    {
        try
        {
            // Trim applies to the stored column, not to the argument. A stored "123 " matches an
            // argument of "123", but an argument of "123 " never matches a stored "123". Only rows
            // with RelationId 1 are considered.
            var infoEmployee = await _context.Employee.FirstOrDefaultAsync(x => x.Identification.Trim() == identification && x.RelationId == 1);

            if (infoEmployee is null)
            {
                _loggingService.LogWarning("ERR006: No records found.", identification);
                return null;
            }

            return _mapper.Map<EmployeeDTO>(infoEmployee);
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "GetByIdentificationAsync", identification);
            return null;
        }
    }

    /// <summary>
    /// Finds the row by Id and RelationId 1. It writes the flag and the password exactly as passed
    /// in, and returns the refreshed entity as a DTO, or null when no row matches or saving fails.
    /// </summary>
    public async Task<EmployeeDTO?> UpdateFirstAccessPassword(int id, bool isFirstAccess, string password)
    {
        try
        {
            var infoEmployee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == id && x.RelationId == 1);

            if (infoEmployee == null)
            {
                _loggingService.LogWarning("ERR006: No records found.", id);
                return null;
            }

            infoEmployee.IsFirstAccess = isFirstAccess;
            infoEmployee.Password = password;

            // The entity is already tracked from the query above. Update marks every column as
            // modified, so the whole row is written, not just the two changed fields.
            _context.Employee.Update(infoEmployee);
            // After saving, the reload below re-reads the row so the returned DTO reflects what
            // the database holds rather than the in-memory edits.
            await _context.SaveChangesAsync();
            //clean the cache of the entity  
            await _context.Entry(infoEmployee).ReloadAsync();


            return _mapper.Map<EmployeeDTO>(infoEmployee);
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "UpdateFirstAccessPassword", id);
            return null;
        }
    }

    /// <summary>
    /// Three results: true when the flag is set, false when it is not, and null when no row with
    /// RelationId 1 matches or the query fails.
    /// </summary>
    public async Task<bool?> ValidateIsFirstAccessAsync(string identification)
    {
        try
        {
            var infoEmployee = await _context.Employee.FirstOrDefaultAsync(x => x.Identification.Trim() == identification
            && x.RelationId == 1);

            if (infoEmployee is null)
            {
                _loggingService.LogWarning("ERR006: No records found.", identification);
                return null;
            }

            // Comparing with true gives false for any value other than true.
            return infoEmployee?.IsFirstAccess == true;
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "ValidateIsFirstAccessAsync", identification);
            return null;
        }
    }

    /// <summary>
    /// Returns every Employee row, whatever its RelationId. An empty table gives an empty sequence,
    /// and a failure gives null.
    /// </summary>
    public async Task<IEnumerable<EmployeeDTO>?> GetAllAsync()
    {
        try
        {
            var lista = await _context.Employee.ToListAsync();

            if (lista is null)
            {
                _loggingService.LogWarning("ERR006: No records found.");
                return new List<EmployeeDTO>();
            }

            return _mapper.Map<IEnumerable<EmployeeDTO>>(lista);
        }
        catch (Exception ex)
        {
            StatusCode = "INTERNAL_SERVER_ERROR";
            Message = ex.Message;
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "ToListAsync");
            return null;
        }
    }
}
