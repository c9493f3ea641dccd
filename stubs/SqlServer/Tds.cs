// Part of the SQL Server stand-in (see Server.cs): not SQL Server, a TDS server over SQLite for this project.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A T-SQL data type: lower-case name, length (-1 = MAX, 0 = not given), precision, scale.</summary>
sealed class SqlType
{
    public string Name; public int Length; public byte Precision; public byte Scale;

    public SqlType(string name, int length = 0, byte precision = 0, byte scale = 0) { Name = name; Length = length; Precision = precision; Scale = scale; }

    public static readonly SqlType Int = new("int"), BigInt = new("bigint"), Bit = new("bit"), Float = new("float"),
        NVarChar = new("nvarchar", 4000), NVarCharMax = new("nvarchar", -1), VarBinaryMax = new("varbinary", -1),
        DateTime = new("datetime"), Guid = new("uniqueidentifier"), Identity = new("numeric", 0, 38, 0);

    static readonly HashSet<string> Known = new() { "int", "bigint", "smallint", "tinyint", "bit", "float", "real", "decimal", "numeric",
        "money", "smallmoney", "nvarchar", "varchar", "nchar", "char", "ntext", "text", "sysname", "xml", "datetime", "smalldatetime",
        "date", "datetime2", "time", "datetimeoffset", "uniqueidentifier", "varbinary", "binary", "image", "timestamp", "rowversion", "integer" };

    /// <summary>Reads "nvarchar(50)", "decimal(18, 2)", "nvarchar_max", "decimal_18_2" (the form kept in SQLite DDL); null if not a T-SQL type.</summary>
    public static SqlType Parse(string decl)
    {
        if (string.IsNullOrWhiteSpace(decl)) return null;
        var parts = decl.Trim().ToLowerInvariant().Replace("[", "").Replace("]", "").Split(new[] { '(', ')', ',', '_', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || !Known.Contains(parts[0])) return null;
        var t = new SqlType(parts[0] == "integer" ? "int" : parts[0] == "sysname" ? "nvarchar" : parts[0]);
        if (parts[0] == "sysname") t.Length = 128;
        if (parts.Length > 1)
        {
            int a = parts[1] == "max" || parts[1] == "-1" ? -1 : int.TryParse(parts[1], out var x) ? x : 0;
            if (t.IsDecimal) { t.Precision = (byte)a; t.Scale = parts.Length > 2 && byte.TryParse(parts[2], out var s) ? s : (byte)0; }
            else t.Length = a;
        }
        if (t.IsDecimal && t.Precision == 0) t.Precision = 18;
        if (t.Name == "money" || t.Name == "smallmoney") { t.Precision = 19; t.Scale = 4; }
        return t;
    }

    public bool IsText => Name is "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text" or "xml";
    public bool IsInteger => Name is "int" or "bigint" or "smallint" or "tinyint";
    public bool IsDecimal => Name is "decimal" or "numeric" or "money" or "smallmoney";
    public bool IsDate => Name is "datetime" or "smalldatetime" or "date" or "datetime2" or "datetimeoffset" or "time";
    public bool IsBinary => Name is "varbinary" or "binary" or "image" or "timestamp" or "rowversion";

    /// <summary>The type name kept in SQLite DDL: no parentheses, so that the declared type comes back whole.</summary>
    public string ToDecl() => IsDecimal ? $"{Name}_{Precision}_{Scale}" : Length != 0 ? $"{Name}_{(Length < 0 ? "max" : Length.ToString())}" : Name;
    public override string ToString() => IsDecimal ? $"{Name}({Precision},{Scale})" : Length != 0 ? $"{Name}({(Length < 0 ? "max" : Length.ToString())})" : Name;

    /// <summary>SQL Server's system_type_id.</summary>
    public int TypeId => Name switch
    {
        "int" => 56, "bigint" => 127, "smallint" => 52, "tinyint" => 48, "bit" => 104, "float" => 62, "real" => 59, "decimal" => 106,
        "numeric" => 108, "money" => 60, "smallmoney" => 122, "nvarchar" => 231, "varchar" => 167, "nchar" => 239, "char" => 175,
        "ntext" => 99, "text" => 35, "xml" => 241, "datetime" => 61, "smalldatetime" => 58, "date" => 40, "datetime2" => 42, "time" => 41,
        "datetimeoffset" => 43, "uniqueidentifier" => 36, "varbinary" => 165, "binary" => 173, "image" => 34, _ => 189
    };

    /// <summary>SQL Server's max_length in bytes (-1 = MAX).</summary>
    public int MaxLength => Name switch
    {
        "int" => 4, "bigint" => 8, "smallint" => 2, "tinyint" => 1, "bit" => 1, "float" => 8, "real" => 4, "datetime" => 8, "smalldatetime" => 4,
        "uniqueidentifier" => 16, "money" => 8, "ntext" or "text" or "image" or "xml" => 16, "date" => 3, "datetime2" => 8,
        _ when IsDecimal => Precision <= 9 ? 5 : Precision <= 19 ? 9 : Precision <= 28 ? 13 : 17,
        "nvarchar" or "nchar" => Length < 0 ? -1 : (Length == 0 ? 1 : Length) * 2,
        _ => Length == 0 ? 1 : Length
    };

    /// <summary>System.Data.SqlDbType number, as SqlClient's parameter derivation reads it.</summary>
    public short SqlDbType => Name switch
    {
        "bigint" => 0, "binary" => 1, "bit" => 2, "char" => 3, "datetime" => 4, "decimal" or "numeric" => 5, "float" => 6, "image" => 7, "int" => 8,
        "money" => 9, "nchar" => 10, "ntext" => 11, "nvarchar" => 12, "real" => 13, "uniqueidentifier" => 14, "smalldatetime" => 15,
        "smallint" => 16, "smallmoney" => 17, "text" => 18, "timestamp" => 19, "tinyint" => 20, "varbinary" => 21, "varchar" => 22,
        "xml" => 25, "date" => 31, "time" => 32, "datetime2" => 33, "datetimeoffset" => 34, _ => 23
    };
}

/// <summary>Values as the stand-in keeps them (what SQLite stores): long, double, string, byte[] or null.</summary>
static class Values
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static TsqlError ConvError(object v, SqlType t) =>
        new TsqlError(245, $"Conversion failed when converting the value '{v}' to data type {t.Name}.");

    /// <summary>Converts any value (CLR from the wire, or kept form) to the kept form of type <paramref name="t"/>.</summary>
    public static object Canon(object v, SqlType t, int style = 0)
    {
        if (v == null || v is DBNull) return null;
        if (t == null) return Plain(v);
        try
        {
            if (t.IsInteger || t.Name == "bit")
            {
                long n = v switch
                {
                    bool b => b ? 1 : 0, long l => l, int i => i, short s => s, byte by => by, double d => (long)Math.Truncate(d),
                    decimal m => (long)Math.Truncate(m), float f => (long)f,
                    string s when t.Name == "bit" && bool.TryParse(s.Trim(), out var b2) => b2 ? 1 : 0,
                    string s => long.Parse(s.Trim(), NumberStyles.Integer, Inv),
                    DateTime dt => (long)(dt - new DateTime(1900, 1, 1)).TotalDays,
                    _ => throw ConvError(v, t)
                };
                return t.Name == "bit" ? (n != 0 ? 1L : 0L) : n;
            }
            if (t.IsDecimal || t.Name is "float" or "real")
            {
                double d = v switch
                {
                    bool b => b ? 1 : 0, long l => l, int i => i, short s => s, byte by => by, double x => x, decimal m => (double)m, float f => f,
                    string s => double.Parse(s.Trim(), NumberStyles.Float, Inv), _ => throw ConvError(v, t)
                };
                // Decimal and money values are kept as double, rounded to the scale with no check
                // against the precision. Digits beyond about fifteen are lost and an oversized
                // value raises no overflow error, unlike SQL Server's exact decimal.
                return t.IsDecimal ? Math.Round(d, t.Scale, MidpointRounding.AwayFromZero) : d;
            }
            if (t.IsText)
            {
                // A uniqueidentifier becomes lower-case text here, where SQL Server gives upper
                // case.
                string s = v switch
                {
                    string x => x, DateTime dt => FormatDate(dt, style), bool b => b ? "1" : "0", double d => d.ToString("0.################", Inv),
                    decimal m => m.ToString(Inv), Guid g => g.ToString(), byte[] bytes => Encoding.Unicode.GetString(bytes),
                    IFormattable f => f.ToString(null, Inv), _ => v.ToString()
                };
                if (style != 0 && v is string str && LooksLikeDate(str) && TryDate(str, out var parsed)) s = FormatDate(parsed, style);
                return t.Length > 0 && s.Length > t.Length ? s.Substring(0, t.Length) : s;
            }
            if (t.IsDate)
            {
                DateTime dt = v switch
                {
                    DateTime x => x, DateTimeOffset o => o.DateTime, string s => TryDate(s, out var p) ? p : throw ConvError(v, t),
                    long l => new DateTime(1900, 1, 1).AddDays(l), double d => new DateTime(1900, 1, 1).AddDays(d), _ => throw ConvError(v, t)
                };
                if (t.Name == "date") dt = dt.Date;
                // Every date type is kept as text to the millisecond. A datetime2 or time loses
                // its sub-millisecond digits, and a datetimeoffset loses its offset and keeps its
                // clock time. A datetime is not rounded to SQL Server's 1/300-second steps when
                // kept.
                return dt.ToString(DateFormat, Inv);
            }
            if (t.Name == "uniqueidentifier")
                return v switch
                {
                    Guid g => g.ToString(), string s => System.Guid.Parse(s.Trim()).ToString(), byte[] b when b.Length == 16 => new Guid(b).ToString(),
                    _ => throw ConvError(v, t)
                };
            // An integer becomes eight big-endian bytes whatever its declared type, where SQL
            // Server gives an int four bytes.
            if (t.IsBinary)
                return v switch
                {
                    byte[] b => b, string s => Encoding.Unicode.GetBytes(s), Guid g => g.ToByteArray(), long l => BitConverter.GetBytes(l).Reverse().ToArray(),
                    _ => throw ConvError(v, t)
                };
        }
        catch (FormatException) { throw ConvError(v, t); }
        catch (OverflowException) { throw ConvError(v, t); }
        return Plain(v);
    }

    /// <summary>A CLR value as SQLite takes it, with no target type.</summary>
    public static object Plain(object v) => v switch
    {
        null or DBNull => null, bool b => b ? 1L : 0L, int i => (long)i, short s => (long)s, byte b => (long)b, float f => (double)f,
        decimal m => (double)m, DateTime dt => dt.ToString(DateFormat, Inv), Guid g => g.ToString(), _ => v
    };

    static bool LooksLikeDate(string s) => s.Length >= 10 && s[4] == '-' && s[7] == '-';

    public static bool TryDate(string s, out DateTime d) =>
        DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d);

    public static string FormatDate(DateTime d, int style) => style switch
    {
        101 => d.ToString("MM/dd/yyyy", Inv), 103 => d.ToString("dd/MM/yyyy", Inv), 104 => d.ToString("dd.MM.yyyy", Inv),
        112 => d.ToString("yyyyMMdd", Inv), 108 => d.ToString("HH:mm:ss", Inv), 120 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv),
        121 => d.ToString(DateFormat, Inv), 126 => d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv), 23 => d.ToString("yyyy-MM-dd", Inv),
        _ => d.ToString("MMM ", Inv) + d.Day.ToString(Inv).PadLeft(2) + d.ToString(" yyyy ", Inv) + d.ToString("h:mmtt", Inv).PadLeft(7)
    };

    /// <summary>A kept value as the CLR value its type sends on the wire.</summary>
    public static object ToClr(object v, SqlType t)
    {
        if (v == null || v is DBNull) return null;
        if (t.Name == "bit") return Convert.ToInt64(Canon(v, t)) != 0;
        if (t.IsInteger) return Convert.ToInt64(Canon(v, t));
        if (t.IsDecimal) return v is long l ? (decimal)l : (decimal)Math.Round(Convert.ToDouble(Canon(v, Float)), t.Scale, MidpointRounding.AwayFromZero);
        if (t.Name is "float" or "real") return Convert.ToDouble(Canon(v, t));
        if (t.IsDate) return System.DateTime.ParseExact((string)Canon(v, t), DateFormat, Inv);
        if (t.Name == "uniqueidentifier") return System.Guid.Parse((string)Canon(v, t));
        if (t.IsBinary) return (byte[])Canon(v, t);
        return Canon(v, NVarCharMax);
    }

    static readonly SqlType Float = new("float");
    static readonly SqlType NVarCharMax = new("nvarchar", -1);

    /// <summary>The type a value of no declared type is sent as.</summary>
    public static SqlType Infer(IEnumerable<object> values)
    {
        SqlType t = null; bool big = false; int len = 0;
        foreach (var v in values)
        {
            switch (v)
            {
                case long l: if (l > int.MaxValue || l < int.MinValue) big = true; t ??= SqlType.Int; break;
                case double: if (t == null || t.IsInteger) t = SqlType.Float; break;
                case string s: t = SqlType.NVarChar; len = Math.Max(len, s.Length); break;
                case byte[]: t = SqlType.VarBinaryMax; break;
            }
        }
        if (t == null) return SqlType.Int;
        // Values that are all null or text in exactly the kept date form are announced as datetime
        // rather than nvarchar, so such text reaches the client as a date, which SQL Server would
        // not do for a string.
        if (t.IsText && values.All(v => v == null || v is string { Length: 23 } s && s[4] == '-' && s[10] == ' ' && s[19] == '.'
            && System.DateTime.TryParseExact(s, DateFormat, Inv, DateTimeStyles.None, out _))) return SqlType.DateTime;
        if (t.IsInteger && big) return SqlType.BigInt;
        if (t.IsText && len > 4000) return SqlType.NVarCharMax;
        return t;
    }
}

/// <summary>An error raised to the client as an ERROR token (class 16 unless given).</summary>
sealed class TsqlError : Exception
{
    public int Number; public byte Class; public byte State; public int Line; public string Proc;
    public TsqlError(int number, string message, byte cls = 16, byte state = 1) : base(message) { Number = number; Class = cls; State = state; }
}

/// <summary>Reads a TDS message payload.</summary>
sealed class TdsReader
{
    readonly byte[] b; public int Pos;
    public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public bool End => Pos >= b.Length;
    public byte Byte() => b[Pos++];
    public byte Peek() => b[Pos];
    public ushort UShort() { var v = BitConverter.ToUInt16(b, Pos); Pos += 2; return v; }
    public int Int() { var v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
    public uint UInt() { var v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
    public long Long() { var v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
    public string Chars(int n) { var s = Encoding.Unicode.GetString(b, Pos, n * 2); Pos += n * 2; return s; }
    public string BVarChar() => Chars(Byte());
    public string UsVarChar() => Chars(UShort());
    public void SkipAllHeaders() { Pos += Int(); }
    public byte[] Plp()
    {
        ulong total = (ulong)Long();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = UInt()) != 0;) ms.Write(Bytes((int)n));
        return ms.ToArray();
    }
}

/// <summary>Writes TDS tokens into a response buffer.</summary>
sealed class TdsWriter
{
    public readonly MemoryStream Ms = new();
    public void Byte(byte v) => Ms.WriteByte(v);
    public void UShort(int v) { Ms.WriteByte((byte)v); Ms.WriteByte((byte)(v >> 8)); }
    public void Int(int v) => Ms.Write(BitConverter.GetBytes(v));
    public void Long(long v) => Ms.Write(BitConverter.GetBytes(v));
    public void Bytes(byte[] v) => Ms.Write(v);
    public void Chars(string s) => Ms.Write(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { s ??= ""; Byte((byte)s.Length); Chars(s); }
    public void UsVarChar(string s) { s ??= ""; UShort(s.Length); Chars(s); }

    /// <summary>A token whose body is prefixed by its 2-byte length.</summary>
    public void Sized(byte token, Action<TdsWriter> body)
    {
        var inner = new TdsWriter(); body(inner);
        Byte(token); UShort((int)inner.Ms.Length); Bytes(inner.Ms.ToArray());
    }

    public const byte DoneToken = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    public void Done(byte token, int status, int curCmd, long count) { Byte(token); UShort(status); UShort(curCmd); Long(count); }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

    public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue) =>
        Sized(0xE3, w => { w.Byte(type); w.Byte((byte)newValue.Length); w.Bytes(newValue); w.Byte((byte)oldValue.Length); w.Bytes(oldValue); });

    public void Error(TsqlError e) => Sized(0xAA, w =>
    {
        w.Int(e.Number); w.Byte(e.State); w.Byte(e.Class); w.UsVarChar(e.Message); w.BVarChar("localhost"); w.BVarChar(e.Proc ?? ""); w.Int(e.Line);
    });

    public void ColMetadata(IList<(string Name, WireType Type)> cols)
    {
        Byte(0x81); UShort(cols.Count);
        // Every column is announced with user type 0 and flags marking it nullable with unknown
        // updatability, never identity or computed, whatever the table declares.
        foreach (var (name, type) in cols) { Int(0); UShort(0x0009); type.WriteInfo(this); BVarChar(name); }
    }

    public void Row(IList<WireType> types, object[] values)
    {
        Byte(0xD1);
        for (int i = 0; i < types.Count; i++) types[i].WriteValue(this, values[i]);
    }
}

/// <summary>A TDS TYPE_INFO: reads parameter values, writes column metadata and values.</summary>
sealed class WireType
{
    public byte Type; public int MaxLen; public byte Precision, Scale; public byte[] Collation;
    public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    bool Plp => MaxLen == 0xFFFF && Type is 0xE7 or 0xA7 or 0xA5 or 0xEF or 0xAF or 0xAD;

    /// <summary>The wire type a T-SQL type is sent as.</summary>
    public static WireType For(SqlType t)
    {
        if (t.Name == "bit") return new WireType { Type = 0x68, MaxLen = 1 };
        if (t.IsInteger) return new WireType { Type = 0x26, MaxLen = t.Name switch { "bigint" => 8, "smallint" => 2, "tinyint" => 1, _ => 4 } };
        // Decimals always announce the 17-byte length of precision 38, where SQL Server sends 5,
        // 9, 13 or 17 by precision; money is sent as decimal too.
        if (t.IsDecimal) return new WireType { Type = 0x6C, MaxLen = 17, Precision = Math.Max(t.Precision, (byte)1), Scale = t.Scale };
        if (t.Name is "float" or "real") return new WireType { Type = 0x6D, MaxLen = t.Name == "real" ? 4 : 8 };
        // All date and time types go out as 8-byte datetime, not as the date, time, datetime2 or
        // datetimeoffset types SQL Server sends.
        if (t.IsDate) return new WireType { Type = 0x6F, MaxLen = 8 };
        if (t.Name == "uniqueidentifier") return new WireType { Type = 0x24, MaxLen = 16 };
        if (t.IsBinary) return new WireType { Type = 0xA5, MaxLen = t.Length > 0 && t.Length <= 8000 ? t.Length : 0xFFFF };
        // varchar and char are sent as nvarchar, and text, ntext and xml as nvarchar(max), unlike
        // SQL Server, which sends each as its own type.
        int chars = t.Name is "nvarchar" or "nchar" or "varchar" or "char" && t.Length > 0 && t.Length <= 4000 ? t.Length : -1;
        return new WireType { Type = 0xE7, MaxLen = chars < 0 ? 0xFFFF : chars * 2, Collation = DefaultCollation };
    }

    /// <summary>The T-SQL type this wire type stands for (parameters take it as their declared type).</summary>
    public SqlType ToSqlType() => Type switch
    {
        0x30 => new("tinyint"), 0x32 or 0x68 => SqlType.Bit, 0x34 => new("smallint"), 0x38 => SqlType.Int, 0x7F => SqlType.BigInt,
        0x26 => MaxLen switch { 1 => new("tinyint"), 2 => new("smallint"), 8 => SqlType.BigInt, _ => SqlType.Int },
        0x3B => new("real"), 0x3E => SqlType.Float, 0x6D => MaxLen == 4 ? new("real") : SqlType.Float,
        0x3C or 0x7A or 0x6E => new("money", 0, 19, 4), 0x6A or 0x6C => new("decimal", 0, Precision, Scale),
        0x3D or 0x3A or 0x6F or 0x28 or 0x2A or 0x29 or 0x2B => SqlType.DateTime, 0x24 => SqlType.Guid,
        0xA5 or 0xAD or 0x22 => new("varbinary", MaxLen == 0xFFFF || Type == 0x22 ? -1 : MaxLen),
        0xE7 or 0xEF => new("nvarchar", MaxLen == 0xFFFF ? -1 : MaxLen / 2), 0xA7 or 0xAF => new("varchar", MaxLen == 0xFFFF ? -1 : MaxLen),
        0x63 => new("ntext"), 0x23 => new("text"), _ => SqlType.NVarCharMax
    };

    public static WireType ReadInfo(TdsReader r)
    {
        var t = new WireType { Type = r.Byte() };
        switch (t.Type)
        {
            case 0x1F: case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3C: case 0x7A: case 0x3D: case 0x3A:
                break;
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.MaxLen = r.Byte(); break;
            case 0x6A: case 0x6C: t.MaxLen = r.Byte(); t.Precision = r.Byte(); t.Scale = r.Byte(); break;
            case 0x28: break;
            case 0x29: case 0x2A: case 0x2B: t.Scale = r.Byte(); break;
            case 0xA5: case 0xAD: t.MaxLen = r.UShort(); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: t.MaxLen = r.UShort(); t.Collation = r.Bytes(5); break;
            case 0x22: t.MaxLen = r.Int(); break;
            case 0x23: case 0x63: t.MaxLen = r.Int(); t.Collation = r.Bytes(5); break;
            default: throw new TsqlError(8016, $"The stand-in does not support parameters of TDS type 0x{t.Type:X2} (e.g. table-valued, XML, UDT, sql_variant).");
        }
        return t;
    }

    public object ReadValue(TdsReader r)
    {
        switch (Type)
        {
            case 0x1F: return null;
            case 0x30: return (long)r.Byte();
            case 0x32: return r.Byte() != 0;
            case 0x34: return (long)(short)r.UShort();
            case 0x38: return (long)r.Int();
            case 0x7F: return r.Long();
            case 0x3B: return (double)BitConverter.ToSingle(r.Bytes(4));
            case 0x3E: return BitConverter.ToDouble(r.Bytes(8));
            case 0x3C: return ReadMoney(r, 8);
            case 0x7A: return ReadMoney(r, 4);
            case 0x3D: return ReadDateTime(r, 8);
            case 0x3A: return ReadDateTime(r, 4);
        }
        if (Type is 0xA5 or 0xAD or 0xE7 or 0xEF or 0xA7 or 0xAF)
        {
            byte[] data;
            if (Plp) data = r.Plp();
            else { int n = r.UShort(); data = n == 0xFFFF ? null : r.Bytes(n); }
            if (data == null) return null;
            return Type switch { 0xE7 or 0xEF => Encoding.Unicode.GetString(data), 0xA7 or 0xAF => Encoding.Latin1.GetString(data), _ => data };
        }
        if (Type is 0x22 or 0x23 or 0x63)
        {
            int n = r.Int(); if (n < 0) return null;
            var data = r.Bytes(n);
            return Type == 0x63 ? Encoding.Unicode.GetString(data) : Type == 0x23 ? Encoding.Latin1.GetString(data) : data;
        }
        int len = r.Byte();
        if (len == 0) return null;
        switch (Type)
        {
            case 0x26: return len switch { 1 => (long)r.Byte(), 2 => (long)(short)r.UShort(), 4 => (long)r.Int(), _ => r.Long() };
            case 0x68: return r.Byte() != 0;
            case 0x6D: return len == 4 ? BitConverter.ToSingle(r.Bytes(4)) : BitConverter.ToDouble(r.Bytes(8));
            case 0x6E: return ReadMoney(r, len);
            case 0x6F: return ReadDateTime(r, len);
            case 0x24: return new Guid(r.Bytes(16));
            case 0x6A: case 0x6C:
                {
                    bool positive = r.Byte() == 1;
                    var mag = new BigInteger(r.Bytes(len - 1), isUnsigned: true);
                    var d = (decimal)mag / (decimal)BigInteger.Pow(10, Scale);
                    return positive ? d : -d;
                }
            case 0x28: { var b = r.Bytes(3); return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16); }
            case 0x2A: case 0x29: case 0x2B:
                {
                    var b = r.Bytes(len);
                    int tl = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                    long units = 0; for (int i = tl - 1; i >= 0; i--) units = units << 8 | b[i];
                    var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - Scale));
                    if (Type == 0x29) return new DateTime(1900, 1, 1).Add(time);
                    int days = b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16;
                    return new DateTime(1, 1, 1).AddDays(days).Add(time);
                }
        }
        throw new TsqlError(8016, $"The stand-in cannot read a value of TDS type 0x{Type:X2}.");
    }

    static decimal ReadMoney(TdsReader r, int len) =>
        len == 4 ? r.Int() / 10000m : (((long)r.Int() << 32) | r.UInt()) / 10000m;

    static DateTime ReadDateTime(TdsReader r, int len)
    {
        var b = new DateTime(1900, 1, 1);
        if (len == 4) { int d = r.UShort(), m = r.UShort(); return b.AddDays(d).AddMinutes(m); }
        int days = r.Int(); uint ticks = r.UInt();
        return b.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }

    public void WriteInfo(TdsWriter w)
    {
        w.Byte(Type);
        switch (Type)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: w.Byte((byte)MaxLen); break;
            case 0x6A: case 0x6C: w.Byte(17); w.Byte(Precision); w.Byte(Scale); break;
            case 0x29: case 0x2A: case 0x2B: w.Byte(Scale); break;
            case 0xA5: case 0xAD: w.UShort(MaxLen); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: w.UShort(MaxLen); w.Bytes(Collation ?? DefaultCollation); break;
            case 0x22: case 0x23: case 0x63: throw new TsqlError(8016, "The stand-in does not send text/ntext/image values.");
        }
    }

    /// <summary>Writes a value (kept form or CLR) in this wire type.</summary>
    public void WriteValue(TdsWriter w, object v, bool fit = false)
    {
        var st = ToSqlType();
        var clr = v == null || v is DBNull ? null : Values.ToClr(v, st);
        if (Type is 0xE7 or 0xEF or 0xA7 or 0xAF or 0xA5 or 0xAD)
        {
            byte[] data = clr == null ? null : clr is byte[] b ? b : Type is 0xA7 or 0xAF ? Encoding.Latin1.GetBytes((string)clr) : Encoding.Unicode.GetBytes((string)clr);
            if (Plp)
            {
                if (data == null) { w.Long(-1); return; }
                w.Long(data.Length);
                if (data.Length > 0) { w.Int(data.Length); w.Bytes(data); }
                w.Int(0);
            }
            else if (data == null) w.UShort(0xFFFF);
            else if (fit && data.Length > MaxLen) { w.UShort(MaxLen & ~1); w.Bytes(data[..(MaxLen & ~1)]); }
            else { if (data.Length > 0xFFFE) data = data[..0xFFFE]; w.UShort(data.Length); w.Bytes(data); }
            return;
        }
        if (clr == null) { w.Byte(0); return; }
        switch (Type)
        {
            case 0x26:
                w.Byte((byte)MaxLen);
                long n = (long)clr;
                if (MaxLen == 1) w.Byte((byte)n); else if (MaxLen == 2) w.UShort((ushort)(short)n); else if (MaxLen == 4) w.Int(checked((int)n)); else w.Long(n);
                return;
            case 0x68: w.Byte(1); w.Byte((bool)clr ? (byte)1 : (byte)0); return;
            case 0x6D:
                w.Byte((byte)MaxLen);
                if (MaxLen == 4) w.Bytes(BitConverter.GetBytes((float)(double)clr)); else w.Bytes(BitConverter.GetBytes((double)clr));
                return;
            case 0x6F:
                {
                    var d = (DateTime)clr;
                    int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    w.Byte(8); w.Int(days); w.Int((int)ticks);
                    return;
                }
            case 0x24: w.Byte(16); w.Bytes(((Guid)clr).ToByteArray()); return;
            case 0x6A: case 0x6C:
                {
                    var d = Math.Round((decimal)clr, Scale, MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(d);
                    int scale = (bits[3] >> 16) & 0xFF;
                    var mag = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                    mag = scale <= Scale ? mag * BigInteger.Pow(10, Scale - scale) : mag / BigInteger.Pow(10, scale - Scale);
                    var raw = new byte[16]; mag.TryWriteBytes(raw, out _, isUnsigned: true);
                    w.Byte(17); w.Byte(d < 0 ? (byte)0 : (byte)1); w.Bytes(raw);
                    return;
                }
        }
        throw new TsqlError(8016, $"The stand-in cannot send a value of TDS type 0x{Type:X2}.");
    }
}
