/*
 * A single-value core-diameter result whose Evaluate ignores its input and returns the value fixed
 * at construction; the six parameters are passed unchanged to the base class.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.UnitsAndMeasurements;

    public sealed class MaterialDatabaseCoreDiameterResultTranslation : MaterialDatabaseSingleValueCoreDiameterResult
    {
        private readonly double value;

        public MaterialDatabaseCoreDiameterResultTranslation(double value, double parameter1, double parameter2, double parameter3, double parameter4, double parameter5, double parameter6) : base(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6)
        {
            this.value = value;
        }

        protected override double Evaluate(double input)
        {
            return value;
        }
    }
}
