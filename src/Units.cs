namespace CALLEMEX
{
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    // The units that values are shown in where no measured quantity is named.
    public static class Units
    {
        public static GFV Length => SCV.SD;

        // Values as they are held: SI units, no symbol.
        public static readonly GFV InternalUnits = new GFV(MeasurementType.None, new KFV("", 1.0));

        public static readonly GFV UndefinedUnit = new GFV(MeasurementType.Undefined, new KFV("", 1.0));
    }
}
