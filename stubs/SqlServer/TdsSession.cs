// Stand-in for SQL Server (stubs/SqlServer): it answers SQL Server's wire protocol and hands every
// batch to MariaDB. This file is one client connection: PRELOGIN (no encryption), LOGIN7 (its login,
// password and database open the session's own MariaDB connection), SQL batches, transaction manager
// requests and attention. A reader thread takes the client's messages; a worker thread runs them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn;

sealed record Options(int Port, string MysqlHost, int MysqlPort, string MysqlSocket, bool Verbose);

sealed class TdsSession(TcpClient client, Options opt, int id)
{
    const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, Prelogin = 18;
    record Msg(byte Type, byte Status, byte[] Data);

    static readonly ConcurrentDictionary<string, string[]> ParamCache = new();

    readonly NetworkStream net = client.GetStream();
    TdsWriter w;
    MySqlConnection db;
    uint tdsVersion;
    string loginDb = "", currentDb = "", login = "";
    string mailConnection;           // this login's MariaDB connection string, for Database Mail (DatabaseMail.cs)

    readonly BlockingCollection<Msg> queue = new();
    readonly object gate = new();
    bool busy, attention;
    MySqlCommand running;

    byte[] tx;                       // the open transaction's descriptor, or null
    string txName = "";
    ulong txCounter;

    public void Run()
    {
        w = new TdsWriter(net);
        Thread worker = null;
        try
        {
            var m = Read();
            if (m?.Type != Prelogin) return;
            w.PreloginResponse();
            m = Read();
            if (m?.Type != Login7 || !Login(m.Data)) return;
            worker = new Thread(Work) { IsBackground = true, Name = $"tds-{id}" };
            worker.Start();
            while ((m = Read()) != null)
            {
                if (m.Type != Attention) { queue.Add(m); continue; }
                if (opt.Verbose) Log("attention");
                MySqlCommand cancel;
                lock (gate)
                {
                    attention = true;
                    cancel = running;
                    if (!busy) queue.Add(m);
                }
                try { cancel?.Cancel(); } catch (Exception e) { Log($"cancel: {e.Message}"); }
            }
        }
        catch (Exception e) when (e is IOException or ClientGoneException or ObjectDisposedException) { }
        catch (Exception e) { Log($"session ended: {e}"); }
        finally
        {
            queue.CompleteAdding();
            MySqlCommand cancel;                                   // the client has gone: stop what runs for it
            lock (gate) { attention = true; cancel = running; }
            try { cancel?.Cancel(); } catch { }
            worker?.Join();
            db?.Dispose();
            client.Dispose();
            Log("closed");
        }
    }

    void Log(string s) => Console.Error.WriteLine($"[{DateTime.Now:HH:mm:ss}] #{id} {login}: {s}");

    /// <summary>Reads one client message (all its packets), or null at end of stream.</summary>
    Msg Read()
    {
        var data = new MemoryStream();
        var h = new byte[8];
        byte type = 0, status = 0;
        bool first = true;
        while (true)
        {
            try { net.ReadExactly(h, 0, 8); } catch (EndOfStreamException) { return null; }
            int len = (h[2] << 8) | h[3];
            var body = new byte[Math.Max(0, len - 8)];
            net.ReadExactly(body, 0, body.Length);
            data.Write(body);
            if (first) { type = h[0]; status = h[1]; first = false; }
            if ((h[1] & 1) != 0) return new Msg(type, status, data.ToArray());
        }
    }

    // ---- login ----

    bool Login(byte[] p)
    {
        tdsVersion = BitConverter.ToUInt32(p, 4);
        w.PacketSize = Math.Clamp(BitConverter.ToInt32(p, 8), 512, 32767);
        string Field(int at, bool password = false)
        {
            int off = BitConverter.ToUInt16(p, at), n = BitConverter.ToUInt16(p, at + 2) * 2;
            var b = p.AsSpan(off, n).ToArray();
            if (password) for (int i = 0; i < b.Length; i++) { int x = b[i] ^ 0xA5; b[i] = (byte)((x << 4) | (x >> 4)); }
            return Encoding.Unicode.GetString(b);
        }
        login = Field(40);
        string password = Field(44, true);
        loginDb = currentDb = Field(68);
        Log($"login (TDS {tdsVersion:X8}, database '{loginDb}')");
        if (tdsVersion < 0x72000000)
        {
            w.Message(true, 18456, $"Login failed: TDS version {tdsVersion:X8} is older than 7.2, which this stand-in needs.", 14);
            w.Done(TdsWriter.DoneError, 0, 0);
            w.EndResponse(false);
            return false;
        }
        var csb = new MySqlConnectionStringBuilder
        {
            UserID = login, Password = password, Database = loginDb,
            AllowUserVariables = true, GuidFormat = MySqlGuidFormat.None, ConvertZeroDateTime = true, TreatTinyAsBoolean = true,
            DefaultCommandTimeout = 0, Pooling = false, NoBackslashEscapes = true, IgnoreCommandTransaction = true,
            SslMode = MySqlSslMode.None, AllowPublicKeyRetrieval = true, CharacterSet = "utf8mb4",
        };
        if (!string.IsNullOrEmpty(opt.MysqlSocket)) { csb.Server = opt.MysqlSocket; csb.ConnectionProtocol = MySqlConnectionProtocol.UnixSocket; }
        else { csb.Server = opt.MysqlHost; csb.Port = (uint)opt.MysqlPort; }
        try
        {
            // The login and password are checked only by MariaDB, as one of its own accounts, not
            // against SQL Server logins.
            db = new MySqlConnection(mailConnection = csb.ConnectionString);
            db.Open();
            // T-SQL strings know no backslash escapes
            new MySqlCommand("SET SESSION sql_mode = CONCAT(@@SESSION.sql_mode, ',NO_BACKSLASH_ESCAPES')", db).ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Log($"login failed: {e.Message}");
            w.Message(true, 18456, $"Login failed for user '{login}'. {e.Message}", 14);
            w.Done(TdsWriter.DoneError, 0, 0);
            w.EndResponse(false);
            return false;
        }
        w.EnvChange(1, loginDb, "master");
        w.CollationChange();
        w.EnvChange(2, "us_english", "");
        w.EnvChange(4, w.PacketSize.ToString(), "4096");
        w.LoginAck(tdsVersion);
        w.EndResponse(false);
        return true;
    }

    // ---- the worker ----

    void Work()
    {
        try
        {
            foreach (var m in queue.GetConsumingEnumerable())
            {
                if (m.Type != Attention)
                {
                    lock (gate) busy = true;
                    if ((m.Status & 0x08) != 0) ResetSession(keepTransaction: (m.Status & 0x10) != 0);
                    // RPC requests are answered with error 50000 below and nothing is run, whereas
                    // SQL Server runs them as stored procedure calls, including sp_executesql for
                    // parameterized text.
                    if (m.Type == SqlBatch) Batch(m.Data);
                    else if (m.Type == TransactionManager) TransactionRequest(m.Data);
                    else Error(50000, m.Type == Rpc
                        ? "RPC requests (CommandType.StoredProcedure, SqlParameter) are not supported by the SQL Server stand-in; send the call as text."
                        : $"TDS message type {m.Type} is not supported by the SQL Server stand-in.");
                }
                bool attn;
                lock (gate) { busy = false; attn = attention; attention = false; }
                if (m.Type != Attention || attn) w.EndResponse(attn);
                if (m.Type != Attention) DatabaseMail.Wake(mailConnection);   // mail that the request queued goes out
            }
        }
        catch (ClientGoneException) { }
        catch (Exception e) { Log($"worker: {e}"); }
        finally { try { client.Client.Shutdown(SocketShutdown.Both); } catch { } }
    }

    bool Attended { get { lock (gate) return attention; } }

    void Error(int number, string message)
    {
        Log($"error {number}: {message}");
        w.Message(true, number == 0 ? 50000 : number, message);
        w.Done(TdsWriter.DoneError, 0, 0);
    }

    /// <summary>The connection pool's reset: roll back (unless kept) and go back to the login database.</summary>
    void ResetSession(bool keepTransaction)
    {
        if (opt.Verbose) Log($"  -> reset connection{(tx != null && !keepTransaction ? " (ROLLBACK)" : "")}");
        try
        {
            // Only the open transaction and the current database are reset here; SQL Server's
            // connection reset also drops temporary tables and restores SET options and other
            // session state, which on this MariaDB connection stay as they were.
            if (!keepTransaction && tx != null) { Exec("ROLLBACK"); tx = null; }
            if (!string.IsNullOrEmpty(loginDb) && !loginDb.Equals(currentDb, StringComparison.OrdinalIgnoreCase))
            {
                db.ChangeDatabase(loginDb);
                currentDb = loginDb;
            }
            w.EnvChange(18, "", "");
        }
        catch (MySqlException e) { Log($"reset: {e.Message}"); }
    }

    void Exec(string sql) => new MySqlCommand(sql, db).ExecuteNonQuery();

    // ---- SQL batches ----

    void Batch(byte[] data)
    {
        int headers = BitConverter.ToInt32(data, 0);              // ALL_HEADERS (TDS 7.2+)
        string text = Encoding.Unicode.GetString(data, headers, data.Length - headers);
        if (opt.Verbose) Log($"batch: {text}");
        bool first = true;
        try
        {
            foreach (var statement in Translator.Split(text))
            {
                var steps = Translator.Translate(statement, first, Lookup);
                first = false;
                foreach (var step in steps)
                    if (Attended || !Run(step)) return;
            }
        }
        catch (TSqlError e) { Error(e.Number, e.Message); }
        catch (MySqlException e) { Error(e.Number, e.Message); }
    }

    /// <summary>Runs one step and writes its results; false when it failed (the rest of the batch is skipped).</summary>
    bool Run(Step step)
    {
        if (opt.Verbose) Log($"  -> {(step.IsUse ? "USE " : "")}{step.Text}");
        if (step.IsUse)
        {
            try { db.ChangeDatabase(step.Text); }
            catch (MySqlException e) { Error(e.Number, e.Message); return false; }
            w.EnvChange(1, step.Text, currentDb);
            w.Message(false, 5701, $"Changed database context to '{step.Text}'.");
            currentDb = step.Text;
            w.Done(0, 0, 0);
            return true;
        }
        var cmd = new MySqlCommand(step.Text, db);
        lock (gate) { if (attention) return false; running = cmd; }
        try
        {
            using var reader = cmd.ExecuteReader();
            bool results = false;
            do
            {
                if (reader.FieldCount == 0) continue;
                results = true;
                bool tds73 = tdsVersion >= 0x73000000;
                var cols = reader.GetColumnSchema().Select(c => Col.From(c, tds73)).ToArray();
                w.ColMetadata(cols);
                ulong rows = 0;
                var values = new object[cols.Length];
                while (reader.Read())
                {
                    if (Attended) return false;
                    reader.GetValues(values);
                    w.Row(cols, values);
                    rows++;
                }
                w.Done(TdsWriter.DoneCount, 0xC1, rows);
            } while (reader.NextResult());
            if (!results) w.Done(TdsWriter.DoneCount, 0, (ulong)Math.Max(0, reader.RecordsAffected));
            return true;
        }
        catch (Exception e) when (e is not ClientGoneException)
        {
            if (Attended) return false;
            if (step.ProcKey != null) ParamCache.TryRemove(step.ProcKey, out _);  // the procedure may have changed
            Error(e is MySqlException me ? me.Number : 50000, e.Message);
            return false;
        }
        finally { lock (gate) running = null; }
    }

    /// <summary>A procedure's parameter names (information_schema, cached), or null if there is no such procedure.
    /// An OUT/INOUT parameter's name comes with a leading '@'.</summary>
    string[] Lookup(string schema, string proc, out string key)
    {
        key = ((schema ?? currentDb) + "." + proc).ToLowerInvariant();
        if (ParamCache.TryGetValue(key, out var cached)) return cached;
        var cmd = new MySqlCommand(
            "SELECT p.PARAMETER_NAME, p.PARAMETER_MODE FROM information_schema.ROUTINES r LEFT JOIN information_schema.PARAMETERS p" +
            " ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.SPECIFIC_NAME AND p.ORDINAL_POSITION > 0" +
            " WHERE r.ROUTINE_TYPE = 'PROCEDURE' AND r.ROUTINE_SCHEMA = COALESCE(@schema, DATABASE()) AND r.ROUTINE_NAME = @proc" +
            " ORDER BY p.ORDINAL_POSITION", db);
        cmd.Parameters.AddWithValue("@schema", schema);
        cmd.Parameters.AddWithValue("@proc", proc);
        var names = new List<string>();
        bool found = false;
        using (var r = cmd.ExecuteReader())
            while (r.Read()) { found = true; if (!r.IsDBNull(0)) names.Add((r.GetString(1) == "IN" ? "" : "@") + r.GetString(0)); }
        if (!found) return null;
        return ParamCache[key] = names.ToArray();
    }

    // ---- transaction manager requests ----

    void TransactionRequest(byte[] data)
    {
        int i = BitConverter.ToInt32(data, 0);                     // skip ALL_HEADERS
        int request = BitConverter.ToUInt16(data, i); i += 2;
        string Name() { int n = data[i++]; var s = Encoding.Unicode.GetString(data, i, n * 2); i += n * 2; return s; }
        try
        {
            switch (request)
            {
                case 5:                                            // TM_BEGIN_XACT: isolation level, name
                    byte iso = data[i++];
                    Begin(iso, Name());
                    break;
                case 7 or 8:                                       // TM_COMMIT_XACT / TM_ROLLBACK_XACT: name, flags [, iso, name]
                {
                    string name = Name();
                    byte flags = i < data.Length ? data[i++] : (byte)0;
                    if (request == 8 && name != "" && !name.Equals(txName, StringComparison.Ordinal))
                    {
                        Exec($"ROLLBACK TO SAVEPOINT `{name.Replace("`", "``")}`");
                        w.Done(0, 0, 0);
                        break;
                    }
                    Exec(request == 7 ? "COMMIT" : "ROLLBACK");
                    w.EnvChangeBytes(request == 7 ? (byte)9 : (byte)10, [], tx ?? new byte[8]);
                    tx = null;
                    if ((flags & 1) != 0) { byte iso2 = data[i++]; Begin(iso2, Name()); }
                    else w.Done(0, 0, 0);
                    break;
                }
                case 9:                                            // TM_SAVE_XACT: name
                    Exec($"SAVEPOINT `{Name().Replace("`", "``")}`");
                    w.Done(0, 0, 0);
                    break;
                // Other request types, such as the distributed transaction ones
                // (TM_PROPAGATE_XACT, TM_GET_DTC_ADDRESS), are refused here with error 50000,
                // while SQL Server carries them out.
                default:
                    Error(50000, $"Transaction manager request {request} is not supported by the SQL Server stand-in.");
                    break;
            }
        }
        catch (MySqlException e) { Error(e.Number, e.Message); }
    }

    void Begin(byte isolation, string name)
    {
        // Level 5 is SNAPSHOT in TDS: SQL Server runs it as snapshot isolation, while here it
        // becomes MariaDB's REPEATABLE READ, and any other byte leaves MariaDB's default level in
        // place.
        string level = isolation switch { 1 => "READ UNCOMMITTED", 2 => "READ COMMITTED", 3 => "REPEATABLE READ", 4 => "SERIALIZABLE", 5 => "REPEATABLE READ", _ => null };
        if (level != null) Exec("SET TRANSACTION ISOLATION LEVEL " + level);
        Exec("START TRANSACTION");
        tx = BitConverter.GetBytes(++txCounter);
        txName = name;
        if (opt.Verbose) Log($"  -> START TRANSACTION ({level ?? "default"})");
        w.EnvChangeBytes(8, tx, []);
        w.Done(0, 0, 0);
    }
}
