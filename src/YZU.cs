using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    // Involute data of a cylindrical gear; internal gears have a negative number of teeth and negative diameters.
    public static class YZU
    {
        // Virtual number of teeth of the virtual spur gear in the normal section (ISO 21771,
        // ISO 6336-3): zn = z / (cos²βb cos β); z for a spur gear.
        public static double GT(EYM gear) => Teeth(gear) / (Math.Pow(Math.Cos(Math.Asin(Math.Sin(gear.MBO) * Math.Cos(gear.JBO))), 2) * Math.Cos(gear.MBO));

        private static double Teeth(EYM gear) => gear.QBO == InternalExternalType.Internal ? -Math.Abs(gear.RBO) : Math.Abs(gear.RBO);

        public static bool MT(EYM gear) => gear.MBO == 0.0;

        // Reference diameter of the virtual spur gear: dn = zn mn = d / cos²βb (ISO 6336-3), as its
        // tip dan = dn + da - d (Geometry.AG) and the virtual thickness simulation (RSD) take it.
        public static double UT(EYM gear) => GT(gear) * gear.UBO;

        // Base diameter of the virtual spur gear: dbn = dn cos αn.
        public static double DT(EYM gear) => UT(gear) * Math.Cos(gear.JBO);

        // Length of roll from the (actual) base circle to the given radius.
        public static double RT(EYM gear, double radius)
        {
            double baseRadius = CGM.DT(gear) / 2.0;
            return Math.Sqrt(Math.Max(0.0, radius * radius - baseRadius * baseRadius));
        }

        // Angle of the critical section's tangent, as the form factor takes it (ISO 6336-3): pi/3
        // for the 30 degree tangent of an external tooth, pi/6 for the 60 degree tangent of an
        // internal one, under either edition and either treatment of the internal gear.
        public static double QT(EYM gear, CylindricalGearRatingMethods method, bool rackApproximation) =>
            gear.QBO == InternalExternalType.Internal ? Math.PI / 6.0 : Math.PI / 3.0;

        // The finishing methods the gear can be given: those licensed, less hobbing and worm
        // grinding for an internal gear, which neither a hob nor a threaded wheel can generate.
        public static IEnumerable<CylindricalMftFinishingMethods> JT(EYM gear) =>
            ((CylindricalMftFinishingMethods[])Enum.GetValues(typeof(CylindricalMftFinishingMethods)))
                .Where(m => m.IsLicensed())
                .Where(m => gear.QBO != InternalExternalType.Internal
                            || (m != CylindricalMftFinishingMethods.Hobbing && m != CylindricalMftFinishingMethods.WormGrinding));

        // The roughing methods the gear can be given: those licensed, less hobbing for an internal
        // gear, which a hob cannot generate.
        public static IEnumerable<CylindricalMftRoughingMethods> ET(EYM gear) =>
            ((CylindricalMftRoughingMethods[])Enum.GetValues(typeof(CylindricalMftRoughingMethods)))
                .Where(m => m.IsLicensed())
                .Where(m => gear.QBO != InternalExternalType.Internal || m != CylindricalMftRoughingMethods.Hobbing);

        // The same tooth described at another normal pressure angle: the normal base pitch and the
        // base helix angle are kept, so the module and helix angle follow, and the normal
        // thickness is carried from the old reference cylinder to the new one.
        public static ZZU P(EYM gear, double normalThickness, double normalPressureAngle)
        {
            double module = gear.UBO * Math.Cos(gear.JBO) / Math.Cos(normalPressureAngle);
            double baseHelix = Math.Asin(Math.Sin(gear.MBO) * Math.Cos(gear.JBO));
            double helix = Math.Asin(Math.Sin(baseHelix) / Math.Cos(normalPressureAngle));
            double transverse = Math.Atan(Math.Tan(gear.JBO) / Math.Cos(gear.MBO));
            double newTransverse = Math.Atan(Math.Tan(normalPressureAngle) / Math.Cos(helix));
            double diameter = CGM.RT(gear);
            double newDiameter = Teeth(gear) * module / Math.Cos(helix);
            double transverseThickness = newDiameter * (normalThickness / Math.Cos(gear.MBO) / diameter
                                                        + MathFunctions.Involute(transverse) - MathFunctions.Involute(newTransverse));
            return new ZZU(gear, transverseThickness * Math.Cos(helix))
            {
                UBO = module,
                JBO = normalPressureAngle,
                MBO = helix
            };
        }

        // Transverse tooth thickness (arc) on the cylinder through the point at the given roll
        // distance, from the normal thickness at the reference diameter:
        // s_ty = d_y (s_n / (d cos beta) + inv alpha_t - inv alpha_ty), tan alpha_ty = L / r_b.
        // Diameters carry the sign of the tooth count, which turns it into the internal gear's form.
        public static double KT(EYM gear, double normalThickness, double rollDistance)
        {
            double baseDiameter = CGM.DT(gear);
            double pressureAngle = Math.Atan(Math.Abs(2.0 * rollDistance / baseDiameter));
            double diameter = baseDiameter / Math.Cos(pressureAngle);
            double transverse = Math.Atan(Math.Tan(gear.JBO) / Math.Cos(gear.MBO));
            return diameter * (normalThickness / Math.Cos(gear.MBO) / CGM.RT(gear)
                               + MathFunctions.Involute(transverse) - MathFunctions.Involute(pressureAngle));
        }

        // A cutter's data at the given normal thickness and pressure angle.
        /// <summary>
        /// Rim thickness of a gear: the radial distance from its inner diameter (the bore of an
        /// external gear, the outside of an internal one) to the bottom of the tooth space, the
        /// root circle or the root form circle, whichever lies nearer the rim.
        /// </summary>
        public static double CT(EYM gear, double rootDiameter, double rootFormDiameter, double innerDiameter)
        {
            if (gear.QBO == InternalExternalType.Internal)
                return (Math.Abs(innerDiameter) - Math.Max(Math.Abs(rootDiameter), Math.Abs(rootFormDiameter))) / 2;
            return (Math.Min(rootDiameter, rootFormDiameter) - Math.Abs(innerDiameter)) / 2;
        }

        public static ZZU TT(EYM cutter, double normalThickness, double normalPressureAngle) =>
            P(cutter, normalThickness, normalPressureAngle);
    }
}
