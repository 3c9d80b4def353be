using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Core.Domain;
using System.Text.Json;

namespace TaldeDex.Services.PublicApi.Controllers.V1
{
    /// <summary>
    /// Provides API endpoints for accessing log files and entries in the application.
    /// </summary>
    /// <remarks>The LogsController exposes endpoints to list available log files and retrieve the latest log
    /// entries with optional filtering by log level, date, and line count. All logs are stored in JSON format and
    /// rotated monthly. This controller is intended for infrastructure and operational use, such as monitoring and
    /// diagnostics.</remarks>
    [ApiController]
    [Route("api/v1/logs")]
    [Authorize]
    public class LogsController : ControllerBase
    {
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Initializes a new instance of the LogsController class with the specified web host environment.
        /// </summary>
        /// <param name="env">The IWebHostEnvironment instance that provides information about the hosting environment and file paths. Cannot be
        /// null.</param>
        public LogsController(IWebHostEnvironment env)
        {
            _env = env;
        }

        /// <summary>
        /// Returns all available monthly log files with descending order and response model consistent with the system.
        /// </summary>
        [HttpGet("files")]
        public IActionResult GetAvailableLogFiles()
        {
            string logsDirectory = Path.Combine(_env.ContentRootPath, "logs");
            var response = new BaseResponse<IEnumerable<string>>();

            if (!Directory.Exists(logsDirectory))
            {
                response.Status = false;
                response.StatusCode = "NOT_FOUND";
                response.Message = "Log folder not found.";
                return NotFound(response);
            }

            var files = Directory.GetFiles(logsDirectory, "*.json")
                .Select(Path.GetFileName)
                .OrderByDescending(name => name)
                .ToList();

            response.Status = true;
            response.StatusCode = "SUCCESS";
            response.Message = string.Format("INF006: Records listed successfully.", "log files");
            response.Data = files;

            return Ok(response);
        }

        /// <summary>
        /// Gets the latest log entries (JSON format), with optional filters.
        /// </summary>
        /// <param name="lines">The maximum number of lines to return. Defaults to 100 if not specified.</param>
        /// <param name="level">The log level to filter by, such as Information, Warning, or Error. If null, no level filtering is applied.</param>
        /// <param name="startDate">The inclusive start date and time for filtering log entries. If null, no lower bound is applied.</param>
        /// <param name="endDate">The inclusive end date and time for filtering log entries. If null, no upper bound is applied.</param>
        /// <param name="fileName">The name of the log file to search. If null, defaults to the current monthly log file.</param>
        [HttpGet("latest")]
        public async Task<IActionResult> GetLatestLogsAsync(
            [FromQuery] int lines = 100,
            [FromQuery] string? level = null,
            [FromQuery] DateTime? startDate = null,
            [FromQuery] DateTime? endDate = null,
            [FromQuery] string? fileName = null)
        {
            var currentFile = Path.GetFileName(fileName) ?? $"VALMEBEX_TALDEDEX_SERVICES_{DateTime.Now:yyyyMM}.json";
            var logFilePath = Path.Combine(_env.ContentRootPath, "logs", currentFile);

            // Instantiate BaseResponse<T> once for all response returns
            var response = new BaseResponse<IEnumerable<Dictionary<string, object?>>>();

            if (!System.IO.File.Exists(logFilePath))
            {
                response.Status = false;
                response.StatusCode = "NOT_FOUND";
                response.Message = $"Log file not found: {currentFile}";
                return NotFound(response);
            }

            try
            {
                // If endDate is provided with date only (00:00:00), extend to the end of the day.
                if (endDate.HasValue && endDate.Value.TimeOfDay == TimeSpan.Zero)
                {
                    endDate = endDate.Value.Date.AddDays(1).AddTicks(-1);
                }

                var allLines = new List<string>();
                using (var fs = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(fs))
                {
                    string? line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        allLines.Add(line);
                    }
                }

                var parsed = allLines
                    .AsEnumerable()
                    .Reverse() // newest first
                    .Select(line =>
                    {
                        try
                        {
                            return JsonSerializer.Deserialize<Dictionary<string, object?>>(line)!;
                        }
                        catch
                        {
                            return new Dictionary<string, object?> { ["raw"] = line };
                        }
                    })
                    .Where(entry =>
                    {
                        // Level
                        var levelOk = string.IsNullOrWhiteSpace(level)
                            ? true
                            : entry.TryGetValue("Level", out var lvl) &&
                              lvl != null &&
                              lvl.ToString()?.Equals(level, StringComparison.OrdinalIgnoreCase) == true;

                        // Date (expected entry["Timestamp"])
                        var dateOk = true;
                        if (entry.TryGetValue("Timestamp", out var ts) && DateTime.TryParse(ts?.ToString(), out var dt))
                        {
                            if (startDate.HasValue && dt < startDate.Value) dateOk = false;
                            if (endDate.HasValue && dt > endDate.Value) dateOk = false;
                        }

                        return levelOk && dateOk;
                    })
                    .Take(lines);

                // Build response with BaseResponse<T>
                response.Status = true;
                response.StatusCode = "SUCCESS";
                response.Message = string.Format("INF006: Records listed successfully.", "logs");
                response.Data = parsed;

                return Ok(response);
            }
            catch (Exception)
            {
                response.Status = false;
                response.StatusCode = "INTERNAL_SERVER_ERROR";
                response.Message = "ERR007: Execute service Error.";
                return StatusCode(StatusCodes.Status500InternalServerError, response);
            }
        }
    }
}
