using System.ComponentModel;
using CALLEMEX.Gears.Rating.Cylindrical.ISO6336;

namespace CALLEMEX
{
    /// <summary>
    /// Rateable mesh of a cylindrical gear pair rated to a standard, with the micro geometry
    /// choices of its operating flank.
    /// </summary>
    [Description("Cylindrical Gear Standard Rateable Mesh")]
    public class XBG : TZG
    {
        public string MCUT { get; set; }

        public HelicalGearMicroGeometryOption IEMT { get; set; }
    }
}
