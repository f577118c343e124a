using System.Windows;

namespace CALLEMEX
{
    public static class WPFUtility
    {
        /// <summary>
        /// The main window of the running WPF application, or null when there is none.
        /// </summary>
        public static Window MainWindowWpf => Application.Current?.MainWindow;
    }
}
