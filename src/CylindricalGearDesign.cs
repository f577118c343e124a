using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Design under the name that the manufacturing code uses.
    /// </summary>
    public class CylindricalGearDesign : GearDesignUnit
    {
        public CylindricalGearDesign(GearRatingUnit gearSet, XmlElement element) : base(gearSet, element)
        {
        }
    }
}
