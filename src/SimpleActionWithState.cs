/*
 * An ActionWithState built from a plain Action, adding nothing else.
 */
using System;

namespace CALLEMEX
{
    public class SimpleActionWithState : ActionWithState
    {
        public SimpleActionWithState(Action action)
            : base(action)
        {
        }
    }
}
