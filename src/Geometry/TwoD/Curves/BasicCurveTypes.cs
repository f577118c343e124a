/*
 * Lists basic curve kinds. Unset is explicitly zero, so a default or uninitialised value reads as
 * Unset, which is distinct from Undefined. Only Unset has no Description text.
 */
namespace CALLEMEX.Geometry.TwoD.Curves
{
    using System.ComponentModel;

    public enum BasicCurveTypes
    {
        Unset = 0,
        [Description("Undefined")]
        Undefined,
        [Description("Point")]
        Point,
        [Description("Line")]
        Line,
        [Description("Arc")]
        Arc,
        [Description("B-Spline")]
        BSpline,
        [Description("Cusp")]
        Cusp,
        [Description("Fillet")]
        Fillet,
        [Description("Multi Centre")]
        MultiCentre
    }
}
