using System;
using System.Windows.Input;

namespace CALLEMEX.UtilityGUI
{
    // A command that runs a function when it is invoked.
    public sealed class FunctionObjectViewModel : ICommand
    {
        private readonly Action function;

        public FunctionObjectViewModel(Action function)
        {
            this.function = function;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => function();
    }
}
