using System;

namespace CALLEMEX
{
    public static class GearFormulas
    {
        // Pitch on the reference cylinder, p = pi m.
        public static double Pitch(double module) => Math.PI * module;

        // The module of the normal base pitch at the pressure angle, m = pbn / (pi cos alpha).
        public static double ModuleFromBasePitch(double normalBasePitch, double normalPressureAngle) =>
            normalBasePitch / (Math.PI * Math.Cos(normalPressureAngle));
    }
}
