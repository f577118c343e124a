using System;

namespace CALLEMEX
{
    public static class StringMethods
    {
        // The text broken at spaces into lines of at most width characters (a longer word keeps a line of its own).
        public static string WrapText(this string text, int width)
        {
            var lines = new System.Collections.Generic.List<string>();
            string line = "";
            foreach (string word in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    lines.Add(line);
                    line = "";
                }
                line = line.Length == 0 ? word : line + " " + word;
            }
            lines.Add(line);
            return string.Join(Environment.NewLine, lines);
        }

        public static bool ContainsIgnoringCase(string text, string value) => text != null && value != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
