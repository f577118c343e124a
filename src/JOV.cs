using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    // A command that runs an action; DLQG is the text shown while it runs.
    public class JOV : QRE
    {
        public JOV(string label, Action action) : this(_ => action())
        {
            Label = label;
        }

        // The action reports its progress on the task it is run with, or on one nothing watches.
        public JOV(string label, Action<TaskProgress> action) : this(x => action(x as TaskProgress ?? TaskProgress.NullTaskProgress))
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
