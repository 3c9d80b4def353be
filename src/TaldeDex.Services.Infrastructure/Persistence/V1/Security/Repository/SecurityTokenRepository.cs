/*
 * Creates, reads, updates and deletes rows in SecurityTokens, using the token string as the key
 * for FindAsync lookups. Unlike the employee repository, failures are logged and rethrown, so
 * callers receive the exception. CreateAsync retires a matching unused token for the same origin
 * and model in the same save that inserts the new one. DisableTokenByModelsAsync marks every token
 * for a model key and id as used and invalid.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Repository;

public class SecurityTokenRepository(
    NominaDBContext context,
    IMapper mapper,
    ILoggingService loggingService)
    : ISecurityTokenRepository
{
    private readonly NominaDBContext _context = context ?? throw new ArgumentNullException(nameof(context));
    private readonly ILoggingService _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
    private readonly IMapper _mapper = mapper;

    /// <summary>
    /// Returns null when the token is missing; a failing query is logged and thrown to the caller.
    /// </summary>
    public async Task<SecurityTokensDTO?> GetByTokenAsync(string token)
    {
        try
        {
            // AsNoTracking keeps the read entity out of the change tracker, so reading a token
            // never affects a later SaveChangesAsync.
            var securityToken = await _context.SecurityTokens
                .AsNoTracking()
                .FirstOrDefaultAsync(t => t.Token == token);

            return securityToken == null ? null : _mapper.Map<SecurityTokensDTO>(securityToken);
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, "Error al obtener el token: " + token);
            throw;
        }
    }

    public async Task<SecurityTokensDTO> CreateAsync(SecurityTokensDTO securityTokenDTO)
    {
        try
        {
            var entity = _mapper.Map<SecurityTokens>(securityTokenDTO);

            // The match requires the same Origin, ModelId and ModelKey, the same IsValid value as
            // the incoming token, and IsUsed false. Only the first such row is retired; any
            // further matching rows are left unchanged.
            var existingToken = await _context.SecurityTokens
                .FirstOrDefaultAsync(x => x.Origin == entity.Origin
                && x.ModelId == entity.ModelId
                && x.ModelKey == entity.ModelKey
                && x.IsValid == entity.IsValid
                && x.IsUsed == false);

            if (existingToken != null)
            {
                existingToken.IsValid = false;
                existingToken.IsUsed = true;
                _context.SecurityTokens.Update(existingToken);
            }

            // The retirement above and this insert are both pending on the context, so the single
            // SaveChangesAsync writes them together.
            _context.SecurityTokens.Add(entity);
            await _context.SaveChangesAsync();
            // Maps back from the saved entity, so the returned DTO carries any values the database
            // generated during the insert.
            return _mapper.Map<SecurityTokensDTO>(entity);
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, "Error al crear el token.");
            throw;
        }
    }

    public async Task<bool> UpdateAsync(SecurityTokensDTO securityTokenDTO)
    {
        try
        {
            // FindAsync treats Token as the key and checks entities already tracked by this
            // context before querying. An unknown token returns false without saving anything.
            var entity = await _context.SecurityTokens.FindAsync(securityTokenDTO.Token);
            if (entity == null)
                return false;

            // Copies the DTO's values onto the tracked entity in place, so the Update and save
            // that follow write the caller's values.
            _mapper.Map(securityTokenDTO, entity);

            _context.SecurityTokens.Update(entity);
            await _context.SaveChangesAsync();
            return true;
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, "Error al actualizar el token: " + securityTokenDTO.Token);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(string token)
    {
        try
        {
            var entity = await _context.SecurityTokens.FindAsync(token);
            if (entity == null)
                return false;

            _context.SecurityTokens.Remove(entity);
            await _context.SaveChangesAsync();
            return true;
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, "Error al eliminar el token: " + token);
            throw;
        }
    }

    /// <summary>
    /// Model is compared with ModelKey. If no tokens match, the list is empty, nothing is written,
    /// and the method still returns true.
    /// </summary>
    public async Task<bool> DisableTokenByModelsAsync(string Model, int ModelId)
    {
        try
        {
            var InfoToken = await _context.SecurityTokens.Where(x => x.ModelKey == Model && x.ModelId == ModelId)
                .ToListAsync();
            if (InfoToken == null)
                return false;

            foreach (var item in InfoToken)
            {
                item.IsUsed = true;
                item.IsValid = false;
            }

            // UpdateRange marks every loaded token as modified, so one SaveChangesAsync writes all
            // of them in a single call.
            _context.SecurityTokens.UpdateRange(InfoToken);
            await _context.SaveChangesAsync();
            return true;
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, $"Error al actualizar el token: {Model} =  {ModelId}");
            throw;
        }
    }
}
