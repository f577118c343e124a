using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B1 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear Set ISO 10300 Method B1")]
    public sealed class HypoidVirtualCylindricalGearSet : EPG
    {
        public HypoidVirtualCylindricalGearSet(QAU P, bool TT, double GT) : base(P, TT, GT)
        {
        }

        /// <summary>
        /// Effective Face Width (ISO 10300-1:2014 A 19): the wheel's effective face width, its face
        /// width times the effective face width factor.
        /// </summary>
        protected override double VMV => MTDT;

        /// <summary>
        /// Face Width (ISO 10300-1:2014 A 22): the wheel's face width; the hypoid offset enters
        /// through the virtual diameters and pressure angles of the set.
        /// </summary>
        protected override double OMV => DAGT.JRV;
    }
}
