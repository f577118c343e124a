/*
 * Constant aliases for MeasurementType members. RotationalFrequency maps to RotationSpeed, and
 * each other alias keeps the member's name.
 */
namespace CALLEMEX.MastaAPIUtility.UnitsAndMeasurements
{
    public static class MeasurementTypes
    {
        public const MeasurementType Percentage = MeasurementType.Percentage;
        public const MeasurementType LengthVeryShort = MeasurementType.LengthVeryShort;
        public const MeasurementType RotationalFrequency = MeasurementType.RotationSpeed;
        public const MeasurementType Other = MeasurementType.Other;
        public const MeasurementType Power = MeasurementType.Power;
    }
}
