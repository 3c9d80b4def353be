/*
 * Lists the two choices an approver can make: Approve is 0 and Reject is 1.
 */
using System.Text.Json.Serialization;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO
{
    public enum ActionToApprove
    {
        Approve,
        Reject
    }
}
