/*
 * Lists tooth taper options. The Description on the enum and on each member gives readable display
 * names, such as "Tilted Root Line About Mean Point" for TiltedRootLineAboutMeanPoint, and "User
 * Specified" for UserSpecified.
 */
using System.ComponentModel;

namespace CALLEMEX.GleasonCALLEMEXLink
{
    [Description("Tooth Taper")]
    public enum ToothTaper
    {
        [Description("Standard")]
        Standard,
        [Description("Duplex")]
        Duplex,
        [Description("Tilted Root Line")]
        TiltedRootLine,
        [Description("Tilted Root Line About Mean Point")]
        TiltedRootLineAboutMeanPoint,
        [Description("Tilted Root Line About Large End")]
        TiltedRootLineAboutLargeEnd,
        [Description("Tapered Addendum And Dedendum")]
        TaperedAddendumAndDedendum,
        [Description("User Specified")]
        UserSpecified
    }
}
