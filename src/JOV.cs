using System;

namespace CALLEMEX
{
    // A command that runs an action; DLQG is the text shown while it runs.
    public class JOV : QRE
    {
        public JOV(string label, Action action) : this(_ => action())
        {
            Label = label;
        }

        public JOV(Action<object> action)
        {
            Action = action;
        }

        public string Label { get; }
        public Action<object> Action { get; }
        public string DLQG { get; set; }
        public bool GLQG { get; set; }
    }
}
