using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// One row of a quality grade table: a measured deviation with the grade the design asks for
    /// and the grade the deviation reaches.
    /// </summary>
    public sealed class PND
    {
        public PND(string name, JRE symbol, double deviation, double designedGrade, double obtainedGrade)
        {
            Name = name;
            Symbol = symbol;
            Deviation = deviation;
            DesignedGrade = designedGrade;
            ObtainedGrade = obtainedGrade;
        }

        [SFL("Name")]
        public string Name { get; }

        public JRE Symbol { get; }

        [SFL("Deviation", MeasurementType.LengthVeryShort)]
        public double Deviation { get; }

        [SFL("Quality Grade Designed", MeasurementType.Number)]
        public double DesignedGrade { get; }

        [SFL("Quality Grade Obtained", MeasurementType.Number)]
        public double ObtainedGrade { get; }

        public override string ToString() => Name;
    }
}
