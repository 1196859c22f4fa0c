// SQL Server stand-in for the tests and the example: not part of the product.
// The T-SQL functions SQLite lacks, registered as one SQLite function: tfn('name', args...).
// Dates are text; they are parsed with DateTime.TryParse (invariant, then current culture).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlStandIn {
    [SqliteFunction(Name = "tfn", Arguments = -1, FuncType = FunctionType.Scalar)]
    class Fn : SqliteFunction {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string Stamp = "yyyy-MM-dd HH:mm:ss";

        public override object Invoke(object[] a) {
            for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null;
            string f = (string)a[0];
            // getdate gives text to the whole second, unlike SQL Server's getdate(), which keeps
            // fractions of a second.
            if (f == "getdate") return DateTime.Now.ToString(Stamp, Inv);
            if (f == "convert") return Convert((string)a[1], a[2], a.Length > 3 ? a[3] : null);
            foreach (object x in a) if (x == null) return null;
            switch (f) {
                case "len": return (long)Str(a[1]).TrimEnd(' ').Length;
                case "year": return (long)Date(a[1]).Year;
                case "month": return (long)Date(a[1]).Month;
            }
            throw new Exception("Unknown function " + f);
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

        /// <summary>convert(type, v[, style]); also stores values in typed variables.</summary>
        internal static object Convert(string type, object v, object style) {
            if (v == null || v is DBNull) return null;
            Match m = Regex.Match(type.ToLowerInvariant(), @"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
            int n;
            switch (m.Groups[1].Value) {
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname":
                    string s;
                    DateTime d;
                    // Only style 120 changes the text; any other style is ignored, unlike SQL
                    // Server, where styles such as 112 or 23 select other date formats.
                    s = style != null && (int)Num(style) == 120 && TryDate(v, out d) ? d.ToString(Stamp, Inv) : Str(v);
                    // With no length given the text is not cut, unlike SQL Server, which gives
                    // convert(varchar, …) a length of 30.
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
