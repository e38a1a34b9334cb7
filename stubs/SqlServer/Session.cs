// One TDS connection: PRELOGIN, LOGIN7, then SQL batches, RPC sp_executesql and
// transaction-manager requests, each answered from its own SQLite connection.
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub;

sealed class Session
{
    static long lastTx;
    readonly TcpClient client;
    Packets io;
    Db db;
    byte[] txDesc;
    bool resetAck;

    public Session(TcpClient c) { client = c; }

    public void Run()
    {
        try
        {
            using (client)
            {
                client.NoDelay = true;
                io = new Packets(client.GetStream());
                if (!Login()) return;
                while (true)
                {
                    var msg = io.Read();
                    if (msg == null) break;
                    var (type, status, data) = msg.Value;
                    if ((status & 0x08) != 0)       // RESETCONNECTION: as sp_reset_connection, ends an open transaction
                    {
                        if (db.InTransaction) db.Rollback();
                        txDesc = null;
                        resetAck = true;
                    }
                    else if ((status & 0x10) != 0) resetAck = true;
                    var t = new Tokens();
                    if (resetAck && type != TdsConst.Attention) { t.EnvResetAck(); resetAck = false; }
                    switch (type)
                    {
                        case TdsConst.Batch: Batch(t, data); break;
                        case TdsConst.Rpc: Rpc(t, data); break;
                        case TdsConst.TransMgr: TransMgr(t, data); break;
                        // Each request runs to completion before the next message is read, so an
                        // attention only gets its acknowledging DONE; unlike SQL Server, there is
                        // no running request to cancel.
                        case TdsConst.Attention: t.Done(0xFD, TdsConst.Attn, 0, 0); break;
                        default: t.Error(50000, $"Unsupported TDS message 0x{type:X2}."); t.Done(0xFD, TdsConst.Error, 0, 0); break;
                    }
                    io.Send(TdsConst.Reply, t.ToArray());
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception e) { Console.Error.WriteLine("session: " + e); }
        finally { db?.Dispose(); }
    }

    bool Login()
    {
        var pre = io.Read();
        if (pre == null || pre.Value.type != TdsConst.PreLogin) return false;
        // PRELOGIN reply: VERSION, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, THREADID, MARS off
        var opts = new (byte tok, byte[] val)[]
        {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 })
        };
        var table = new Tokens(); var vals = new Tokens();
        int off = opts.Length * 5 + 1, at = 0;
        foreach (var (tok, val) in opts)
        {
            table.U8(tok);
            table.Bytes(new[] { (byte)((off + at) >> 8), (byte)(off + at), (byte)(val.Length >> 8), (byte)val.Length });
            vals.Bytes(val); at += val.Length;
        }
        table.U8(0xFF); table.Bytes(vals.ToArray());
        io.Send(TdsConst.Reply, table.ToArray());

        var login = io.Read();
        if (login == null || login.Value.type != TdsConst.Login7) return false;
        var L = new Reader(login.Value.data);
        L.Pos = 8; int packetSize = L.I32();
        // Only the packet size and the database name are read from LOGIN7; unlike SQL Server, the
        // user name and password are never checked, so any login succeeds as long as the catalog
        // opens.
        L.Pos = 36 + 8 * 4; int dbOff = L.U16(), dbLen = L.U16();
        string catalog = Encoding.Unicode.GetString(login.Value.data, dbOff, dbLen * 2);
        // An empty database name falls back to NewShopping here, where SQL Server would use the
        // login's default database.
        if (catalog.Length == 0) catalog = "NewShopping";
        var t = new Tokens();
        try { db = new Db(catalog); }
        catch (SqlError e)
        {
            t.Error(e.Number, e.Message, 11); t.Done(0xFD, TdsConst.Error, 0, 0);
            io.Send(TdsConst.Reply, t.ToArray());
            return false;
        }
        int size = Math.Clamp(packetSize, 512, 32767);
        t.EnvDatabase(catalog); t.EnvCollation(); t.EnvPacketSize(size); t.LoginAck(); t.Done(0xFD, 0, 0, 0);
        io.Send(TdsConst.Reply, t.ToArray());
        io.Size = size;
        return true;
    }

    void Batch(Tokens t, byte[] data)
    {
        var r = new Reader(data);
        r.SkipAllHeaders();
        string sql = Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos);
        Execute(t, sql, new Dictionary<string, object>(), false);
    }

    void Rpc(Tokens t, byte[] data)
    {
        var r = new Reader(data);
        r.SkipAllHeaders();
        while (r.More)
        {
            int nameLen = r.U16();
            bool isExec = nameLen == 0xFFFF ? r.U16() == 10
                : string.Equals(r.Ucs2(nameLen).Trim('[', ']').Replace("sys.", ""), "sp_executesql", StringComparison.OrdinalIgnoreCase);
            r.U16();                                                 // option flags
            var args = new List<(string name, object value)>();
            try
            {
                while (r.More && r.Peek() is not (0x80 or 0xFF or 0xFE))
                {
                    string name = r.BVarchar();
                    byte flags = r.U8();
                    object v = r.Value();
                    if ((flags & 0x02) != 0) v = null;              // "default": a C# null, taken as NULL
                    args.Add((name, v));
                }
                if (r.More) r.U8();                                  // batch separator
                if (!isExec) throw new SqlError(2812, "The stand-in runs only sp_executesql.");
                if (args.Count == 0 || args[0].value is not string sql) throw new SqlError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
                var prms = new Dictionary<string, object>();
                // The second argument, the parameter definition list, is skipped, so unlike SQL
                // Server the declared parameter types are never checked or applied to the values.
                foreach (var (name, value) in args.Skip(2))
                {
                    string key = name.TrimStart('@').ToLowerInvariant();
                    if (prms.ContainsKey(key)) throw new SqlError(134, "The variable name '" + name + "' has already been declared. Variable names must be unique within a query batch or stored procedure.");
                    prms[key] = value;
                }
                Execute(t, sql, prms, true);
            }
            catch (SqlError e)
            {
                t.Error(e.Number, e.Message); t.Done(0xFE, TdsConst.Error, 0, 0);
                return;
            }
        }
    }

    // Runs each statement of a batch; one result set or row count per statement.
    void Execute(Tokens t, string sql, Dictionary<string, object> prms, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        List<Stmt> stmts;
        try { stmts = Tsql.Translate(sql, db.SchemaOf); }
        catch (Exception e) { stmts = null; t.Error(102, "Incorrect syntax: " + e.Message); }
        if (stmts != null)
        {
            for (int i = 0; i < stmts.Count; i++)
            {
                bool last = i == stmts.Count - 1 && !rpc;
                Result res;
                try { res = db.Run(stmts[i], prms); }
                catch (Exception e)
                {
                    t.Error(e is SqlError se ? se.Number : 50000, e.Message);
                    if (!rpc) t.Done(0xFD, TdsConst.Error, 0, 0);
                    else { t.Done(0xFF, TdsConst.Error | TdsConst.More, 0, 0); t.ReturnStatus(0); t.Done(0xFE, TdsConst.Error, 0, 0); }
                    // Unlike SQL Server, where many statement errors let the rest of the batch go
                    // on, an exception from any statement here ends the batch.
                    return;
                }
                ushort more = last ? (ushort)0 : TdsConst.More;
                if (res.Cols != null)
                {
                    t.ColMetadata(res.Cols);
                    foreach (var row in res.Rows) t.Row(res.Cols, row);
                    t.Done(done, (ushort)(more | TdsConst.CountOk), TdsConst.CmdSelect, res.Rows.Count);
                }
                else if (res.Count >= 0)
                {
                    ushort cmd = res.Verb == "insert" ? TdsConst.CmdInsert : res.Verb == "delete" ? TdsConst.CmdDelete : TdsConst.CmdUpdate;
                    t.Done(done, (ushort)(more | TdsConst.CountOk), cmd, res.Count);
                }
                else t.Done(done, more, 0, 0);
            }
            if (stmts.Count == 0 && !rpc) t.Done(0xFD, 0, 0, 0);
        }
        else if (!rpc) { t.Done(0xFD, TdsConst.Error, 0, 0); return; }
        if (rpc) { t.ReturnStatus(0); t.Done(0xFE, stmts == null ? TdsConst.Error : (ushort)0, 0, 0); }
    }

    // Transaction-manager request: begin / commit / rollback, answered with ENVCHANGE 8 / 9 / 10.
    void TransMgr(Tokens t, byte[] data)
    {
        var r = new Reader(data);
        r.SkipAllHeaders();
        int req = r.U16();
        try
        {
            // Only the request type is read; the isolation level and transaction name that a
            // TM_BEGIN_XACT request carries are ignored.
            switch (req)
            {
                case 5:                                              // TM_BEGIN_XACT
                    if (!db.InTransaction) db.Begin();
                    txDesc = BitConverter.GetBytes(Interlocked.Increment(ref lastTx));
                    t.EnvBegin(txDesc);
                    break;
                case 7:                                              // TM_COMMIT_XACT
                    db.Commit();
                    t.EnvCommit(txDesc ?? new byte[8]); txDesc = null;
                    break;
                case 8:                                              // TM_ROLLBACK_XACT
                    db.Rollback();
                    t.EnvRollback(txDesc ?? new byte[8]); txDesc = null;
                    break;
                default:
                    throw new SqlError(50000, $"Transaction request {req} is not supported by the stand-in.");
            }
            t.Done(0xFD, 0, 0, 0);
        }
        catch (SqlError e) { t.Error(e.Number, e.Message); t.Done(0xFD, TdsConst.Error, 0, 0); }
    }
}
