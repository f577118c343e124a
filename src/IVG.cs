using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gear flank rating reporting the worst rating factors over the valid cycle points
    /// </summary>
    [Description("Cylindrical Gear Flank Rating")]
    public sealed class IVG : MFG
    {
        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="P"></param>
        /// <param name="TT"></param>
        public IVG(ALG P, Gears.GearFlanks TT) : base(P, TT) { }

        /// <summary>
        /// The owning analysis
        /// </summary>
        public new ALG BRGT => (ALG)base.BRGT;

        /// <summary>
        /// Gets all the valid cycle points in the analysis
        /// </summary>
        private IEnumerable<VLG> ValidCyclePoints => BRGT.FFGT.Cast<VLG>().Where(IsValidCyclePoint);

        /// <summary>
        /// Gets the maximal value from a function.
        /// </summary>
        /// <param name="selector"></param>
        /// <returns></returns>
        private double GetWorstValue(Func<VLG, double> selector)
        {
            var points = ValidCyclePoints;
            // Max throws on an empty sequence, so with no valid cycle points the worst value is
            // NaN. InvalidReportablePropertyStrings then lists every property as invalid.
            return points.Any() ? points.Max(selector) : Double.NaN;
        }

        /// <summary>
        /// Gets the worst Dynamic factor
        /// </summary>
        [SFL("Worst Dynamic Factor", "K<sub>V</sub>", MeasurementType.Ratio_)]
        public double AHUT => GetWorstValue(point => point.FUV.PUV);

        /// <summary>
        /// Gets the worst face load factor
        /// </summary>
        [SFL("Worst Face Load Factor (Contact)", "K<sub>H&beta;</sub>", MeasurementType.Ratio_)]
        public double IHUT => GetWorstValue(point => point.FUV.DRV);

        /// <summary>
        /// Gets the worst load sharing factor
        /// </summary>
        [SFL("Worst Load Sharing Factor", "K<sub>&gamma;</sub>", MeasurementType.Ratio_)]
        public double PHUT => GetWorstValue(point => point.XSDT);

        /// <summary>
        /// All properties are invalid when there are no valid cycle points
        /// </summary>
        public override IEnumerable<string> InvalidReportablePropertyStrings => ValidCyclePoints.Any() ? base.InvalidReportablePropertyStrings : SFL.QD(this);

        /// <summary>
        /// Properties that cannot be reported
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            // This is an iterator, so BRGT.MFW.VHUT is read when the sequence is enumerated, not
            // when the property is fetched.
            get
            {
                // The base entries always come first, so overriding here only adds to them.
                foreach (var property in base.invalidReportableProperties)
                    yield return property;

                // Only when VHUT is set are JKGT and EKGT added to the invalid list; otherwise
                // they stay reportable.
                if (BRGT.MFW.VHUT)
                {
                    yield return () => JKGT;
                    yield return () => EKGT;
                }
            }
        }

        /// <summary>
        /// Whether the cycle point is valid for this flank
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool IsValidCyclePoint(VLG point) => point.IDV(ZRGT);
    }
}
