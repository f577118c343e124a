using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A rated gear as duty cycle and safety factor code reads it; it gives the safety factor
    /// items of WJG for its supported modes (IHV) with the factors they require (PHV).
    /// </summary>
    public interface ZQG : WJG
    {
        List<FailureModes> IHV { get; }

        double PHV(FailureModes mode);

        new CIP HEO(FailureModes mode, GearFlanks flank = GearFlanks.Worst, bool considerContact = true);

        string NHV(FailureModes mode);
    }
}
