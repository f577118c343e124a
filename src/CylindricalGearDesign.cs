using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Design (DZU) under the name that the manufacturing code uses.
    /// </summary>
    public class CylindricalGearDesign : DZU
    {
        public CylindricalGearDesign(PWU gearSet, XmlElement element) : base(gearSet, element)
        {
        }
    }
}
