/*
 * Carries the core employee fields as plain properties, all nullable except the integer Id.
 * ToString flattens them into one diagnostic line, and derived DTOs inherit that output.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Employees.DTO
{
    public class BaseEmployeeDTO
    {
        public int Id { get; set; }
        
        public string? FullName { get; set; }        

        public string? PreferredFullName { get; set; }

        public string? Identification { get; set; }

        public string? WorkEmail { get; set; }

        public string? PersonalEmail { get; set; }

        public bool? Status { get; set; }

        public int? SupervisorId { get; set; }

        public bool? IsFirstAccess { get; set; }
        
        public int? RelationId { get; set; }

        /// <summary>
        /// Builds comma-separated "Name =&gt;  value" pairs. Null strings interpolate as empty
        /// text, while each nullable bool or int is written as the word null. For example, FullName
        /// null and SupervisorId 7 give "FullName =&gt;  , " and "SupervisorId =&gt;  7".
        /// </summary>
        public override string ToString()
        {
            return $"Id => {Id}, " +
                    $"FullName =>  {FullName}, " +
                    $"PreferredFullName =>  {PreferredFullName}, " +
                    $"Identification =>  {Identification}, " +
                    $"WorkEmail =>  {WorkEmail}, " +
                    $"PersonalEmail =>  {PersonalEmail}, " +
                    $"Status =>  {(Status.HasValue ? Status.Value.ToString() : "null")}, " +
                    $"SupervisorId =>  {(SupervisorId.HasValue ? SupervisorId.Value.ToString() : "null")}, " +
                    $"IsFirstAccess =>  {(IsFirstAccess.HasValue ? IsFirstAccess.Value.ToString() : "null")}, " +
                    $"RelationId =>  {(RelationId.HasValue ? RelationId.Value.ToString() : "null")}";
        }
    }
}
