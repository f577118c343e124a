using System;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Involute geometry of an equivalent spur or helical gear (ISO 21771). Angles in radians;
    /// numbers of teeth and diameters are negative for an internal gear.
    /// </summary>
    public static class GearCalculations
    {
        public static bool IsInternal(EquivalentSpurMeshComponent gear) => gear.InternalExternalType == InternalExternalType.Internal;

        public static int InternalExternalSign(EquivalentSpurMeshComponent gear) => IsInternal(gear) ? -1 : 1;

        public static double NumberOfTeeth(EquivalentSpurMeshComponent gear) => InternalExternalSign(gear) * gear.UnsignedNumberOfTeeth;

        public static double TransversePressureAngle(EquivalentSpurMeshComponent gear) => Math.Atan(Math.Tan(gear.NormalPressureAngle) / Math.Cos(gear.HelixAngle));

        public static double ReferenceDiameter(EquivalentSpurMeshComponent gear) => NumberOfTeeth(gear) * gear.NormalModule / Math.Cos(gear.HelixAngle);

        public static double BaseDiameter(EquivalentSpurMeshComponent gear) => ReferenceDiameter(gear) * Math.Cos(TransversePressureAngle(gear));

        public static double BaseHelixAngle(EquivalentSpurMeshComponent gear) => Math.Asin(Math.Sin(gear.HelixAngle) * Math.Cos(gear.NormalPressureAngle));

        // Angle between the base helix and the axis, the one a roll length along the tooth is
        // divided by the cosine of.
        public static double BaseLeadAngle(EquivalentSpurMeshComponent gear) => BaseHelixAngle(gear);

        // Half the angle the tooth subtends at the base circle, for a normal thickness at the
        // reference circle: s_t / d + inv(α_t), the involute term signed for an internal gear.
        public static double BaseThicknessHalfAngle(EquivalentSpurMeshComponent gear, double normalThickness)
        {
            double transverseThickness = normalThickness / Math.Cos(gear.HelixAngle);
            return transverseThickness / Math.Abs(ReferenceDiameter(gear)) + InternalExternalSign(gear) * MathFunctions.Involute(TransversePressureAngle(gear));
        }

        // Transverse pressure angle of the involute at a diameter.
        public static double AngleAtRadius(EquivalentSpurMeshComponent gear, double diameter) => Math.Acos(Math.Abs(BaseDiameter(gear) / diameter));

        public static double ThicknessHalfAngleAtDiameter(EquivalentSpurMeshComponent gear, double diameter, double normalThickness) =>
            BaseThicknessHalfAngle(gear, normalThickness) - InternalExternalSign(gear) * MathFunctions.Involute(AngleAtRadius(gear, diameter));

        // Transverse chord of the tooth at a diameter.
        public static double ChordAtDiameter(EquivalentSpurMeshComponent gear, double diameter, double normalThickness) =>
            Math.Abs(diameter) * Math.Sin(ThicknessHalfAngleAtDiameter(gear, diameter, normalThickness));
    }
}
