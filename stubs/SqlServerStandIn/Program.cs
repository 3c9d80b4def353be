// SqlServerStandIn: a stand-in for SQL Server, which cannot be had on these machines. It is not
// SQL Server: it speaks SQL Server's wire protocol (TDS 7.4) on 127.0.0.1, answers what this
// program's EF Core SqlServer provider and Microsoft.Data.SqlClient send, and keeps the data in
// a SQLite file created from database/schema.sql.
//
// Settings (command line): --port 14330  --database nomina.db  --schema database/schema.sql
//                          --example-data stubs/SqlServerStandIn/example-data.sql (loaded into a new file)
using SqlServerStandIn;

var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
{
    ["port"] = "14330",
    ["database"] = "nomina.db",
    ["schema"] = Path.Combine("database", "schema.sql"),
};
for (int i = 0; i + 1 < args.Length; i += 2) settings[args[i].TrimStart('-')] = args[i + 1];

var engine = new SqlEngine(settings["database"], settings["schema"], settings.GetValueOrDefault("example-data"));
using var server = new TdsServer(engine, int.Parse(settings["port"]));
server.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port}, data in {Path.GetFullPath(settings["database"])}");
await Task.Delay(Timeout.Infinite);
