namespace CALLEMEX
{
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using System;
    using System.Linq;

    /// <summary>
    /// The measured quantities that values are shown in, each with its display unit.
    /// </summary>
    public static class SCV
    {
        public static readonly GFV SD = new GFV(MeasurementType.Length, new KFV("mm", 1e-3));

        public static readonly GFV DD = new GFV(MeasurementType.Length, new KFV("mm", 1e-3));

        public static readonly GFV SU = new GFV(MeasurementType.LengthShort, new KFV("μm", 1e-6));

        public static readonly GFV TT = new GFV(MeasurementType.Angle, new KFV("°", Math.PI / 180.0));

        public static readonly GFV MD = new GFV(MeasurementType.Percentage, new KFV("%", 0.01));

        public static readonly GFV MU = new GFV(MeasurementType.Stress, new KFV("MPa", 1e6));

        public static readonly GFV UU = new GFV(MeasurementType.Stress, new KFV("MPa", 1e6));

        public static readonly GFV Pressure = new GFV(MeasurementType.Pressure, new KFV("N/mm²", 1e6));

        // The oil's kinematic viscosity in the mesh friction models (Misharin XSG, Drozdov and
        // Gavrikov JSG), which take it in cSt.
        public static readonly GFV PG = new GFV(MeasurementType.KinematicViscosity, new KFV("cSt", 1e-6));

        public static readonly GFV GM = new GFV(MeasurementType.KinematicViscosity, new KFV("cSt", 1e-6));

        public static readonly GFV YU = new GFV(MeasurementType.Velocity, new KFV("m/s", 1.0));

        public static readonly GFV XU = new GFV(MeasurementType.Time, new KFV("s", 1.0));

        public static readonly GFV BG = new GFV(MeasurementType.ForcePerUnitLength, new KFV("N/mm", 1e3));

        public static readonly GFV LU = new GFV(MeasurementType.Number, new KFV("", 1.0));

        public static readonly GFV VU = new GFV(MeasurementType.Dimensionless, new KFV("", 1.0));

        public static readonly GFV KT = new GFV(MeasurementType.SafetyFactor, new KFV("", 1.0));

        public static readonly GFV ZD = new GFV(MeasurementType.SafetyFactor, new KFV("", 1.0));

        // Load cycles (the damage accumulation report's mesh cycles).
        public static readonly GFV RT = new GFV(MeasurementType.Cycles, new KFV("", 1.0));

        public static readonly GFV ET = new GFV(MeasurementType.Force, new KFV("N", 1.0));

        public static readonly GFV TM = new GFV(MeasurementType.AngleSmall, new KFV("μrad", 1e-6));

        // The first quantity above of that measurement type, else null.
        public static GFV For(MeasurementType P) =>
            typeof(SCV).GetFields().Select(field => field.GetValue(null)).OfType<GFV>().FirstOrDefault(quantity => quantity.Type == P);
    }
}
