// SQL Server stand-in for the tests and the example: not part of the product.
// Splits a T-SQL batch into statements, keeps its @variables, runs the procedures stored in the table
// __proc, handles if/else/begin/end/return/raiserror, and translates each statement to SQLite.
// Every select that assigns no variable gives a result set, in order, as SQL Server does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlStandIn {
    class Tok { public string T, L; public char K; public int S, E; } // K: s string, n number, v @var, i word/name, o operator
    class Var { public string Ty; public object V; public Var(string t, object v) { Ty = t; V = v; } }
    class Scope : Dictionary<string, Var> { public Scope() : base(StringComparer.OrdinalIgnoreCase) { } }
    class Ret : Exception { }

    class Runner {
        static readonly Dictionary<string, Dictionary<string, int>> colCache = new Dictionary<string, Dictionary<string, int>>();
        static readonly string[] JoinWords = { ",", "inner", "left", "right", "full", "cross", "outer", "join" };
        static readonly HashSet<string> Starts = new HashSet<string> { "insert", "update", "delete", "declare", "exec", "execute", "create",
            "if", "else", "begin", "end", "return", "raiserror", "print", "while", "commit", "rollback" };
        readonly SqliteConnection cn;
        readonly List<DataTable> sets = new List<DataTable>();
        int affected = -1;
        Dictionary<string, int> cols;

        static Runner() { SqliteFunction.RegisterFunction(typeof(Fn)); }
        internal static void Init() { }
        internal Runner(SqliteConnection c) { cn = c; }

        internal List<DataTable> Batch(string text, List<DbParameter> ps, out int n) {
            var sc = new Scope();
            foreach (DbParameter p in ps) {
                object v = p.Value is DBNull ? null : p.Value;
                // DateTime values are cut to whole seconds and decimal values turned into double,
                // unlike SQL Server, which keeps fractional seconds and exact decimal digits.
                if (v is DateTime) v = ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                else if (v is decimal || v is float) v = Convert.ToDouble(v);
                else if (v is int || v is short || v is byte || v is Enum) v = Convert.ToInt64(v);
                else if (v is Guid) v = v.ToString();
                sc[Name(p)] = new Var(v is string ? "nvarchar" : v is bool ? "bit" : v is long ? "bigint" : v is double ? "float" : "", v);
            }
            try { Run(text, sc); } catch (Ret) { }
            // n is the count of the last non-query statement only, and a create gives 0 too. SQL
            // Server instead adds up the rows of every insert, update and delete. Set nocount on
            // changes nothing here.
            n = affected;
            return sets;
        }

        static string Name(DbParameter p) { return "@" + p.ParameterName.TrimStart('@'); }

        void Run(string text, Scope sc) {
            List<List<Tok>> ss = Split(Lex(text));
            for (int i = 0; i < ss.Count;) i = Step(ss, i, sc, text);
        }

        // ---------- control flow ----------
        static bool Is(List<Tok> t, string w) { return t.Count == 1 && t[0].L == w; }

        int Step(List<List<Tok>> ss, int i, Scope sc, string src) {
            if (i >= ss.Count) return i;
            List<Tok> t = ss[i];
            if (Is(t, "begin")) {
                for (i++; i < ss.Count && !Is(ss[i], "end");) i = Step(ss, i, sc, src);
                return i + 1;
            }
            // A while statement is not run as a loop here; it is passed on to SQLite, unlike SQL
            // Server, which repeats the next statement while the condition holds.
            if (t[0].L != "if") { Exec(t, sc, src); return i + 1; }
            var vars = new HashSet<string>();
            bool c = Convert.ToInt64(Scalar("select case when (" + Tr(t, 1, t.Count, sc, vars) + ") then 1 else 0 end", vars, sc)) == 1;
            i = c ? Step(ss, i + 1, sc, src) : Skip(ss, i + 1);
            if (i < ss.Count && Is(ss[i], "else")) i = c ? Skip(ss, i + 1) : Step(ss, i + 1, sc, src);
            return i;
        }

        static int Skip(List<List<Tok>> ss, int i) {
            if (i >= ss.Count) return i;
            if (Is(ss[i], "begin")) {
                int d = 0;
                do { if (Is(ss[i], "begin")) d++; else if (Is(ss[i], "end")) d--; i++; } while (d > 0 && i < ss.Count);
                return i;
            }
            if (ss[i][0].L != "if") return i + 1;
            i = Skip(ss, i + 1);
            return i < ss.Count && Is(ss[i], "else") ? Skip(ss, i + 1) : i;
        }

        // ---------- statements ----------
        void Exec(List<Tok> t, Scope sc, string src) {
            var vars = new HashSet<string>();
            string w = t[0].L, what = t.Count > 1 ? t[1].L : "";
            switch (w) {
                case "declare":
                    foreach (int[] p in Parts(t, 1, t.Count)) {
                        int s = p[0], e = p[1], q = t[s + 1].L == "as" ? s + 2 : s + 1, eq = t.FindIndex(s, e - s, x => x.T == "=");
                        sc[t[s].L] = new Var(Join(t, q, eq < 0 ? e : eq, ""), null);
                        if (eq > 0) Assign(sc, t[s].L, Eval(t, eq + 1, e, sc));
                    }
                    return;
                case "set": // set nocount on and the like: nothing to do
                    if (t.Count > 2 && t[1].K == 'v' && t[2].T == "=") Assign(sc, t[1].L, Eval(t, 3, t.Count, sc));
                    return;
                case "select":
                    var targets = new List<string>();
                    var u = new List<Tok>();
                    for (int i = 0, d = 0; i < t.Count; i++) {
                        if (t[i].T == "(") d++; else if (t[i].T == ")") d--;
                        if (d == 0 && t[i].L == "from") { u.AddRange(t.Skip(i)); break; }
                        if (d == 0 && t[i].K == 'v' && i + 1 < t.Count && t[i + 1].T == "=" && (t[i - 1].T == "," || t[i - 1].L == "select" || t[i - 1].K == 'n' || t[i - 1].T == ")"))
                        { targets.Add(t[i++].L); continue; }
                        u.Add(t[i]);
                    }
                    if (targets.Count == 0) { sets.Add(Query(Tr(t, 0, t.Count, sc, vars), vars, sc)); return; }
                    DataTable r = Query(Tr(u, 0, u.Count, sc, vars), vars, sc); // select @a = …: the last row counts
                    for (int k = 0; r.Rows.Count > 0 && k < targets.Count; k++) Assign(sc, targets[k], r.Rows[r.Rows.Count - 1][k]);
                    return;
                case "exec": case "execute": Call(t, sc); return;
                // The return value is dropped: exec @r = p is taken as a call to a procedure named
                // @r and fails, unlike SQL Server, which stores p's status in @r.
                case "return": throw new Ret();
                // print returns no message here, unlike SQL Server, which sends it to the client
                // as an informational message.
                case "print": return;
                case "raiserror":
                    bool par = what == "(";
                    List<int[]> a = Parts(t, par ? 2 : 1, par ? Match(t, 1) : t.Count);
                    string msg = Fn.Str(Eval(t, a[0][0], a[0][1], sc) ?? "");
                    // Only %s, %d and %i are filled in; SQL Server also accepts forms such as %u,
                    // %x and %o.
                    for (int k = 3; k < a.Count; k++) msg = new Regex("%[sdi]").Replace(msg, Fn.Str(Eval(t, a[k][0], a[k][1], sc) ?? ""), 1);
                    // Severity 10 or less neither throws nor sends the message, which SQL Server
                    // would return as an informational message.
                    if (a.Count < 2 || Fn.Num(Eval(t, a[1][0], a[1][1], sc)) > 10) throw new Exception(msg);
                    return;
                case "create":
                    if (what == "proc" || what == "procedure") {
                        int i = 3;
                        while (i < t.Count && !(t[i].L == "as" && t[i - 1].K != 'v')) i++;
                        if (i >= t.Count - 1) throw new Exception("create procedure " + t[2].T + ": AS and a body expected");
                        Sys("insert or replace into __proc (name, params, body) values (@n, @p, @b)", t[2].L,
                            i > 3 ? src.Substring(t[3].S, t[i - 1].E - t[3].S) : "", src.Substring(t[i + 1].S, t[t.Count - 1].E - t[i + 1].S));
                        return;
                    }
                    if (what == "view") {
                        int i = t.FindIndex(3, x => x.L == "as");
                        NonQuery("create view " + Join(t, 2, i, " ") + " as " + Tr(t, i + 1, t.Count, sc, vars), vars, sc);
                        return;
                    }
                    if (what == "table") { NonQuery(Table(t), vars, sc); return; }
                    break;
                case "update": t = UpdateFrom(t); break;
            }
            NonQuery(Tr(t, 0, t.Count, sc, vars), vars, sc);
        }

        void Assign(Scope sc, string name, object v) {
            Var x;
            if (!sc.TryGetValue(name, out x)) throw new Exception("Must declare the scalar variable \"" + name + "\".");
            string ty = x.Ty.ToLowerInvariant();
            // A date or time variable takes the value as given, with no conversion or check. SQL
            // Server instead converts it and fails on text it cannot read as a date.
            x.V = v is DBNull ? null : ty.Contains("date") || ty.Contains("time") || ty == "" ? v : Fn.Convert(ty, v, null);
        }

        object Eval(List<Tok> t, int a, int b, Scope sc) {
            var vars = new HashSet<string>();
            return Scalar("select " + Tr(t, a, b, sc, vars), vars, sc);
        }

        /// <summary>A command on the __proc table with @n, @p, @b bound to the given values; run here unless it is a select (the caller runs that one).</summary>
        SqliteCommand Sys(string sql, params string[] v) {
            var c = new SqliteCommand(sql, cn);
            for (int i = 0; i < v.Length; i++) c.Parameters.Add(new SqliteParameter("@" + "npb"[i], v[i]));
            if (!sql.StartsWith("select")) using (c) c.ExecuteNonQuery();
            return c;
        }

        void Call(List<Tok> t, Scope sc) {
            if (t[1].T == "(") { Run(Fn.Str(Eval(t, 2, Match(t, 1), sc)), new Scope()); return; } // exec ('…' + @x): dynamic SQL
            int i = 1;
            string ptext = null, body = null;
            string name = t[i++].L;
            using (SqliteCommand c = Sys("select params, body from __proc where name = @n", name))
            using (SqliteDataReader r = c.ExecuteReader())
                if (r.Read()) { ptext = r.GetString(0); body = r.GetString(1); }
            if (body == null) throw new Exception("Could not find stored procedure '" + name + "'.");
            // parameters: @name type [= default] [output]
            var ns = new Scope();
            var order = new List<string>();
            List<Tok> pt = Lex(ptext);
            if (pt.Count > 0 && pt[0].T == "(" && Match(pt, 0) == pt.Count - 1) pt = pt.GetRange(1, pt.Count - 2);
            foreach (int[] p in Parts(pt, 0, pt.Count)) {
                int s = p[0], e = p[1];
                while (e > s && (pt[e - 1].L == "output" || pt[e - 1].L == "out" || pt[e - 1].L == "readonly")) e--;
                int eq = pt.FindIndex(s, e - s, x => x.T == "=");
                order.Add(pt[s].L);
                ns[pt[s].L] = new Var(Join(pt, pt[s + 1].L == "as" ? s + 2 : s + 1, eq < 0 ? e : eq, ""), null);
                if (eq > 0) Assign(ns, pt[s].L, Eval(pt, eq + 1, e, new Scope()));
            }
            // arguments: positional or @name = value, literals or variables, [output]
            var outs = new List<string[]>();
            int k = 0;
            foreach (int[] p in Parts(t, i, t.Count)) {
                int s = p[0], e = p[1];
                bool isOut = t[e - 1].L == "output" || t[e - 1].L == "out";
                if (isOut) e--;
                string pn;
                if (t[s].K == 'v' && s + 1 < e && t[s + 1].T == "=") { pn = t[s].L; s += 2; }
                else if (k < order.Count) pn = order[k];
                else throw new Exception("Procedure " + name + " has too many arguments specified.");
                k++;
                if (!ns.ContainsKey(pn)) throw new Exception(pn + " is not a parameter for procedure " + name + ".");
                if (t[s].L == "default") continue;
                Assign(ns, pn, e - s == 1 && t[s].K == 'i' && t[s].L != "null" ? t[s].T : Eval(t, s, e, sc));
                if (isOut && t[s].K == 'v') outs.Add(new[] { pn, t[s].L });
            }
            // A parameter with no default that got no argument stays null here; SQL Server instead
            // fails the call because the parameter was not supplied.
            try { Run(body, ns); } catch (Ret) { }
            foreach (string[] o in outs) Assign(sc, o[1], ns[o[0]].V);
        }

        // ---------- running SQLite ----------
        SqliteCommand Cmd(string sql, HashSet<string> vars, Scope sc) {
            var c = new SqliteCommand(sql, cn);
            foreach (string v in vars) {
                Var y;
                object x = sc.TryGetValue(v, out y) ? y.V
                    : throw new Exception("Must declare the scalar variable \"" + v + "\".");
                c.Parameters.Add(new SqliteParameter(v, x is bool ? ((bool)x ? 1L : 0L) : x ?? DBNull.Value));
            }
            return c;
        }

        T Do<T>(string sql, HashSet<string> vars, Scope sc, Func<SqliteCommand, T> f) {
            try { using (SqliteCommand c = Cmd(sql, vars, sc)) return f(c); }
            catch (SqliteException e) { throw new Exception(e.Message.Replace("SQLite error\r\n", "").Replace("SQLite error\n", "") + " [SQL: " + sql.Trim() + "]", e); }
        }

        void NonQuery(string sql, HashSet<string> vars, Scope sc) { affected = Do(sql, vars, sc, c => c.ExecuteNonQuery()); }
        object Scalar(string sql, HashSet<string> vars, Scope sc) { object v = Do(sql, vars, sc, c => c.ExecuteScalar()); return v is DBNull ? null : v; }
        DataTable Query(string sql, HashSet<string> vars, Scope sc) { return Do(sql, vars, sc, c => { using (SqliteDataReader r = c.ExecuteReader()) return Fill(r); }); }

        /// <summary>A DataTable with the reader's rows: declared column types as Mono.Data.Sqlite reads them, others from the values.</summary>
        static DataTable Fill(SqliteDataReader r) {
            int n = r.FieldCount;
            var types = new Type[n];
            for (int i = 0; i < n; i++) try { types[i] = r.GetDataTypeName(i) == "" ? null : r.GetFieldType(i); } catch (Exception) { }
            var rows = new List<object[]>();
            while (r.Read()) {
                var a = new object[n];
                for (int i = 0; i < n; i++) if (!r.IsDBNull(i)) try { a[i] = r.GetValue(i); } catch (Exception) { a[i] = r.GetString(i); }
                rows.Add(a);
            }
            var dt = new DataTable();
            for (int i = 0; i < n; i++) {
                Type ty = null;
                foreach (Type y in rows.Where(a => a[i] != null).Select(a => a[i].GetType()))
                    ty = ty == null || ty == y ? y : Int(ty) && Int(y) ? typeof(long) : Num(ty) && Num(y) ? typeof(double) : typeof(object);
                string nm = r.GetName(i), b;
                if (nm == "" || nm.IndexOfAny("() '@".ToCharArray()) >= 0) nm = "Column" + (i + 1); // unnamed expression
                b = nm;
                for (int k = 1; dt.Columns.Contains(nm); k++) nm = b + k;
                dt.Columns.Add(nm, ty ?? types[i] ?? typeof(string));
            }
            foreach (object[] a in rows) {
                for (int i = 0; i < n; i++) {
                    Type ct = dt.Columns[i].DataType;
                    a[i] = a[i] == null ? DBNull.Value : ct == typeof(object) || a[i].GetType() == ct ? a[i] : Convert.ChangeType(a[i], ct, CultureInfo.InvariantCulture);
                }
                dt.Rows.Add(a);
            }
            dt.AcceptChanges();
            return dt;
        }

        static bool Int(Type t) { return t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(byte); }
        static bool Num(Type t) { return Int(t) || t == typeof(double) || t == typeof(decimal) || t == typeof(float); }

        // ---------- lexing and splitting ----------
        static bool W(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || c > 127; }

        /// <summary>Tokens; comments dropped, N'…' as '…', [x] as "x", a leading dbo. dropped, a number glued to a word split.</summary>
        static List<Tok> Lex(string s) {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n) {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*') { int j = s.IndexOf("*/", i + 2); i = j < 0 ? n : j + 2; continue; }
                var k = new Tok { K = 'o' };
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')) {
                    if (c != '\'') i++;
                    int q = i++;
                    for (; ; ) {
                        if (i >= n) throw new Exception("Unclosed quotation mark after the character string " + s.Substring(q));
                        if (s[i++] == '\'') { if (i < n && s[i] == '\'') i++; else break; }
                    }
                    k.K = 's'; k.T = s.Substring(q, i - q);
                } else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))) {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || ("+-".IndexOf(s[i + 1]) >= 0 && i + 2 < n && char.IsDigit(s[i + 2]))))
                        for (i += 2; i < n && char.IsDigit(s[i]); i++) { }
                    k.K = 'n'; k.T = s.Substring(st, i - st);
                } else if (c == '@') {
                    for (i++; i < n && W(s[i]); i++) { }
                    k.K = 'v'; k.T = s.Substring(st, i - st).ToLowerInvariant();
                } else if ((W(c) && !char.IsDigit(c)) || c == '[' || c == '"') {
                    var parts = new List<string>();
                    var low = new List<string>();
                    for (; ; ) {
                        string p;
                        bool q = s[i] == '[' || s[i] == '"';
                        if (q) {
                            int j = s.IndexOf(s[i] == '[' ? ']' : '"', i + 1);
                            if (j < 0) throw new Exception("Unclosed identifier: " + s.Substring(i));
                            p = s.Substring(i + 1, j - i - 1); i = j + 1;
                        } else if (s[i] == '*') { p = "*"; i++; }
                        else { int j = i; while (i < n && W(s[i])) i++; p = s.Substring(j, i - j); }
                        parts.Add(q ? "\"" + p.Replace("\"", "\"\"") + "\"" : p);
                        low.Add(p.ToLowerInvariant());
                        if (i + 1 < n && s[i] == '.' && (W(s[i + 1]) || "[\"*".IndexOf(s[i + 1]) >= 0)) i++; else break;
                    }
                    if (parts.Count > 1 && low[0] == "dbo") { parts.RemoveAt(0); low.RemoveAt(0); }
                    k.K = 'i'; k.T = string.Join(".", parts); k.L = string.Join(".", low);
                } else {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    k.T = two == "<>" || two == "!=" || two == ">=" || two == "<=" ? two : c.ToString();
                    i += k.T.Length;
                }
                k.S = st; k.E = i;
                k.L = k.L ?? k.T.ToLowerInvariant();
                r.Add(k);
            }
            return r;
        }

        /// <summary>Splits a batch at the statement keywords at nesting depth 0 (and at ';'); create procedure takes the rest.</summary>
        static List<List<Tok>> Split(List<Tok> t) {
            var r = new List<List<Tok>>();
            List<Tok> cur = null;
            int d = 0, cas = 0;
            bool seenSet = false, seenSel = false, seenVal = false, proc = false;
            foreach (Tok k in t) {
                if (k.T == "(") d++; else if (k.T == ")") d--;
                if (k.T == ";" && d == 0 && !proc) { cur = null; continue; }
                string w = k.K == 'i' ? k.L : "";
                bool start = cur == null;
                if (!start && !proc && d == 0 && w != "") {
                    string f = cur[0].L, p = cur[cur.Count - 1].L;
                    if (w == "case") cas++;
                    else if (cas > 0) { if (w == "end") cas--; }
                    else if (w == "select") start = !(p == "union" || p == "all" || p == "except" || p == "intersect" || p == "as" || (f == "insert" && !seenSel && !seenVal));
                    else if (w == "set") start = f != "update" || seenSet;
                    else if (Starts.Contains(w)) start = true;
                }
                if (start) { cur = new List<Tok>(); r.Add(cur); seenSet = seenSel = seenVal = proc = false; cas = w == "case" ? 1 : 0; }
                cur.Add(k);
                if (d == 0) { seenSet |= w == "set"; seenSel |= w == "select"; seenVal |= w == "values"; }
                proc |= cur.Count == 2 && cur[0].L == "create" && (w == "proc" || w == "procedure");
            }
            return r;
        }

        static int Match(List<Tok> t, int i) {
            for (int d = 0; i < t.Count; i++) if (t[i].T == "(") d++; else if (t[i].T == ")" && --d == 0) return i;
            throw new Exception("Incorrect syntax: missing ')'.");
        }

        static int MatchBack(List<Tok> t, int i) {
            for (int d = 0; i >= 0; i--) if (t[i].T == ")") d++; else if (t[i].T == "(" && --d == 0) return i;
            return 0;
        }

        /// <summary>The ranges [s, e) between the commas at depth 0 of t[a..b).</summary>
        static List<int[]> Parts(List<Tok> t, int a, int b) {
            var r = new List<int[]>();
            int s = a;
            for (int i = a, d = 0; i < b; i++)
                if (t[i].T == "(") d++; else if (t[i].T == ")") d--; else if (t[i].T == "," && d == 0) { r.Add(new[] { s, i }); s = i + 1; }
            if (b > s) r.Add(new[] { s, b });
            return r;
        }

        static string Join(List<Tok> t, int a, int b, string sep) { return string.Join(sep, t.Skip(a).Take(b - a).Select(x => x.T)); }
        static Tok Mk(string s) { return new Tok { T = s, L = s.ToLowerInvariant(), K = char.IsLetter(s[0]) ? 'i' : 'o' }; }

        // ---------- DDL ----------
        static string MapType(string ty, string args) {
            switch (ty) {
                case "datetime": case "date": case "smalldatetime": case "datetime2": case "time": return "DATETEXT"; // read back as the text written
                // SQLite does not enforce the length, so longer text is stored whole, where SQL
                // Server rejects it with a truncation error.
                case "varchar": case "nvarchar": case "char": case "nchar": return ty.ToUpperInvariant() + (args.Contains("max") ? "" : args) + " COLLATE NOCASE";
                case "text": case "ntext": case "sysname": case "uniqueidentifier": return "TEXT COLLATE NOCASE";
                case "smallmoney": return "MONEY";
                case "image": case "varbinary": case "binary": return "BLOB";
            }
            return ty.ToUpperInvariant() + args;
        }

        /// <summary>Tokens of a DDL clause, getdate() as SQLite's own local time.</summary>
        static string Ddl(List<Tok> t, int a, int b) {
            var sb = new StringBuilder();
            for (int i = a; i < b; i++)
                if (t[i].L == "getdate" && i + 2 < b && t[i + 2].T == ")") { sb.Append("strftime('%Y-%m-%d %H:%M:%S','now','localtime') "); i += 2; }
                else if (t[i].L != "clustered" && t[i].L != "nonclustered") sb.Append(t[i].T).Append(' ');
            return sb.ToString();
        }

        static string Col(List<Tok> t, int s, int e) {
            int i = s + 2;
            string args = "";
            if (i < e && t[i].T == "(") { int m = Match(t, i); args = Join(t, i, m + 1, "").ToLowerInvariant(); i = m + 1; }
            bool id = t.Skip(s).Take(e - s).Any(x => x.L == "identity");
            var sb = new StringBuilder(t[s].T + " " + (id ? "INTEGER PRIMARY KEY AUTOINCREMENT" : MapType(t[s + 1].L, args)));
            for (; i < e; i++) {
                string l = t[i].L;
                // The seed and increment of identity are skipped: numbering is SQLite's
                // autoincrement from 1 in steps of 1, whatever identity(s, i) asks for.
                if (l == "identity") { if (i + 1 < e && t[i + 1].T == "(") i = Match(t, i + 1); }
                else if ((l == "primary" && id) || l == "collate") i++;
                else if (l == "default") {
                    int j = i + 1, m = t[j].T == "(" ? Match(t, j) : t[j].T == "-" ? j + 1 : j + 1 < e && t[j + 1].T == "(" ? Match(t, j + 1) : j;
                    sb.Append(" default (").Append(Ddl(t, j, m + 1)).Append(')');
                    i = m;
                } else sb.Append(' ').Append(Ddl(t, i, i + 1));
            }
            return sb.ToString();
        }

        /// <summary>create table; an identity column becomes SQLite's autoincrement key, a table primary key beside it a unique constraint.</summary>
        static string Table(List<Tok> t) {
            int p = t.FindIndex(x => x.T == "("), q = Match(t, p);
            bool id = t.Any(x => x.L == "identity");
            var items = new List<string>();
            foreach (int[] it in Parts(t, p + 1, q)) {
                string w = t[it[0]].L, c = Ddl(t, it[0], it[1]);
                if (w == "constraint" || w == "primary" || w == "unique" || w == "foreign" || w == "check")
                    items.Add(id ? Regex.Replace(c, @"\bprimary\s+key\b", "unique", RegexOptions.IgnoreCase) : c);
                else items.Add(Col(t, it[0], it[1]));
            }
            return "create table " + t[2].T + " (" + string.Join(", ", items) + ")";
        }

        /// <summary>"update x set x.c = … from a join b x on … where …" to "update b as x set c = … from a where (…) and (…)".</summary>
        static List<Tok> UpdateFrom(List<Tok> t) {
            int iSet = -1, iFrom = -1, iWhere = t.Count;
            for (int i = 0, d = 0; i < t.Count; i++)
                if (t[i].T == "(") d++;
                else if (t[i].T == ")") d--;
                else if (d > 0) continue;
                else if (t[i].L == "set" && iSet < 0) iSet = i;
                else if (t[i].L == "from" && iSet >= 0 && iFrom < 0) iFrom = i;
                else if (t[i].L == "where" && iFrom >= 0) { iWhere = i; break; }
            if (iSet < 0) return t;
            var r = new List<Tok>(t.Take(iSet));
            int iEnd = iFrom < 0 ? t.Count : iFrom;
            for (int i = iSet; i < iEnd; i++) // set list: SQLite wants unqualified column names
                r.Add((t[i - 1].L == "set" || t[i - 1].T == ",") && t[i].K == 'i' && t[i].L.Contains('.') && i + 1 < iEnd && t[i + 1].T == "="
                    ? Mk(t[i].T.Substring(t[i].T.LastIndexOf('.') + 1)) : t[i]);
            if (iFrom < 0) return r;
            var setPart = r.Skip(iSet).ToList();
            var items = new List<int[]>(); // [source start, 'on' index or -1, end) of each table source
            int ss = iFrom + 1, on = -1;
            for (int i = ss, d = 0; i <= iWhere; i++) {
                if (i < iWhere) { if (t[i].T == "(") d++; else if (t[i].T == ")") d--; if (d != 0) continue; }
                if (i == iWhere || JoinWords.Contains(t[i].L)) { if (i > ss) items.Add(new[] { ss, on, i }); ss = i + 1; on = -1; }
                else if (t[i].L == "on" && on < 0) on = i;
            }
            Func<int[], int> srcEnd = it => it[1] < 0 ? it[2] : it[1];
            Func<int[], Tok> alias = it => t[srcEnd(it) - it[0] > 1 ? srcEnd(it) - 1 : it[0]];
            int ti = items.FindIndex(it => alias(it).L == t[1].L || t[it[0]].L == t[1].L);
            if (ti < 0) return t;
            r = new List<Tok> { t[0], t[items[ti][0]], Mk("as"), alias(items[ti]) };
            r.AddRange(setPart);
            var conds = new List<List<Tok>>(); // joins become a comma list with their conditions in the where clause
            for (int k = 0, m = 0; k < items.Count; k++) {
                int[] it = items[k];
                if (it[1] >= 0) conds.Add(t.GetRange(it[1] + 1, it[2] - it[1] - 1));
                if (k == ti) continue;
                r.Add(Mk(m++ == 0 ? "from" : ","));
                r.AddRange(t.GetRange(it[0], srcEnd(it) - it[0]));
            }
            if (iWhere < t.Count) conds.Add(t.GetRange(iWhere + 1, t.Count - iWhere - 1));
            for (int k = 0; k < conds.Count; k++) { r.Add(Mk(k == 0 ? "where" : "and")); r.Add(Mk("(")); r.AddRange(conds[k]); r.Add(Mk(")")); }
            return r;
        }

        // ---------- expressions ----------
        /// <summary>Translates t[a..b) to SQLite and collects the @variables it uses.</summary>
        string Tr(List<Tok> t, int a, int b, Scope sc, HashSet<string> vars) {
            var sb = new StringBuilder();
            var lim = new Dictionary<int, string>(); // "top N" of the select at each paren depth
            var cat = new HashSet<int>();
            int d = 0;
            for (int i = a; i < b; i++) {
                Tok k = t[i];
                string l = k.L, o = k.T, x;
                if (o == "(") {
                    if (i + 2 < b && t[i + 1].L == "nolock" && t[i + 2].T == ")") { i += 2; continue; }
                    d++;
                } else if (o == ")") {
                    if (lim.TryGetValue(d, out x)) { sb.Append(" limit ").Append(x); lim.Remove(d); }
                    d--;
                } else if (k.K == 'v') vars.Add(l); else if (l == "top" && i > a && (t[i - 1].L == "select" || t[i - 1].L == "distinct")) {
                    bool p = t[i + 1].T == "(";
                    int e = p ? Match(t, i + 1) : i + 1;
                    x = p ? Tr(t, i + 2, e, sc, vars) : Tr(t, i + 1, i + 2, sc, vars);
                    lim[d] = x;
                    i = e; continue;
                } else if (l == "with" && i + 2 < b && t[i + 1].T == "(" && t[i + 2].L == "nolock") { i = Match(t, i + 1); continue; }
                else if (k.K == 'i' && i + 1 < b && t[i + 1].T == "(")
                    switch (l) {
                        // ifnull keeps the type of whichever argument it returns, unlike SQL
                        // Server's isnull, which converts the result to the first argument's type
                        // and cuts text to its length.
                        case "isnull": o = "ifnull"; break;
                        case "substring": o = "substr"; break;
                        case "getdate": case "year": case "month": case "len":
                            sb.Append("tfn('" + l + "'" + (t[i + 2].T == ")" ? " " : ", "));
                            i++; d++; continue;
                        case "convert":
                            int c = Parts(t, i + 2, Match(t, i + 1))[0][1];
                            sb.Append("tfn('convert', '" + Join(t, i + 2, c, "").ToLowerInvariant() + "' ");
                            i = c - 1; d++; continue;
                    } else if (l == "clustered" || l == "nonclustered") continue;
                else if (i == 0 && l == "insert" && b > 1 && t[1].L != "into") o = "insert into";
                else if (i == 0 && l == "delete" && b > 1 && t[1].L != "from") o = "delete from";
                else if (o == "+" && i > a && i + 1 < b && Concat(t, a, b, i, sc, cat)) { o = "||"; cat.Add(i); }
                sb.Append(o).Append(' ');
            }
            if (lim.TryGetValue(d, out string top)) sb.Append(" limit ").Append(top);
            return sb.ToString();
        }

        /// <summary>T-SQL '+' concatenates when one side is text and the other not known to be a number (or it continues a concatenation).</summary>
        bool Concat(List<Tok> t, int a, int b, int i, Scope sc, HashSet<int> cat) {
            int ls = i - 1, re = i + 2;
            if (t[ls].T == ")") { ls = MatchBack(t, ls); if (ls > a && t[ls - 1].K == 'i') ls--; }
            if (t[i + 1].T == "(") re = Match(t, i + 1) + 1;
            else if (t[i + 1].K == 'i' && i + 2 < b && t[i + 2].T == "(") re = Match(t, i + 2) + 1;
            int L = Cls(t, ls, i, sc), R = Cls(t, i + 1, Math.Min(re, b), sc);
            return (L == 1 && R != -1) || (R == 1 && L != -1) || (cat.Contains(ls - 1) && R != -1);
        }

        static int TyCls(string ty) {
            ty = ty.ToLowerInvariant();
            if (ty.Contains("date") || ty.Contains("time") || ty == "") return 0;
            if (ty.Contains("char") || ty.Contains("text") || ty.Contains("clob") || ty == "sysname") return 1;
            return new[] { "int", "dec", "num", "money", "float", "real", "doub", "bit" }.Any(ty.Contains) ? -1 : 0;
        }

        /// <summary>1 text, -1 number, 0 unknown, for the operand t[a..b).</summary>
        int Cls(List<Tok> t, int a, int b, Scope sc) {
            if (b <= a) return 0;
            Tok k = t[a];
            Var v;
            int c;
            if (b - a == 1)
                return k.K == 's' ? 1 : k.K == 'n' ? -1 : k.K == 'v' ? (sc.TryGetValue(k.L, out v) ? TyCls(v.Ty) : 0)
                    : k.K == 'i' && Cols().TryGetValue(k.L.Substring(k.L.LastIndexOf('.') + 1), out c) ? c : 0;
            if (k.T == "(" && Match(t, a) == b - 1) return Cls(t, a + 1, b - 1, sc);
            if (k.K != 'i' || t[a + 1].T != "(") return 0;
            switch (k.L) {
                case "ltrim": case "rtrim": case "substring": case "replace": case "upper": case "lower":
                case "char": case "nchar": case "space": case "replicate": case "str": case "reverse": return 1;
                case "len": case "year": case "month":
                case "count": case "sum": case "avg": case "abs": case "round": case "floor": case "ceiling": return -1;
                case "convert": return TyCls(Join(t, a + 2, Parts(t, a + 2, b - 1)[0][1], ""));
                case "isnull": case "coalesce": case "max": case "min":
                    foreach (int[] p in Parts(t, a + 2, b - 1)) if ((c = Cls(t, p[0], p[1], sc)) != 0) return c;
                    break;
            }
            return 0;
        }

        /// <summary>Column name → 1 text / -1 number over all tables and views, cached per file and schema version.</summary>
        Dictionary<string, int> Cols() {
            if (cols != null) return cols;
            string key;
            using (var c = new SqliteCommand("pragma schema_version", cn)) key = cn.ConnectionString + "|" + c.ExecuteScalar();
            lock (colCache) if (colCache.TryGetValue(key, out cols)) return cols;
            var m = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var names = new List<string>();
            using (var c = new SqliteCommand("select name from sqlite_master where type in ('table','view')", cn))
            using (SqliteDataReader r = c.ExecuteReader()) while (r.Read()) names.Add(r.GetString(0));
            foreach (string n in names)
                try {
                    using (var c = new SqliteCommand("pragma table_info(\"" + n.Replace("\"", "\"\"") + "\")", cn))
                    using (SqliteDataReader r = c.ExecuteReader())
                        while (r.Read()) {
                            int v = TyCls(r.IsDBNull(2) ? "" : r.GetString(2)), o;
                            if (v != 0) m[r.GetString(1)] = m.TryGetValue(r.GetString(1), out o) && o != v ? 0 : v;
                        }
                } catch (SqliteException) { }
            lock (colCache) colCache[key] = m;
            return cols = m;
        }
    }
}
