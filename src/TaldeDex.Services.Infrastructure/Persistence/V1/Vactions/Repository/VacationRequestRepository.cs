/*
 * Reads and writes vacation requests through an Entity Framework Core context and uses AutoMapper
 * to turn entities into DTOs. The list queries for an employee or a responsible person add names
 * and identifications by matching the DTOs in memory against the whole Employee table. CreateAsync
 * rejects date ranges that overlap an active request and reports this through the Message and
 * StatusCode properties. CreateRangeAsync saves a batch and then calls
 * InsertAdvanceVacationSlipAsync once for each new row. Most methods log and rethrow, but
 * GetTotalDaysPendingAsync, GetByIdAsync, GetVacationPeriodsAsync and
 * InsertAdvanceVacationSlipAsync log and return -1, null, an empty sequence or false instead.
 */
using AutoMapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Domain.Modules.Employees.Entities;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Repository
{
    public class VacationRequestRepository : IVacationRequestRepository
    {
        private readonly NominaDBContext _context;
        private readonly ILoggingService _loggingService;
        private readonly IMapper _mapper;

        /// <summary>
        /// Message and StatusCode belong to the instance and are written only by CreateAsync, on a
        /// conflict or an exception. A later successful create does not clear them, so they keep
        /// the last error for as long as this repository instance lives.
        /// </summary>
        public string Message { get; set; }

        public string StatusCode { get; set; }

        public VacationRequestRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            // Both start empty, so a caller reads no error until CreateAsync sets one.
            Message = string.Empty;
            StatusCode = string.Empty;
        }

        public async Task<IEnumerable<VacationRequestDTO>> GetAllAsync()
        {
            try
            {
                // Returns only requests whose IsConfirmed is "N". Unlike the other list methods,
                // it leaves the employee and supervisor name fields as mapping produced them.
                var entities = await _context.VacationRequests
                                            .AsNoTracking()
                                            .Where(x => x.IsConfirmed == "N")
                                            .ToListAsync();
                return _mapper.Map<IEnumerable<VacationRequestDTO>>(entities);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al obtener todas las solicitudes de vacaciones.");
                // A bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }
        }

        public async Task<IEnumerable<VacationRequestDTO>> GetByResponsibleAsync(int responsibleId, string IsConfirmed)
        {
            try
            {
                List<VacationRequest> vacationRequests;
                
                // A null or empty IsConfirmed means no status filter. Any other value must match
                // exactly, so "S" returns only that responsible person's requests stored with "S".
                if (IsConfirmed == "" || IsConfirmed == null){
                     vacationRequests = await _context.VacationRequests
                                                      .AsNoTracking()
                                                      .Where(x => x.ResponsibleEmployeeId == responsibleId)
                                                      .ToListAsync();
                } else {
                     vacationRequests = await _context.VacationRequests
                                                      .AsNoTracking()
                                                      .Where(x => x.ResponsibleEmployeeId == responsibleId && x.IsConfirmed == IsConfirmed)
                                                      .ToListAsync();
                }

                // Obtener todos los empleados en una sola consulta
                var employees = await _context.Employee.ToListAsync();
                // The DTOs are mapped before enrichment, so the name fields set in the loop below
                // exist only on the returned DTOs and never reach the database.
                var resultDTO =  _mapper.Map<IEnumerable<VacationRequestDTO>>(vacationRequests);

                if (employees == null || resultDTO == null) {
                    return Enumerable.Empty<VacationRequestDTO>();
                }

                // Each DTO does a linear search through the full employee list, so the cost grows
                // with requests times employees. If no employee matches EmployeeId, the DTO keeps
                // the name and identification values that mapping gave it.
                foreach (var item in resultDTO)
                {
                    var employee = employees.FirstOrDefault(x => x.Id == item.EmployeeId);
                    if (employee != null)
                    {
                        item.EmployeeName = employee.FullName;
                        item.EmployeeIdentification = employee.Identification;
                    }
                }

                return resultDTO;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al obtener todas las solicitudes de vacaciones.");
                throw;
            }
        }

        public async Task<IEnumerable<VacationRequestDTO>> GetByEmployeeAsync(int employeeId, string IsConfirmed)
        {
            try
            {
                List<VacationRequest> vacationRequests;

                // Same filter rule as GetByResponsibleAsync: a null or empty status returns all of
                // this employee's requests, and any other value filters on an exact match.
                if (IsConfirmed == "" || IsConfirmed == null)
                {
                    vacationRequests = await _context.VacationRequests
                                                     .AsNoTracking()
                                                     .Where(x => x.EmployeeId == employeeId)
                                                     .ToListAsync();
                }
                else
                {
                    vacationRequests = await _context.VacationRequests
                                                     .AsNoTracking()
                                                     .Where(x => x.EmployeeId == employeeId && x.IsConfirmed == IsConfirmed)
                                                     .ToListAsync();
                }
                // Obtener todos los empleados en una sola consulta
                var employees = await _context.Employee.ToListAsync();
                var resultDTO = _mapper.Map<IEnumerable<VacationRequestDTO>>(vacationRequests);

                if (employees == null || resultDTO == null)
                {
                                        return Enumerable.Empty<VacationRequestDTO>();
                }

                // For each request this fills in the employee's own details and also the
                // supervisor's details. The supervisor is found by matching ResponsibleEmployeeId
                // against the same in-memory employee list.
                foreach (var item in resultDTO)
                {
                    var employee = employees.FirstOrDefault(x => x.Id == item.EmployeeId);
                    if (employee != null)
                    {
                        item.EmployeeName = employee.FullName;
                        item.EmployeeIdentification = employee.Identification;
                    }
                    var supervisor = employees.FirstOrDefault(x => x.Id == item.ResponsibleEmployeeId);
                    if (supervisor != null)
                    {
                        item.SupervisorName = supervisor.FullName;
                        item.SupervisorIdentification = supervisor.Identification;
                    }
                }
                return resultDTO;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al obtener todas las solicitudes de vacaciones.");
                throw;
            }
        }
        public async Task<int> GetTotalDaysPendingAsync(int employeeId, int vacationRequestId)
        {
            try
            {
                // Adds up VacationDays over this employee's requests still marked "N", leaving out
                // vacationRequestId so that a request being edited is not counted against itself.
                // Example: pending requests of 3, 5 and 2 days, where the 2-day one has the
                // excluded id, give 8.
                int? totalDays = await _context.VacationRequests.AsNoTracking()
                                                               .Where(x => x.EmployeeId == employeeId 
                                                                        && x.IsConfirmed == "N"
                                                                        && x.Id != vacationRequestId)
                                                               .SumAsync(x => (int?)x.VacationDays);

                // Casting to int? lets the database sum come back as null, and GetValueOrDefault
                // turns that null into 0.
                return totalDays.GetValueOrDefault();
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al obtener los días pendientes de vacaciones.");
                // Failure returns -1 instead of throwing, so callers must check for -1 to tell an
                // error apart from a real total.
                return -1;
            }
        }
        public async Task<VacationRequestDTO?> GetByIdAsync(int id)
        {
            try
            {
                var vacationRequest = await _context.VacationRequests.AsNoTracking().FirstOrDefaultAsync(v => v.Id == id);
                // A missing id and a failed query (below) both give null, so the caller cannot
                // tell them apart.
                return vacationRequest == null ? null : _mapper.Map<VacationRequestDTO>(vacationRequest);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al obtener la solicitud de vacaciones con ID {id}.");
                return null;
            }
        }

        public async Task<VacationRequestDTO> CreateAsync(VacationRequestDTO vacationRequestDTO)
        {
            try
            {
                // Two ranges overlap when the existing one starts on or before the new end and
                // ends on or after the new start, counting both ends. Example: an existing request
                // for days 10 to 15 blocks a new one for 15 to 20, because 10 <= 20 and 15 >= 15.
                // Only requests with IsConfirmed "S" or "N" count, so rows with any other value,
                // such as "R", do not block.
                bool exists = await _context.VacationRequests.AnyAsync(x => x.EmployeeId == vacationRequestDTO.EmployeeId
                                                                      && x.StartDate <= vacationRequestDTO.EndDate
                                                                      && x.EndDate >= vacationRequestDTO.StartDate
                                                                      && (x.IsConfirmed == "S" || x.IsConfirmed == "N"));

                if (exists)
                {
                    _loggingService.LogWarning($"Solicitud de vacaciones duplicada para el empleado {vacationRequestDTO.EmployeeId} en el período {vacationRequestDTO.StartDate} - {vacationRequestDTO.EndDate}.");
                    StatusCode = "BAD_REQUEST";
                    Message = "ERR013: Actualmente ya existe un registro con los mismos parámetros.";
                    // A conflict returns an empty DTO rather than null or an exception. The caller
                    // has to read StatusCode and Message to see that nothing was saved.
                    return new VacationRequestDTO();
                }

                var entity = _mapper.Map<VacationRequest>(vacationRequestDTO);
                _context.VacationRequests.Add(entity);
                await _context.SaveChangesAsync();
                // Re-reads the saved row from the database, so the returned DTO shows the values
                // as stored, including any the database filled in itself.
                await _context.Entry(entity).ReloadAsync();

                return _mapper.Map<VacationRequestDTO>(entity);
            }
            catch (Exception ex)
            {
                // The error state is set before the rethrow, so a caller that catches the
                // exception can still read Message.
                StatusCode = "INTERNAL_SERVER_ERROR";
                Message = ex.Message;
                _loggingService.LogError(ex, "Error al crear la solicitud de vacaciones.");
                throw;
            }
        }

        public async Task<IEnumerable<VacationRequestDTO>> CreateRangeAsync(IEnumerable<VacationRequestDTO> vacationRequests)
        {
            try
            {
                // Unlike CreateAsync, this does no overlap check. All rows are saved by a single
                // SaveChangesAsync before any slip is inserted.
                var entities = _mapper.Map<List<VacationRequest>>(vacationRequests);
                await _context.VacationRequests.AddRangeAsync(entities);
                await _context.SaveChangesAsync();
                foreach (var entity in entities)
                {
                    await _context.Entry(entity).ReloadAsync();
                    // Slips are inserted one row at a time after the rows are saved. This method
                    // ignores a false result from InsertAdvanceVacationSlipAsync, so rows whose
                    // slip failed stay saved and are still returned.
                    await InsertAdvanceVacationSlipAsync(entity.Id);
                }

                return _mapper.Map<IEnumerable<VacationRequestDTO>>(entities);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al crear solicitudes de vacaciones de forma masiva.");
                throw;
            }
        }
        public async Task<VacationRequestDTO> UpdateAsync(int id, VacationRequestDTO vacationRequestDTO)
        {
            try
            {
                // FindAsync returns a tracked entity and checks entities already loaded in the
                // context before querying the database.
                var existingEntity = await _context.VacationRequests.FindAsync(id);
                if (existingEntity == null)
                {
                    return null;
                }

                // Copies the DTO onto the tracked entity according to the mapping profile. Update
                // then marks every property as modified, so every mapped column is written, not
                // only the ones that changed.
                _mapper.Map(vacationRequestDTO, existingEntity);
                _context.VacationRequests.Update(existingEntity);
                await _context.SaveChangesAsync();

                return _mapper.Map<VacationRequestDTO>(existingEntity);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al actualizar la solicitud de vacaciones con ID {id}.");
                throw;
            }
        }

        public async Task<VacationRequestDTO> UpdateIsConfirmAsync(int id, string isConfirm, string observation, string user)
        {
            try
            {
                var existingEntity = await _context.VacationRequests.FindAsync(id);
                if (existingEntity == null)
                {
                    return null;
                }
                existingEntity.AuditUser = user;
                existingEntity.ConfirmationUser = user;
                // The single status code is written to both IsConfirmed and IsAuthorized.
                existingEntity.IsConfirmed = isConfirm;
                existingEntity.IsAuthorized = isConfirm;
                existingEntity.ConfirmationObservation = observation;
                // "R" sets Status and IsVacation to false, and any other code sets both to true.
                existingEntity.Status = isConfirm != "R";
                existingEntity.IsVacation = isConfirm != "R";
                // Both mail flags are set to true whatever the status code is.
                existingEntity.IsConfirmationMailSent = true;
                existingEntity.IsMailSent = true;
                // Each date reads DateTime.Now separately, in local time, so the three stamps can
                // differ by a few ticks.
                existingEntity.ConfirmationDate = DateTime.Now;
                existingEntity.AuthorizationDate = DateTime.Now;
                existingEntity.AuditDate = DateTime.Now;

                _context.VacationRequests.Update(existingEntity);
                await _context.SaveChangesAsync();

                return _mapper.Map<VacationRequestDTO>(existingEntity);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al actualizar la solicitud de vacaciones con ID {id}.");
                throw;
            }
        }

        public async Task<bool> DeleteAsync(int id)
        {
            try
            {
                var entity = await _context.VacationRequests.FindAsync(id);
                if (entity == null)
                {
                    // Only an unknown id gives false; database errors are logged and rethrown.
                    return false;
                }

                _context.VacationRequests.Remove(entity);
                await _context.SaveChangesAsync();

                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al eliminar la solicitud de vacaciones con ID {id}.");
                throw;
            }
        }
        public async Task<IEnumerable<VacationPeriodDTO>> GetVacationPeriodsAsync(string identificationNumber)
        {
            try
            {
                // FromSqlRaw turns the {0} placeholder into a database parameter, so
                // identificationNumber is passed as a value and not pasted into the SQL text.
                var entities = await _context.VacationPeriod
                                            .FromSqlRaw("EXEC gmas_balconv2GetPeriodoVacacionFuncionario @IdentificacionFuncionario = {0}",
                                            identificationNumber)
                                            .AsNoTracking()
                                            .ToListAsync();

                return _mapper.Map<IEnumerable<VacationPeriodDTO>>(entities);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "gmas_balconv2GetPeriodoVacacionFuncionario", identificationNumber);
                // On failure this returns an empty sequence, which looks the same to the caller as
                // an employee with no periods.
                return Enumerable.Empty<VacationPeriodDTO>();
            }
        }
        public async Task<bool> InsertAdvanceVacationSlipAsync(int id)
        {
            try
            {
                // The vacation request id is passed as the procedure's @CodigoBoleta parameter.
                SqlParameter[] parameters = new[]
                {
                    new SqlParameter("@CodigoBoleta", id)
                };

                await _context.Database.ExecuteSqlRawAsync("EXEC gmas_InsertBoletaAnticipoVacaciones @CodigoBoleta", parameters);
                _loggingService.LogInfo($"Procedimiento almacenado gmas_InsertBoletaAnticipoVacaciones ejecutado correctamente para CodigoBoleta: {id}");
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "gmas_InsertBoletaAnticipoVacaciones", id);
                // Returns false instead of throwing, so the batch loop in CreateRangeAsync keeps
                // going after a failed slip.
                return false;
            }
        }
    }
}
