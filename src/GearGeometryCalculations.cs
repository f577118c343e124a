using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Involute relations of a cylindrical gear at a given normal tooth thickness, beside those CGM
    /// holds. Diameters carry the sign of the gear (negative for an internal gear).
    /// </summary>
    public static class GearGeometryCalculations
    {
        /// <summary>
        /// Profile shift coefficient of the normal thickness s_n: s_n = m_n (pi / 2 + 2 x tan alpha_n).
        /// </summary>
        public static double ProfileShiftFromThickness(EYM gear, double normalThickness) =>
            (normalThickness / gear.UBO - Math.PI / 2d) / (2d * Math.Tan(gear.JBO));

        /// <summary>
        /// The radii over which the involute of a tooth of that normal thickness runs: from the base
        /// circle to the radius where the tooth comes to a point, inv alpha_y = s_t / d + inv alpha_t.
        /// </summary>
        public static DoubleRange DiameterRangeForThickness(EYM gear, double normalThickness)
        {
            double reference = Math.Abs(CGM.RT(gear));
            double baseRadius = Math.Abs(CGM.DT(gear)) / 2d;
            double transverseThickness = normalThickness / Math.Cos(gear.MBO);
            double pointed = MathFunctions.InverseInvolute(transverseThickness / reference + MathFunctions.Involute(CGM.UT(gear)));
            double pointedRadius = baseRadius / Math.Cos(pointed);
            return CGM.PG(gear) ? new DoubleRange(-pointedRadius, -baseRadius) : new DoubleRange(baseRadius, pointedRadius);
        }

        /// <summary>
        /// Transverse pressure angle at a diameter: cos alpha_y = d_b / d_y.
        /// </summary>
        public static double TransversePressureAngleAtDiameter(EYM gear, double diameter) =>
            Math.Acos(Math.Abs(CGM.DT(gear)) / Math.Abs(diameter));
    }
}
