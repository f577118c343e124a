/*
 * Says where misalignment data comes from; each Description is the display text, so
 * CalculatedByStandard shows as "Standard".
 */
using System.ComponentModel;

namespace CALLEMEX.Gears
{
    public enum CylindricalMisalignmentDataSource
    {
        [Description("Standard")]
        CalculatedByStandard,
        [Description("User-Specified")]
        UserDefined,
        [Description("Calculated")]
        Calculated
    }
}
