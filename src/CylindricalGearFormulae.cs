using System;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gear formulae by name, on the gear's module, pressure angle, helix angle and
    /// tooth number (CGM).
    /// </summary>
    public static class CylindricalGearFormulae
    {
        public static double ReferenceDiameter(KGM gear) => CGM.RT(gear);

        // tan(beta_d) = tan(beta) d / d_ref.
        public static double HelixAngleAtDiameter(KGM gear, double diameter) =>
            Math.Atan(Math.Tan(gear.MBO) * diameter / ReferenceDiameter(gear));

        // The transverse pressure angle at the diameter: cos(alpha_t,d) = d_b / d.
        public static double PressureAngleAtDiameter(KGM gear, double diameter)
        {
            double transverse = Math.Atan(Math.Tan(gear.JBO) / Math.Cos(gear.MBO));
            return Math.Acos(ReferenceDiameter(gear) * Math.Cos(transverse) / diameter);
        }

        public static double TransversePitch(double normalModule, double helixAngle) => CGM.MU(normalModule, helixAngle);

        // The height on a rack of the module and pressure angle, from its datum, at which its
        // space width is the one given.
        public static double HeightForSpaceWidth(double spaceWidth, double normalModule, double pressureAngle) =>
            CGM.LT(spaceWidth, normalModule, pressureAngle);
    }
}
