// SQL Server stand-in for the tests and the example: not part of the product.
// The T-SQL functions SQLite lacks, registered as one SQLite function: tfn('name', args...).
// Dates are text; they are parsed with DateTime.TryParse (invariant, then current culture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlStandIn {
    [SqliteFunction(Name = "tfn", Arguments = -1, FuncType = FunctionType.Scalar)]
    class Fn : SqliteFunction {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string Stamp = "yyyy-MM-dd HH:mm:ss";
        static readonly Dictionary<int, string> Styles = new Dictionary<int, string> {
            { 120, Stamp }, { 20, Stamp }, { 121, Stamp + ".fff" }, { 21, Stamp + ".fff" }, { 23, "yyyy-MM-dd" }, { 112, "yyyyMMdd" },
            { 111, "yyyy/MM/dd" }, { 102, "yyyy.MM.dd" }, { 101, "MM/dd/yyyy" }, { 103, "dd/MM/yyyy" }, { 108, "HH:mm:ss" }, { 8, "HH:mm:ss" } };
        static readonly Dictionary<string, string> Units = new Dictionary<string, string>();

        static Fn() {
            string[] u = ("year yy yyyy|quarter qq q|month mm m|week wk ww|dayofyear dy y|weekday dw w|hour hh|minute mi n|second ss s|day dd d").Split('|');
            foreach (string g in u) foreach (string a in g.Split(' ')) Units[a] = g.Split(' ')[0];
        }

        static string Unit(string p) {
            string u;
            if (Units.TryGetValue(p.ToLowerInvariant(), out u)) return u;
            throw new Exception("Invalid datepart " + p);
        }

        public override object Invoke(object[] a) {
            for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null;
            string f = (string)a[0], s;
            if (f == "getdate") return DateTime.Now.ToString(Stamp, Inv);
            if (f == "convert") return Convert((string)a[1], a[2], a.Length > 3 ? a[3] : null);
            foreach (object x in a) if (x == null) return null;
            switch (f) {
                case "len": return (long)Str(a[1]).TrimEnd(' ').Length;
                case "charindex":
                    s = Str(a[2]);
                    int st = a.Length > 3 ? Math.Max(0, (int)Num(a[3]) - 1) : 0;
                    return st > s.Length ? 0L : (long)(s.IndexOf(Str(a[1]), st, StringComparison.OrdinalIgnoreCase) + 1);
                case "left": s = Str(a[1]); return s.Substring(0, Math.Min(s.Length, Math.Max(0, (int)Num(a[2]))));
                case "right": s = Str(a[1]); return s.Substring(s.Length - Math.Min(s.Length, Math.Max(0, (int)Num(a[2]))));
                case "year": case "month": case "day": return Part(f, Date(a[1]));
                case "datepart": return Part((string)a[1], Date(a[2]));
                case "dateadd":
                    DateTime d = Date(a[3]);
                    int n = (int)Num(a[2]);
                    switch (Unit((string)a[1])) {
                        case "year": d = d.AddYears(n); break;
                        case "quarter": d = d.AddMonths(3 * n); break;
                        case "month": d = d.AddMonths(n); break;
                        case "week": d = d.AddDays(7 * n); break;
                        case "hour": d = d.AddHours(n); break;
                        case "minute": d = d.AddMinutes(n); break;
                        case "second": d = d.AddSeconds(n); break;
                        default: d = d.AddDays(n); break;
                    }
                    return d.ToString(Stamp, Inv);
                case "datediff":
                    DateTime d1 = Date(a[2]), d2 = Date(a[3]);
                    switch (Unit((string)a[1])) {
                        case "year": return (long)(d2.Year - d1.Year);
                        case "quarter": return (long)(d2.Year * 4 + (d2.Month - 1) / 3 - d1.Year * 4 - (d1.Month - 1) / 3);
                        case "month": return (long)(d2.Year * 12 + d2.Month - d1.Year * 12 - d1.Month);
                        case "week": return (d2.Date - d1.Date).Days / 7L;
                        case "hour": return d2.Ticks / TimeSpan.TicksPerHour - d1.Ticks / TimeSpan.TicksPerHour;
                        case "minute": return d2.Ticks / TimeSpan.TicksPerMinute - d1.Ticks / TimeSpan.TicksPerMinute;
                        case "second": return d2.Ticks / TimeSpan.TicksPerSecond - d1.Ticks / TimeSpan.TicksPerSecond;
                        default: return (long)(d2.Date - d1.Date).Days;
                    }
            }
            throw new Exception("Unknown function " + f);
        }

        static long Part(string p, DateTime d) {
            switch (Unit(p)) {
                case "year": return d.Year;
                case "quarter": return (d.Month - 1) / 3 + 1;
                case "month": return d.Month;
                case "week": return (d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1;
                case "dayofyear": return d.DayOfYear;
                case "weekday": return (int)d.DayOfWeek + 1;
                case "hour": return d.Hour;
                case "minute": return d.Minute;
                case "second": return d.Second;
                default: return d.Day;
            }
        }

        static bool TryDate(object v, out DateTime d) {
            d = DateTime.MinValue;
            var s = v as string;
            if (s == null) { if (!(v is long || v is double)) return false; d = new DateTime(1900, 1, 1).AddDays(Num(v)); return true; }
            return DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d) || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out d)
                || DateTime.TryParseExact(s.Trim(), "yyyyMMdd", Inv, DateTimeStyles.None, out d);
        }

        static DateTime Date(object v) {
            DateTime d;
            if (TryDate(v, out d)) return d;
            throw new Exception("Conversion failed when converting date and/or time from character string '" + v + "'.");
        }

        internal static double Num(object v) {
            double d;
            var s = v as string;
            if (v is bool) return (bool)v ? 1 : 0;
            if (s == null) return System.Convert.ToDouble(v, Inv);
            if (s.Trim() == "") return 0;
            if (double.TryParse(s.Trim(), NumberStyles.Float, Inv, out d)) return d;
            throw new Exception("Conversion failed when converting the varchar value '" + s + "' to a number.");
        }

        internal static string Str(object v) {
            if (v is double) { double d = (double)v; return d == Math.Floor(d) && Math.Abs(d) < 1e15 ? ((long)d).ToString(Inv) : d.ToString("R", Inv); }
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is byte[]) return Encoding.UTF8.GetString((byte[])v);
            return System.Convert.ToString(v, Inv);
        }

        /// <summary>convert(type, v[, style]) and cast(v as type); also stores values in typed variables.</summary>
        internal static object Convert(string type, object v, object style) {
            if (v == null || v is DBNull) return null;
            Match m = Regex.Match(type.ToLowerInvariant(), @"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
            int n;
            switch (m.Groups[1].Value) {
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname":
                    string fmt, s;
                    DateTime d;
                    s = style != null && Styles.TryGetValue((int)Num(style), out fmt) && TryDate(v, out d) ? d.ToString(fmt, Inv) : Str(v);
                    return int.TryParse(m.Groups[2].Value, out n) && s.Length > n ? s.Substring(0, n) : s;
                case "int": case "bigint": case "smallint": case "tinyint": return (long)Math.Truncate(Num(v));
                case "bit": bool b; return v is string && bool.TryParse((string)v, out b) ? (b ? 1L : 0L) : Num(v) != 0 ? 1L : 0L;
                case "decimal": case "numeric": return Math.Round(Num(v), int.TryParse(m.Groups[3].Value, out n) ? n : 0, MidpointRounding.AwayFromZero);
                case "money": case "smallmoney": return Math.Round(Num(v), 4, MidpointRounding.AwayFromZero);
                case "float": case "real": return Num(v);
                case "datetime": case "smalldatetime": case "datetime2": return Date(v).ToString(Stamp, Inv);
                case "date": return Date(v).ToString("yyyy-MM-dd", Inv);
            }
            return v;
        }
    }
}
