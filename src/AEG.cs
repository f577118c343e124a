using System;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    // Tells listeners what a change needs: the update requirement, and whether every design is
    // told in the same way.
    public sealed class AEG : EventArgs
    {
        public AEG(UpdateRequirements requirement, bool allDesignsAlike)
        {
            Requirement = requirement;
            AllDesignsAlike = allDesignsAlike;
        }

        public UpdateRequirements Requirement { get; }

        public bool AllDesignsAlike { get; }
    }
}
