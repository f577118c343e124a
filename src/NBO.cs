using System.Diagnostics;

namespace CALLEMEX
{
    // P is set when the program runs in debug mode: extra reports are shown and errors are rethrown.
    public static class NBO
    {
        public static bool P { get; set; } = Debugger.IsAttached;
    }
}
