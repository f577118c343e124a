using System;

namespace CALLEMEX
{
    // The normal distribution of the given mean and standard deviation, taken at a value.
    public sealed class HBP
    {
        public HBP(double value, double mean, double standardDeviation)
        {
            Value = value;
            Mean = mean;
            StandardDeviation = standardDeviation;
        }

        public double Value { get; }

        public double Mean { get; }

        public double StandardDeviation { get; }

        // The cumulative probability at the value.
        public double JT => 0.5 * (1.0 + Erf((Value - Mean) / (StandardDeviation * Math.Sqrt(2.0))));

        // Abramowitz and Stegun 7.1.26 (error below 1.5e-7).
        private static double Erf(double x)
        {
            double t = 1.0 / (1.0 + 0.3275911 * Math.Abs(x));
            double y = 1.0 - t * (0.254829592 + t * (-0.284496736 + t * (1.421413741 + t * (-1.453152027 + t * 1.061405429)))) * Math.Exp(-x * x);
            return x < 0 ? -y : y;
        }
    }
}
