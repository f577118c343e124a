using System.ComponentModel;

namespace CALLEMEX
{
    // The standard whose terms define a lubricant: ISO 6336 for metal gears, VDI 2736 for plastic gears.
    [Description("Lubricant Definition")]
    public enum LubricantDefinition
    {
        [Description("ISO 6336")]
        ISO6336,

        [Description("VDI 2736")]
        VDI2736
    }
}
