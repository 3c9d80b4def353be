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
    /// Repositorio que gestiona las operaciones relacionadas con los feriados y su almacenamiento en la base de datos.
    /// </summary>
    public class HolidayRepository : IHolidayRepository
    {
        private readonly NominaDBContext _context;
        private readonly IMapper _mapper;
        private readonly ILoggingService _loggingService;

        #region Public Constructors

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="HolidayRepository"/>.
        /// </summary>
        /// <param name="context">Contexto de la base de datos que se utilizará para acceder a las entidades.</param>
        /// <param name="mapper">Instancia de <see cref="IMapper"/> utilizada para convertir entidades en DTOs y viceversa.</param>
        /// <param name="loggingService">Servicio de logging utilizado para registrar eventos y errores durante la ejecución.</param>
        /// <exception cref="ArgumentNullException">Se lanza cuando alguno de los parámetros es nulo.</exception>
        public HolidayRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Obtiene los feriados a partir de la fecha actual.
        /// </summary>
        /// <returns>Una lista de los feriados con fecha de inicio igual o posterior a la fecha actual.</returns>
        public async Task<IEnumerable<HolidayDTO>> GetAllByCurrentYearAsync()
        {
            try
            {
                // Despite the name, this filters by the current moment, not the year: holidays
                // earlier today or earlier this year are excluded, and later years are included.
                var holidays = await _context.Holidays.AsNoTracking()
                    .Where(x => x.StartDate >= DateTime.Now)
                    .ToListAsync();
                return _mapper.Map<IEnumerable<HolidayDTO>>(holidays);
            }
            catch (Exception ex)
            {
                // Read failures are logged and turned into an empty list, so callers cannot tell
                // "no holidays" from an error.
                _loggingService.LogError(ex, "Error al obtener feriado del año en curso  " + DateTime.Now.ToString("yyyy"));
                return new List<HolidayDTO>();
            }
        }



        /// <summary>
        /// Obtiene un feriado por su ID.
        /// </summary>
        /// <param name="id">El ID del feriado a retornar.</param>
        /// <returns>El feriado con el ID especificado si existe; de lo contrario, se retorna null.</returns>
        public async Task<HolidayDTO> GetByIdAsync(int id)
        {
            try
            {
                // Not tracked, so the returned DTO cannot be used to save changes through this
                // context.
                var holiday = await _context.Holidays.AsNoTracking()
                    .FirstOrDefaultAsync(h => h.Id == id);

                // Null means either not found or a failed query; both are logged differently but
                // look the same to callers.
                return holiday != null ? _mapper.Map<HolidayDTO>(holiday) : null;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al obtener el feriado con ID {id}");
                return null;
            }
        }

        /// <summary>
        /// Crea un nuevo feriado en la base de datos.
        /// </summary>
        /// <param name="holidayDTO">El DTO del feriado a crear.</param>
        /// <returns>El DTO del feriado creado.</returns>
        public async Task<HolidayDTO> CreateAsync(HolidayDTO holidayDTO)
        {
            try
            {
                // Create, update and delete log and rethrow, unlike the read methods, so write
                // failures reach the caller.
                var holiday = _mapper.Map<Holiday>(holidayDTO);
                _context.Holidays.Add(holiday);
                await _context.SaveChangesAsync();
                // Mapped back after saving so database-generated values such as the Id appear in
                // the result.
                return _mapper.Map<HolidayDTO>(holiday);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al crear el feriado.");
                throw; // Re-lanzar la excepción para que sea manejada por la capa superior.
            }
        }

        /// <summary>
        /// Actualiza un feriado existente en la base de datos.
        /// </summary>
        /// <param name="holidayDTO">El DTO del feriado a actualizar.</param>
        /// <returns><c>true</c> si el feriado fue actualizado exitosamente; de lo contrario, <c>false</c>.</returns>
        public async Task<bool> UpdateAsync(HolidayDTO holidayDTO)
        {
            try
            {
                // FindAsync returns an already tracked instance when one exists, so mapping onto
                // it updates that same tracked entity.
                var holiday = await _context.Holidays.FindAsync(holidayDTO.Id);
                // A missing Id returns false instead of inserting a new row.
                if (holiday == null)
                {
                    return false;
                }

                // Copies the DTO onto the tracked entity; every mapped property is overwritten,
                // including ones left unset in the DTO.
                _mapper.Map(holidayDTO, holiday);
                _context.Holidays.Update(holiday);
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al actualizar el feriado con ID {holidayDTO.Id}");
                throw; // Re-lanzar la excepción.
            }
        }

        /// <summary>
        /// Elimina un feriado de la base de datos por su ID.
        /// </summary>
        /// <param name="id">El ID del feriado a eliminar.</param>
        /// <returns><c>true</c> si se eliminó el feriado con éxito; de lo contrario, <c>false</c>.</returns>
        public async Task<bool> DeleteAsync(int id)
        {
            try
            {
                // Returning false for an unknown Id makes repeated deletes harmless.
                var holiday = await _context.Holidays.FindAsync(id);
                if (holiday == null)
                {
                    return false;
                }

                _context.Holidays.Remove(holiday);
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al eliminar el feriado con ID {id}");
                throw; // Re-lanzar la excepción.
            }
        }

        #endregion
    }
}
