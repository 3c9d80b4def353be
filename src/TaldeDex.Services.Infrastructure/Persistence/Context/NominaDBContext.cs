using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;
using System;


namespace TaldeDex.Services.Infrastructure.Persistence.Context
{
    /// <summary>
    /// Contexto de base de datos para el acceso a los datos de la aplicación.
    /// </summary>
    public class NominaDBContext : DbContext
    {
        // Configuration interfaz utilizada para obtener configuraciones en clases que no admiten la inyección de dependencias mediante parámetros en los constructores.
        protected readonly IConfiguration Configuration;
        /// <summary>
        /// Held by the context, which does not read it.
        /// </summary>
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Construye a NominaDBContext
        /// </summary>
        public NominaDBContext(IConfiguration configuration, ILoggingService loggingService)
        {
            // Not null-checked, unlike the logging service. A missing configuration only fails
            // later in OnConfiguring.
            Configuration = configuration;
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));

        }


        /// <summary>
        /// Keyless entities below can be queried but never tracked, updated or saved, so they only
        /// suit read-only query results.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // - Registra entidad sin clave
            modelBuilder.Entity<EmployeeInfo>()
                .HasNoKey();

            modelBuilder.Entity<VacationPeriod>()
                .HasNoKey();

            modelBuilder.Entity<LoginResult>()
                .HasNoKey();

            // Desactivar la cláusula OUTPUT
            modelBuilder.Entity<VacationRequest>()
                 .ToTable("BoletaVacaciones", t => t.UseSqlOutputClause(false));
            // EF Core otherwise writes INSERT/UPDATE with an OUTPUT clause, which SQL Server
            // rejects on tables with enabled triggers. Removing this option breaks saves to such a
            // table.
            modelBuilder.Entity<Employee>()
                .ToTable("Funcionario", t => t.UseSqlOutputClause(false));

            // - Aplica las configuraciones de mapeo del modelo
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Runs each time a context instance is configured. If "DefaultConnection" is absent,
        /// UseSqlServer receives null and the context fails on first use.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseSqlServer(Configuration.GetConnectionString("DefaultConnection"));

        public DbSet<Employee> Employee { get; set; }

        public DbSet<EmployeeInfo> EmployeeInfo { get; set; }

        public DbSet<VacationPeriod> VacationPeriod { get; set; }

        public DbSet<LoginResult> LoginResult { get; set; }

        /// <summary>
        /// The property name differs from the mapped table, which is set to "BoletaVacaciones" in
        /// OnModelCreating.
        /// </summary>
        public DbSet<VacationRequest> VacationRequests { get; set; }

        public DbSet<NotificacionTemplate> NotificacionTemplate { get; set; }
        public DbSet<EmailHeaderNotification> EmailHeaderNotification { get; set; }
        public DbSet<SecurityTokens> SecurityTokens { get; set; }

        public DbSet<Holiday> Holidays { get; set; }

        public DbSet<EmployeeFamily> EmployeeFamily { get; set; }

        public DbSet<ConfigurationSetting> ConfigurationSetting { get; set; }
    }

}
