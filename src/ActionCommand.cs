/*
 * Wraps an Action as an FOV command with a settable CommandType.
 */
using System;

namespace CALLEMEX
{
    public class ActionCommand : FOV
    {
        public ActionCommand(Action action)
            : base(action, null)
        {
        }

        public CommandType CommandType { get; set; }
    }
}
