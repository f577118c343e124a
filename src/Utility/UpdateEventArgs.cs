/*
 * Event arguments carrying the UpdateRequirements flags for an update, fixed at construction.
 */
using System;

namespace CALLEMEX.Utility
{
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs(UpdateRequirements requirements)
        {
            Requirements = requirements;
        }

        public UpdateRequirements Requirements { get; }
    }
}
