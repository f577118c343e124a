namespace CALLEMEX
{
    /// <summary>
    /// A system of display units; its static members give the quantities in the units now in use.
    /// </summary>
    public class UnitSystem
    {
        public static GFV LinearSmall => SCV.SU;

        public static GFV Angle => SCV.TT;
    }
}
