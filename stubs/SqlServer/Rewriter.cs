// Stand-in for the SQL Server that holds the DMS database: turns the T-SQL forms that the project's own SQL uses
// into SQLite statements (tokens, statement splitting, and the few forms that SQLite writes differently).
using System.Text;

namespace SqlServer;

enum TokenKind { Word, Name, String, Number, Parameter, Symbol }

sealed record Token(TokenKind Kind, string Text)
{
    public bool Is(string word) => Kind == TokenKind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsSymbol(string symbol) => Kind == TokenKind.Symbol && Text == symbol;
    public bool IsName => Kind is TokenKind.Word or TokenKind.Name;

    public override string ToString() => Kind switch
    {
        TokenKind.Name => "\"" + Text.Replace("\"", "\"\"") + "\"",
        TokenKind.String => "'" + Text.Replace("'", "''") + "'",
        _ => Text,
    };
}

static class Rewriter
{
    static readonly string[] StatementStarts = ["SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "EXEC", "EXECUTE", "CREATE", "DROP", "ALTER", "BEGIN", "COMMIT", "ROLLBACK", "SET", "TRUNCATE"];
    static readonly string[] JoinWords = ["JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER"];
    static readonly string[] ClauseWords = ["WHERE", "ON", "SET", "FROM", "GROUP", "ORDER", "HAVING", "UNION", .. JoinWords];

    /// <summary>Splits T-SQL text into tokens: comments dropped, [names] and "names" as names, N'…' and {ts '…'} as strings,
    /// parameters in lower case (SqlClient matches them without regard to case).</summary>
    public static List<Token> Tokenize(string sql)
    {
        var tokens = new List<Token>();
        var i = 0;
        while (i < sql.Length)
        {
            var c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && At(sql, i + 1) == '-') { while (i < sql.Length && sql[i] != '\n') i++; continue; }
            if (c == '/' && At(sql, i + 1) == '*')
            {
                var end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? sql.Length : end + 2;
                continue;
            }
            if (c == '\'' || ((c == 'N' || c == 'n') && At(sql, i + 1) == '\''))
            {
                if (c != '\'') i++;
                tokens.Add(new Token(TokenKind.String, Quoted(sql, ref i, '\'')));
                continue;
            }
            if (c == '[') { tokens.Add(new Token(TokenKind.Name, Quoted(sql, ref i, ']'))); continue; }
            if (c == '"') { tokens.Add(new Token(TokenKind.Name, Quoted(sql, ref i, '"'))); continue; }
            if (c == '{' && sql.IndexOf('\'', i) is var quote && quote > i && sql.IndexOf('}', i) > quote)
            {
                // ODBC escape {ts '…'}, {d '…'}: the literal inside, in the form this server stores dates in.
                i = quote;
                var literal = Quoted(sql, ref i, '\'');
                i = sql.IndexOf('}', i) + 1;
                tokens.Add(new Token(TokenKind.String, DateTime.TryParse(literal, System.Globalization.CultureInfo.InvariantCulture, out var date) ? Values.DateText(date) : literal));
                continue;
            }
            var begin = i;
            if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
            {
                i++;
                while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] is '_' or '#' or '@' or '$')) i++;
                var word = sql[begin..i];
                tokens.Add(c == '@' ? new Token(TokenKind.Parameter, word.ToLowerInvariant()) : new Token(TokenKind.Word, word));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(sql, i + 1))))
            {
                while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                if (i < sql.Length && (sql[i] is 'e' or 'E') && (char.IsDigit(At(sql, i + 1)) || At(sql, i + 1) is '+' or '-')) { i += 2; while (i < sql.Length && char.IsDigit(sql[i])) i++; }
                tokens.Add(new Token(TokenKind.Number, sql[begin..i]));
                continue;
            }
            var two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
            if (two is "<=" or ">=" or "<>" or "!=" or "||") { tokens.Add(new Token(TokenKind.Symbol, two)); i += 2; continue; }
            tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
            i++;
        }
        return tokens;
    }

    static char At(string text, int index) => index < text.Length ? text[index] : '\0';

    static string Quoted(string sql, ref int i, char close)
    {
        var text = new StringBuilder();
        for (i++; i < sql.Length; i++)
        {
            if (sql[i] == close)
            {
                if (At(sql, i + 1) != close) { i++; return text.ToString(); }
                i++;
            }
            text.Append(sql[i]);
        }
        throw new SqlError(105, "Unclosed quotation mark after the character string '" + text + "'.");
    }

    /// <summary>Cuts a batch into statements: at ';' and where a statement keyword starts a new one at the outer level.</summary>
    public static List<List<Token>> Split(List<Token> tokens)
    {
        var statements = new List<List<Token>>();
        var current = new List<Token>();
        var depth = 0;
        foreach (var token in tokens)
        {
            if (token.IsSymbol("(")) depth++;
            if (token.IsSymbol(")")) depth--;
            if (depth == 0 && token.IsSymbol(";")) { Add(); continue; }
            // SQL Server parses the whole grammar and needs no separator between statements. Here
            // a new statement starts only at a word from StatementStarts at depth 0, so "SELECT 1
            // SELECT 2" gives two statements, while IF, WHILE, WITH or MERGE never start one.
            if (depth == 0 && current.Count > 0 && token.Kind == TokenKind.Word && StatementStarts.Any(token.Is) && !Continues(current, token)) Add();
            current.Add(token);
        }
        Add();
        return statements;

        void Add()
        {
            if (current.Count > 0) statements.Add(current);
            current = [];
        }
    }

    static bool Continues(List<Token> statement, Token token)
    {
        var first = statement[0];
        var previous = statement[^1];
        if (token.Is("SELECT"))
            return previous.Is("UNION") || previous.Is("ALL") || previous.Is("EXCEPT") || previous.Is("INTERSECT")
                || (first.Is("INSERT") && !statement.Any(t => t.Is("SELECT") || t.Is("VALUES")));
        if (token.Is("SET")) return first.Is("UPDATE") && !statement.Any(t => t.Is("SET"));
        return false;
    }

    public static string Render(IEnumerable<Token> tokens) => string.Join(" ", tokens);

    /// <summary>The forms every statement may hold: ISNULL, sys.tables, dbo., INSERT without INTO, TOP n, UPDATE … FROM.</summary>
    public static List<Token> Rewrite(List<Token> statement)
    {
        var result = new List<Token>();
        // IFNULL's result has no collation of its own: it gets the columns' NOCASE, as SQL Server compares ISNULL's.
        var isNullDepths = new Stack<int>();
        var depth = 0;
        for (var i = 0; i < statement.Count; i++)
        {
            var token = statement[i];
            if (token.Is("ISNULL") && Next(statement, i).IsSymbol("(")) { result.Add(new Token(TokenKind.Word, "IFNULL")); isNullDepths.Push(depth); continue; }
            depth += token.IsSymbol("(") ? 1 : token.IsSymbol(")") ? -1 : 0;
            if (token.IsSymbol(")") && isNullDepths.Count > 0 && isNullDepths.Peek() == depth)
            {
                isNullDepths.Pop();
                result.Add(token);
                result.AddRange(Tokenize("COLLATE NOCASE"));
                continue;
            }
            if (token.IsName && token.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && Next(statement, i).IsSymbol(".")) { i++; continue; }
            // Only the name column of sys.tables exists here, while SQL Server's view also has
            // columns such as object_id that a query could read.
            if (token.IsName && token.Text.Equals("sys", StringComparison.OrdinalIgnoreCase) && Next(statement, i).IsSymbol(".") && Next(statement, i + 1).IsName
                && Next(statement, i + 1).Text.Equals("tables", StringComparison.OrdinalIgnoreCase))
            {
                result.AddRange(Tokenize("(SELECT name FROM sqlite_master WHERE type = 'table')"));
                i += 2;
                continue;
            }
            result.Add(token);
        }
        if (result[0].Is("INSERT") && result.Count > 1 && !result[1].Is("INTO")) result.Insert(1, new Token(TokenKind.Word, "INTO"));
        if (result[0].Is("SELECT")) MoveTop(result);
        if (result[0].Is("UPDATE")) result = UpdateFrom(result);
        return result;
    }

    static Token Next(List<Token> tokens, int i) => i + 1 < tokens.Count ? tokens[i + 1] : new Token(TokenKind.Symbol, "");

    /// <summary>SELECT [DISTINCT] TOP n … becomes SELECT … LIMIT n.</summary>
    static void MoveTop(List<Token> statement)
    {
        var at = statement.Count > 1 && statement[1].Is("DISTINCT") ? 2 : 1;
        // Only TOP n and TOP (n) directly after SELECT or SELECT DISTINCT are moved to LIMIT. TOP
        // n PERCENT and WITH TIES, which SQL Server takes, get no form of their own here.
        if (at >= statement.Count || !statement[at].Is("TOP")) return;
        var bracketed = statement[at + 1].IsSymbol("(");
        var count = statement[at + (bracketed ? 2 : 1)];
        statement.RemoveRange(at, bracketed ? 4 : 2);
        statement.Add(new Token(TokenKind.Word, "LIMIT"));
        statement.Add(count);
    }

    /// <summary>T-SQL's UPDATE t SET … FROM t alias JOIN x ON c [WHERE w] becomes SQLite's UPDATE t AS alias SET … FROM x WHERE c AND (w);
    /// qualified names on the left of SET lose their qualifier.</summary>
    static List<Token> UpdateFrom(List<Token> statement)
    {
        var set = IndexAtTop(statement, 0, "SET");
        var from = IndexAtTop(statement, set, "FROM");
        if (set < 0 || from < 0) return statement;
        var where = IndexAtTop(statement, from, "WHERE");
        var end = where < 0 ? statement.Count : where;
        var target = statement.GetRange(1, set - 1);
        var assignments = statement.GetRange(set + 1, from - set - 1);
        for (var i = 0; i + 3 < assignments.Count; i++)
            if ((i == 0 || assignments[i - 1].IsSymbol(",")) && assignments[i].IsName && assignments[i + 1].IsSymbol(".") && assignments[i + 2].IsName && assignments[i + 3].IsSymbol("="))
                assignments.RemoveRange(i, 2);

        // The first table of FROM: name, optional AS, optional alias.
        var position = from + 1;
        var nameEnd = position;
        while (nameEnd + 2 < end && statement[nameEnd + 1].IsSymbol(".")) nameEnd += 2;
        var table = statement.GetRange(position, nameEnd - position + 1);
        position = nameEnd + 1;
        if (position < end && statement[position].Is("AS")) position++;
        Token alias = null;
        if (position < end && statement[position].IsName && !ClauseWords.Any(statement[position].Is)) alias = statement[position++];
        var targetText = Render(target).ToLowerInvariant();
        // SQL Server lets the UPDATE target name any table or alias in FROM. Here the statement
        // stays unchanged unless the target names the first table of FROM or that table's alias.
        if (targetText != Render(table).ToLowerInvariant() && (alias == null || targetText != alias.ToString().ToLowerInvariant()))
            return statement;

        var result = new List<Token> { statement[0] };
        result.AddRange(table);
        if (alias != null) { result.Add(new Token(TokenKind.Word, "AS")); result.Add(alias); }
        result.Add(new Token(TokenKind.Word, "SET"));
        result.AddRange(assignments);
        var conditions = new List<Token>();
        if (position < end && statement[position].IsSymbol(",")) position++;
        else if (position < end)
        {
            // [INNER] JOIN source ON condition: the source joins FROM, the condition joins WHERE.
            while (position < end && (statement[position].Is("INNER") || statement[position].Is("JOIN"))) position++;
            var on = IndexAtTop(statement, position, "ON");
            var next = on + 1;
            for (var depth = 0; next < end; next++)
            {
                if (statement[next].IsSymbol("(")) depth++;
                if (statement[next].IsSymbol(")")) depth--;
                if (depth == 0 && JoinWords.Any(statement[next].Is)) break;
            }
            result.Add(new Token(TokenKind.Word, "FROM"));
            result.AddRange(statement.GetRange(position, on - position));
            result.AddRange(statement.GetRange(next, end - next));
            conditions.AddRange(statement.GetRange(on + 1, next - on - 1));
            position = end;
        }
        if (position < end) { result.Add(new Token(TokenKind.Word, "FROM")); result.AddRange(statement.GetRange(position, end - position)); }
        if (where >= 0)
        {
            if (conditions.Count > 0) conditions.Add(new Token(TokenKind.Word, "AND"));
            conditions.Add(new Token(TokenKind.Symbol, "("));
            conditions.AddRange(statement.GetRange(where + 1, statement.Count - where - 1));
            conditions.Add(new Token(TokenKind.Symbol, ")"));
        }
        if (conditions.Count > 0)
        {
            result.Add(new Token(TokenKind.Word, "WHERE"));
            result.Add(new Token(TokenKind.Symbol, "("));
            result.AddRange(conditions);
            result.Add(new Token(TokenKind.Symbol, ")"));
        }
        return result;
    }

    /// <summary>Index of a keyword outside parentheses, from start on; -1 when missing.</summary>
    public static int IndexAtTop(List<Token> tokens, int start, string word)
    {
        if (start < 0) return -1;
        for (int i = start, depth = 0; i < tokens.Count; i++)
        {
            if (tokens[i].IsSymbol("(")) depth++;
            else if (tokens[i].IsSymbol(")")) depth--;
            else if (depth == 0 && tokens[i].Is(word)) return i;
        }
        return -1;
    }

    /// <summary>CREATE TABLE with SQL Server types: the types stay as declared (the server reads them back to type its
    /// result columns); (max) and CLUSTERED go, IDENTITY makes the rowid key, text compares without regard to case as on
    /// SQL Server, longer text than declared is refused, and a trigger turns '' in number columns into 0, as SQL Server's conversion does.</summary>
    public static List<string> CreateTable(List<Token> statement, bool ifNotExists)
    {
        var temporary = statement[1].Is("TEMP") || statement[1].Is("TEMPORARY");
        var open = statement.FindIndex(t => t.IsSymbol("("));
        var table = statement.GetRange(temporary ? 3 : 2, open - (temporary ? 3 : 2)).Where(t => !t.IsSymbol(".") && !t.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase)).Last();
        var definitions = new List<List<Token>> { new() };
        int depth = 0, close = open + 1;
        for (; close < statement.Count; close++)
        {
            var token = statement[close];
            if (token.IsSymbol("(")) depth++;
            if (token.IsSymbol(")") && depth-- == 0) break;
            if (depth == 0 && token.IsSymbol(",")) definitions.Add([]);
            else definitions[^1].Add(token);
        }
        var numbers = new List<string>();
        var columns = new List<string>();
        foreach (var definition in definitions.Where(d => d.Count > 0))
        {
            var parts = definition.Where(t => !t.Is("CLUSTERED") && !t.Is("NONCLUSTERED")).ToList();
            if (!(parts[0].Is("CONSTRAINT") || parts[0].Is("PRIMARY") || parts[0].Is("UNIQUE") || parts[0].Is("FOREIGN") || parts[0].Is("CHECK")))
            {
                var type = parts[1].Text.ToLowerInvariant();
                var identity = parts.FindIndex(t => t.Is("IDENTITY"));
                if (identity >= 0)
                {
                    // IDENTITY's seed and increment are dropped, so the key follows SQLite's rowid
                    // numbering, from 1 upward by 1. SQL Server instead takes the seed and step
                    // from IDENTITY(seed, increment).
                    parts.RemoveRange(identity, Next(parts, identity).IsSymbol("(") ? parts.FindIndex(identity, t => t.IsSymbol(")")) - identity + 1 : 1);
                    var key = parts.FindIndex(t => t.Is("PRIMARY"));
                    if (key >= 0) parts.RemoveRange(key, 2);
                    parts[1] = new Token(TokenKind.Word, "INTEGER");
                    parts.AddRange(Tokenize("PRIMARY KEY AUTOINCREMENT"));
                }
                else if (Next(parts, 1).IsSymbol("(") && parts[3].Is("max")) parts.RemoveRange(2, 3);
                if (type.Contains("char") || type.Contains("text") || type == "xml" || type == "uniqueidentifier")
                {
                    var collate = parts.FindIndex(t => t.Is("COLLATE"));
                    if (collate >= 0) parts.RemoveRange(collate, 2);
                    parts.AddRange(Tokenize("COLLATE NOCASE"));
                    // Temporary tables get no length check here, while SQL Server refuses overlong
                    // text in them as in any other table.
                    if (!temporary && Next(parts, 1).IsSymbol("(") && parts[3].Kind == TokenKind.Number) parts.AddRange(Tokenize($"CHECK (length({parts[0]}) <= {parts[3].Text})"));
                }
                if (type is "int" or "smallint" or "tinyint" or "bigint" or "bit" or "decimal" or "numeric" or "float" or "real" or "money") numbers.Add(parts[0].ToString());
            }
            columns.Add(Render(parts));
        }
        var name = table.ToString();
        var create = $"CREATE {(temporary ? "TEMP " : "")}TABLE {(ifNotExists ? "IF NOT EXISTS " : "")}{name} ({string.Join(", ", columns)})";
        var statements = new List<string> { create };
        if (numbers.Count > 0)
        {
            var when = string.Join(" OR ", numbers.Select(n => $"NEW.{n} = ''"));
            var set = string.Join(", ", numbers.Select(n => $"{n} = CASE WHEN {n} = '' THEN 0 ELSE {n} END"));
            foreach (var (suffix, timing) in new[] { ("insert", "INSERT"), ("update", "UPDATE OF " + string.Join(", ", numbers)) })
                statements.Add($"CREATE {(temporary ? "TEMP " : "")}TRIGGER IF NOT EXISTS \"{table.Text}_empty_{suffix}\" AFTER {timing} ON {name} WHEN {when} "
                    + $"BEGIN UPDATE {name} SET {set} WHERE rowid = NEW.rowid; END");
        }
        return statements;
    }
}

/// <summary>An error that reaches the client as a SQL Server error message with its number.</summary>
sealed class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}
