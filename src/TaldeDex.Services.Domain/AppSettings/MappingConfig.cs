/*
 * Registers AutoMapper maps between the domain's entity classes and their DTO counterparts in one
 * configuration. Each pair is mapped in both directions, so services can turn entities into DTOs
 * for output and DTOs back into entities on input.
 */
using AutoMapper;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Domain.Modules.Shared.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;

namespace TaldeDex.Services.Domain.AppSettings
{
    public class MappingConfig
    {
        /// <summary>
        /// Builds a fresh configuration on every call. Nothing here creates a mapper from it, so
        /// the caller must call CreateMapper on the returned object.
        /// </summary>
        public static MapperConfiguration RegisterMaps()
        {
            var mapperConfig = new MapperConfiguration(x =>
            {
                // ReverseMap also registers the DTO-to-entity direction, so each line adds two
                // maps. Members are matched by name, and no validation call is made here, so a
                // member renamed on only one side is simply left unmapped.
                x.CreateMap<User, UserDTO>().ReverseMap();
                x.CreateMap<UserNomina, UserNominaDTO>().ReverseMap();
                x.CreateMap<EmployeeInfo, EmployeeInfoDTO>().ReverseMap();
                x.CreateMap<Employee, EmployeeDTO>().ReverseMap();
                x.CreateMap<LoginResult, LoginResponseDTO>().ReverseMap();
                x.CreateMap<VacationPeriod, VacationPeriodDTO>().ReverseMap();
                x.CreateMap<VacationRequest, VacationRequestDTO>().ReverseMap();
                x.CreateMap<NotificacionTemplate, NotificacionTemplateDTO>().ReverseMap();
                x.CreateMap<EmailHeaderNotification, EmailHeaderNotificationDTO>().ReverseMap();
                x.CreateMap<SecurityTokens, SecurityTokensDTO>().ReverseMap();
                x.CreateMap<Holiday, HolidayDTO>().ReverseMap();
                x.CreateMap<EmployeeBankAccount, EmployeeBankAccountDTO>().ReverseMap();
                x.CreateMap<EmployeeOrganization, EmployeeOrganizationDTO>().ReverseMap();
                x.CreateMap<EmployeeStudies, EmployeeStudiesDTO>().ReverseMap();
                x.CreateMap<EmployeeFamily, EmployeeFamilyDTO>().ReverseMap();
                x.CreateMap<ConfigurationSetting, ConfigurationSettingDTO>().ReverseMap();

            });
            return mapperConfig;
        }
    }
}
