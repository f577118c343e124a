using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A rated gear as duty cycle and safety factor code reads it.
    /// </summary>
    public interface ZQG
    {
        List<FailureModes> IHV { get; }

        double PHV(FailureModes mode);

        CIP HEO(FailureModes mode, GearFlanks flank = GearFlanks.Worst, bool considerContact = true);

        string NHV(FailureModes mode);
    }
}
