/*
 * Micro-geometry model choices, whose Description attributes give display texts such as "Estimated
 * From Macro Geometry".
 */
using System.ComponentModel;

namespace CALLEMEX.Gears
{
    public enum MicroGeometryModel
    {
        [Description("None")]
        None,
        [Description("Estimated From Macro Geometry")]
        EstimatedFromMacroGeometry,
        [Description("Specified Micro Geometry")]
        SpecifiedMicroGeometry
    }
}
