/*
 * Holds up to four optional backlash measurements, one slot per RelativeMeasurements value,
 * reached through the indexer via ToIndex. BacklashData exposes the same slots as a list for
 * persistence, and enumeration yields the filled slots scaled by 1000 in ADE order.
 */
using System;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public sealed class BHM : MQG
    {
        private const int MeasurementCount = 4;
        private readonly double?[] measurements;

        public BHM()
        {
            measurements = new double?[4];
        }

        public BHM(BHM P)
        {
            // Cloning the array gives the copy its own slots, so later writes to either object do
            // not show in the other.
            measurements = (double?[])P.measurements.Clone();
        }

        public static readonly RelativeMeasurements[] ADE = new RelativeMeasurements[4]
        {
            RelativeMeasurements.Minimum,
            RelativeMeasurements.Average,
            RelativeMeasurements.Maximum,
            RelativeMeasurements.Range
        };

        [BJV("BacklashData")]
        private System.Collections.Generic.List<double?> BacklashData
        {
            get
            {
                // The getter builds a new list, so editing it leaves the stored measurements
                // unchanged.
                return measurements.ToList();
            }
            set
            {
                // A list of any length other than four fails this assertion.
                System.Diagnostics.Trace.Assert(value.Count == 4);
                for (int i = 0; i < 4; i++)
                {
                    measurements[i] = value[i];
                }
            }
        }

        public override System.Collections.Generic.IEnumerator<double> GetEnumerator()
        {
            // Example: Minimum 0.5 and Range 0.25 with the other slots empty yields 500 and then
            // 250.
            return ADE.Select(GetMeasurement).Where(delegate (double? P)
            {
                return P.HasValue;
            }).Select(delegate (double? P)
            {
                return P.Value * 1000.0;
            }).GetEnumerator();
        }

        [System.Runtime.CompilerServices.IndexerName("FCV")]
        public double? this[RelativeMeasurements P]
        {
            get
            {
                return measurements[P.ToIndex()];
            }
            set
            {
                measurements[P.ToIndex()] = value;
            }
        }

        private double? GetMeasurement(RelativeMeasurements P)
        {
            return this[P];
        }
    }
}
