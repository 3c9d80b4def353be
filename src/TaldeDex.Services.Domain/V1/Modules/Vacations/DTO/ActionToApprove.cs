/*
 * Two approval outcomes with implicit values Approve 0 and Reject 1.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Vacations.DTO
{
    public enum ActionToApprove
    {
        Approve, // Aprobar
        Reject   // Rechazar
    }
}
