// Stand-in for the SQL Server that holds the DMS database: conversions between the values that SqlClient sends and
// reads and the values SQLite keeps, the result column types, and T-SQL's LIKE.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServer;

/// <summary>Conversions between the values SqlClient sends and reads and the values SQLite keeps.</summary>
static class Values
{
    static readonly ConcurrentDictionary<string, Regex> Patterns = new();
    static readonly string[] DateFormats = ["yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy", "yyyyMMdd"];

    /// <summary>Dates are kept as text that sorts and compares in time order.</summary>
    public static string DateText(DateTime date) => date.ToString(date.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    /// <summary>T-SQL LIKE: % and _, [abc], [a-f], [^a], without regard to case.</summary>
    public static Regex Like(string pattern) => Patterns.GetOrAdd(pattern, p =>
    {
        var regex = new System.Text.StringBuilder("^");
        for (var i = 0; i < p.Length; i++)
        {
            if (p[i] == '%') regex.Append(".*");
            else if (p[i] == '_') regex.Append('.');
            else if (p[i] == '[' && p.IndexOf(']', i + 1) is var close && close > i + 1)
            {
                regex.Append('[').Append(p[i + 1] == '^' ? "^" + Regex.Escape(p[(i + 2)..close]) : Regex.Escape(p[(i + 1)..close])).Append(']');
                i = close;
            }
            else regex.Append(Regex.Escape(p[i].ToString()));
        }
        // SQL Server follows the collation when deciding case, so under a case-sensitive collation
        // it would match case, while this pattern never does.
        return new Regex(regex.Append('$').ToString().Replace("\\-", "-"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
    });

    public static object ToSqlite(object value) => value switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => DateText(d),
        decimal m => (double)m,
        float f => (double)f,
        Guid g => g.ToString(),
        TimeSpan t => t.ToString(),
        short or int or long => Convert.ToInt64(value),
        _ => value,
    };

    /// <summary>The TDS column for a result column: from its declared SQL Server type, else from the values it holds.</summary>
    public static Column Column(string name, string declared, IEnumerable<object> values)
    {
        var type = (declared ?? "").ToLowerInvariant();
        var arguments = Regex.Matches(type, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
        var baseType = Regex.Replace(type, @"\(.*", "").Trim();
        switch (baseType)
        {
            case "int": case "integer": return values.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue)) ? new(name, ColumnType.BigInt) : new(name, ColumnType.Int);
            case "smallint": return new(name, ColumnType.SmallInt);
            case "tinyint": return new(name, ColumnType.TinyInt);
            case "bigint": return new(name, ColumnType.BigInt);
            case "bit": return new(name, ColumnType.Bit);
            case "decimal": case "numeric": return new(name, ColumnType.Decimal, 17, (byte)(arguments.Length > 0 ? arguments[0] : 18), (byte)(arguments.Length > 1 ? arguments[1] : 0));
            case "money": return new(name, ColumnType.Decimal, 17, 19, 4);
            case "float": case "real": case "double": return new(name, ColumnType.Float);
            case "datetime": case "smalldatetime": case "date": case "datetime2": return new(name, ColumnType.DateTime);
            case "uniqueidentifier": return new(name, ColumnType.Guid);
            case "varbinary": case "binary": case "image": case "blob": return new(name, ColumnType.VarBinaryMax);
            case "nvarchar": case "varchar": case "nchar": case "char":
                return arguments.Length > 0 && arguments[0] <= 4000 ? new(name, ColumnType.NVarChar, arguments[0]) : new(name, ColumnType.NVarCharMax);
            case "ntext": case "text": case "xml": return new(name, ColumnType.NVarCharMax);
        }
        // An expression: typed by what it yields.
        var present = values.Where(v => v is not DBNull).ToList();
        if (present.Count > 0 && present.All(v => v is long)) return Column(name, "int", present);
        if (present.Count > 0 && present.All(v => v is long or double)) return new(name, ColumnType.Float);
        if (present.Any(v => v is byte[])) return new(name, ColumnType.VarBinaryMax);
        return present.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? new(name, ColumnType.NVarCharMax) : new(name, ColumnType.NVarChar, 4000);
    }

    /// <summary>A value read from SQLite as the .NET value of its TDS column; '' counts as 0 in number columns.</summary>
    public static object ToColumn(object value, Column column)
    {
        if (value is DBNull || value == null) return null;
        var text = value as string;
        try
        {
            switch (column.Type)
            {
                case ColumnType.Int: case ColumnType.SmallInt: case ColumnType.TinyInt: case ColumnType.BigInt:
                    // Text is parsed as a decimal and then cut to a whole number, so '1.5' gives 1
                    // here, whereas SQL Server refuses to convert '1.5' to int.
                    return text == null ? Convert.ToInt64(value) : text.Trim() == "" ? 0L : (long)decimal.Parse(text, CultureInfo.InvariantCulture);
                case ColumnType.Bit: return text == null ? Convert.ToInt64(value) != 0 : text is "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                case ColumnType.Decimal: return text == null ? Convert.ToDecimal(value) : text.Trim() == "" ? 0m : decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                case ColumnType.Float: return text == null ? Convert.ToDouble(value) : double.Parse(text, CultureInfo.InvariantCulture);
                case ColumnType.DateTime:
                    return DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date
                        : DateTime.Parse(text, CultureInfo.InvariantCulture);
                case ColumnType.Guid: return Guid.Parse(text);
                case ColumnType.VarBinaryMax: return value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                default: return value is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
        catch (Exception exception) when (exception is FormatException or OverflowException or InvalidCastException or ArgumentNullException)
        {
            // Every failed conversion reports error 245 here; SQL Server uses that number for
            // conversions such as varchar to int, but reports failed date and numeric conversions
            // under other numbers.
            throw new SqlError(245, $"Conversion failed when converting the value '{value}' of column '{column.Name}' to {column.Type}.");
        }
    }
}
