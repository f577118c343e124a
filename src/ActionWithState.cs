using System;
using System.Windows.Media;

namespace CALLEMEX
{
    // A command shown with an image beside its label.
    public abstract class ActionWithState : FOV
    {
        protected ActionWithState(Action action)
            : base(action, null)
        {
        }

        public ImageSource LeftImage { get; set; }
    }
}
