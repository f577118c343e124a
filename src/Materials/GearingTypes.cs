using System.ComponentModel;

namespace CALLEMEX.Materials
{
    // The gearing condition of ANSI/AGMA 2101 for the mesh alignment factor.
    public enum GearingTypes
    {
        [Description("Open Gearing")]
        OpenCommercial,

        [Description("Commercial Enclosed Gear Units")]
        Commercial,

        [Description("Precision Enclosed Gear Units")]
        PrecisionEnclosed,

        [Description("Extra Precision Enclosed Gear Units")]
        ExtraPrecision
    }
}
