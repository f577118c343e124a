using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A slider which will individually select the values of variables which were used as inputs to the analysis
    /// </summary>
    [ZSL(typeof(LEU<PFG, CEU>))]
    [Description("Input Slider for Pareto")]
    public sealed class LEU<ET, JT> : HDV, IDisposable where ET : YRG where JT : OMU<ET, JT>
    {
        /// <summary>
        /// Chart
        /// </summary>
        private readonly MJU<ET, JT> chart;

        /// <summary>
        /// Range of the input values
        /// </summary>
        private FCL<DoubleRange, double> range;

        /// <summary>
        /// Units of the input
        /// </summary>
        private readonly GFV unit;

        private readonly PGN<ET> inputSetter; private readonly List<double> allValues;

        private readonly string propertyName;

        /// <summary>
        /// Creates a new Double Slider from the selected input setter
        /// </summary>
        public LEU(PGN<ET> P, MJU<ET, JT> TT)
        {
            inputSetter = P;
            chart = TT;

            // The key picks the rule for this input below; First throws if no rule lists it.
            object key = P.YFUG;

            ATL rule = ((QGN)QQRT.OptimiserInput).NORT.RPY((object)QQRT.DXUG, true);

            rule = rule.ZRRG(false).First(Rules => Rules.IPY.Contains(key));

            rule = TT.JBV(rule);

            // All values of the input across candidates, including duplicates, so a count matches
            // one value per candidate; in the unit the slider shows its value in (they were in SI
            // units, so a selected candidate's 90 mm centre distance lay outside its 0.09 ~ 0.094
            // range and the slider matched no candidate).
            rule.VCRG(chart.Optimiser, out List<double> values, true, true);

            allValues = new List<double>(values);

            // Sorted distinct values give the slider its steps; for 3, 1, 3 the steps are 1 and 3.
            values = values.Distinct().ToList();
            values.Sort();

            unit = rule.RIY();

            propertyName = P.GXUG + "\\" + rule.YIY;

            if (unit is not null)
            {
                // With a unit this replaces the setter prefix and uses the property text plus the
                // unit symbol.
                propertyName = CPY + " " + unit.QMQG.SymbolWithBrackets;
            }

            DoubleRange Range = new(values);

            // The slider starts at the lowest value and is limited to the listed values.
            range = new(Range, Range.Min) { VOY = values, LOY = true };
        }

        /// <summary>
        /// Input setter of the slider
        /// </summary>
        public PGN<ET> QQRT => inputSetter;

        /// <summary>
        /// All input values
        /// </summary>
        public List<double> RQRT => allValues;

        #region Range

        /// <summary>
        /// Range of allowable inputs - "Range"<br/>
        /// Analysis input values which are varied.<br/>
        /// Enter two numbers separated by ~ <br/>
        /// Range of allowable inputs - "Range"
        /// </summary>
        [SFL(@"Range")]
        public FCL<DoubleRange, double> KQRT
        {
            get
            {
                double Result = CQRT;

                // Reading the range aligns it with the selected candidate's value, and redraws the
                // chart only if that value moved by more than 1e-8.
                if (Math.Abs(range.Value - Result) > 1e-8)
                {
                    chart.IRRT();
                }

                range.Value = Result;

                return range;
            }
            set
            {
                range = value;
                // Zero means no candidate matches the slider settings, so any selection is
                // cleared.
                int candidateNumber = chart.QRRT();
                if (candidateNumber == 0)
                {
                    if (chart.Optimiser.JMRT is not null)
                    {
                        chart.Optimiser.JMRT = default;
                    }
                }
                else
                {
                    chart.Optimiser.JMRT = chart.Optimiser.AllCandidateDesignsToDisplay.FirstOrDefault(P => P.TJRT == candidateNumber);
                    // The chart's selection is replaced only when at most one candidate is
                    // selected, so a multiple selection stays as it is; the stored index is one
                    // less than the candidate number.
                    if (chart.Optimiser.NURT.Count <= 1)
                    {
                        chart.Optimiser.NURT = new List<int> { candidateNumber - 1 };
                    }
                }

                chart.IRRT();
            }
        }

        /// <summary>
        /// The current value represented by the slider.
        /// </summary>
        public double NOY => range.Value;

        #endregion Range

        #region value

        /// <summary>
        /// Current value - "Value"<br/> 
        /// The value of the input corresponding to the selected candidate<br/>
        /// Current value - "Value"
        /// </summary>
        [SFL(@"Value", MeasurementType.KinematicViscosity)]
        public double CQRT
        {
            get
            {
                // Without a selected candidate, the slider keeps its own value.
                if (chart.Optimiser.JMRT is null)
                {
                    return NOY;
                }

                NMU<ET, JT> Optimiser = chart.Optimiser;
                int Count = Optimiser.NURT.Count;

                // With an empty selection list, the setter's first value is used instead of the
                // selected candidate's value.
                double I = Count == 0 ? QQRT.WFUG().First() : QQRT.VFUG(chart.Optimiser.JMRT.MBV);

                // The value is turned into display units when the input has a unit.
                return unit is not null ? unit.QXY(I) : I;
            }
        }

        /// <summary>
        /// Property - "Property"
        /// </summary>
        [SFL(@"Property")]
        public string CPY => propertyName;

        #endregion value

        #region HDV Implementation

        /// <inheritdoc/>
        public override string Name => @"Slider For Pareto";

        #endregion HDV Implementation

        #region IDisposable Support

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion IDisposable Support

        /// <inheritdoc />
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }

                // An input with only one distinct value gives a range of zero spread, which is
                // flagged as invalid.
                if (range.Range.Spread == 0)
                {
                    yield return System.Linq.Expressions.Expression.Lambda<GXL>(System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Constant(this, typeof(LEU<ET, JT>)), typeof(LEU<ET, JT>).GetMethod($"get_KQRT", new Type[] { })));
                }
            }
        }
    }
}
