// T-SQL -> SQLite text rewrites: only the ones this project's SQL and its Schema.sql need.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub;

sealed class Stmt
{
    public string Sql;                          // SQLite text
    public string Verb;                         // first word, lower case
    public Dictionary<string, string> Exprs;    // select-list name/alias (lower) -> expression text
}

static class Tsql
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    const string Lit = @"\x01\d+\x02";          // a masked string literal

    // A batch of T-SQL -> SQLite statements. schemaOf maps a database name in `X.dbo.` to
    // "main", an attached alias, or null (prefix dropped).
    public static List<Stmt> Translate(string text, Func<string, string> schemaOf)
    {
        var lits = new List<string>();
        string m = Mask(text, lits, false);
        // STUFF((SELECT ','+convert(varchar(max),X) FROM ... FOR XML PATH('')),1,1,'') -> group_concat
        m = Regex.Replace(m, @"\bstuff\s*\(\s*\(\s*select\s+(" + Lit + @")\s*\+\s*convert\s*\(\s*n?varchar\s*\(\s*max\s*\)\s*,\s*([\w\.\[\]]+)\s*\)\s*from\s+(.+?)\s+for\s+xml\s+path\s*\(\s*" + Lit + @"\s*\)\s*\)\s*,\s*1\s*,\s*1\s*,\s*" + Lit + @"\s*\)",
            x => "(select group_concat(" + x.Groups[2].Value + ", " + x.Groups[1].Value + ") from " + x.Groups[3].Value + ")", I);
        // LINQ to SQL's insert: "INSERT ... VALUES (...) SELECT CONVERT(Int,SCOPE_IDENTITY()) AS [value]", no ';'
        m = Regex.Replace(m, @"\s+select\s+convert\s*\(\s*int\s*,\s*scope_identity\s*\(\s*\)\s*\)", ";select cast(last_insert_rowid() as int)", I);
        // '+' next to a string literal joins strings: '%'+@p+'%' -> '%'||@p||'%'
        m = Regex.Replace(m, @"(" + Lit + @")\s*\+(?!=)", "$1||");
        m = Regex.Replace(m, @"(?<![+=<>!])\+\s*([Nn]?" + Lit + ")", "||$1");

        var list = new List<Stmt>();
        foreach (var part in SplitTop(m, ';'))
        {
            string s = part.Trim();
            if (s.Length == 0) continue;
            string verb = Regex.Match(s, @"^\w+").Value.ToLowerInvariant();
            if (verb == "set") continue;        // SET NOCOUNT/options: nothing to do here
            s = Regex.Replace(s, @"@@identity\b", "last_insert_rowid()", I);
            s = Regex.Replace(s, @"(?<![\w\.\]])(?:\[?(\w+)\]?\s*\.\s*)?\[?dbo\]?\s*\.\s*", x =>
            {
                if (!x.Groups[1].Success) return "";
                string sc = schemaOf(x.Groups[1].Value);
                return sc == null ? "" : sc + ".";
            }, I);
            s = Regex.Replace(s, @"^delete\s+(?!from\b)", "delete from ", I);
            s = Regex.Replace(s, @"^insert\s+(?!into\b)", "insert into ", I);
            s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", I);
            // table hints such as with (updlock, rowlock): SQLite locks the whole database for a write
            s = Regex.Replace(s, @"\s+with\s*\(\s*(?:nolock|updlock|rowlock|holdlock)(?:\s*,\s*\w+)*\s*\)", "", I);
            s = Regex.Replace(s, @"\bright\s*\(\s*([^,()]+?)\s*,\s*(\d+)\s*\)", "substr($1,-$2)", I);
            s = Regex.Replace(s, @"([\w\.\[\]]+)\s*\+=\s*", "$1 = $1 + ");
            s = Regex.Replace(s, @"(?<!\w)[Nn](?=\x01)", "");
            s = QualifyOrderBy(s);
            s = TopToLimit(s);
            list.Add(new Stmt { Sql = Unmask(s, lits), Verb = verb, Exprs = SelectExprs(s) });
        }
        return list;
    }

    // Schema.sql statement (CREATE TABLE etc., INSERT of reference rows) -> SQLite.
    public static string TranslateDdl(string s)
    {
        var lits = new List<string>();
        s = Mask(s, lits, true);
        s = Regex.Replace(s, @"\[?dbo\]?\s*\.\s*", "", I);
        s = Regex.Replace(s, @"\b(?:big)?int\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(?:\s+not\s+null)?\s+primary\s+key", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
        s = Regex.Replace(s, @"\bn?(?:var)?char\s*\(\s*max\s*\)", "ntext", I);
        s = Regex.Replace(s, @"(?<=[(,]\s*\[?\w+\]?\s+)(?:n?(?:var)?char\s*\(\s*\d+\s*\)|(?:ntext|text|xml)\b)", "$0 COLLATE NOCASE", I);
        s = Regex.Replace(s, @"\b(?:nonclustered|clustered)\b", "", I);
        s = Regex.Replace(s, @"(?<!\w)[Nn](?=\x01)", "");   // N'...' literals of the reference rows
        return Unmask(s, lits);
    }

    // Schema.sql -> statements: split on GO lines and ';', comments dropped.
    public static List<string> SplitScript(string text)
    {
        var lits = new List<string>();
        string m = Mask(text, lits, true);
        m = Regex.Replace(m, @"^\s*go\s*$", ";", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        return SplitTop(m, ';').Select(x => Unmask(x, lits).Trim()).Where(x => x.Length > 0).ToList();
    }

    // String literals -> \x01n\x02 so the rewrites never touch their contents.
    static string Mask(string s, List<string> lits, bool dropComments)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\'')
            {
                int j = i + 1;
                while (j < s.Length && !(s[j] == '\'' && (j + 1 >= s.Length || s[j + 1] != '\''))) j += s[j] == '\'' ? 2 : 1;
                lits.Add(s.Substring(i, Math.Min(j + 1, s.Length) - i));
                sb.Append('\x01').Append(lits.Count - 1).Append('\x02');
                i = j;
            }
            else if (dropComments && c == '-' && i + 1 < s.Length && s[i + 1] == '-')
            {
                while (i < s.Length && s[i] != '\n') i++;
                sb.Append('\n');
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    static string Unmask(string s, List<string> lits) =>
        Regex.Replace(s, @"\x01(\d+)\x02", x => lits[int.Parse(x.Groups[1].Value)]);

    static List<string> SplitTop(string s, char sep)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '(') depth++;
            else if (s[i] == ')') depth--;
            else if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
        }
        parts.Add(s.Substring(start));
        return parts;
    }

    static int[] Depths(string s)
    {
        var d = new int[s.Length + 1];
        int depth = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == ')') depth--;
            d[i] = depth;
            if (s[i] == '(') depth++;
        }
        d[s.Length] = depth;
        return d;
    }

    // SELECT [DISTINCT] TOP n ... -> SELECT ... LIMIT n, at the end of that SELECT's scope
    // (the end of the statement, or before the ')' that closes a subquery).
    static string TopToLimit(string s)
    {
        while (true)
        {
            var m = Regex.Match(s, @"\bselect(\s+distinct)?\s+top\s*(?:\(\s*(\d+)\s*\)|(\d+))\s*", I);
            if (!m.Success) return s;
            string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            string head = "select" + m.Groups[1].Value + " ";
            s = s.Substring(0, m.Index) + head + s.Substring(m.Index + m.Length);
            int depth = 0, end = s.Length;
            for (int i = m.Index + head.Length; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') { if (depth == 0) { end = i; break; } depth--; }
            }
            s = s.Substring(0, end).TrimEnd() + " limit " + n + (end < s.Length ? "" : " ") + s.Substring(end);
        }
    }

    // Items of the statement's top-level select list, split on top-level commas.
    static List<string> SelectItems(string s)
    {
        var m = Regex.Match(s, @"^select\s+(?:distinct\s+)?", I);
        if (!m.Success) return null;
        var d = Depths(s);
        int end = s.Length;
        foreach (Match f in Regex.Matches(s, @"\bfrom\b", I))
            if (f.Index >= m.Length && d[f.Index] == 0) { end = f.Index; break; }
        return SplitTop(s.Substring(m.Length, end - m.Length), ',').Select(x => x.Trim()).ToList();
    }

    static readonly Regex AliasRx = new Regex(@"^(?<e>.*?)(?:\s+as\s+|\s+|(?<=\)))\[?(?<a>\w+)\]?$", I);

    static Dictionary<string, string> SelectExprs(string s)
    {
        var map = new Dictionary<string, string>();
        var items = SelectItems(s);
        if (items == null) return map;
        foreach (var it in items)
        {
            var a = AliasRx.Match(it);
            if (a.Success && a.Groups["e"].Value.Length > 0) map[a.Groups["a"].Value.ToLowerInvariant()] = a.Groups["e"].Value;
            else map[it.ToLowerInvariant()] = it;
        }
        return map;
    }

    // SQL Server resolves an ORDER BY name to the select-list column of that name;
    // SQLite calls it ambiguous when two joined tables have it. Qualify such names.
    static string QualifyOrderBy(string s)
    {
        var items = SelectItems(s);
        if (items == null) return s;
        var d = Depths(s);
        Match ob = null;
        foreach (Match x in Regex.Matches(s, @"\border\s+by\b", I)) if (d[x.Index] == 0) ob = x;
        if (ob == null) return s;
        var qualified = new Dictionary<string, string>();
        var plain = new HashSet<string>();
        foreach (var it in items)
        {
            var q = Regex.Match(it, @"^(\w+)\.(\w+)$");
            if (q.Success) qualified.TryAdd(q.Groups[2].Value.ToLowerInvariant(), it);
            else { var a = AliasRx.Match(it); plain.Add((a.Success ? a.Groups["a"].Value : it).ToLowerInvariant()); }
        }
        int start = ob.Index + ob.Length;
        var terms = SplitTop(s.Substring(start), ',').Select(t =>
        {
            var m = Regex.Match(t, @"^(\s*)(\w+)(\s+(?:asc|desc))?(\s*)$", I);
            if (!m.Success) return t;
            string key = m.Groups[2].Value.ToLowerInvariant();
            if (!qualified.TryGetValue(key, out var full) || plain.Contains(key)) return t;
            return m.Groups[1].Value + full + m.Groups[3].Value + m.Groups[4].Value;
        });
        return s.Substring(0, start) + string.Join(",", terms);
    }
}
