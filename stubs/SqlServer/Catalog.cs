// Part of the SQL Server stand-in (see Server.cs): not SQL Server, a TDS server over SQLite for this project.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>The SQLite side: opening connections with T-SQL's functions, the catalog views, DDL and system procedures.</summary>
static class Catalog
{
    public static void Init(string path)
    {
        using var c = Open(path);
        Exec(c, "PRAGMA journal_mode=WAL");
        Exec(c, "CREATE TABLE IF NOT EXISTS __tsql_procs(name TEXT PRIMARY KEY COLLATE NOCASE, definition TEXT NOT NULL, modified TEXT)");
        Exec(c, "CREATE TABLE IF NOT EXISTS __tsql_params(proc TEXT COLLATE NOCASE, name TEXT, ordinal INTEGER, type TEXT, is_output INTEGER, has_default INTEGER)");
    }

    public static void Exec(SqliteConnection c, string sql)
    {
        if (Interpreter.Trace) Console.Error.WriteLine("ddl: " + sql);
        using var cmd = c.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery();
    }

    public static object Scalar(SqliteConnection c, string sql, params (string, object)[] ps)
    {
        using var cmd = c.CreateCommand(); cmd.CommandText = sql;
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
        var r = cmd.ExecuteScalar();
        return r is DBNull ? null : r;
    }

    public static List<object[]> Rows(SqliteConnection c, string sql, params (string, object)[] ps)
    {
        using var cmd = c.CreateCommand(); cmd.CommandText = sql;
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
        using var r = cmd.ExecuteReader();
        var rows = new List<object[]>();
        while (r.Read()) { var a = new object[r.FieldCount]; r.GetValues(a); for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null; rows.Add(a); }
        return rows;
    }

    /// <summary>Opens a connection with T-SQL's functions and the catalog views (sys.*, INFORMATION_SCHEMA.*) as temp views.</summary>
    public static SqliteConnection Open(string path)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, DefaultTimeout = 10, Pooling = false }.ToString());
        c.Open();
        Exec(c, "PRAGMA busy_timeout=10000");
        Functions(c);
        return c;
    }

    public static void CreateViews(SqliteConnection c)
    {
        // In this stub, create_date and modify_date of every table and view are the fixed text
        // '2000-01-01 00:00:00.000', and schema_id is 1 for every object. SQL Server records each
        // object's real times and its own schema.
        const string objects = @"SELECT m.rowid AS object_id, m.name AS name, 1 AS schema_id, 0 AS parent_object_id,
  CASE m.type WHEN 'table' THEN 'U' ELSE 'V' END AS type, CASE m.type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc,
  '2000-01-01 00:00:00.000' AS create_date, '2000-01-01 00:00:00.000' AS modify_date, 0 AS is_ms_shipped
 FROM main.sqlite_master m WHERE m.type IN ('table','view') AND m.name NOT LIKE 'sqlite!_%' ESCAPE '!' AND m.name NOT LIKE '!_!_tsql!_%' ESCAPE '!'
UNION ALL SELECT 1000000 + p.rowid, p.name, 1, 0, 'P', 'SQL_STORED_PROCEDURE', p.modified, p.modified, 0 FROM main.__tsql_procs p";
        // In this stub, sys_foreign_keys, sys_default_constraints, sys_check_constraints and
        // sys_table_types are always empty (WHERE 0), and TABLE_CATALOG is the fixed 'cms' rather
        // than the current database name that SQL Server gives. sys_indexes lists only indexes
        // made by CREATE INDEX, all as NONCLUSTERED with is_primary_key 0, so primary keys and
        // UNIQUE constraints, which SQL Server lists there, never appear.
        var views = new[]
        {
            "sys_objects AS " + objects,
            "sys_tables AS SELECT * FROM sys_objects WHERE type = 'U'",
            "sys_views AS SELECT * FROM sys_objects WHERE type = 'V'",
            "sys_procedures AS SELECT * FROM sys_objects WHERE type = 'P'",
            "sys_schemas AS SELECT 1 AS schema_id, 'dbo' AS name, 1 AS principal_id",
            @"sys_columns AS SELECT o.object_id, p.name AS name, p.cid + 1 AS column_id, tsql_typeinfo(p.type, 'id') AS system_type_id,
  tsql_typeinfo(p.type, 'id') AS user_type_id, tsql_typeinfo(p.type, 'maxlen') AS max_length, tsql_typeinfo(p.type, 'precision') AS precision,
  tsql_typeinfo(p.type, 'scale') AS scale, CASE WHEN p.""notnull"" OR p.pk > 0 THEN 0 ELSE 1 END AS is_nullable,
  CASE WHEN p.pk = 1 AND upper(p.type) = 'INTEGER' AND instr(upper(m.sql), 'AUTOINCREMENT') > 0 THEN 1 ELSE 0 END AS is_identity, CASE WHEN p.hidden IN (2, 3) THEN 1 ELSE 0 END AS is_computed
 FROM sys_objects o JOIN main.sqlite_master m ON m.name = o.name AND o.type IN ('U','V') JOIN pragma_table_xinfo(m.name) p WHERE p.hidden <> 1",
            @"sys_parameters AS SELECT 1000000 + pr.rowid AS object_id, p.name AS name, p.ordinal AS parameter_id, tsql_typeinfo(p.type, 'id') AS system_type_id,
  tsql_typeinfo(p.type, 'id') AS user_type_id, tsql_typeinfo(p.type, 'maxlen') AS max_length, tsql_typeinfo(p.type, 'precision') AS precision,
  tsql_typeinfo(p.type, 'scale') AS scale, p.is_output AS is_output, p.has_default AS has_default_value, NULL AS default_value, 0 AS is_readonly
 FROM main.__tsql_params p JOIN main.__tsql_procs pr ON pr.name = p.proc",
            "sysobjects AS SELECT object_id AS id, name, type AS xtype, type, 1 AS uid, 0 AS parent_obj, create_date AS crdate FROM sys_objects",
            @"sys_indexes AS SELECT o.object_id, substr(m.name, length(m.tbl_name) + 3) AS name, m.rowid AS index_id, 2 AS type, 'NONCLUSTERED' AS type_desc,
  CASE WHEN instr(upper(m.sql), 'UNIQUE') > 0 THEN 1 ELSE 0 END AS is_unique, 0 AS is_primary_key, 0 AS is_unique_constraint
 FROM main.sqlite_master m JOIN sys_objects o ON o.name = m.tbl_name WHERE m.type = 'index' AND m.sql IS NOT NULL",
            "sys_foreign_keys AS SELECT 0 AS object_id, NULL AS name, 0 AS parent_object_id, 0 AS referenced_object_id WHERE 0",
            "sys_default_constraints AS SELECT 0 AS object_id, NULL AS name, 0 AS parent_object_id, 0 AS parent_column_id, NULL AS definition WHERE 0",
            "sys_check_constraints AS SELECT 0 AS object_id, NULL AS name, 0 AS parent_object_id WHERE 0",
            "sys_table_types AS SELECT NULL AS name, 0 AS system_type_id, 0 AS user_type_id, 1 AS schema_id, 0 AS type_table_object_id, 1 AS is_table_type, 1 AS is_user_defined WHERE 0",
            @"information_schema_tables AS SELECT 'cms' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sys_objects WHERE type IN ('U','V')",
            @"information_schema_columns AS SELECT 'cms' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME,
  p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p.""notnull"" OR p.pk > 0 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
  tsql_typeinfo(p.type, 'name') AS DATA_TYPE, tsql_typeinfo(p.type, 'chars') AS CHARACTER_MAXIMUM_LENGTH,
  tsql_typeinfo(p.type, 'precision') AS NUMERIC_PRECISION, tsql_typeinfo(p.type, 'scale') AS NUMERIC_SCALE
 FROM main.sqlite_master m JOIN pragma_table_xinfo(m.name) p WHERE p.hidden <> 1 AND m.type IN ('table','view') AND m.name NOT LIKE 'sqlite!_%' ESCAPE '!' AND m.name NOT LIKE '!_!_tsql!_%' ESCAPE '!'",
            @"information_schema_routines AS SELECT 'cms' AS ROUTINE_CATALOG, 'dbo' AS ROUTINE_SCHEMA, name AS ROUTINE_NAME, 'PROCEDURE' AS ROUTINE_TYPE,
  definition AS ROUTINE_DEFINITION FROM main.__tsql_procs",
        };
        foreach (var v in views) Exec(c, "CREATE TEMP VIEW IF NOT EXISTS " + v);
    }

    static object Arg(object v) => v is DBNull ? null : v;

    static void Functions(SqliteConnection c)
    {
        // A string that does not parse as a number is concatenated with the other operand here, so
        // 'a' + 1 gives 'a1', where SQL Server fails to convert 'a' to int. Likewise '1.5' + 1
        // becomes 1.5 + 1 = 2.5, where SQL Server fails to convert '1.5' to int.
        c.CreateFunction("tsql_add", (object a, object b) =>
        {
            a = Arg(a); b = Arg(b);
            if (a == null || b == null) return null;
            if (DateDays(a, b) is { } sum) return sum;
            if (a is string || b is string)
            {
                if (a is string sa && b is string sb) return sa + sb;
                if (a is string s1 && double.TryParse(s1, NumberStyles.Float, CultureInfo.InvariantCulture, out var d1) && b is not string) a = d1 % 1 == 0 ? (object)(long)d1 : d1;
                else if (b is string s2 && double.TryParse(s2, NumberStyles.Float, CultureInfo.InvariantCulture, out var d2) && a is not string) b = d2 % 1 == 0 ? (object)(long)d2 : d2;
                else return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
            }
            if (a is long la && b is long lb) return la + lb;
            if (a is byte[] || b is byte[]) return (a as byte[] ?? Array.Empty<byte>()).Concat(b as byte[] ?? Array.Empty<byte>()).ToArray();
            return (object)(Convert.ToDouble(a) + Convert.ToDouble(b));
        }, isDeterministic: true);
        c.CreateFunction("tsql_sub", (object a, object b) =>
        {
            a = Arg(a); b = Arg(b);
            if (a == null || b == null) return null;
            if (b is long or double && DateDays(a, -Convert.ToDouble(b)) is { } d) return d;
            if (a is long la && b is long lb) return la - lb;
            return (object)(Convert.ToDouble(a, CultureInfo.InvariantCulture) - Convert.ToDouble(b, CultureInfo.InvariantCulture));
        }, isDeterministic: true);
        c.CreateFunction("tsql_replace", (object s, object find, object repl) =>
            Arg(s) == null || Arg(find) == null || Arg(repl) == null ? null
            : Convert.ToString(find) == "" ? Convert.ToString(s)
            : System.Text.RegularExpressions.Regex.Replace(Convert.ToString(s, CultureInfo.InvariantCulture), System.Text.RegularExpressions.Regex.Escape(Convert.ToString(find, CultureInfo.InvariantCulture)),
                Convert.ToString(repl, CultureInfo.InvariantCulture).Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        c.CreateFunction("tsql_cast", (object v, string type, long style) => Values.Canon(Arg(v), SqlType.Parse(type) ?? throw new TsqlError(243, $"Type {type} is not a defined system type."), (int)style), isDeterministic: true);
        c.CreateFunction("tsql_getdate", () => DateTime.Now.ToString(Values.DateFormat, CultureInfo.InvariantCulture));
        c.CreateFunction("tsql_getutcdate", () => DateTime.UtcNow.ToString(Values.DateFormat, CultureInfo.InvariantCulture));
        c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString());
        c.CreateFunction("tsql_len", (object v) => Arg(v) == null ? null : (object)(long)Convert.ToString(v, CultureInfo.InvariantCulture).TrimEnd(' ').Length);
        // In this stub, every integer counts 8 bytes and every string 2 bytes per character. SQL
        // Server gives 4 for an int and 1 per character for varchar.
        c.CreateFunction("tsql_datalength", (object v) => Arg(v) switch { null => null, byte[] b => b.Length, string s => s.Length * 2, long => 8, double => 8, _ => (object)null });
        c.CreateFunction("tsql_charindex", (object[] a) =>
        {
            if (Arg(a[0]) == null || Arg(a[1]) == null) return null;
            string find = Convert.ToString(a[0]), s = Convert.ToString(a[1]);
            int start = a.Length > 2 && Arg(a[2]) != null ? Math.Max(1, Convert.ToInt32(a[2])) : 1;
            if (start > s.Length) return 0L;
            return (object)(long)(s.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
        });
        c.CreateFunction("tsql_right", (object s, object n) =>
        {
            if (Arg(s) == null || Arg(n) == null) return null;
            var str = Convert.ToString(s, CultureInfo.InvariantCulture); int k = Math.Min(Convert.ToInt32(n), str.Length);
            return k < 0 ? throw new TsqlError(536, "Invalid length parameter passed to the right function.") : str.Substring(str.Length - k);
        });
        c.CreateFunction("tsql_left", (object s, object n) =>
        {
            if (Arg(s) == null || Arg(n) == null) return null;
            var str = Convert.ToString(s, CultureInfo.InvariantCulture); int k = Math.Min(Convert.ToInt32(n), str.Length);
            return k < 0 ? throw new TsqlError(536, "Invalid length parameter passed to the left function.") : str.Substring(0, k);
        });
        c.CreateFunction("tsql_dateadd", (string part, object n, object d) =>
        {
            if (Arg(n) == null || Arg(d) == null) return null;
            var dt = ToDate(d); var k = Convert.ToDouble(n); int i = (int)k;
            dt = Part(part) switch
            {
                "year" => dt.AddYears(i), "quarter" => dt.AddMonths(3 * i), "month" => dt.AddMonths(i), "day" or "dayofyear" or "weekday" => dt.AddDays(i),
                "week" => dt.AddDays(7 * i), "hour" => dt.AddHours(i), "minute" => dt.AddMinutes(i), "second" => dt.AddSeconds(i),
                "millisecond" => dt.AddMilliseconds(i), _ => throw new TsqlError(155, $"'{part}' is not a recognized dateadd option.")
            };
            return dt.ToString(Values.DateFormat, CultureInfo.InvariantCulture);
        });
        c.CreateFunction("tsql_datediff", (string part, object a, object b) =>
        {
            if (Arg(a) == null || Arg(b) == null) return null;
            DateTime x = ToDate(a), y = ToDate(b);
            return (object)(Part(part) switch
            {
                "year" => y.Year - x.Year, "quarter" => (y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3,
                "month" => (y.Year - x.Year) * 12 + y.Month - x.Month, "day" or "dayofyear" => (long)(y.Date - x.Date).TotalDays,
                "week" => (long)((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7),
                "hour" => (long)(Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
                "minute" => (long)(Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
                "second" => (long)(Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
                "millisecond" => (long)(y - x).TotalMilliseconds,
                _ => throw new TsqlError(155, $"'{part}' is not a recognized datediff option.")
            });
        });
        c.CreateFunction("tsql_datepart", (string part, object d) =>
        {
            if (Arg(d) == null) return null;
            var dt = ToDate(d);
            return (object)(long)(Part(part) switch
            {
                "year" => dt.Year, "quarter" => (dt.Month - 1) / 3 + 1, "month" => dt.Month, "day" => dt.Day, "dayofyear" => dt.DayOfYear,
                "weekday" => (int)dt.DayOfWeek + 1, "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
                "hour" => dt.Hour, "minute" => dt.Minute, "second" => dt.Second, "millisecond" => dt.Millisecond,
                _ => throw new TsqlError(155, $"'{part}' is not a recognized datepart option.")
            });
        });
        c.CreateFunction("tsql_objname", (object v) =>
        {
            if (Arg(v) == null) return null;
            var parts = Convert.ToString(v).Split('.');
            return parts[^1].Trim().Trim('[', ']', '"');
        });
        // Only the invariant culture's currency sign is accepted, so '$12' gives 0 here, where SQL
        // Server's ISNUMERIC returns 1.
        c.CreateFunction("tsql_isnumeric", (object v) => Arg(v) switch
        {
            null => 0L, long or double => 1L,
            string s => double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol, CultureInfo.InvariantCulture, out _) ? 1L : 0L,
            _ => 0L
        });
        c.CreateFunction("tsql_ceiling", (object v) => Arg(v) is null ? null : v is long ? v : Math.Ceiling(Convert.ToDouble(v)));
        c.CreateFunction("tsql_floor", (object v) => Arg(v) is null ? null : v is long ? v : Math.Floor(Convert.ToDouble(v)));
        // POWER always returns a float in this stub, so POWER(2, 3) gives 8.0, where SQL Server
        // returns the int 8, typed like its first argument.
        c.CreateFunction("tsql_power", (object v, object p) => Arg(v) is null || Arg(p) is null ? null : (object)Math.Pow(Convert.ToDouble(v), Convert.ToDouble(p)));
        c.CreateFunction("tsql_sqrt", (object v) => Arg(v) is null ? null : (object)Math.Sqrt(Convert.ToDouble(v)));
        // SIGN returns an integer even for a float argument here; SQL Server returns the
        // argument's own type.
        c.CreateFunction("tsql_sign", (object v) => Arg(v) is null ? null : (object)(long)Math.Sign(Convert.ToDouble(v)));
        // A negative count yields an empty string in this stub, whereas SQL Server's REPLICATE
        // returns NULL.
        c.CreateFunction("tsql_replicate", (object s, object n) => Arg(s) is null || Arg(n) is null ? null : string.Concat(Enumerable.Repeat(Convert.ToString(s), Math.Max(0, Convert.ToInt32(n)))));
        c.CreateFunction("tsql_reverse", (object s) => Arg(s) is null ? null : new string(Convert.ToString(s).Reverse().ToArray()));
        c.CreateFunction("tsql_stuff", (object s, object start, object len, object repl) =>
        {
            if (Arg(s) == null || Arg(start) == null || Arg(len) == null) return null;
            var str = Convert.ToString(s); int st = Convert.ToInt32(start) - 1, l = Convert.ToInt32(len);
            if (st < 0 || st > str.Length || l < 0) return null;
            return str.Substring(0, st) + Convert.ToString(Arg(repl) ?? "") + str.Substring(Math.Min(str.Length, st + l));
        });
        // xml methods: .nodes() as a JSON list of the nodes' fragments, .value() converted to its type, .query() as a fragment.
        c.CreateFunction("tsql_xml_nodes", (object xml, string path) =>
            Arg(xml) == null ? null : JsonSerializer.Serialize(XmlContext(xml, 0).Select(path).Cast<XPathNavigator>().Select(Outer).ToList()));
        c.CreateFunction("tsql_xml_value", (object xml, string path, string type, long node) =>
        {
            if (Arg(xml) == null) return null;
            var t = SqlType.Parse(type) ?? throw new TsqlError(243, $"Type {type} is not a defined system type.");
            var v = XmlContext(xml, node).Evaluate(path) switch
            {
                XPathNodeIterator it => it.MoveNext() ? it.Current.Value : null, bool b => b ? "true" : "false",
                double d => d.ToString(CultureInfo.InvariantCulture), var x => Convert.ToString(x, CultureInfo.InvariantCulture)
            };
            return Values.Canon(v, t);
        });
        c.CreateFunction("tsql_xml_query", (object xml, string path, long node) =>
            Arg(xml) == null ? null : string.Concat(XmlContext(xml, node).Select(path).Cast<XPathNavigator>().Select(Outer)));
        c.CreateFunction("tsql_typeinfo", (string decl, string what) =>
        {
            var t = SqlType.Parse(decl) ?? new SqlType("sql_variant");
            return what switch
            {
                "id" => t.TypeId, "maxlen" => t.MaxLength, "precision" => t.IsDecimal ? t.Precision : t.IsInteger ? (t.MaxLength switch { 8 => 19, 4 => 10, 2 => 5, _ => 3 }) : t.Name == "float" ? 53 : 0,
                "scale" => t.Scale, "name" => t.Name, "chars" => t.IsText || t.IsBinary ? (t.Length == 0 ? (t.Name is "ntext" or "text" ? 1073741823 : 1) : t.Length) : (object)null,
                _ => null
            };
        });
    }

    /// <summary>An xml value (a document or fragments) to run XPath on: its root, or with <paramref name="node"/> the one node that .nodes() gave.</summary>
    static XPathNavigator XmlContext(object xml, long node)
    {
        var s = Convert.ToString(xml);
        if (s.StartsWith("<?xml", StringComparison.Ordinal)) s = s[(s.IndexOf("?>", StringComparison.Ordinal) + 2)..];
        XPathNavigator nav;
        try { nav = new XPathDocument(XmlReader.Create(new StringReader(s), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment })).CreateNavigator(); }
        catch (XmlException e) { throw new TsqlError(9400, "XML parsing: " + e.Message); }
        if (node != 0) nav.MoveToFirstChild();
        return nav;
    }

    static string Outer(XPathNavigator n)
    {
        var sb = new StringBuilder();
        using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment })) w.WriteNode(n, true);
        return sb.ToString();
    }

    /// <summary>datetime + number: the date moved by that many days (T-SQL's datetime arithmetic).</summary>
    static string DateDays(object a, object b)
    {
        if (b is string && a is long or double) (a, b) = (b, a);
        if (a is string s && b is long or double && s.Length >= 10 && s[4] == '-' && s[7] == '-' && Values.TryDate(s, out var d))
            return d.AddDays(Convert.ToDouble(b)).ToString(Values.DateFormat, CultureInfo.InvariantCulture);
        return null;
    }

    static long Trunc(DateTime d, long unit) => d.Ticks / unit * unit;

    static DateTime ToDate(object v) => Values.ToClr(Arg(v), SqlType.DateTime) is DateTime d ? d : throw Values.ConvError(v, SqlType.DateTime);

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" => "year", "qq" or "q" => "quarter", "mm" or "m" => "month", "dd" or "d" => "day", "dy" or "y" => "dayofyear",
        "wk" or "ww" => "week", "dw" or "w" => "weekday", "hh" => "hour", "mi" or "n" => "minute", "ss" or "s" => "second", "ms" => "millisecond",
        var x => x
    };

    // ---- DDL ----

    public static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    /// <summary>The SQLite column definition of a T-SQL column (collation NOCASE on text; IDENTITY as the rowid).</summary>
    public static string ColumnDef(ColumnDefinition col, Rewriter rw, bool inPk, out bool identity)
    {
        identity = false;
        // A computed column becomes a virtual generated column of the same expression.
        if (col.ComputedColumnExpression != null)
            return Quote(col.ColumnIdentifier.Value) + " GENERATED ALWAYS AS (" + rw.Render(col.ComputedColumnExpression) + ") VIRTUAL";
        var t = TypeOf(col.DataType);
        identity = col.IdentityOptions != null;
        var sb = new StringBuilder(Quote(col.ColumnIdentifier.Value));
        // IDENTITY(seed, increment) becomes SQLite's AUTOINCREMENT rowid in this stub, so keys
        // start at 1 and step by 1 whatever seed and increment the T-SQL names, unlike SQL Server.
        if (identity)
        {
            if (!inPk && !col.Constraints.OfType<UniqueConstraintDefinition>().Any(u => u.IsPrimaryKey))
                throw new TsqlError(8016, $"The stand-in supports IDENTITY only on the primary key column (column {col.ColumnIdentifier.Value}).");
            return sb.Append(" integer PRIMARY KEY AUTOINCREMENT NOT NULL").ToString();
        }
        sb.Append(' ').Append(t.ToDecl());
        foreach (var con in col.Constraints)
        {
            switch (con)
            {
                case NullableConstraintDefinition n: if (!n.Nullable) sb.Append(" NOT NULL"); break;
                case UniqueConstraintDefinition u: sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE"); break;
                case DefaultConstraintDefinition d: sb.Append(" DEFAULT ").Append(DefaultExpr(d.Expression, rw)); break;
                case ForeignKeyConstraintDefinition: case CheckConstraintDefinition: break; // not enforced by the stand-in
                default: throw new TsqlError(8016, $"The stand-in does not support column constraint {con.GetType().Name}.");
            }
        }
        if (col.DefaultConstraint != null) sb.Append(" DEFAULT ").Append(DefaultExpr(col.DefaultConstraint.Expression, rw));
        // SQLite's NOCASE folds only ASCII letters, so Cyrillic or other non-ASCII text still
        // compares case-sensitively here, unlike SQL Server's case-insensitive collations.
        if (t.IsText || t.Name == "uniqueidentifier")
            sb.Append(col.Collation != null && col.Collation.Value.Contains("_CS_", StringComparison.OrdinalIgnoreCase) ? " COLLATE BINARY" : " COLLATE NOCASE");
        return sb.ToString();
    }

    /// <summary>A DEFAULT as SQLite takes it: a bare literal where possible (ALTER TABLE ADD COLUMN needs that), else an expression in parentheses.</summary>
    public static string DefaultExpr(ScalarExpression e, Rewriter rw)
    {
        while (e is ParenthesisExpression p) e = p.Expression;
        if (e is Literal || e is UnaryExpression { Expression: Literal }) return rw.Render(e);
        return "(" + rw.Render(e) + ")";
    }

    public static SqlType TypeOf(DataTypeReference d)
    {
        switch (d)
        {
            case SqlDataTypeReference s:
                {
                    var name = s.SqlDataTypeOption.ToString().ToLowerInvariant();
                    var t = SqlType.Parse(name) ?? throw new TsqlError(243, $"The stand-in does not support data type {name}.");
                    var ps = s.Parameters.Select(p => p is MaxLiteral ? -1 : int.Parse(p.Value)).ToList();
                    if (t.IsDecimal) { if (ps.Count > 0) t.Precision = (byte)ps[0]; if (ps.Count > 1) t.Scale = (byte)ps[1]; }
                    else if (ps.Count > 0) t.Length = ps[0];
                    return t;
                }
            case UserDataTypeReference u:
                return SqlType.Parse(u.Name.BaseIdentifier.Value) ?? throw new TsqlError(243, $"The stand-in does not support data type {u.Name.BaseIdentifier.Value}.");
            case XmlDataTypeReference: return new SqlType("xml", -1);
        }
        throw new TsqlError(243, $"The stand-in does not support data type {d?.GetType().Name}.");
    }

    public static string CreateTable(string name, TableDefinition def, Rewriter rw, bool temp)
    {
        var pk = def.TableConstraints.OfType<UniqueConstraintDefinition>().FirstOrDefault(u => u.IsPrimaryKey);
        var pkCols = pk?.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList() ?? new List<string>();
        var parts = new List<string>(); bool identityPk = false;
        foreach (var col in def.ColumnDefinitions)
        {
            bool inPk = pkCols.Count == 1 && string.Equals(pkCols[0], col.ColumnIdentifier.Value, StringComparison.OrdinalIgnoreCase);
            parts.Add(ColumnDef(col, rw, inPk, out var identity));
            if (identity && inPk) identityPk = true;
        }
        foreach (var con in def.TableConstraints)
        {
            switch (con)
            {
                case UniqueConstraintDefinition u:
                    if (u.IsPrimaryKey && identityPk) break;
                    // The constraint's own name (CONSTRAINT x PRIMARY KEY ...) is not kept in this
                    // stub, unlike SQL Server, which stores it.
                    parts.Add((u.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", u.Columns.Select(c => Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value))) + ")");
                    break;
                case ForeignKeyConstraintDefinition: case CheckConstraintDefinition: case DefaultConstraintDefinition: break;
                default: throw new TsqlError(8016, $"The stand-in does not support table constraint {con.GetType().Name}.");
            }
        }
        return $"CREATE {(temp ? "TEMP " : "")}TABLE {Quote(name)} (\n  {string.Join(",\n  ", parts)}\n)";
    }

    public sealed class ColInfo { public string Name, Type, Default; public bool NotNull; public int Pk; public string Added; }

    /// <summary>
    /// Rebuilds a table with changed columns (SQLite cannot alter a column, add a key or a default to an
    /// existing table): new table, copy of the rows, old table dropped, indexes made again.
    /// </summary>
    public static void Rebuild(SqliteConnection c, string table, Action<List<ColInfo>> change)
    {
        var sql = Scalar(c, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", ("@t", table)) as string
            ?? throw new TsqlError(4902, $"Cannot find the object \"{table}\" because it does not exist or you do not have permissions.");
        bool identity = sql.Contains("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase);
        if (Scalar(c, "SELECT 1 FROM pragma_table_xinfo(@t) WHERE hidden IN (2, 3)", ("@t", table)) != null)
            throw new TsqlError(8016, $"The stand-in does not support this change of table '{table}', which has a computed column.");
        var cols = Rows(c, "SELECT name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(@t)", ("@t", table))
            .Select(r => new ColInfo { Name = (string)r[0], Type = (long)r[4] > 0 && (string)r[1] == "INTEGER" ? "INTEGER" : ((string)r[1]).ToLowerInvariant(), NotNull = (long)r[2] != 0, Default = r[3] as string, Pk = (int)(long)r[4] }).ToList();
        var old = cols.Select(x => x.Name).ToList();
        var uniques = Rows(c, "SELECT name FROM pragma_index_list(@t) WHERE origin = 'u'", ("@t", table))
            .Select(r => "UNIQUE (" + string.Join(", ", Rows(c, "SELECT name FROM pragma_index_info(@i) ORDER BY seqno", ("@i", r[0])).Select(x => Quote((string)x[0]))) + ")").ToList();
        var indexes = Rows(c, "SELECT sql FROM sqlite_master WHERE type = 'index' AND tbl_name = @t COLLATE NOCASE AND sql IS NOT NULL", ("@t", table)).Select(r => (string)r[0]).ToList();
        change(cols);
        var pks = cols.Where(x => x.Pk > 0).OrderBy(x => x.Pk).ToList();
        bool rowidPk = identity && pks.Count == 1 && pks[0].Type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
        var defs = cols.Select(x =>
        {
            var t = SqlType.Parse(x.Type);
            return x.Added ?? Quote(x.Name) + " " + x.Type + (rowidPk && x.Pk == 1 ? " PRIMARY KEY AUTOINCREMENT" : "") + (x.NotNull ? " NOT NULL" : "")
                + (x.Default != null ? " DEFAULT (" + x.Default + ")" : "") + (t != null && (t.IsText || t.Name == "uniqueidentifier") ? " COLLATE NOCASE" : "");
        }).ToList();
        if (pks.Count > 0 && !rowidPk) defs.Add("PRIMARY KEY (" + string.Join(", ", pks.Select(x => Quote(x.Name))) + ")");
        defs.AddRange(uniques);
        var common = string.Join(", ", cols.Where(x => x.Added == null && old.Contains(x.Name)).Select(x => Quote(x.Name)));
        Exec(c, "PRAGMA legacy_alter_table = ON");
        try
        {
            Exec(c, $"CREATE TABLE \"__tsql_rebuild\" (\n  {string.Join(",\n  ", defs)}\n)");
            Exec(c, $"INSERT INTO \"__tsql_rebuild\" ({common}) SELECT {common} FROM {Quote(table)}");
            Exec(c, $"DROP TABLE {Quote(table)}");
            Exec(c, $"ALTER TABLE \"__tsql_rebuild\" RENAME TO {Quote(table)}");
            foreach (var i in indexes) Exec(c, i);
        }
        finally { Exec(c, "PRAGMA legacy_alter_table = OFF"); }
    }

    // ---- system procedures ----

    /// <summary>sp_pkeys: the primary key columns of a table.</summary>
    public static ResultSet PKeys(SqliteConnection c, string table)
    {
        var rows = Rows(c, "SELECT p.name, p.pk FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name = @t COLLATE NOCASE AND p.pk > 0 ORDER BY p.pk", ("@t", table));
        var rs = new ResultSet(new[] { ("TABLE_QUALIFIER", SqlType.NVarChar), ("TABLE_OWNER", SqlType.NVarChar), ("TABLE_NAME", SqlType.NVarChar),
            ("COLUMN_NAME", SqlType.NVarChar), ("KEY_SEQ", new SqlType("smallint")), ("PK_NAME", SqlType.NVarChar) });
        // In this stub, PK_NAME is made up as 'PK_' plus the table name and TABLE_QUALIFIER is
        // fixed to 'cms'. SQL Server reports the key constraint's actual name and the database
        // name.
        foreach (var r in rows) rs.Rows.Add(new object[] { "cms", "dbo", table, r[0], r[1], "PK_" + table });
        return rs;
    }

    /// <summary>sp_procedure_params_100_managed: what SqlCommandBuilder.DeriveParameters reads.</summary>
    public static ResultSet ProcParams(SqliteConnection c, string proc)
    {
        var sm = new SqlType("smallint");
        var rs = new ResultSet(new[] { ("PARAMETER_NAME", SqlType.NVarChar), ("PARAMETER_TYPE", sm), ("MANAGED_DATA_TYPE", sm),
            ("CHARACTER_MAXIMUM_LENGTH", SqlType.Int), ("NUMERIC_PRECISION", sm), ("NUMERIC_SCALE", sm), ("TYPE_CATALOG_NAME", SqlType.NVarChar),
            ("TYPE_SCHEMA_NAME", SqlType.NVarChar), ("TYPE_NAME", SqlType.NVarChar), ("XML_SCHEMACOLLECTION_CATALOG_NAME", SqlType.NVarChar),
            ("XML_SCHEMACOLLECTION_SCHEMA_NAME", SqlType.NVarChar), ("XML_SCHEMACOLLECTION_NAME", SqlType.NVarChar), ("SS_DATETIME_PRECISION", sm) });
        var name = proc.Split('.').Last().Trim('[', ']');
        if (Scalar(c, "SELECT 1 FROM __tsql_procs WHERE name = @n", ("@n", name)) == null) return rs;
        rs.Rows.Add(new object[] { "@RETURN_VALUE", 4L, 8L, null, 10L, 0L, null, null, "int", null, null, null, null });
        foreach (var r in Rows(c, "SELECT name, type, is_output FROM __tsql_params WHERE proc = @n ORDER BY ordinal", ("@n", name)))
        {
            var t = SqlType.Parse((string)r[1]) ?? SqlType.NVarCharMax;
            rs.Rows.Add(new object[] { r[0], (long)r[2] != 0 ? 2L : 1L, (long)t.SqlDbType, t.IsText || t.IsBinary ? (long)Math.Max(0, t.Length) : null,
                t.IsDecimal ? t.Precision : null, t.IsDecimal ? t.Scale : null, null, null, t.Name, null, null, null, t.IsDate ? 3L : null });
        }
        return rs;
    }

    /// <summary>sp_rename 'table', 'new' or 'table.column', 'new', 'COLUMN'.</summary>
    public static void Rename(SqliteConnection c, string obj, string newName, string kind)
    {
        var parts = obj.Split('.').Select(p => p.Trim('[', ']')).Where(p => !p.Equals("dbo", StringComparison.OrdinalIgnoreCase)).ToArray();
        if (string.Equals(kind, "COLUMN", StringComparison.OrdinalIgnoreCase) || (kind == null && parts.Length == 2))
            Exec(c, $"ALTER TABLE {Quote(parts[0])} RENAME COLUMN {Quote(parts[1])} TO {Quote(newName)}");
        else if (kind == null || kind.Equals("OBJECT", StringComparison.OrdinalIgnoreCase))
        {
            if (Scalar(c, "SELECT 1 FROM __tsql_procs WHERE name = @n", ("@n", parts[^1])) != null)
                throw new TsqlError(8016, "The stand-in does not support renaming a procedure.");
            Exec(c, $"ALTER TABLE {Quote(parts[^1])} RENAME TO {Quote(newName)}");
        }
        else throw new TsqlError(15248, $"The stand-in does not support sp_rename of kind '{kind}'.");
    }
}

/// <summary>A result set built by the stand-in itself (system procedures).</summary>
sealed class ResultSet
{
    public (string Name, SqlType Type)[] Columns; public List<object[]> Rows = new();
    public ResultSet((string, SqlType)[] cols) { Columns = cols; }
}
