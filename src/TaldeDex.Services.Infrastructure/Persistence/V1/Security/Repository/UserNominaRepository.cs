/*
 * Finds an employee by exact Identification, with no trimming and no RelationId filter, unlike
 * EmployeeRepository, and maps it to UserNominaDTO. Any exception results in null, and nothing is
 * logged.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Repository;


public class UserNominaRepository(
    NominaDBContext context,
    IMapper mapper) : IUserNominaRepository
{
    private readonly NominaDBContext _context = context;
    private readonly IMapper _mapper = mapper;

    public async Task<UserNominaDTO> GetByIdentificationAsync(string identification)
    {
        try
        {
            var user = await _context.Employee
                          .FirstOrDefaultAsync(u => u.Identification == identification);

            // When no row matches, user is null and is passed straight to the mapper, so the
            // result then depends on the AutoMapper configuration.
            return _mapper.Map<UserNominaDTO>(user);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
