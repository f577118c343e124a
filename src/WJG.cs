using CALLEMEX.Gears;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A rated gear or gear set giving safety factor items and damage per failure mode.
    /// </summary>
    public interface WJG
    {
        double ESO(FailureModes mode, GearFlanks flank, bool considerContact = true);

        CIP HEO(FailureModes mode, GearFlanks flank, bool considerContact);

        string JSO(FailureModes mode);
    }
}
