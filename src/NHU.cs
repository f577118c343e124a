using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// The root fillet stresses of a gear mesh over all its rotations (the LGU results of each
    /// load distribution at a single rotation): their extremes by gear and result type.
    /// </summary>
    public sealed class NHU
    {
        private readonly List<RTU> rotations;

        public NHU(List<RTU> P)
        {
            rotations = P;
        }

        /// <summary>The legend options of the root stress results of the type P.</summary>
        public static ContourRangeOptions UT(StressResultsType P) => RootStressOptionCollection.GetBendingStressLegendOptions(P);

        // Every value of the result type over the fillet results of the gear (of both gears when
        // null), of the rotations loaded on the given flank (any flank when null).
        private IEnumerable<double> Values(JCU P, GearFlanks? TT, StressResultsType GT)
        {
            foreach (RTU rotation in rotations.Where(rotation => rotation != null && (TT == null || rotation.XVV == TT)))
            {
                IEnumerable<LGU> results = P != null
                    ? rotation.PPQT(P)
                    : (rotation.OPQT ?? new LGU[0]).Concat(rotation.VPQT ?? new LGU[0]);
                if (results == null)
                    continue;
                foreach (LGU result in results.Where(result => result != null))
                {
                    foreach (double value in result.VT(rotation.XVV, GT, false))
                    {
                        if (!double.IsNaN(value))
                            yield return value;
                    }
                }
            }
        }

        /// <summary>The largest value of the result type TT on the gear P; NaN without results.</summary>
        public double LT(JCU P, StressResultsType TT) => Values(P, null, TT).DefaultIfEmpty(double.NaN).Max();

        /// <summary>The largest value of the result type GT on the flank TT of the gear P; NaN without results.</summary>
        public double LT(JCU P, GearFlanks TT, StressResultsType GT) => Values(P, TT, GT).DefaultIfEmpty(double.NaN).Max();

        /// <summary>The largest value of the result type P on both gears; NaN without results.</summary>
        public double LT(StressResultsType P) => Values(null, null, P).DefaultIfEmpty(double.NaN).Max();

        /// <summary>The smallest value of the result type P on both gears; NaN without results.</summary>
        public double WT(StressResultsType P) => Values(null, null, P).DefaultIfEmpty(double.NaN).Min();

        /// <summary>The smallest value of the result type TT on the gear P; NaN without results.</summary>
        public double WT(JCU P, StressResultsType TT) => Values(P, null, TT).DefaultIfEmpty(double.NaN).Min();
    }
}
