using System;
using System.IO;

namespace CALLEMEX
{
    /// <summary>
    /// Where exported and temporary files go.
    /// </summary>
    public static class TBO
    {
        // Exports go to the user's documents folder when no folder is chosen.
        public static string XT => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        // A new file name in the temporary folder, with the extension P.
        public static string JT(string P) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + P.TrimStart('.'));
    }
}
