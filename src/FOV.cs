using System;

namespace CALLEMEX
{
    // A command: the action it runs and its label.
    public class FOV : AOV, QRE
    {
        public FOV(Action action, string label = null)
        {
            Action = action;
            Label = label;
        }

        public Action Action { get; }
        public string Label { get; }
        public string CommandDescription { get; set; }

        public override void Perform() => Action();
    }
}
