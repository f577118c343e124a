namespace CALLEMEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Text helpers: unique names, lists, counts and the fields of data file lines.
    /// </summary>
    public static class LJV
    {
        // P itself when no item of TT has that name, else P with the lowest free number appended after GT.
        public static string CU(this string P, IEnumerable TT, char GT = ' ', StringComparison DT = StringComparison.CurrentCulture)
        {
            var names = TT.Cast<object>().Select(NameOf).Where(name => name != null).ToList();
            if (!names.Any(name => string.Equals(name, P, DT))) return P;
            string stem = P;
            int space = P.LastIndexOf(GT);
            if (space > 0 && int.TryParse(P.Substring(space + 1), out _)) stem = P.Substring(0, space);
            for (int number = 1; ; number++)
            {
                string candidate = stem + GT + number;
                if (!names.Any(name => string.Equals(name, candidate, DT))) return candidate;
            }
        }

        private static string NameOf(object item) =>
            item as string ?? item?.GetType().GetProperty("Name", typeof(string))?.GetValue(item) as string;

        // "1 result", "3 results".
        public static string TU(int P, string TT)
        {
            string noun = TT.Trim();
            return P + " " + (P == 1 || noun.EndsWith("s") ? noun : noun + "s");
        }

        public static string JG<T>(IEnumerable<T> P) => string.Join(", ", P);

        public static string HG<T>(IEnumerable<T> P, string TT) => string.Join(TT, P);

        public static bool KD(this string P, string TT) => P != null && P.IndexOf(TT, StringComparison.OrdinalIgnoreCase) >= 0;

        // The text TT filled in with GT, as a line of P.
        public static StringBuilder UT(this StringBuilder P, string TT, params object[] GT) => P.AppendFormat(TT, GT).AppendLine();

        // The last TT characters of P.
        public static string ShortenString(this string P, int TT) => P == null || P.Length <= TT ? P : P.Substring(P.Length - TT);

        // P cut to at most TT characters, ending in an ellipsis when cut.
        public static string NG(this string P, int TT) => P == null || P.Length <= TT ? P : P.Substring(0, Math.Max(0, TT - 3)) + "...";

        // The fields of a data file line, separated by spaces, tabs, commas or semicolons.
        public static string[] VT(string P) => P.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

        public static double ZG(string P) => double.Parse(P, NumberStyles.Float, CultureInfo.InvariantCulture);

        public static int HD(string P) => int.Parse(P, NumberStyles.Integer, CultureInfo.InvariantCulture);

        // The value right-aligned in a field of P characters.
        public static string AG(int P, object TT)
        {
            string text = TT is double number ? number.ToString("G" + Math.Max(1, Math.Min(15, P - 7)), CultureInfo.InvariantCulture)
                : Convert.ToString(TT, CultureInfo.InvariantCulture);
            return text.PadLeft(P);
        }
    }
}
