// SQLite side: the stores (one file per catalog), one SQLite connection per TDS connection,
// running translated statements and typing their result columns as SQL Server would.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStub;

sealed class SqlError : Exception
{
    public readonly int Number;
    public SqlError(int number, string msg) : base(msg) { Number = number; }
}

enum Kind { Int, Bit, Dec, Float, Date, NVar, NVarMax }

sealed class Col
{
    public string Name; public Kind Kind; public int Size; public byte Prec, Scale;
}

sealed class Result
{
    public List<Col> Cols;          // null for a statement without a result set
    public List<object[]> Rows;
    public long Count = -1;         // rows changed by INSERT/UPDATE/DELETE
    public string Verb;
}

static class Stores
{
    public static string Dir;
    // canonical key (lower case) -> display name; the file is Dir/<display>.db
    public static readonly Dictionary<string, string> Names = new();

    // Every ShoppingOrder_<year> (any case) is the one order store.
    public static string Key(string catalog)
    {
        string k = catalog.Trim().Trim('[', ']').ToLowerInvariant();
        return k.StartsWith("shoppingorder") ? "shoppingorder" : k;
    }

    public static string Add(string catalog)
    {
        string k = Key(catalog);
        if (!Names.ContainsKey(k)) Names[k] = k == "shoppingorder" ? "ShoppingOrder" : catalog.Trim('[', ']');
        return k;
    }

    public static string PathOf(string key) => Path.Combine(Dir, Names[key] + ".db");

    public static void Load()
    {
        foreach (var f in Directory.GetFiles(Dir, "*.db")) Add(Path.GetFileNameWithoutExtension(f));
    }

    public static SqliteConnection Open(string key)
    {
        var c = new SqliteConnection("Data Source=" + PathOf(key) + ";Pooling=False");
        c.Open();
        return c;
    }

    // Runs Schema.sql: CREATE DATABASE makes a store, USE picks one, the rest is DDL for it.
    public static void RunSchema(string file)
    {
        SqliteConnection cur = null;
        var opened = new List<SqliteConnection>();
        foreach (var st in Tsql.SplitScript(File.ReadAllText(file)))
        {
            var m = Regex.Match(st, @"^create\s+database\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
            if (m.Success) { Add(m.Groups[1].Value); continue; }
            m = Regex.Match(st, @"^use\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                string k = Add(m.Groups[1].Value);
                cur = Open(k);
                opened.Add(cur);
                Exec(cur.Handle, "PRAGMA journal_mode=WAL");
                continue;
            }
            if (cur == null) throw new Exception("Schema.sql: statement before USE: " + st);
            Exec(cur.Handle, Tsql.TranslateDdl(st));
        }
        foreach (var c in opened) c.Dispose();
    }

    public static void Exec(sqlite3 db, string sql)
    {
        if (raw.sqlite3_exec(db, sql) != raw.SQLITE_OK)
            throw Db.Fail(db, sql);
    }
}

sealed class Db : IDisposable
{
    readonly SqliteConnection conn;
    readonly sqlite3 h;
    public readonly string MainKey;

    public Db(string catalog)
    {
        MainKey = Stores.Key(catalog);
        if (!Stores.Names.ContainsKey(MainKey))
            throw new SqlError(4060, $"Cannot open database \"{catalog}\" requested by the login. The login failed.");
        conn = Stores.Open(MainKey);
        h = conn.Handle;
        // Lock waits give up after 15 seconds and come back as error 1205, whereas SQL Server by
        // default waits on a lock without limit and raises 1205 only for a deadlock victim.
        raw.sqlite3_busy_timeout(h, 15000);
        Stores.Exec(h, "PRAGMA synchronous=NORMAL");
        foreach (var k in Stores.Names.Keys)
            if (k != MainKey)
                Stores.Exec(h, $"ATTACH DATABASE '{Stores.PathOf(k).Replace("'", "''")}' AS \"{Stores.Names[k]}\"");
        // What a table or column lookup names: sysobjects, syscolumns, object_id, OBJECTPROPERTY
        // (an object's id is its table name in lower case).
        conn.CreateFunction("object_id", (string n) => n?.Replace("[", "").Replace("]", "").Split('.').Last().ToLowerInvariant());
        // Any non-null id counts as a user table here, even one that names no table, while SQL
        // Server's OBJECTPROPERTY gives null for an id that names no object; object_id above
        // likewise gives a text name rather than SQL Server's integer id, and it gives null only
        // for a null argument, never for a missing table.
        conn.CreateFunction("objectproperty", (string id, string p) => id != null && string.Equals(p, "IsUserTable", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
        Stores.Exec(h, "CREATE TEMP VIEW sysobjects AS SELECT lower(name) AS id, name, 'U' AS xtype FROM main.sqlite_master WHERE type = 'table'");
        Stores.Exec(h, "CREATE TEMP VIEW syscolumns AS SELECT lower(m.name) AS id, p.name COLLATE NOCASE AS name FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'");
    }

    public string SchemaOf(string dbName)
    {
        string k = Stores.Key(dbName);
        if (k == MainKey) return "main";
        return Stores.Names.TryGetValue(k, out var n) ? n : null;
    }

    public bool InTransaction => raw.sqlite3_get_autocommit(h) == 0;
    public void Begin() => Stores.Exec(h, "BEGIN DEFERRED");
    public void Commit() { if (InTransaction) Stores.Exec(h, "COMMIT"); }
    public void Rollback() { if (InTransaction) Stores.Exec(h, "ROLLBACK"); }

    public static SqlError Fail(sqlite3 db, string sql)
    {
        int rc = raw.sqlite3_extended_errcode(db) & 0xff;
        string msg = raw.sqlite3_errmsg(db).utf8_to_string();
        // Every SQLite constraint failure becomes 2627 here, though SQL Server reports a NULL in a
        // NOT NULL column as 515 and a foreign key or check conflict as 547; an error that matches
        // none of these tests becomes 50000.
        int num = rc == raw.SQLITE_CONSTRAINT ? 2627 : rc == raw.SQLITE_BUSY || rc == raw.SQLITE_LOCKED ? 1205
            : msg.StartsWith("no such table") ? 208 : msg.StartsWith("no such column") ? 207
            : msg.Contains("syntax error") ? 102 : 50000;
        Console.Error.WriteLine($"sql error {num}: {msg} | {sql}");
        return new SqlError(num, msg);
    }

    public Result Run(Stmt st, Dictionary<string, object> prms)
    {
        if (raw.sqlite3_prepare_v2(h, st.Sql, out sqlite3_stmt stmt) != raw.SQLITE_OK)
            throw Fail(h, st.Sql);
        using (stmt)
        {
            int np = raw.sqlite3_bind_parameter_count(stmt);
            for (int i = 1; i <= np; i++)
            {
                string name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                if (name == null || !prms.TryGetValue(name.Substring(1).ToLowerInvariant(), out var v))
                    throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
                switch (v)
                {
                    case null: raw.sqlite3_bind_null(stmt, i); break;
                    case long l: raw.sqlite3_bind_int64(stmt, i, l); break;
                    case double d: raw.sqlite3_bind_double(stmt, i, d); break;
                    case byte[] b: raw.sqlite3_bind_blob(stmt, i, b); break;
                    default: raw.sqlite3_bind_text(stmt, i, Convert.ToString(v, CultureInfo.InvariantCulture)); break;
                }
            }
            int nc = raw.sqlite3_column_count(stmt);
            var res = new Result { Verb = st.Verb };
            var rows = new List<object[]>();
            while (true)
            {
                int rc = raw.sqlite3_step(stmt);
                if (rc == raw.SQLITE_DONE) break;
                if (rc != raw.SQLITE_ROW) throw Fail(h, st.Sql);
                var row = new object[nc];
                for (int i = 0; i < nc; i++)
                {
                    switch (raw.sqlite3_column_type(stmt, i))
                    {
                        case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(stmt, i); break;
                        case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(stmt, i); break;
                        case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(stmt, i).utf8_to_string(); break;
                        case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(stmt, i).ToArray(); break;
                        default: row[i] = null; break;
                    }
                }
                rows.Add(row);
            }
            if (nc == 0)
            {
                if (st.Verb is "insert" or "update" or "delete") res.Count = raw.sqlite3_changes(h);
                return res;
            }
            res.Rows = rows;
            res.Cols = new List<Col>();
            for (int i = 0; i < nc; i++)
            {
                string name = raw.sqlite3_column_name(stmt, i).utf8_to_string() ?? "";
                string decl = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                st.Exprs.TryGetValue(name.ToLowerInvariant(), out var expr);
                res.Cols.Add(Decide(name, decl, expr ?? name, rows, i));
            }
            return res;
        }
    }

    // Column type from the declared type; an expression gets one from its values.
    // Values are converted in place to what the TDS writer sends.
    static Col Decide(string name, string decl, string expr, List<object[]> rows, int i)
    {
        var col = FromDecl(decl);
        if (col == null || !rows.All(r => TryConvert(col, r[i], out _)))
            col = FromValues(expr, rows, i);
        foreach (var r in rows) { TryConvert(col, r[i], out var v); r[i] = v; }
        if (col.Kind == Kind.NVar && rows.Any(r => r[i] is string s && s.Length > 4000)) col.Kind = Kind.NVarMax;
        col.Name = name;
        return col;
    }

    static Col FromValues(string expr, List<object[]> rows, int i)
    {
        bool count = Regex.IsMatch(expr, @"^\(*\s*(select\s+)?count\s*\(", RegexOptions.IgnoreCase);
        bool ident = Regex.IsMatch(expr, @"last_insert_rowid\s*\(\s*\)", RegexOptions.IgnoreCase);
        bool allInt = true, allNum = true, fitsInt = true;
        foreach (var r in rows)
        {
            var v = r[i];
            if (v == null) continue;
            if (v is long l) { if (l < int.MinValue || l > int.MaxValue) fitsInt = false; }
            else if (v is double) allInt = false;
            else allInt = allNum = false;
        }
        bool any = rows.Any(r => r[i] != null);
        bool asInt = Regex.IsMatch(expr, @"^cast\s*\(.+\s+as\s+int\s*\)$", RegexOptions.IgnoreCase);
        if ((count || asInt) && allInt && fitsInt) return new Col { Kind = Kind.Int, Size = 4 };
        if (ident && allNum) return new Col { Kind = Kind.Dec, Prec = 38, Scale = 0 };
        if (allInt && any) return new Col { Kind = Kind.Int, Size = 8 };
        if (allNum && any) return new Col { Kind = Kind.Float, Size = 8 };
        return new Col { Kind = Kind.NVar };
    }

    static Col FromDecl(string decl)
    {
        if (decl == null) return null;
        var m = Regex.Match(decl.ToLowerInvariant(), @"^\s*(\w+)\s*(?:\(\s*(-?\d+)\s*(?:,\s*(\d+)\s*)?\))?");
        int.TryParse(m.Groups[2].Value, out int a);
        int.TryParse(m.Groups[3].Value, out int b);
        switch (m.Groups[1].Value)
        {
            case "int": case "integer": return new Col { Kind = Kind.Int, Size = 4 };
            case "bigint": return new Col { Kind = Kind.Int, Size = 8 };
            case "smallint": return new Col { Kind = Kind.Int, Size = 2 };
            case "tinyint": return new Col { Kind = Kind.Int, Size = 1 };
            case "bit": return new Col { Kind = Kind.Bit, Size = 1 };
            case "decimal": case "numeric":
                return new Col { Kind = Kind.Dec, Prec = (byte)(a > 0 ? a : 18), Scale = (byte)b };
            case "money": return new Col { Kind = Kind.Dec, Prec = 19, Scale = 4 };
            case "smallmoney": return new Col { Kind = Kind.Dec, Prec = 10, Scale = 4 };
            // real becomes an 8-byte float here, while SQL Server's real is a 4-byte type.
            case "float": case "real": case "double": return new Col { Kind = Kind.Float, Size = 8 };
            // date, smalldatetime and datetime2 all go out as the 8-byte datetime kind here,
            // unlike SQL Server, where date and datetime2 are distinct types and smalldatetime is
            // 4 bytes.
            case "datetime": case "smalldatetime": case "date": case "datetime2": return new Col { Kind = Kind.Date, Size = 8 };
            // varchar and char columns are sent as nvarchar here, unlike SQL Server, which keeps
            // the non-Unicode types distinct from the Unicode ones.
            case "nvarchar": case "varchar": case "nchar": case "char": return new Col { Kind = Kind.NVar };
            case "ntext": case "text": case "xml": return new Col { Kind = Kind.NVarMax };
            default: return null;
        }
    }

    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };

    static bool TryConvert(Col c, object v, out object r)
    {
        r = null;
        if (v == null) return true;
        var inv = CultureInfo.InvariantCulture;
        switch (c.Kind)
        {
            case Kind.Int:
            case Kind.Bit:
                long l;
                if (v is long x) l = x;
                else if (v is double d && d == Math.Floor(d) && Math.Abs(d) < 9e18) l = (long)d;
                else if (v is string s && long.TryParse(s.Trim(), NumberStyles.Integer, inv, out var p)) l = p;
                else return false;
                if (c.Kind == Kind.Bit) { r = l != 0 ? 1L : 0L; return true; }
                long max = c.Size == 1 ? 255 : c.Size == 2 ? short.MaxValue : c.Size == 4 ? int.MaxValue : long.MaxValue;
                long min = c.Size == 1 ? 0 : c.Size == 2 ? short.MinValue : c.Size == 4 ? int.MinValue : long.MinValue;
                if (l < min || l > max) return false;
                r = l; return true;
            case Kind.Dec:
                decimal m;
                try
                {
                    if (v is long x2) m = x2;
                    else if (v is double d2) m = (decimal)d2;
                    else if (v is string s2 && decimal.TryParse(s2.Trim(), NumberStyles.Float, inv, out var p2)) m = p2;
                    else return false;
                }
                catch (OverflowException) { return false; }
                r = Math.Round(m, c.Scale, MidpointRounding.AwayFromZero); return true;
            case Kind.Float:
                if (v is long x3) { r = (double)x3; return true; }
                if (v is double) { r = v; return true; }
                if (v is string s3 && double.TryParse(s3, NumberStyles.Float, inv, out var p3)) { r = p3; return true; }
                return false;
            case Kind.Date:
                if (v is string s4 && (DateTime.TryParseExact(s4.Trim(), DateFormats, inv, DateTimeStyles.None, out var t)
                                       || DateTime.TryParse(s4, inv, DateTimeStyles.None, out t)))
                { r = t; return true; }
                return false;
            default:
                r = v switch
                {
                    string s5 => s5,
                    double d5 => d5.ToString("R", inv),
                    byte[] b5 => Convert.ToBase64String(b5),
                    _ => Convert.ToString(v, inv)
                };
                return true;
        }
    }

    public void Dispose()
    {
        try { Rollback(); } catch { }
        conn.Dispose();
    }
}
