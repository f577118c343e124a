using System.Windows.Forms;

namespace CALLEMEX
{
    public static class FileDialogUtility
    {
        /// <summary>
        /// Lets the dialog show only files of one kind, e.g. "KIMoS KIP" with "*.kip;".
        /// </summary>
        public static void SetFilter(FileDialog dialog, string description, string patterns)
        {
            string pattern = patterns.TrimEnd(';');
            dialog.Filter = description + " (" + pattern + ")|" + pattern;
            dialog.DefaultExt = pattern.Split(';')[0].TrimStart('*', '.');
        }
    }
}
