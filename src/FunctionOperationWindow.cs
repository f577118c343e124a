using System;
using System.Windows;

namespace CALLEMEX
{
    // A command whose action is given the window to show its own dialogs over.
    public class FunctionOperationWindow : FOV
    {
        public FunctionOperationWindow(Action<Window> action, string label)
            : base(() => action(null), label)
        {
            WindowAction = action;
        }

        public Action<Window> WindowAction { get; }

        public void Perform(Window parent) => WindowAction(parent);
    }
}
