using System;

namespace CALLEMEX
{
    /// <summary>
    /// A command, shown with its label, whose action asks for a file and works on it.
    /// </summary>
    public class FileSelection : FOV
    {
        public FileSelection(Action action, string label)
            : base(action, label)
        {
        }
    }
}
