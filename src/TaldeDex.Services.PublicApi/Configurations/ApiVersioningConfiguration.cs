using Asp.Versioning;

namespace TaldeDex.Services.PublicApi.Configurations;

/// <summary>
/// Class with logic to configure API versioning.
/// </summary>
public static class ApiVersioningConfiguration
{
    /// <summary>
    /// Add API ApiVersioning to service.
    /// </summary>
    /// <param name="services">Collection of instances that the programmer recorded. </param>
    /// <returns>IServiceCollection modified.</returns>
    public static IServiceCollection AddApiVersioningConfiguration(this IServiceCollection services)
    {
        // Configura el versionado de la API
        services.AddApiVersioning(options =>
        {
            // Requests that name no version are treated as 1.0 and are not rejected.
            options.DefaultApiVersion = new ApiVersion(1, 0);
            options.AssumeDefaultVersionWhenUnspecified = true;
            options.ReportApiVersions = true;

            // The version is read from either the URL segment or the X-Api-Version header, because
            // the two readers are combined.
            options.ApiVersionReader = ApiVersionReader.Combine(
                new UrlSegmentApiVersionReader(),
                new HeaderApiVersionReader("X-Api-Version")
            );
        })
            .AddApiExplorer(options =>
            {
                options.GroupNameFormat = "'v'VVV"; // Formato del grupo (v1, v2, etc.)
                // The explorer replaces the {version:apiVersion} route token with the concrete
                // version, so documented paths read api/v1/....
                options.SubstituteApiVersionInUrl = true;
            });

        return services;
    }
}
