/*
 * Lets authorized callers browse the JSON log files in a logs folder under the content root. One
 * endpoint lists the file names; the other reads one file line by line and returns the newest
 * entries matching an optional level and date range. Each line is parsed as a JSON object and
 * falls back to a raw wrapper when parsing fails, so malformed lines still reach the results.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Core.Domain;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.General;

/// <summary>
/// Logs Controller to list and read log files.
/// </summary>
[ApiController]
[Route("api/v1/logs")]
[Authorize]
public class LogsController : ControllerBase
{
    /// <summary>
    /// Supplies ContentRootPath, the base of the logs folder in both endpoints.
    /// </summary>
    private readonly IWebHostEnvironment _env;

    public LogsController(IWebHostEnvironment env)
    {
        _env = env;
    }

    [HttpGet("files")]
    public IActionResult GetAvailableLogFiles()
    {
        var logPath = Path.Combine(_env.ContentRootPath, "logs");
        var response = new BaseResponse<IEnumerable<string>>();

        if (!Directory.Exists(logPath))
        {
            response.Status = false;
            response.StatusCode = "NOT_FOUND";
            response.Message = "Log folder not found.";

            return NotFound(response);
        }

        // Only file names are returned, not paths; descending name order puts the newest month
        // first when names differ only in a year-month suffix.
        var files = Directory.GetFiles(logPath, "*.json")
            .Select(Path.GetFileName)
            .OrderByDescending(name => name)
            .ToList();

        response.Status = true;
        response.StatusCode = "SUCCESS";
        response.Message = string.Format("INF006: Records listed successfully.", "log files");
        response.Data = files;

        return Ok(response);
    }

    [HttpGet("latest")]
    public async Task<IActionResult> GetLatestLogsAsync(
        [FromQuery] int lines = 100,
        [FromQuery] string? level = null,
        [FromQuery] DateTime? startDate = null,
        [FromQuery] DateTime? endDate = null,
        [FromQuery] string? fileName = null)
    {
        // Without a fileName, the current month's file is read, with the month taken from local
        // server time.
        fileName ??= $"VALMEBEX_TALDEDEX_SERVICES_{DateTime.Now:yyyyMM}.json";
        // Path.GetFileName drops any directory part of the query value, so only files directly
        // inside the logs folder can be opened.
        var filePath = Path.Combine(_env.ContentRootPath, "logs", Path.GetFileName(fileName));

        var response = new BaseResponse<IEnumerable<Dictionary<string, object>>>();

        if (!System.IO.File.Exists(filePath))
        {
            response.Status = false;
            response.StatusCode = "NOT_FOUND";
            response.Message = $"Log file not found: {fileName}";

            return NotFound(response);
        }

        try
        {
            // An end date with no time part is widened to the last tick of that day, so day D at
            // midnight includes every entry logged on D up to 23:59:59.9999999.
            if (endDate.HasValue && endDate.Value.TimeOfDay == TimeSpan.Zero)
            {
                endDate = endDate.Value.Date.AddDays(1).AddTicks(-1);
            }

            var allLines = new List<string>();

            // FileShare.ReadWrite lets the file open while a logger still holds it for writing;
            // the whole file is read into memory before filtering.
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fs))
            {
                string? line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    allLines.Add(line);
                }

                // Filtering runs newest-first, so Take returns at most lines matching entries
                // counted from the end of the file; a lines value of 0 or less returns none.
                var filters = allLines
                    .AsEnumerable()
                    .Reverse() // Assuming the most recent entries are at the end of the file
                    .Select(line =>
                    {
                        try
                        {
                            return JsonSerializer.Deserialize<Dictionary<string, object>>(line);
                        }
                        catch
                        {
                            // Such raw entries have no Level key, so they are dropped whenever a
                            // level filter is given.
                            return new Dictionary<string, object> { { "raw", line } };
                        }
                    })
                    .Where(entry =>
                    {
                        var matchesLevel = string.IsNullOrWhiteSpace(level) ||
                            (entry.TryGetValue("Level", out var logLevel) && logLevel?.ToString()?.Equals(level, StringComparison.OrdinalIgnoreCase) == true);

                        // Make sure the date comparison is based on the log entry timestamp
                        var matchesDate = true;
                        // Entries whose Timestamp is missing or unparseable are never excluded by
                        // the date range; only the level filter can drop them.
                        if (entry.TryGetValue("Timestamp", out var logTimestamp) && DateTime.TryParse(logTimestamp?.ToString(), out var logDate))
                        {
                            if (startDate.HasValue && logDate < startDate.Value)
                                matchesDate = false;

                            if (endDate.HasValue && logDate > endDate.Value)
                                matchesDate = false;
                        }

                        return matchesLevel && matchesDate;
                    })
                    .Take(lines);

                response.Status = true;
                response.StatusCode = "SUCCESS";
                response.Message = string.Format("INF006: Records listed successfully.", "logs");
                response.Data = filters;

                return Ok(response);
            }
        }
        catch (Exception ex)
        {
            response.Status = false;
            response.StatusCode = "INTERNAL_SERVER_ERROR";
            response.Message = "ERR007: Execute service Error.";

            return StatusCode(StatusCodes.Status500InternalServerError, response);
        }
    }
}
