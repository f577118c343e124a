/*
 * Holds nine optional thickness tolerance values, one per ToleranceMeasurement in ADE, in an array
 * whose slots are found through QQG.P. The indexer reads and writes those slots. Enumeration
 * yields the set values in ADE order, and Equals and GetHashCode cover all nine. ThicknessData
 * moves the array to and from XML, and UMM and MMM pair each measurement with its value for the
 * debugger.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class EMM : MQG
    {
        private const int ValueCount = 9;
        private readonly double?[] values;

        public EMM()
        {
            values = new double?[ValueCount];
        }

        public EMM(EMM P)
        {
            // Cloning gives the copy its own slots, so later writes to either object do not appear
            // in the other.
            values = (double?[])P.values.Clone();
        }

        public static readonly ToleranceMeasurement[] ADE =
        {
            ToleranceMeasurement.Nominal,
            ToleranceMeasurement.MaximumMetal,
            ToleranceMeasurement.MeanMetal,
            ToleranceMeasurement.MinimumMetal,
            ToleranceMeasurement.Tolerance,
            ToleranceMeasurement.MinimumThicknessReduction,
            ToleranceMeasurement.UpperAllowance,
            ToleranceMeasurement.AverageAllowance,
            ToleranceMeasurement.LowerAllowance
        };

        [XmlName("ThicknessData")]
        private List<double?> ThicknessData
        {
            get { return values.ToList(); }
            set
            {
                // The setter asserts exactly nine entries and copies them into the existing array,
                // so its length stays at ValueCount.
                Trace.Assert( value.Count == ValueCount );
                for (int index = 0; index < ValueCount; index++)
                {
                    values[index] = value[index];
                }
            }
        }

        public override IEnumerator<double> GetEnumerator()
        {
            // Null slots are skipped, so the sequence can hold fewer than nine values.
            return ADE.Select( GetValue ).Where( P => P.HasValue ).Select( P => P.Value ).GetEnumerator();
        }

        public double? this[ToleranceMeasurement P]
        {
            get { return values[QQG.P( P )]; }
            set
            {
                // NaN is stored as 0 while null stays null. Equals therefore never meets a NaN,
                // which would compare unequal to itself.
                if (value != null && double.IsNaN( value.Value ))
                {
                    value = default( double );
                }
                values[QQG.P( P )] = value;
            }
        }

        internal static bool QSXT(ThicknessType P)
        {
            // Returns false only for the three types listed; every other ThicknessType gives true.
            switch (P)
            {
                case ThicknessType.DesignWithModificationCoefficientX:
                case ThicknessType.DesignWithCenterDistanceA:
                case ThicknessType.Measured:
                    return false;
                default:
                    return true;
            }
        }

        public override bool Equals(object obj)
        {
            EMM other = obj as EMM;
            if (other == null)
            {
                return false;
            }
            foreach (ToleranceMeasurement measurement in ADE)
            {
                double? mine = this[measurement];
                double? theirs = other[measurement];
                // Nullable equality: two nulls match, but a null and a number do not.
                if (!(mine == theirs))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (ToleranceMeasurement measurement in ADE)
            {
                // Folds each slot's hash into the running value in ADE order, starting from 0; a
                // null slot hashes as 0.
                hash = IQV.RG( hash, this[measurement].GetHashCode() );
            }
            return hash;
        }

        private double? GetValue(ToleranceMeasurement P)
        {
            return this[P];
        }

        public class UMM<T0>
        {
            public UMM(IReadOnlyList<T0> P)
            {
                var pairs = new QIL<ToleranceMeasurement, T0>();
                foreach (ToleranceMeasurement measurement in ADE)
                {
                    // Reads P through QQG.P, so any list in the array layout can be shown keyed by
                    // measurement, in ADE order.
                    pairs.QT( measurement, P[QQG.P( measurement )] );
                }
                TT = pairs.ToArray();
            }

            /// <summary>
            /// RootHidden makes the debugger show the pairs directly instead of under a TT node.
            /// </summary>
            [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
            public KeyValuePair<ToleranceMeasurement, T0>[] TT { get; set; }
        }

        internal sealed class MMM : UMM<double?>
        {
            public MMM(EMM P) : base( P.values )
            {
            }
        }
    }
}
