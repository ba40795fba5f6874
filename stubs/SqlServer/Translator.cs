// Stand-in for SQL Server (stubs/SqlServer): it answers SQL Server's wire protocol and hands every
// batch to MariaDB. This file rewrites the T-SQL the application sends into MariaDB SQL, with a few
// token rewrites done outside string literals (see DESIGN.md, "The database"):
//   use [db]                                  -> a Use step (the session answers with ENVCHANGE)
//   EXEC|EXECUTE [@r =] [db..|dbo.]proc args  -> CALL proc(...) (named args mapped through information_schema)
//   proc 'v', 1   (first statement)           -> CALL proc('v', 1)
//   SET ARITHABORT|NOCOUNT|DATEFORMAT ...     -> dropped
//   DECLARE @x type [= v], ...                -> SET @x = v|NULL (MariaDB user variables)
//   GETDATE() -> NOW(3) (milliseconds kept), ISNULL( -> IFNULL(, SELECT TOP n ... -> ... LIMIT n, WITH (NOLOCK) -> dropped,
//   [name] -> `name`, db..obj / db.dbo.obj / dbo.obj -> db.obj / obj, N'...' -> '...'
//   a + b where a or b is text (a string literal or a text function's call) -> CONCAT(a, b)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn;

enum Tk { Space, Str, Quoted, Word, Punct }

readonly record struct Token(Tk Kind, string Text)
{
    public bool IsWord(string w) => Kind == Tk.Word && Text.Equals(w, StringComparison.OrdinalIgnoreCase);
    public bool IsPunct(string p) => Kind == Tk.Punct && Text == p;
    public bool IsName => Kind == Tk.Word || Kind == Tk.Quoted;
}

/// <summary>One thing for the session to do: run Text on MariaDB, or switch database (Use).</summary>
sealed record Step(string Text, bool IsUse = false, string ProcKey = null);

/// <summary>A T-SQL error found while translating (sent back as a SQL Server error).</summary>
sealed class TSqlError(int number, string message) : Exception(message) { public int Number { get; } = number; }

/// <summary>Returns the procedure's parameter names in order (without '@'; an OUT/INOUT one with a leading '@'), or null if no such procedure.</summary>
delegate string[] ParamLookup(string schema, string proc, out string key);

static class Translator
{
    static readonly HashSet<string> DroppedSetOptions = new(StringComparer.OrdinalIgnoreCase) { "ARITHABORT", "NOCOUNT", "DATEFORMAT" };
    static readonly HashSet<string> StatementWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "EXEC", "EXECUTE", "USE", "CALL", "IF", "WHILE", "BEGIN",
        "COMMIT", "ROLLBACK", "RETURN", "PRINT", "CREATE", "DROP", "ALTER", "TRUNCATE", "WITH", "REPLACE", "SHOW", "START",
        "DO", "GRANT", "REVOKE", "EXPLAIN", "DESCRIBE", "SAVEPOINT", "RELEASE", "PREPARE", "DEALLOCATE", "LOCK", "UNLOCK", "VALUES",
    };

    // ---- lexing and splitting ----

    public static List<Token> Lex(string s)
    {
        var list = new List<Token>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i], next = i + 1 < n ? s[i + 1] : '\0';
            int start = i;
            if (char.IsWhiteSpace(c))
            {
                while (i < n && char.IsWhiteSpace(s[i])) i++;
                list.Add(new Token(Tk.Space, s[start..i]));
            }
            else if (c == '-' && next == '-')
            {
                while (i < n && s[i] != '\n') i++;
                list.Add(new Token(Tk.Space, " "));
            }
            else if (c == '/' && next == '*')
            {
                int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? n : end + 2;
                list.Add(new Token(Tk.Space, " "));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && next == '\'' && (i == 0 || !IsWordChar(s[i - 1]))))
            {
                if (c != '\'') { i++; start = i; }      // N'...' -> '...'
                i = SkipQuoted(s, i, '\'');
                list.Add(new Token(Tk.Str, s[start..i]));
            }
            else if (c == '[' || c == '`' || c == '"')
            {
                char close = c == '[' ? ']' : c;
                i = SkipQuoted(s, i, close);
                string inner = s[(start + 1)..Math.Max(start + 1, i - 1)];
                list.Add(new Token(Tk.Quoted, inner.Replace(new string(close, 2), close.ToString())));
            }
            else if (IsWordChar(c))
            {
                while (i < n && IsWordChar(s[i])) i++;
                list.Add(new Token(Tk.Word, s[start..i]));
            }
            else
            {
                i++;
                list.Add(new Token(Tk.Punct, c.ToString()));
            }
        }
        return list;
    }

    static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

    /// <summary>From the opening quote at i, returns the index after the closing one (doubled quotes are escapes).</summary>
    static int SkipQuoted(string s, int i, char close)
    {
        for (i++; i < s.Length; i++)
        {
            if (s[i] != close) continue;
            if (i + 1 < s.Length && s[i + 1] == close) { i++; continue; }
            return i + 1;
        }
        return s.Length;
    }

    /// <summary>Splits a batch into statements: on ';' outside strings, and on a newline that starts a
    /// DECLARE/USE/EXEC line, a dropped SET line, or any statement after a DECLARE/SET/USE/EXEC line.</summary>
    public static List<List<Token>> Split(string batch)
    {
        var toks = Lex(batch);
        var stmts = new List<List<Token>>();
        var cur = new List<Token>();
        void Flush() { var t = Trim(cur); if (t.Count > 0) stmts.Add(t); cur = new List<Token>(); }
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsPunct(";")) { Flush(); continue; }
            if (t.Kind == Tk.Space && t.Text.Contains('\n') && i + 1 < toks.Count && toks[i + 1].Kind == Tk.Word && StartsStatement(cur, toks, i + 1))
                Flush();
            cur.Add(t);
        }
        Flush();
        return stmts;
    }

    static bool StartsStatement(List<Token> cur, List<Token> toks, int j)
    {
        var first = cur.FirstOrDefault(t => t.Kind != Tk.Space);
        if (first.Kind != Tk.Word) return false;
        string w = toks[j].Text.ToUpperInvariant();
        if (w is "DECLARE" or "USE" or "EXEC" or "EXECUTE") return true;
        if (w == "SET" && NextNonSpace(toks, j + 1) is int k && k < toks.Count && DroppedSetOptions.Contains(toks[k].Text)) return true;
        return first.Text.ToUpperInvariant() is "DECLARE" or "SET" or "USE" or "EXEC" or "EXECUTE" && StatementWords.Contains(w);
    }

    static List<Token> Trim(List<Token> t)
    {
        int a = 0, b = t.Count;
        while (a < b && t[a].Kind == Tk.Space) a++;
        while (b > a && t[b - 1].Kind == Tk.Space) b--;
        return t.GetRange(a, b - a);
    }

    static int NextNonSpace(List<Token> t, int i)
    {
        while (i < t.Count && t[i].Kind == Tk.Space) i++;
        return i;
    }

    // ---- statements ----

    /// <summary>Translates one statement into the steps to run (none for a dropped statement).</summary>
    public static List<Step> Translate(List<Token> t, bool firstInBatch, ParamLookup lookup)
    {
        var head = t[0];
        string w = head.Kind == Tk.Word ? head.Text.ToUpperInvariant() : "";
        int after = NextNonSpace(t, 1);
        switch (w)
        {
            case "USE" when after < t.Count && t[after].IsName:
                return [new Step(t[after].Text, IsUse: true)];
            case "SET" when after < t.Count && DroppedSetOptions.Contains(t[after].Text):
                return [];
            case "DECLARE" when after < t.Count && t[after].Text.StartsWith('@'):
                return [new Step(Declare(t.GetRange(1, t.Count - 1)))];
            case "EXEC" or "EXECUTE":
                return Call(t.GetRange(1, t.Count - 1), lookup, mustExist: false) ?? [new Step(Rewrite(t))];
            // DELETE table WHERE ... (no FROM) -> DELETE FROM table WHERE ...; DELETE x FROM ... stays
            case "DELETE" when after < t.Count && t[after].IsName && !t[after].IsWord("FROM") && !t[after].IsWord("TOP")
                               && !(NextNonSpace(t, after + 1) is int f && f < t.Count && t[f].IsWord("FROM")):
                return [new Step(Rewrite([.. t.GetRange(0, after), new Token(Tk.Word, "FROM"), new Token(Tk.Space, " "), .. t.GetRange(after, t.Count - after)]))];
        }
        if (firstInBatch && head.IsName && !StatementWords.Contains(head.Text))
            return Call(t, lookup, mustExist: true) ?? [new Step(Rewrite(t))];
        return [new Step(Rewrite(t))];
    }

    /// <summary>DECLARE @a int = 0, @b varchar(10) -> SET @a = 0, @b = NULL</summary>
    static string Declare(List<Token> t)
    {
        var sets = new List<string>();
        foreach (var item in SplitCommas(t))
        {
            var it = Trim(item);
            if (it.Count == 0) continue;
            int eq = TopLevelIndex(it, "=");
            string value = eq < 0 ? "NULL" : Rewrite(Trim(it.GetRange(eq + 1, it.Count - eq - 1)));
            sets.Add(it[0].Text + " = " + value);
        }
        return "SET " + string.Join(", ", sets);
    }

    /// <summary>[@ret =] name [args] -> CALL; null when this is not a procedure call.</summary>
    static List<Step> Call(List<Token> t, ParamLookup lookup, bool mustExist)
    {
        int i = NextNonSpace(t, 0);
        string retVar = null;
        if (i < t.Count && t[i].Kind == Tk.Word && t[i].Text.StartsWith('@'))
        {
            int eq = NextNonSpace(t, i + 1);
            if (eq >= t.Count || !t[eq].IsPunct("=")) return null;
            retVar = t[i].Text;
            i = NextNonSpace(t, eq + 1);
        }
        // name parts: proc | dbo.proc | db..proc | db.dbo.proc
        var parts = new List<string>();
        while (i < t.Count && t[i].IsName)
        {
            parts.Add(t[i++].Text);
            if (i < t.Count && t[i].IsPunct(".")) { i++; if (i < t.Count && t[i].IsPunct(".")) { parts.Add(""); i++; } }
            else break;
        }
        if (parts.Count == 0 || parts.Count > 3 || (i < t.Count && t[i].Kind != Tk.Space)) return null;
        string proc = parts[^1];
        string schema = parts.Count == 3 ? parts[0] : null;    // owner.proc: the owner (dbo) is ignored
        string[] names = lookup(schema, proc, out string key);
        if (names == null && mustExist) return null;

        var values = new List<string>(names?.Select(_ => (string)null) ?? []);
        int pos = 0;
        foreach (var raw in SplitCommas(t.GetRange(i, t.Count - i)))
        {
            var arg = Trim(raw);
            if (arg.Count == 0) continue;
            string name = null;
            int eq = NextNonSpace(arg, 1);
            if (arg[0].Kind == Tk.Word && arg[0].Text.StartsWith('@') && eq < arg.Count && arg[eq].IsPunct("="))
            {
                name = arg[0].Text[1..];
                arg = Trim(arg.GetRange(eq + 1, arg.Count - eq - 1));
            }
            if (arg.Count > 1 && (arg[^1].IsWord("OUTPUT") || arg[^1].IsWord("OUT"))) arg = Trim(arg.GetRange(0, arg.Count - 1));
            string value = Value(arg);
            if (names == null) { values.Add(value); continue; }        // unknown procedure: MariaDB will say so
            int idx = name == null ? pos++ : Array.FindIndex(names, p => p.TrimStart('@').Equals(name, StringComparison.OrdinalIgnoreCase));
            if (name != null && idx < 0) throw new TSqlError(8145, $"@{name} is not a parameter for procedure {proc}.");
            if (idx >= names.Length) throw new TSqlError(8144, $"Procedure or function {proc} has too many arguments specified.");
            values[idx] = value;
        }
        string target = (schema != null ? Quote(schema) + "." : "") + Quote(proc);
        // an OUT parameter not sent (SQL Server lets it default) gets a user variable of its own, which MariaDB requires
        string call = $"CALL {target}({string.Join(", ", values.Select((v, k) => v ?? (names != null && names[k].StartsWith('@') ? "@_out_" + names[k][1..] : "NULL")))})";
        if (retVar == null) return [new Step(call, ProcKey: key)];
        // EXEC @r = proc: a procedure gives a return value by setting the user variable @RETURN_VALUE (default 0).
        return [new Step("SET @RETURN_VALUE = NULL"), new Step(call, ProcKey: key), new Step($"SET {retVar} = IFNULL(@RETURN_VALUE, 0)")];
    }

    /// <summary>An argument's value: DEFAULT -> NULL, a bare word -> a string literal, else rewritten SQL.</summary>
    static string Value(List<Token> arg)
    {
        if (arg.Count == 0 || arg[0].IsWord("DEFAULT")) return "NULL";
        var a = arg[0];
        if (arg.Count == 1 && a.Kind == Tk.Word && !a.Text.StartsWith('@') && !char.IsDigit(a.Text[0]) && !a.IsWord("NULL"))
            return "'" + a.Text + "'";
        return Rewrite(arg);
    }

    static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

    static List<List<Token>> SplitCommas(List<Token> t)
    {
        var res = new List<List<Token>> { new() };
        int depth = 0;
        foreach (var x in t)
        {
            if (x.IsPunct("(")) depth++;
            else if (x.IsPunct(")")) depth--;
            else if (x.IsPunct(",") && depth == 0) { res.Add(new List<Token>()); continue; }
            res[^1].Add(x);
        }
        return res;
    }

    static int TopLevelIndex(List<Token> t, string punct)
    {
        int depth = 0;
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].IsPunct("(")) depth++;
            else if (t[i].IsPunct(")")) depth--;
            else if (depth == 0 && t[i].IsPunct(punct)) return i;
        }
        return -1;
    }

    // ---- expression-level rewrites ----

    /// <summary>Applies the token rewrites to a statement and returns MariaDB SQL text.</summary>
    public static string Rewrite(List<Token> t)
    {
        var o = new List<Token>();
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            int n1 = NextNonSpace(t, i + 1);
            // WITH (NOLOCK) / (NOLOCK): dropped
            if (x.IsPunct("(") && n1 < t.Count && t[n1].IsWord("NOLOCK") && NextNonSpace(t, n1 + 1) is int c && c < t.Count && t[c].IsPunct(")"))
            {
                while (o.Count > 0 && o[^1].Kind == Tk.Space) o.RemoveAt(o.Count - 1);
                if (o.Count > 0 && o[^1].IsWord("WITH")) o.RemoveAt(o.Count - 1);
                o.Add(new Token(Tk.Space, " "));
                i = c;
                continue;
            }
            bool call = n1 < t.Count && t[n1].IsPunct("(");
            if (call && x.IsWord("GETDATE")) { o.AddRange(new[] { new Token(Tk.Word, "NOW"), t[n1], new Token(Tk.Word, "3") }); i = n1; continue; }
            else if (call && x.IsWord("ISNULL")) x = new Token(Tk.Word, "IFNULL");
            // db..obj -> db.obj ; [db.]dbo.obj -> [db.]obj
            if (x.IsPunct(".") && o.Count > 0 && o[^1].IsPunct(".")) continue;
            if (x.IsName && x.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 2 < t.Count && t[i + 1].IsPunct(".") && t[i + 2].IsName)
            {
                i++;
                continue;
            }
            o.Add(x);
        }
        return Emit(Top(Concat(o)));
    }

    /// <summary>SELECT [DISTINCT] TOP n | TOP (n) ... -> SELECT ... LIMIT n (at the end of the same parenthesis level).</summary>
    static List<Token> Top(List<Token> t)
    {
        var o = new List<Token>();
        var limits = new Dictionary<int, string>();
        int depth = 0;
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.IsPunct("(")) depth++;
            else if (x.IsPunct(")"))
            {
                if (limits.Remove(depth, out var lim)) o.Add(new Token(Tk.Word, " LIMIT " + lim));
                depth--;
            }
            else if (x.IsWord("TOP") && PrevWord(o) is Token p && (p.IsWord("SELECT") || p.IsWord("DISTINCT") || p.IsWord("ALL")))
            {
                int j = NextNonSpace(t, i + 1);
                bool paren = j < t.Count && t[j].IsPunct("(");
                if (paren) j = NextNonSpace(t, j + 1);
                if (j < t.Count && t[j].Kind == Tk.Word && t[j].Text.All(char.IsDigit))
                {
                    limits[depth] = t[j].Text;
                    if (paren) j = NextNonSpace(t, j + 1);
                    i = j;           // skip TOP n / TOP (n)
                    continue;
                }
            }
            o.Add(x);
        }
        if (limits.Remove(0, out var last)) o.Add(new Token(Tk.Word, " LIMIT " + last));
        return o;
    }

    static readonly HashSet<string> TextFunctions = new(StringComparer.OrdinalIgnoreCase)
    {
        "CONCAT", "RTRIM", "LTRIM", "TRIM", "REPLACE", "SUBSTRING", "LEFT", "RIGHT", "UPPER", "LOWER", "REVERSE", "SPACE", "REPLICATE", "CHAR", "NCHAR", "STR",
    };
    static readonly HashSet<string> NotOperands = new(StringComparer.OrdinalIgnoreCase)
    {
        "AND", "OR", "NOT", "IN", "IS", "LIKE", "BETWEEN", "EXISTS", "SELECT", "FROM", "WHERE", "ON", "AS", "BY", "CASE", "WHEN", "THEN", "ELSE",
        "END", "SET", "VALUES", "RETURN", "HAVING", "UNION", "ALL", "DISTINCT", "INTO", "IF", "WHILE", "JOIN", "NULL",
    };

    /// <summary>T-SQL's string '+' -> CONCAT(a, b) where an operand is a string literal, a call of a text function
    /// (CAST/CONVERT to a char type, IFNULL/COALESCE with a string literal) or such a value in parentheses;
    /// any other '+' stays numeric. Repeats until no '+' changes, so a + b + c -> CONCAT(CONCAT(a, b), c).</summary>
    static List<Token> Concat(List<Token> t)
    {
        for (int p = 0; p < t.Count; p++)
        {
            if (!t[p].IsPunct("+")) continue;
            int le = p - 1;
            while (le >= 0 && t[le].Kind == Tk.Space) le--;
            int ls = OperandStart(t, le), rs = NextNonSpace(t, p + 1), re = OperandEnd(t, rs);
            if (ls < 0 || re < 0 || !(IsText(t, ls, le) || IsText(t, rs, re))) continue;
            var c = new List<Token> { new(Tk.Word, "CONCAT"), new(Tk.Punct, "(") };
            c.AddRange(t.GetRange(ls, le - ls + 1));
            c.Add(new Token(Tk.Punct, ","));
            c.Add(new Token(Tk.Space, " "));
            c.AddRange(t.GetRange(rs, re - rs + 1));
            c.Add(new Token(Tk.Punct, ")"));
            t = [.. t.GetRange(0, ls), .. c, .. t.GetRange(re + 1, t.Count - re - 1)];
            p = -1;
        }
        return t;
    }

    /// <summary>The first token of the operand that ends at e (literal, [qualified] name, (group), f(args)); -1 if none.</summary>
    static int OperandStart(List<Token> t, int e)
    {
        if (e < 0) return -1;
        if (t[e].Kind == Tk.Str) return e;
        if (t[e].IsName) { while (e >= 2 && t[e - 1].IsPunct(".") && t[e - 2].IsName) e -= 2; return NotOperands.Contains(t[e].Text) && t[e].Kind == Tk.Word ? -1 : e; }
        if (!t[e].IsPunct(")")) return -1;
        int depth = 0, i = e;
        for (; i >= 0; i--)
        {
            if (t[i].IsPunct(")")) depth++;
            else if (t[i].IsPunct("(") && --depth == 0) break;
        }
        if (i < 0) return -1;
        int f = i - 1;
        while (f >= 0 && t[f].Kind == Tk.Space) f--;
        return f >= 0 && t[f].Kind == Tk.Word && !NotOperands.Contains(t[f].Text) ? f : i;
    }

    /// <summary>The last token of the operand that starts at s; -1 if none.</summary>
    static int OperandEnd(List<Token> t, int s)
    {
        if (s >= t.Count) return -1;
        if (t[s].Kind == Tk.Str) return s;
        int i = s;
        if (t[s].IsName)
        {
            if (t[s].Kind == Tk.Word && NotOperands.Contains(t[s].Text)) return -1;
            while (i + 2 < t.Count && t[i + 1].IsPunct(".") && t[i + 2].IsName) i += 2;
            int n = NextNonSpace(t, i + 1);
            if (!(t[s].Kind == Tk.Word && n < t.Count && t[n].IsPunct("("))) return i;
            i = n;
        }
        if (!t[i].IsPunct("(")) return -1;
        for (int depth = 0; i < t.Count; i++)
        {
            if (t[i].IsPunct("(")) depth++;
            else if (t[i].IsPunct(")") && --depth == 0) return i;
        }
        return -1;
    }

    /// <summary>Whether the operand t[s..e] is text: a string literal, a text function's call, CAST/CONVERT to a
    /// char type, IFNULL/COALESCE with a string literal argument, or one of these in parentheses.</summary>
    static bool IsText(List<Token> t, int s, int e)
    {
        if (t[s].Kind == Tk.Str) return s == e;
        if (t[s].IsPunct("("))
        {
            int a = NextNonSpace(t, s + 1), b = e - 1;
            while (b > a && t[b].Kind == Tk.Space) b--;
            return a <= b && OperandEnd(t, a) == b && IsText(t, a, b);
        }
        if (t[s].Kind != Tk.Word || !t[e].IsPunct(")") || s == e) return false;
        string f = t[s].Text.ToUpperInvariant();
        var args = t.GetRange(s, e - s + 1);
        bool charType = args.Any(x => x.Kind == Tk.Word && x.Text.ToUpperInvariant() is "VARCHAR" or "NVARCHAR" or "CHAR" or "NCHAR");
        return TextFunctions.Contains(f)
            || (f is "CAST" or "CONVERT" && charType)
            || (f is "IFNULL" or "ISNULL" or "COALESCE" && args.Any(x => x.Kind == Tk.Str));
    }

    static Token? PrevWord(List<Token> o)
    {
        for (int i = o.Count - 1; i >= 0; i--) if (o[i].Kind != Tk.Space) return o[i];
        return null;
    }

    static string Emit(List<Token> t)
    {
        var sb = new StringBuilder();
        foreach (var x in t) sb.Append(x.Kind == Tk.Quoted ? Quote(x.Text) : x.Text);
        return sb.ToString().Trim();
    }
}
