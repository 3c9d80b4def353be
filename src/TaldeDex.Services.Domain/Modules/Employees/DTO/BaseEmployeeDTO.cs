/*
 * Carries the core employee fields outside the data layer, matching BaseEmployee property for
 * property, with a ToString that renders every field into one line of text.
 */
namespace TaldeDex.Services.Domain.Modules.Employees.DTO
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
        /// Nullable value fields print the text null when empty, while null strings interpolate as
        /// nothing. For Id 5, FullName null and Status false, the text starts "Id =&gt; 5, FullName
        /// =&gt;  , " and later holds "Status =&gt;  False".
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
