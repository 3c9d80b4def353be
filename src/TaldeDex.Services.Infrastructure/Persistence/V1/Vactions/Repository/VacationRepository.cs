using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Repository
{
    /// <summary>
    /// Repositorio para gestionar los períodos de vacaciones de los usuarios.
    /// Proporciona funcionalidades para consultar períodos de vacaciones en la base de datos.
    /// </summary>
    /// <remarks>
    /// Inicializa una nueva instancia de la clase <see cref="VacationRepository"/>.
    /// </remarks>
    /// <param name="context">Contexto de base de datos utilizado para el acceso a los datos.</param>
    public class VacationRepository : BaseRepository, IVacationRepository
    {
        private readonly NominaDBContext _context;
        private readonly ILoggingService _loggingService;
        private readonly IMapper _mapper;

        /// <summary>
        /// The mapper is not null-checked like the other dependencies, so a null mapper fails only
        /// when results are mapped.
        /// </summary>
        public VacationRepository(IMapper mapper, NominaDBContext context, ILoggingService loggingService) : base()
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper;
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
        }

        /// <summary>
        /// Obtiene los períodos de vacaciones de un funcionario específico.
        /// </summary>
        /// <param name="identificationNumber">El número de identificación del funcionario.</param>
        /// <returns>
        /// Una colección de objetos <see cref="VacationPeriodDTO"/> que representan los períodos de vacaciones del funcionario.
        /// Retorna una colección vacía si ocurre un error.
        /// </returns>
        public async Task<IEnumerable<VacationPeriodDTO>> GetVacationPeriodsAsync(string identificationNumber)
        {
            try
            {
                // The {0} placeholder is sent as a SQL parameter by FromSqlRaw, not pasted into
                // the command text.
                var result = await _context.VacationPeriod
                    .FromSqlRaw(@"EXEC gmas_balconv2GetPeriodoVacacionFuncionario @IdentificacionFuncionario = {0}", identificationNumber)
                    .AsNoTracking()
                    .ToListAsync();

                return _mapper.Map<IEnumerable<VacationPeriodDTO>>(result);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "gmas_balconv2GetPeriodoVacacionFuncionario", identificationNumber);
                // Errors come back as an empty collection, the same as an employee with no
                // vacation periods.
                return Enumerable.Empty<VacationPeriodDTO>();
            }
        }
    }
}
