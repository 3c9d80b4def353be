using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Repository
{
    /// <summary>
    /// Repositorio que gestiona los familiares de los funcionarios en la base de datos.
    /// </summary>
    public class EmployeeFamilyRepository : IEmployeeFamilyRepository
    {
        private readonly NominaDBContext _context;
        private readonly IMapper _mapper;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="EmployeeFamilyRepository"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">Se lanza cuando alguno de los parámetros es nulo.</exception>
        public EmployeeFamilyRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
        }

        /// <summary>
        /// Familiares con sus descripciones de sexo, parentesco y estado civil.
        /// </summary>
        private IQueryable<EmployeeFamily> WithLookups() => _context.EmployeeFamily.AsNoTracking()
            .Include(x => x.Gender)
            .Include(x => x.FamilyRelationship)
            .Include(x => x.MaritalStatus);

        /// <summary>
        /// Obtiene un familiar por su ID.
        /// </summary>
        /// <returns>El familiar si existe; de lo contrario, null.</returns>
        public async Task<EmployeeFamilyDTO> GetByIdAsync(int id)
        {
            try
            {
                var family = await WithLookups().FirstOrDefaultAsync(x => x.Id == id);
                return family != null ? _mapper.Map<EmployeeFamilyDTO>(family) : null;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al obtener el familiar con ID {id}");
                return null;
            }
        }

        /// <summary>
        /// Obtiene los familiares de un funcionario.
        /// </summary>
        public async Task<IEnumerable<EmployeeFamilyDTO>> GetByEmployeeIdAsync(int employeeId)
        {
            try
            {
                var family = await WithLookups().Where(x => x.EmployeeId == employeeId).ToListAsync();
                return _mapper.Map<IEnumerable<EmployeeFamilyDTO>>(family);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al obtener los familiares del funcionario {employeeId}");
                return new List<EmployeeFamilyDTO>();
            }
        }

        /// <summary>
        /// Crea un familiar; el resultado lleva el ID generado.
        /// </summary>
        public async Task<EmployeeFamilyDTO> CreateAsync(EmployeeFamilyDTO employeeFamilyDTO)
        {
            try
            {
                var family = _mapper.Map<EmployeeFamily>(employeeFamilyDTO);
                _context.EmployeeFamily.Add(family);
                await _context.SaveChangesAsync();
                return _mapper.Map<EmployeeFamilyDTO>(family);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al crear el familiar.");
                throw;
            }
        }

        /// <summary>
        /// Actualiza un familiar existente.
        /// </summary>
        /// <returns><c>true</c> si se actualizó; <c>false</c> si no existe.</returns>
        public async Task<bool> UpdateAsync(EmployeeFamilyDTO employeeFamilyDTO)
        {
            try
            {
                var family = await _context.EmployeeFamily.FindAsync(employeeFamilyDTO.Id);
                if (family == null)
                {
                    return false;
                }

                _mapper.Map(employeeFamilyDTO, family);
                _context.EmployeeFamily.Update(family);
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al actualizar el familiar con ID {employeeFamilyDTO.Id}");
                throw;
            }
        }

        /// <summary>
        /// Elimina un familiar por su ID.
        /// </summary>
        /// <returns><c>true</c> si se eliminó; <c>false</c> si no existe.</returns>
        public async Task<bool> DeleteAsync(int id)
        {
            try
            {
                var family = await _context.EmployeeFamily.FindAsync(id);
                if (family == null)
                {
                    return false;
                }

                _context.EmployeeFamily.Remove(family);
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, $"Error al eliminar el familiar con ID {id}");
                throw;
            }
        }
    }
}
