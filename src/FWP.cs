using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Fourier series of values sampled evenly over one period: the mean and, for each harmonic,
    /// its amplitude and phase. Harmonics whose amplitude is below the tolerance NZDG are left out
    /// of the listed harmonics.
    /// </summary>
    public sealed class FWP
    {
        private readonly double[] values;

        public FWP(IEnumerable<double> P, string TT, MeasurementType GT)
        {
            values = P.ToArray();
            Name = TT;
            MeasurementType = GT;
        }

        public string Name { get; }

        public MeasurementType MeasurementType { get; }

        public double NZDG { get; set; }

        public double MeanValue => values.Length == 0 ? double.NaN : values.Average();

        public int NumberOfHarmonics => values.Length / 2;

        // Harmonic k of n samples x_j: c_k = sum x_j exp(-2 pi i j k / n); amplitude 2|c_k|/n,
        // except at the Nyquist harmonic of an even n, whose amplitude is |c_k|/n.
        public double Amplitude(int k)
        {
            double scale = 2 * k == values.Length ? 1.0 : 2.0;
            return scale * Magnitude(Coefficient(k)) / values.Length;
        }

        // Phase of harmonic k in radians, for a series written as sum A_k cos(k theta + phase_k).
        public double Phase(int k)
        {
            Tuple<double, double> c = Coefficient(k);
            return Math.Atan2(c.Item2, c.Item1);
        }

        public IEnumerable<int> Harmonics => Enumerable.Range(1, NumberOfHarmonics).Where(k => Amplitude(k) >= NZDG);

        private Tuple<double, double> Coefficient(int k)
        {
            double re = 0.0, im = 0.0;
            for (int j = 0; j < values.Length; j++)
            {
                double angle = 2.0 * Math.PI * j * k / values.Length;
                re += values[j] * Math.Cos(angle);
                im -= values[j] * Math.Sin(angle);
            }
            return Tuple.Create(re, im);
        }

        private static double Magnitude(Tuple<double, double> c) => Math.Sqrt(c.Item1 * c.Item1 + c.Item2 * c.Item2);
    }
}
