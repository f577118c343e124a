using System.IO;

namespace CALLEMEX
{
    /// <summary>
    /// File paths that do not overwrite existing files.
    /// </summary>
    public static class HEV
    {
        // The path of TT in the folder P, numbered "name (2).ext", "name (3).ext"... while taken.
        public static string FT(string P, string TT)
        {
            string path = Path.Combine(P, TT);
            string name = Path.GetFileNameWithoutExtension(TT);
            string extension = Path.GetExtension(TT);
            for (int i = 2; File.Exists(path); i++)
            {
                path = Path.Combine(P, name + " (" + i + ")" + extension);
            }
            return path;
        }

        // Writes the table P as text to the path TT, or to the next free numbered path beside it.
        public static void GT(PRE P, string TT)
        {
            File.WriteAllText(FT(Path.GetDirectoryName(TT), Path.GetFileName(TT)), P.ToString());
        }
    }
}
