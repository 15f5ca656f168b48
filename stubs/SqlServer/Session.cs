// Stand-in for the SQL Server that holds the DMS database: one client connection, its requests (login, batches,
// sp_executesql, transactions) and how each statement runs on the shared SQLite file.
using System.Globalization;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer;

sealed class Session(TcpClient client, string databasePath)
{
    static long lastTransaction;
    readonly Dictionary<long, XDocument> documents = [];
    readonly List<string> temporaryTables = [];
    TdsStream tds;
    SqliteConnection database;
    long transaction;
    int lastDocument, lastTable;

    /// <summary>Creates the tables of the schema that are missing.</summary>
    public static void LoadSchema(string databasePath, string schemaPath)
    {
        var session = new Session(null, databasePath);
        session.database = Open(databasePath);
        using (var command = session.database.CreateCommand()) { command.CommandText = "PRAGMA journal_mode = WAL"; command.ExecuteNonQuery(); }
        foreach (var statement in Rewriter.Split(Rewriter.Tokenize(File.ReadAllText(schemaPath))))
            session.Run(statement, [], new TdsWriter(), 0xFD, createIfMissing: true);
        session.database.Dispose();
    }

    public void Run()
    {
        using (client)
        using (database = Open(databasePath))
        {
            tds = new TdsStream(client.GetStream());
            while (tds.ReadMessage() is { } message)
            {
                var (type, status, data) = message;
                if ((status & 0x08) != 0) Reset();
                if ((status & 0x10) != 0) documents.Clear();
                var reply = new TdsWriter();
                switch (type)
                {
                    case TdsStream.PreLogin: tds.Send(TdsStream.Reply, TdsWriter.PreLoginReply()); continue;
                    case TdsStream.Login: Login(data, reply); break;
                    case TdsStream.SqlBatch: Batch(data, reply); break;
                    case TdsStream.Rpc: Rpc(data, reply); break;
                    case TdsStream.TransactionManager: TransactionRequest(data, reply); break;
                    // An attention is answered at once with a DONE that carries the attention bit.
                    // Nothing is cancelled, because each request has already run to its end before
                    // the next message is read; SQL Server instead stops the request that is still
                    // running.
                    case TdsStream.Attention: reply.Done(0xFD, TdsWriter.DoneAttention); break;
                    default: reply.Error(4002, $"Requests of type {type} are not supported."); reply.Done(0xFD, TdsWriter.DoneError); break;
                }
                tds.Send(TdsStream.Reply, reply.ToArray());
            }
            Reset();
        }
    }

    static SqliteConnection Open(string path)
    {
        var connection = new SqliteConnection($"Data Source={path};Default Timeout=30;Pooling=False");
        connection.Open();
        using (var command = connection.CreateCommand()) { command.CommandText = "PRAGMA busy_timeout = 30000"; command.ExecuteNonQuery(); }
        connection.CreateFunction<object, object, object>("like", (pattern, value) => pattern is string p && value != null && value is not DBNull
            ? (Values.Like(p).IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture)) ? 1L : 0L) : DBNull.Value, isDeterministic: true);
        return connection;
    }

    /// <summary>A pooled connection handed out again starts clean: no transaction, no XML documents.</summary>
    void Reset()
    {
        if (transaction != 0) Execute("ROLLBACK");
        transaction = 0;
        documents.Clear();
    }

    /// <summary>
    /// Any login succeeds, because the user name and password are never read, whereas SQL Server
    /// checks them. Only the packet size and the database name are taken from the login record.
    /// </summary>
    void Login(byte[] data, TdsWriter reply)
    {
        var reader = new TdsReader(data);
        reader.Position = 8;
        var packetSize = reader.Int();
        reader.Position = 68;
        var databaseName = reader.UnicodeAt(reader.UShort(), reader.UShort());
        reply.EnvChange(1, databaseName, "master");
        reply.EnvChangeCollation();
        reply.EnvChange(2, "us_english", "");
        reply.LoginAck();
        reply.EnvChange(4, packetSize.ToString(), "4096");
        reply.Done(0xFD, 0);
        if (packetSize >= 512 && packetSize <= 32767) tds.PacketSize = packetSize;
    }

    void Batch(byte[] data, TdsWriter reply)
    {
        var reader = new TdsReader(data);
        reader.SkipAllHeaders();
        var status = RunBatch(reader.Unicode((data.Length - reader.Position) / 2), [], reply, 0xFD);
        reply.Done(0xFD, status);
    }

    /// <summary>sp_executesql: the statement text, the declaration of the parameters (not needed), then their values.</summary>
    void Rpc(byte[] data, TdsWriter reply)
    {
        var reader = new TdsReader(data);
        reader.SkipAllHeaders();
        var nameLength = reader.UShort();
        var procedure = nameLength == 0xFFFF ? (reader.UShort() == 10 ? "sp_executesql" : "?") : reader.Unicode(nameLength);
        reader.UShort();
        var values = new List<(string Name, object Value)>();
        while (!reader.AtEnd)
        {
            var name = reader.BVarChar().ToLowerInvariant();
            // The status flags are skipped, so output parameters never come back in RETURNVALUE
            // tokens as SQL Server sends them.
            reader.Byte();
            values.Add((name, reader.Value()));
        }
        ushort status = TdsWriter.DoneError;
        // Only sp_executesql runs here. Any other procedure gives error 2812, where SQL Server
        // would run it.
        if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            reply.Error(2812, $"Could not find stored procedure '{procedure}'.");
        else
        {
            var variables = values.Skip(2).ToDictionary(v => v.Name.StartsWith('@') ? v.Name : "@" + v.Name, v => v.Value);
            status = RunBatch((string)values[0].Value, variables, reply, 0xFF);
            reply.ReturnStatus(status == 0 ? 0 : -6);
        }
        reply.Done(0xFE, status);
    }

    /// <summary>Transaction manager requests: 5 begin, 7 commit, 8 rollback (each may begin the next one), 9 save point.</summary>
    void TransactionRequest(byte[] data, TdsWriter reply)
    {
        var reader = new TdsReader(data);
        reader.SkipAllHeaders();
        var request = reader.UShort();
        try
        {
            if (request == 5) Begin(reply);
            else if (request is 7 or 8)
            {
                reader.BVarChar();
                var beginNext = !reader.AtEnd && (reader.Byte() & 1) != 0;
                End(request == 7, reply);
                if (beginNext) Begin(reply);
            }
            else if (request != 9) throw new SqlError(4002, $"Transaction request {request} is not supported.");
            reply.Done(0xFD, 0);
        }
        catch (Exception exception)
        {
            Error(exception, reply);
            reply.Done(0xFD, TdsWriter.DoneError);
        }
    }

    void Begin(TdsWriter reply)
    {
        // A second BEGIN fails here, while SQL Server nests transactions and counts them in
        // @@TRANCOUNT.
        if (transaction != 0) throw new SqlError(3902, "A transaction is already open on this connection.");
        // BEGIN IMMEDIATE takes the write lock of the whole SQLite file. Another connection's
        // transaction therefore waits up to the 30-second busy timeout and then fails with 1222,
        // where SQL Server locks only what each statement touches.
        Execute("BEGIN IMMEDIATE");
        transaction = Interlocked.Increment(ref lastTransaction);
        reply.EnvChangeTransaction(8, transaction);
    }

    void End(bool commit, TdsWriter reply)
    {
        var word = commit ? "COMMIT" : "ROLLBACK";
        if (transaction == 0) throw new SqlError(commit ? 3902 : 3903, $"The {word} TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        Execute(word);
        reply.EnvChangeTransaction(commit ? (byte)9 : (byte)10, transaction);
        transaction = 0;
    }

    /// <summary>Runs the statements of a batch until the first error; returns the status for the closing DONE.</summary>
    ushort RunBatch(string text, Dictionary<string, object> variables, TdsWriter reply, byte done)
    {
        try
        {
            foreach (var statement in Rewriter.Split(Rewriter.Tokenize(text)))
                Run(statement, variables, reply, done, createIfMissing: false);
            return 0;
        }
        catch (Exception exception)
        {
            Error(exception, reply);
            return TdsWriter.DoneError;
        }
        finally
        {
            foreach (var table in temporaryTables) Execute($"DROP TABLE IF EXISTS temp.{table}");
            temporaryTables.Clear();
        }
    }

    static void Error(Exception exception, TdsWriter reply)
    {
        Console.Error.WriteLine("SqlServer: " + exception.Message);
        if (exception is SqlError error) { reply.Error(error.Number, error.Message); return; }
        var message = exception is SqliteException sqlite ? Regex.Replace(sqlite.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1", RegexOptions.Singleline) : exception.Message;
        message = Regex.Replace(message, @"^table (\S+) already exists$", "There is already an object named '$1' in the database.");
        message = Regex.Replace(message, @"^CHECK constraint failed: length\s*\(\s*(.*?)\s*\)\s*<=\s*(\d+)$", "String or binary data would be truncated in column '$1' (at most $2 characters).");
        // Any other message keeps SQLite's wording under number 50000, so the client sees neither
        // SQL Server's number nor its text.
        var number = message switch
        {
            _ when message.StartsWith("no such table") => 208,
            _ when message.StartsWith("no such column") => 207,
            _ when message.Contains("syntax error") => 102,
            _ when message.Contains("UNIQUE constraint") => 2627,
            _ when message.StartsWith("There is already") => 2714,
            _ when message.StartsWith("String or binary data") => 8152,
            _ when message.Contains("database is locked") => 1222,
            _ => 50000,
        };
        reply.Error(number, message);
    }

    void Run(List<Token> statement, Dictionary<string, object> variables, TdsWriter reply, byte done, bool createIfMissing)
    {
        var first = statement[0];
        if (first.Is("DECLARE") || first.Is("SET"))
        {
            // DECLARE @a type [= value], …; SET @a = value. Other SET options (NOCOUNT …) change nothing here.
            foreach (var part in SplitAtCommas(statement.Skip(1).ToList()))
            {
                if (part.Count == 0 || part[0].Kind != TokenKind.Parameter) continue;
                var equals = part.FindIndex(t => t.IsSymbol("="));
                // The declared type is dropped, so the variable keeps whatever type the expression
                // yields; SQL Server converts the value to the declared type.
                variables[part[0].Text] = equals < 0 ? null : Scalar(part.Skip(equals + 1).ToList(), variables);
            }
            return;
        }
        if (first.Is("EXEC") || first.Is("EXECUTE"))
        {
            var procedure = statement[1].Text.ToLowerInvariant();
            var arguments = statement.Skip(2).Where(t => t.Kind is TokenKind.Parameter or TokenKind.String or TokenKind.Number).ToList();
            object Argument(int index) => arguments[index].Kind == TokenKind.Parameter ? Variable(arguments[index].Text, variables) : arguments[index].Text;
            // Only the two XML document procedures run, and the namespace argument of
            // sp_xml_preparedocument is ignored.
            if (procedure == "sp_xml_preparedocument")
            {
                documents[++lastDocument] = XDocument.Parse(Convert.ToString(Argument(1)));
                variables[arguments[0].Text] = (long)lastDocument;
            }
            else if (procedure == "sp_xml_removedocument") documents.Remove(Convert.ToInt64(Argument(0)));
            else throw new SqlError(2812, $"Could not find stored procedure '{statement[1].Text}'.");
            return;
        }
        if (first.Is("BEGIN") || first.Is("COMMIT") || first.Is("ROLLBACK"))
        {
            if (first.Is("BEGIN")) Begin(reply); else End(first.Is("COMMIT"), reply);
            reply.Done(done, TdsWriter.DoneMore);
            return;
        }
        if (first.Is("CREATE") && (statement[1].Is("TABLE") || statement[1].Is("TEMP")))
        {
            foreach (var sql in Rewriter.CreateTable(statement, createIfMissing)) Execute(sql);
            reply.Done(done, TdsWriter.DoneMore);
            return;
        }

        var rewritten = Rewriter.Rewrite(OpenXml(statement, variables));
        using var command = Command(rewritten, variables);
        if (!first.Is("SELECT"))
        {
            var count = command.ExecuteNonQuery();
            var code = first.Is("INSERT") ? 0xC3 : first.Is("DELETE") ? 0xC4 : first.Is("UPDATE") ? 0xC5 : 0;
            reply.Done(done, (ushort)(TdsWriter.DoneMore | (code != 0 ? TdsWriter.DoneCount : 0)), (ushort)code, code != 0 ? count : 0);
            return;
        }
        var rows = new List<object[]>();
        string[] names;
        using (var reader = command.ExecuteReader())
        {
            names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
        }
        var declared = DeclaredTypes(command.CommandText);
        var columns = names.Select((name, i) => Values.Column(name, declared[i], rows.Select(r => r[i]))).ToList();
        reply.ColumnMetadata(columns);
        foreach (var row in rows) reply.Row(columns, row.Select((value, i) => Values.ToColumn(value, columns[i])).ToArray());
        reply.Done(done, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CommandSelect, rows.Count);
    }

    /// <summary>The declared types of the result columns (e.g. "nvarchar(30)"), null for expressions.</summary>
    string[] DeclaredTypes(string sql)
    {
        raw.sqlite3_prepare_v2(database.Handle, sql, out sqlite3_stmt statement);
        using (statement)
            return Enumerable.Range(0, raw.sqlite3_column_count(statement)).Select(i => raw.sqlite3_column_decltype(statement, i).utf8_to_string()).ToArray();
    }

    SqliteCommand Command(List<Token> statement, Dictionary<string, object> variables)
    {
        var command = database.CreateCommand();
        command.CommandText = Rewriter.Render(statement);
        foreach (var name in statement.Where(t => t.Kind == TokenKind.Parameter).Select(t => t.Text).Distinct())
            command.Parameters.AddWithValue(name, Values.ToSqlite(Variable(name, variables)));
        return command;
    }

    static object Variable(string name, Dictionary<string, object> variables) =>
        variables.TryGetValue(name, out var value) ? value : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

    object Scalar(List<Token> expression, Dictionary<string, object> variables)
    {
        using var command = Command([new Token(TokenKind.Word, "SELECT"), .. Rewriter.Rewrite(expression)], variables);
        var value = command.ExecuteScalar();
        return value is DBNull ? null : value;
    }

    void Execute(string sql)
    {
        using var command = database.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    static List<List<Token>> SplitAtCommas(List<Token> tokens)
    {
        var parts = new List<List<Token>> { new() };
        var depth = 0;
        foreach (var token in tokens)
        {
            if (token.IsSymbol("(")) depth++;
            if (token.IsSymbol(")")) depth--;
            if (depth == 0 && token.IsSymbol(",")) parts.Add([]);
            else parts[^1].Add(token);
        }
        return parts;
    }

    /// <summary>OPENXML(@h, 'path', flags) WITH (column type ['pattern'], …): the rows of the prepared document go into
    /// a temporary table, whose name takes the place of the rowset.</summary>
    List<Token> OpenXml(List<Token> statement, Dictionary<string, object> variables)
    {
        var start = statement.FindIndex(t => t.Is("OPENXML"));
        if (start < 0) return statement;
        var close = statement.FindIndex(start, t => t.IsSymbol(")"));
        var arguments = statement.GetRange(start + 2, close - start - 2).Where(t => !t.IsSymbol(",")).ToList();
        var handle = Convert.ToInt64(arguments[0].Kind == TokenKind.Parameter ? Variable(arguments[0].Text, variables) : arguments[0].Text);
        if (!documents.TryGetValue(handle, out var document)) throw new SqlError(6607, "sp_xml_removedocument: The value supplied for parameter number 1 is invalid.");
        var flags = arguments.Count > 2 ? int.Parse(arguments[2].Text) : 0;
        var end = close;
        var definitions = new List<List<Token>>();
        if (Next(statement, close).Is("WITH"))
        {
            for (int i = close + 3, depth = 0; i < statement.Count; i++)
            {
                if (statement[i].IsSymbol(")") && depth-- == 0) { end = i; break; }
                if (statement[i].IsSymbol("(")) depth++;
            }
            definitions = SplitAtCommas(statement.GetRange(close + 3, end - close - 3));
        }
        var table = "openxml_" + ++lastTable;
        temporaryTables.Add(table);
        var columns = definitions.Select(d => Rewriter.Render(d.Where(t => t.Kind != TokenKind.String)));
        foreach (var sql in Rewriter.CreateTable(Rewriter.Tokenize($"CREATE TEMP TABLE {table} ({string.Join(", ", columns)})"), false)) Execute(sql);
        using (var insert = database.CreateCommand())
        {
            insert.CommandText = $"INSERT INTO temp.{table} VALUES ({string.Join(", ", definitions.Select((_, i) => "@p" + i))})";
            foreach (var node in document.XPathSelectElements(arguments[1].Text))
            {
                insert.Parameters.Clear();
                for (var i = 0; i < definitions.Count; i++)
                {
                    var name = definitions[i][0].Text;
                    var pattern = definitions[i].FirstOrDefault(t => t.Kind == TokenKind.String)?.Text;
                    string value = pattern != null ? XPathValue(node.XPathEvaluate(pattern))
                        : (flags & 2) != 0 && (flags & 1) == 0 ? node.Elements().FirstOrDefault(e => e.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value
                        : node.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value
                          ?? ((flags & 2) != 0 ? node.Elements().FirstOrDefault(e => e.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value : null);
                    insert.Parameters.AddWithValue("@p" + i, (object)value ?? DBNull.Value);
                }
                insert.ExecuteNonQuery();
            }
        }
        var result = statement.Take(start).Append(new Token(TokenKind.Word, table)).Concat(statement.Skip(end + 1)).ToList();
        return OpenXml(result, variables);
    }

    static Token Next(List<Token> tokens, int i) => i + 1 < tokens.Count ? tokens[i + 1] : new Token(TokenKind.Symbol, "");

    static string XPathValue(object result) => result switch
    {
        IEnumerable<object> nodes => nodes.FirstOrDefault() switch { XElement e => e.Value, XAttribute a => a.Value, var o => o?.ToString() },
        _ => Convert.ToString(result, CultureInfo.InvariantCulture),
    };
}
