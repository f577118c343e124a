/*
 * Maps each cylindrical roughing or finishing method to the singleton cutter database for it;
 * hobbing and shaping give the same two databases in both lookups, and unlisted enum values throw
 * the exception that JMV.EG builds.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    // The cutter database of each manufacturing method.
    public static class ERD
    {
        /// <summary>
        /// Hobbing and shaping are the only roughing methods with a database here; every other
        /// value of the enum throws.
        /// </summary>
        public static JRD TT(CylindricalMftRoughingMethods method)
        {
            switch (method)
            {
                case CylindricalMftRoughingMethods.Hobbing:
                    return QKD.Instance;
                case CylindricalMftRoughingMethods.Shaping:
                    return WRD.Instance;
                default:
                    throw JMV.EG<CylindricalMftRoughingMethods>(method);
            }
        }

        // No finishing method has no cutters, so no database.
        public static JRD GT(CylindricalMftFinishingMethods method)
        {
            switch (method)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return QKD.Instance;
                case CylindricalMftFinishingMethods.Shaping:
                    return WRD.Instance;
                case CylindricalMftFinishingMethods.Shaving:
                    return DBD.Instance;
                case CylindricalMftFinishingMethods.PlungeShaving:
                    return FYD.Instance;
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return BYD.Instance;
                case CylindricalMftFinishingMethods.WormGrinding:
                    return QBD.Instance;
                case CylindricalMftFinishingMethods.None:
                    // This case returns null instead of throwing, so a caller must check the
                    // result before using it as a database.
                    return null;
                default:
                    throw JMV.EG<CylindricalMftFinishingMethods>(method);
            }
        }
    }
}
