// Stand-in for SQL Server (not SQL Server): runs the translated statements on a SQLite file and
// hands back typed result sets for the TDS layer.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>SQL Server column types that the results carry.</summary>
public enum SqlType { Int, BigInt, SmallInt, Bit, Float, Decimal, NVarChar, VarBinary, DateTime2, Date }

public sealed record Column(string Name, SqlType Type, int Scale = 0);

/// <summary>What one statement gave: its result set (if any) and the rows it changed.</summary>
public sealed class StatementResult
{
    public List<Column> Columns { get; } = new();
    public List<object[]> Rows { get; } = new();
    public int RowsAffected { get; set; }
    public string Verb { get; set; } = "";
}

/// <summary>The database: a SQLite file created from database/schema.sql, and its procedures.</summary>
public sealed class SqlEngine
{
    private readonly string _connectionString;
    private readonly Dictionary<string, Procedure> _procedures = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Opens the file; a new file gets the tables of schema.sql and, when exampleData names a
    /// script, that script's rows. The procedures of schema.sql are read on every start.
    /// </summary>
    public SqlEngine(string databaseFile, string schemaFile, string exampleData = null)
    {
        bool isNew = !File.Exists(databaseFile);
        _connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile, DefaultTimeout = 30 }.ToString();
        var batches = TSql.SplitBatches(File.ReadAllText(schemaFile)).ToList();
        foreach (var batch in batches.Where(IsProcedure))
        {
            var procedure = TSql.ParseProcedure(batch);
            _procedures[procedure.Name] = procedure;
        }
        if (!isNew) return;

        using var connection = Open();
        using (var wal = connection.CreateCommand())
        {
            wal.CommandText = "PRAGMA journal_mode=WAL;";
            wal.ExecuteNonQuery();
        }
        var scripts = batches.Where(b => !IsProcedure(b)).ToList();
        if (exampleData != null) scripts.AddRange(TSql.SplitBatches(File.ReadAllText(exampleData)));
        foreach (var batch in scripts)
        {
            if (Regex.IsMatch(batch, @"^\s*CREATE\s+TRIGGER", RegexOptions.IgnoreCase))
            {
                using var trigger = connection.CreateCommand();
                trigger.CommandText = TSql.TriggerToSqlite(batch);
                trigger.ExecuteNonQuery();
                continue;
            }
            foreach (var statement in TSql.SplitStatements(batch))
                Execute(connection, statement, new Dictionary<string, object>());
        }
    }

    private static bool IsProcedure(string batch) => Regex.IsMatch(batch, @"^\s*CREATE\s+PROC", RegexOptions.IgnoreCase);

    public SqliteConnection Open()
    {
        var connection = new SqliteConnection(_connectionString);
        connection.Open();
        return connection;
    }

    /// <summary>Runs a batch of statements with the given parameters (names with their @).</summary>
    public List<StatementResult> Execute(SqliteConnection connection, string batch, IDictionary<string, object> parameters)
    {
        var results = new List<StatementResult>();
        foreach (var statement in TSql.SplitStatements(batch))
        {
            // SET statements are dropped without being run, so options such as NOCOUNT have no
            // effect here, whereas SQL Server applies them and SET NOCOUNT ON stops its row
            // counts.
            if (Regex.IsMatch(statement, @"^SET\s", RegexOptions.IgnoreCase)) continue;
            var exec = Regex.Match(statement, @"^EXEC(?:UTE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
                results.AddRange(ExecuteProcedure(connection, exec.Groups[1].Value, exec.Groups[2].Value, parameters));
            else
                results.Add(ExecuteStatement(connection, statement, parameters));
        }
        return results;
    }

    /// <summary>EXEC name @a = @p0, ... or EXEC name @p0, ...: binds by name or by position.</summary>
    private List<StatementResult> ExecuteProcedure(SqliteConnection connection, string name, string argumentText,
                                                   IDictionary<string, object> parameters)
    {
        if (!_procedures.TryGetValue(name, out var procedure))
            throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var arguments = argumentText.Trim().Length == 0 ? new List<string>() : TSql.SplitList(argumentText);
        for (int i = 0; i < arguments.Count; i++)
        {
            var named = Regex.Match(arguments[i], @"^(@\w+)\s*=\s*(.+)$", RegexOptions.Singleline);
            var target = named.Success ? named.Groups[1].Value : procedure.Parameters[i];
            values[target] = Evaluate(named.Success ? named.Groups[2].Value.Trim() : arguments[i], parameters);
        }
        // A parameter the call leaves out becomes NULL, even where the procedure declares a
        // default; SQL Server uses the declared default, or fails when there is none.
        foreach (var parameter in procedure.Parameters) values.TryAdd(parameter, null);
        return procedure.Body.SelectMany(statement => Execute(connection, statement, values)).ToList();
    }

    private static object Evaluate(string argument, IDictionary<string, object> parameters)
    {
        if (argument.StartsWith('@'))
            return parameters.TryGetValue(argument, out var value) ? value
                : throw new InvalidOperationException($"Must declare the scalar variable \"{argument}\".");
        if (argument.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return null;
        var literal = Regex.Match(argument, @"^N?'(.*)'$", RegexOptions.Singleline);
        if (literal.Success) return literal.Groups[1].Value.Replace("''", "'");
        return decimal.Parse(argument, CultureInfo.InvariantCulture);
    }

    private static StatementResult ExecuteStatement(SqliteConnection connection, string statement, IDictionary<string, object> parameters)
    {
        var sql = TSql.ToSqlite(statement);
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, ToSqlite(value));

        var result = new StatementResult { Verb = Regex.Match(statement, @"^\w+").Value.ToUpperInvariant() };
        using var reader = command.ExecuteReader();
        var declared = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
        {
            try { declared[i] = reader.GetDataTypeName(i); } catch (InvalidOperationException) { }
        }
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            result.Rows.Add(row);
        }
        var casts = TSql.CastTypes(sql);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            var (type, scale) = TypeOf(i < casts.Count ? casts[i] : null)
                                ?? TypeOf(declared[i])
                                ?? TypeOfValues(result.Rows.Select(r => r[i]));
            // an expression without an alias has no name, as in SQL Server
            var name = reader.GetName(i);
            result.Columns.Add(new Column(Regex.IsMatch(name, @"^\w+$") ? name : "", type, scale));
        }
        reader.Close();
        result.RowsAffected = result.Verb == "SELECT" ? result.Rows.Count : Math.Max(reader.RecordsAffected, 0);
        return result;
    }

    /// <summary>
    /// Decimals are bound as doubles, so they carry binary floating-point error, while SQL Server
    /// keeps decimal values exact; booleans go in as 1 or 0.
    /// </summary>
    private static object ToSqlite(object value) => value switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => TSql.FormatDate(d),
        decimal m => (double)m,
        _ => value,
    };

    /// <summary>The SQL Server type for a type name; null for none or for a bare SQLite storage class.</summary>
    private static (SqlType, int)? TypeOf(string typeName)
    {
        if (typeName == null) return null;
        var m = Regex.Match(typeName, @"^(\w+)(?:\s*\(\s*\d+\s*(?:,\s*(\d+)\s*)?\))?", RegexOptions.IgnoreCase);
        // A DECIMAL or NUMERIC with no scale gets scale 2 here, and so does MONEY; in SQL Server a
        // decimal without a scale has scale 0 and money has four decimal places.
        int scale = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 2;
        // TINYINT columns come back typed as smallint, and DATETIME and SMALLDATETIME come back as
        // datetime2, unlike SQL Server, which reports each column as its own type.
        return m.Groups[1].Value.ToUpperInvariant() switch
        {
            "INT" => (SqlType.Int, 0),
            "BIGINT" => (SqlType.BigInt, 0),
            "SMALLINT" or "TINYINT" => (SqlType.SmallInt, 0),
            "BIT" => (SqlType.Bit, 0),
            "FLOAT" => (SqlType.Float, 0),
            "DECIMAL" or "NUMERIC" or "MONEY" => (SqlType.Decimal, scale),
            "NVARCHAR" or "VARCHAR" or "NCHAR" or "CHAR" or "NTEXT" => (SqlType.NVarChar, 0),
            "VARBINARY" or "BINARY" or "IMAGE" => (SqlType.VarBinary, 0),
            "DATETIME2" or "DATETIME" or "SMALLDATETIME" => (SqlType.DateTime2, 0),
            "DATE" => (SqlType.Date, 0),
            _ => null,
        };
    }

    private static (SqlType, int) TypeOfValues(IEnumerable<object> values)
    {
        var present = values.Where(v => v != null).ToList();
        return present.FirstOrDefault() switch
        {
            long => present.All(v => v is long l && l is >= int.MinValue and <= int.MaxValue) ? (SqlType.Int, 0) : (SqlType.BigInt, 0),
            double => (SqlType.Float, 0),
            byte[] => (SqlType.VarBinary, 0),
            _ => (SqlType.NVarChar, 0),
        };
    }
}
