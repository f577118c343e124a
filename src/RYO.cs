using Microsoft.Win32;

namespace CALLEMEX
{
    public static class RYO
    {
        // Lets the file dialog show the files that match the pattern, under the description.
        public static void P(FileDialog dialog, string description, string pattern)
        {
            dialog.Filter = description + "|" + pattern;
            dialog.DefaultExt = System.IO.Path.GetExtension(pattern);
        }
    }
}
