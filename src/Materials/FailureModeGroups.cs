/*
 * A read-only set of four failure modes, covering tooth contact and root bending, each in static
 * and fatigue form, grouped as FatigueCurveModes.
 */
using System.Collections.Generic;

namespace CALLEMEX.Materials
{
    public static class FailureModeGroups
    {
        public static readonly IReadOnlyCollection<FailureModes> FatigueCurveModes = new HashSet<FailureModes>
        {
            FailureModes.ToothContact,
            FailureModes.ToothContactStatic,
            FailureModes.ToothRootBendingFatigue,
            FailureModes.ToothRootBendingStatic
        };
    }
}
