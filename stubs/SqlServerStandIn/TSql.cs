// Stand-in for SQL Server (not SQL Server): turns the T-SQL that this program's EF Core SqlServer
// provider, its given SQL and database/schema.sql send into SQLite statements.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>A stored procedure from schema.sql: its parameters in order and its body statements.</summary>
public sealed record Procedure(string Name, IReadOnlyList<string> Parameters, IReadOnlyList<string> Body);

/// <summary>The T-SQL dialect this stand-in understands, and its SQLite form.</summary>
public static class TSql
{
    /// <summary>The one sortable text form in which every date and time is stored.</summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

    public static string FormatDate(DateTime value) => value.ToString(DateFormat, CultureInfo.InvariantCulture);

    /// <summary>Batches of a script, split at lines that hold only GO, without whole-line comments.</summary>
    public static IEnumerable<string> SplitBatches(string script) =>
        Regex.Split(Regex.Replace(script, @"^\s*--.*$", "", RegexOptions.Multiline), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
             .Where(b => !string.IsNullOrWhiteSpace(b));

    /// <summary>Statements of a batch, split at semicolons outside literals, brackets and parentheses.</summary>
    public static List<string> SplitStatements(string sql)
    {
        var result = new List<string>();
        var current = new StringBuilder();
        int depth = 0;
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'' || c == '[')
            {
                int end = SkipQuoted(sql, i);
                current.Append(sql, i, end - i);
                i = end - 1;
                continue;
            }
            if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                current.Append('\n');
                continue;
            }
            if (c == '(') depth++;
            if (c == ')') depth--;
            if (c == ';' && depth == 0)
            {
                AddStatement(result, current);
                continue;
            }
            current.Append(c);
        }
        AddStatement(result, current);
        return result;
    }

    private static void AddStatement(List<string> result, StringBuilder current)
    {
        var text = current.ToString().Trim();
        if (text.Length > 0) result.Add(text);
        current.Clear();
    }

    /// <summary>Index just past the literal or bracketed name that starts at start.</summary>
    private static int SkipQuoted(string sql, int start)
    {
        char close = sql[start] == '[' ? ']' : '\'';
        int i = start + 1;
        while (i < sql.Length)
        {
            if (sql[i] == close)
            {
                if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                return i + 1;
            }
            i++;
        }
        return sql.Length;
    }

    /// <summary>Parses CREATE PROCEDURE name @a TYPE, ... AS BEGIN ... END.</summary>
    public static Procedure ParseProcedure(string batch)
    {
        var m = Regex.Match(batch, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?(.*?)\bAS\s+BEGIN\b(.*)\bEND\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (!m.Success) throw new FormatException("Unsupported CREATE PROCEDURE: " + batch.Trim().Split('\n')[0]);
        var parameters = Regex.Matches(m.Groups[2].Value, @"@\w+").Select(p => p.Value).ToList();
        return new Procedure(m.Groups[1].Value, parameters, SplitStatements(m.Groups[3].Value));
    }

    /// <summary>
    /// CREATE TRIGGER name ON table AFTER INSERT AS BEGIN ... END as a SQLite row trigger, where
    /// SELECT column FROM inserted reads the new row.
    /// </summary>
    public static string TriggerToSqlite(string batch)
    {
        const RegexOptions ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        var m = Regex.Match(batch, @"^\s*CREATE\s+TRIGGER\s+\[?(\w+)\]?\s+ON\s+\[?(\w+)\]?\s+(?:AFTER|FOR)\s+(INSERT|UPDATE|DELETE)\s+AS\s+BEGIN\b(.*)\bEND\s*;?\s*$", ci);
        if (!m.Success) throw new FormatException("Unsupported CREATE TRIGGER: " + batch.Trim().Split('\n')[0]);
        var body = SplitStatements(m.Groups[4].Value)
            .Where(s => !Regex.IsMatch(s, @"^SET\s", ci))
            .Select(s => ToSqlite(Regex.Replace(s, @"SELECT\s+(\w+)\s+FROM\s+inserted\b", "SELECT NEW.$1", ci)) + ";");
        // The trigger fires once per row here, with NEW standing for that row, while SQL Server
        // fires a trigger once per statement with all new rows in inserted.
        return $"CREATE TRIGGER {m.Groups[1].Value} AFTER {m.Groups[3].Value} ON {m.Groups[2].Value} FOR EACH ROW BEGIN {string.Join(" ", body)} END";
    }

    /// <summary>Splits text at commas outside literals and parentheses.</summary>
    public static List<string> SplitList(string text)
    {
        var items = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\'' || c == '[') { i = SkipQuoted(text, i) - 1; continue; }
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (c == ',' && depth == 0) { items.Add(text[start..i].Trim()); start = i + 1; }
        }
        items.Add(text[start..].Trim());
        return items;
    }

    /// <summary>
    /// The type that a select item names by a CAST(... AS type) outside parentheses, one item a
    /// result column; null where the item has none.
    /// </summary>
    public static List<string> CastTypes(string statement)
    {
        var m = Regex.Match(statement, @"^\s*SELECT\s+(?:DISTINCT\s+)?", RegexOptions.IgnoreCase);
        if (!m.Success) return new List<string>();
        var rest = statement[m.Length..];
        // the select list ends at the first FROM outside parentheses and literals
        int depth = 0, end = rest.Length;
        for (int i = 0; i < rest.Length; i++)
        {
            char c = rest[i];
            if (c == '\'' || c == '[') { i = SkipQuoted(rest, i) - 1; continue; }
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && Regex.IsMatch(rest[i..Math.Min(rest.Length, i + 6)], @"^FROM\b", RegexOptions.IgnoreCase)
                     && (i == 0 || !char.IsLetterOrDigit(rest[i - 1])))
            {
                end = i;
                break;
            }
        }
        return SplitList(rest[..end]).Select(CastTypeOf).ToList();
    }

    private static string CastTypeOf(string item)
    {
        int depth = 0;
        for (int i = 0; i < item.Length; i++)
        {
            char c = item[i];
            if (c == '\'' || c == '[') { i = SkipQuoted(item, i) - 1; continue; }
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && string.Compare(item, i, "CAST(", 0, 5, StringComparison.OrdinalIgnoreCase) == 0
                     && (i == 0 || !char.IsLetterOrDigit(item[i - 1])))
            {
                var inner = item[(i + 5)..CloseParen(item, i + 4)];
                var typeMatch = Regex.Match(inner, @"\bAS\s+(\w+(?:\s*\(\s*\d+\s*(?:,\s*\d+\s*)?\))?)\s*$", RegexOptions.IgnoreCase);
                return typeMatch.Success ? typeMatch.Groups[1].Value : null;
            }
        }
        return null;
    }

    /// <summary>Index of the parenthesis that closes the one at open.</summary>
    private static int CloseParen(string text, int open)
    {
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\'' || c == '[') { i = SkipQuoted(text, i) - 1; continue; }
            if (c == '(') depth++;
            else if (c == ')' && --depth == 0) return i;
        }
        throw new FormatException("Unbalanced parentheses: " + text);
    }

    /// <summary>Translates one T-SQL statement into SQLite.</summary>
    public static string ToSqlite(string statement)
    {
        // Literals are set aside, so that only code is rewritten.
        var literals = new List<string>();
        var code = new StringBuilder();
        for (int i = 0; i < statement.Length; i++)
        {
            if (statement[i] == '\'')
            {
                int end = SkipQuoted(statement, i);
                literals.Add(statement[i..end]);
                code.Append('\u0001').Append(literals.Count - 1).Append('\u0002');
                i = end - 1;
            }
            else code.Append(statement[i]);
        }
        var sql = code.ToString();
        const RegexOptions ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        sql = Regex.Replace(sql, @"(?<![\w\]])N(?=\u0001)", "");
        // Only the exact form INT IDENTITY(1,1) NOT NULL PRIMARY KEY becomes an autoincrement key;
        // other IDENTITY seeds, steps or layouts are passed on untranslated.
        sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+NOT\s+NULL\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL", ci);
        sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "(2147483647)", ci);
        // changes() counts only the rows of the last INSERT, UPDATE or DELETE, whereas @@ROWCOUNT
        // in SQL Server also counts the rows a SELECT returned.
        sql = Regex.Replace(sql, @"@@ROWCOUNT", "changes()", ci);
        sql = Regex.Replace(sql, @"\bscope_identity\s*\(\s*\)", "last_insert_rowid()", ci);

        // TOP becomes a LIMIT at the end only for a SELECT that starts the statement; TOP in a
        // subquery, or TOP with PERCENT or WITH TIES, is not translated, though SQL Server accepts
        // them.
        var top = Regex.Match(sql, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s*", ci);
        if (top.Success) sql = top.Groups[1].Value + sql[top.Length..] + " LIMIT " + top.Groups[2].Value;

        var output = Regex.Match(sql, @"\s+OUTPUT\s+(.+?)(?=\s+VALUES\b|\s+WHERE\b|\s+SELECT\b|\s*$)", ci);
        if (output.Success)
        {
            var columns = Regex.Replace(output.Groups[1].Value, @"\bINSERTED\.", "", ci);
            sql = sql.Remove(output.Index, output.Length) + " RETURNING " + columns;
        }

        sql = RewriteCalls(sql);
        return Regex.Replace(sql, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);
    }

    /// <summary>
    /// These rewrites differ from SQL Server in places: DATEDIFF ignores its first argument and
    /// always gives whole days between the two values, CONVERT drops a style argument, and LEN
    /// counts trailing spaces, which SQL Server's LEN leaves out.
    /// </summary>
    private static readonly Dictionary<string, Func<List<string>, string>> Functions = new(StringComparer.OrdinalIgnoreCase)
    {
        ["GETDATE"] = _ => "strftime('%Y-%m-%d %H:%M:%f0000', 'now', 'localtime')",
        ["CONVERT"] = a => Regex.IsMatch(a[0], @"^DATE$", RegexOptions.IgnoreCase) ? DateOnly(a[1]) : $"CAST({a[1]} AS {a[0]})",
        ["CAST"] = a => CastToSqlite(a[0]),
        ["DATEDIFF"] = a => $"CAST(julianday({a[2]}) - julianday({a[1]}) AS INTEGER)",
        ["YEAR"] = a => $"CAST(substr({a[0]}, 1, 4) AS INTEGER)",
        ["DATEFROMPARTS"] = a => $"printf('%04d-%02d-%02d 00:00:00.0000000', {a[0]}, {a[1]}, {a[2]})",
        ["ISNULL"] = a => $"COALESCE({a[0]}, {a[1]})",
        ["LEN"] = a => $"length({a[0]})",
    };

    private static string DateOnly(string value) => $"(substr({value}, 1, 10) || ' 00:00:00.0000000')";

    private static string CastToSqlite(string inner)
    {
        var m = Regex.Match(inner, @"^(.*)\bAS\s+(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*\d+\s*)?\))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (!m.Success) return $"CAST({inner})";
        var type = m.Groups[2].Value.ToUpperInvariant();
        if (type == "DATE") return DateOnly(m.Groups[1].Value);
        if ((type == "NVARCHAR" || type == "VARCHAR") && m.Groups[3].Success)
            return $"substr(CAST({m.Groups[1].Value} AS TEXT), 1, {m.Groups[3].Value})";
        return $"CAST({inner})";
    }

    /// <summary>Rewrites the calls of <see cref="Functions"/>, innermost arguments first.</summary>
    private static string RewriteCalls(string sql)
    {
        var sb = new StringBuilder();
        int i = 0;
        while (i < sql.Length)
        {
            var m = Regex.Match(sql[i..], @"^\b(\w+)\s*\(");
            bool atWordStart = i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_' || sql[i - 1] == '@');
            if (atWordStart && m.Success && Functions.TryGetValue(m.Groups[1].Value, out var rewrite))
            {
                int open = i + m.Length - 1;
                int close = CloseParen(sql, open);
                var inner = RewriteCalls(sql[(open + 1)..close]);
                var args = m.Groups[1].Value.Equals("CAST", StringComparison.OrdinalIgnoreCase)
                    ? new List<string> { inner }
                    : inner.Trim().Length == 0 ? new List<string>() : SplitList(inner);
                sb.Append(rewrite(args));
                i = close + 1;
                continue;
            }
            sb.Append(sql[i]);
            i++;
        }
        return sb.ToString();
    }
}
