/*
 * Turns a stored surface roughness from metres into microinches and applies the factor 50/(50 −
 * Ra) in three calculations. These are a pass/fail check on that factor, a root-diameter value
 * taken from a base-10 logarithm, and a minimum safety factor that averages a closed-form
 * antiderivative over a contact length. The roughness and reference length are fixed at
 * construction. The two calculating methods convert their inputs to inches before use.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.UnitsAndMeasurements;

    public sealed class MaterialDatabaseCoreDiameterUnit : MaterialDatabaseCoreDiameterCalculator
    {
        /// <summary>
        /// Held in metres; each method converts it to inches and multiplies by 1e6 to get
        /// microinches.
        /// </summary>
        private readonly double roughness;
        private readonly double referenceLength;

        public MaterialDatabaseCoreDiameterUnit(double roughness, double referenceLength) : base()
        {
            this.roughness = roughness;
            this.referenceLength = referenceLength;
        }

        public bool VerifyRootDiameter(double faceWidth, double tangentialLoad, ref string report)
        {
            // For example, 1 µm of roughness is about 3.94e-5 in, which gives about 39.4 µin.
            double microInches = 1e6 * UnitConversions.MetresToInches(roughness);
            // The factor 50/(50−Ra) passes while it is at most 3, i.e. Ra up to about 33.3 µin; at
            // 50 µin it divides by zero, and above 50 it turns negative and fails.
            double factor = 50.0 / (50.0 - microInches);
            // Only the stored roughness decides the result. For example, Ra = 20 µin gives 50/30 ≈
            // 1.67 and returns true, while Ra = 40 gives 5 and returns false.
            return factor > 0 && factor <= 3;
        }

        public double CalculateRootDiameter(double faceWidth, double tangentialLoad, double gearRatio, double gearNumerator, double gearDenominator, double gearRootFactor)
        {
            double microInches = 1e6 * UnitConversions.MetresToInches(roughness);

            double scaledLoad = UnitConversions.MetresToInches(tangentialLoad);
            double width = UnitConversions.MetresToInches(faceWidth);

            // Benedict and Kelley take the dynamic viscosity in centipoise (mPa s) and the normal load
            // in lbf per inch of face width (the load's N as N m gives lbf in, an inch of it lbf).
            double stress = 1e3 * gearNumerator;
            double moment = UnitSystems.Torque.PoundInches.FromSI(UnitConversions.InchesToMetres(gearRatio)) / UnitConversions.MetresToInches(this.referenceLength);
            // The result is 0.0127·50/(50 − Ra) times a base-10 logarithm. If the logarithm's
            // argument is zero, Math.Log10 gives -Infinity; if it is negative, it gives NaN.
            // Either value is returned as it is.
            double result = 0.0127 * (50.0 / (50.0 - microInches)) * System.Math.Log10(3.17e8 * moment / (stress * scaledLoad * MathHelper.Root(width)));
            return result;
        }

        /// <summary>
        /// Averages the Integrate antiderivative over the contact interval as (F(end) − F(start)) /
        /// span, with both ends converted to inches, and never returns more than 1.
        /// </summary>
        public double CalculateMinimumSafetyFactor(
            double bendingSafetyFactorMin, 
            double effectiveDiameterMin, 
            double bendingSafetyFactorMax, 
            double effectiveDiameterMax, 
            double outsideDiameterMax, 
            double outsideDiameterMin, 
            double lengthOfContactProfile, 
            double lengthOfContactLineLime, 
            double safetyFactorMax, 
            double normalLineProfileWidth, 
            double safetyFactorMin, 
            double safetyFoctor1, 
            double safetyFactor2, 
            double maximalRelativeSlidingVelocity)
        {
            double start = UnitConversions.MetresToInches(lengthOfContactProfile);
            double end = UnitConversions.MetresToInches(lengthOfContactLineLime);

            double microInches = 1e6 * UnitConversions.MetresToInches(roughness);

            // The viscosity in centipoise and the normal load in lbf per inch of face width, as above.
            double stress = 1e3 * effectiveDiameterMax;
            double moment = UnitSystems.Torque.PoundInches.FromSI(UnitConversions.InchesToMetres(safetyFactor2)) / UnitConversions.MetresToInches(this.referenceLength);

            // The span is also the divisor of the final average, so equal ends make the ratio 0/0.
            double span = end - start;
            double coefficient = 3.17e8 * moment / stress;

            double length = UnitConversions.MetresToInches(safetyFoctor1);

            double lower = Integrate(start, span, coefficient, microInches, safetyFactorMax, length, normalLineProfileWidth, safetyFactorMin);
            double upper = Integrate(end, span, coefficient, microInches, safetyFactorMax, length, normalLineProfileWidth, safetyFactorMin);

            double ratio = (upper - lower) / span;

            // A ratio that IsInvalid rejects returns 1, and so does a ratio above 1. A NaN that
            // got past the check would not be above 1 either, so the result never exceeds 1.
            if (NumericChecks.IsInvalid(ratio))
                return 1;
            if (ratio > 1)
                return 1;

            return ratio;
        }

        /// <summary>
        /// Closed-form antiderivative at x: logarithmic terms plus 3x, all scaled by 0.635/((50 −
        /// Ra)·ln 10). Dividing by ln 10 turns the natural logarithms into base-10 ones, and 0.635
        /// = 0.0127·50 carries the same roughness factor used by CalculateRootDiameter.
        /// </summary>
        private double Integrate(double x, double span, double coefficient, double microInches, double factor, double length, double first, double second)
        {
            // When AreClose reports the two widths close at tolerance 0.001, they are moved 2
            // apart; for example, 5.0 and 5.0005 become 6.0 and 4.0005. The change affects only
            // this call's copies, not the caller's values.
            if (NumericChecks.AreClose(first, second, 0.001))
            {
                first = first + 1.0;
                second = second - 1.0;
            }

            // Math.Abs keeps the logarithms defined for negative arguments, but a zero argument
            // still gives -Infinity.
            double result = x * System.Math.Log(System.Math.Abs(coefficient / MathHelper.Root(length * second + first * x - factor * second * x) / (factor * length * second - factor * x * (first + factor * second))));
            result = result + factor * 2.0 * length * second * System.Math.Log(System.Math.Abs(-factor * length * second - factor * first * x + second * x)) / (second - factor * first);
            result = result + length * second * System.Math.Log(System.Math.Abs(x * (factor * first + second) - factor * length * second)) / (first + factor * second);
            result = result + 3.0 * x;
            result = result * 0.635 / (50.0 - microInches) / System.Math.Log(10.0);

            return result;
        }
    }
}
