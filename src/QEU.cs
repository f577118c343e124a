/*
 * Chart support for the Pareto optimiser over PFG candidates. QEU builds the chart axes. REU turns
 * a set of KEU bars into histogram colours plus normalised values for the original design and the
 * selected candidate. KEU wraps one property as a removable bar, and CEU is an optimiser candidate
 * that can be copied back into the design. REU takes its per-bar minimums and ranges in its
 * constructor, and FT later reuses them to place whichever candidate is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Drawing;

using System.ComponentModel;
using Nevron.Chart;

using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    #region Chart Info

    [Description("Pareto Optimiser Chart Information")]
    public sealed class QEU : MJU<PFG, CEU>
    {
        /// <summary>
        /// Create the chart information for the optimiser.
        /// </summary>
        /// <param name="optimiser"></param>
        public QEU(PEU optimiser) : base(optimiser) { }
        /// <summary>
        /// Create the chart information for the optimiser with a context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="optimiser"></param>
        public QEU(WGN context, PEU optimiser) :
            base(context, optimiser)
        {
            
                // QBV runs here only when at least one of the three axes has VRRG false, and it
                // then refills all three.
                if (!PQRT.VRRG || !NQRT.VRRG || !OQRT.VRRG)
                    QBV();
            
        }

        /// <summary>
        /// This function returns a Chart for pareto objective.
        /// </summary>
        /// <param name="y_axis"></param>
        /// <returns></returns>
        public override ATL JBV(ATL y_axis)
        {
            // The fourth x-axis entry: fixed text for a UXG analysis, otherwise YIY of the MFW
            // path built from the candidate found among all candidates, including the original
            // design.
            string name;

            if (Optimiser.Analysis is UXG)
                name = "Gear Set Design";
            else
            {
                var candidate = VUV.WT(Optimiser.AllCandidateDesignsIncludingOriginalDesign).MBV;
                var en_value = new GGL<PFG>(candidate).NFRG(x => x.MFW);
                var enum_value = VUV.WT(Optimiser.AllCandidateDesignsIncludingOriginalDesign).MBV.MFW;
                name = en_value.YIY;
            }

            var x_axis_names = new List<string>() {
                "All Candidate Designs To Display Without Original Design:",
                XGL.JCN,
                "Candidate",
                name
            };

            // The y axis GPY entries are appended after the four fixed x-axis entries.
            x_axis_names.AddRange(y_axis.GPY);

            ATL result;

            // NIY selects the kind of result. When it is set, y_axis is cast to OTL and its MFRG
            // and QIY are reused; otherwise a WTL is built from LPY with a new UGL.
            if(y_axis.NIY)
                result = new OTL(((OTL)y_axis).MFRG, Optimiser, x_axis_names, y_axis.QIY);
            else
                result = new WTL(Optimiser, x_axis_names, new DGL(y_axis.LPY), new UGL());

            SQRT(result);

            return result;
        }

        /// <summary>
        /// Get selection candidates for the x-axis
        /// </summary>
        /// <returns></returns>
        protected override GGL<PFG> RBV() =>
            new GGL<PFG>(Optimiser.VURT.MBV);

        /// <summary>
        /// Generate the minimum and maximum values.
        /// </summary>
        protected override void QBV()
        {
            // For each of UKGT, MKGT and ACGT on the candidate path, builds a WTL over VURT.MBV
            // using that path's GPY, then stores the first axis from ZRRG(false) in PQRT, NQRT and
            // OQRT respectively. First throws InvalidOperationException if ZRRG yields nothing.
            var candidate_values = RBV();

            var mg_pinion_alpha_values = new WTL(Optimiser.VURT.MBV, ((ATL)candidate_values.NFRG(x => x.UKGT)).GPY);
            var mg_pinion_alpha_axis = mg_pinion_alpha_values.ZRRG(false).First();
            PQRT = mg_pinion_alpha_axis;

            var mg_wheel_alpha_values = new WTL(Optimiser.VURT.MBV, ((ATL)candidate_values.NFRG(x => x.MKGT)).GPY);
            var mg_wheel_alpha_axis = mg_wheel_alpha_values.ZRRG(false).First();
            NQRT = mg_wheel_alpha_axis;

            var offset_values = new WTL(Optimiser.VURT.MBV, ((ATL)candidate_values.NFRG(x => x.ACGT)).GPY);
            var offset_axis = offset_values.ZRRG(false).First();
            OQRT = offset_axis;
        }
    }
    #endregion

    #region Optimiser Chart Bar and Stacked Bar Data

    #region For Chart Info
    [Description("Bar And Line Chart Information For Pareto")]
    [ZSL(typeof(REU<PFG, CEU>))]
    public sealed class REU<T0, T1> where T0 : YRG where T1: OMU<T0, T1>
    {
        #region Binding Properties
        /// <summary>
        /// This property will Visualise the Optimiser Chart to be displayed 
        /// </summary>
        public DVV QT { get; set; }        
        /// <summary>
        /// This property holds the data of the selected candidate
        /// normalised to the domain 0 to 1
        /// </summary>
        public System.Collections.Generic.List<System.Tuple<double, double>> RT { get; set; }
        /// <summary>
        /// This property holds the data of the original design
        /// normalised to the domain 0 to 1
        /// </summary>
        public System.Collections.Generic.List<System.Tuple<double, double>> KT { get; set; }
        #endregion

        #region Private Properties
        /// <summary>
        /// Kept so FT can reach the optimiser's current selection after construction.
        /// </summary>
        private readonly MJU<T0, T1> chart_info;
        /// <summary>
        /// This property holds the values of every bar
        /// </summary>
        private readonly System.Collections.Generic.List<System.Collections.Generic.List<double>> values = new System.Collections.Generic.List<System.Collections.Generic.List<double>>();
        /// <summary>
        /// This property holds the minimum of every bar
        /// </summary>
        private readonly System.Collections.Generic.List<double> minimums = new  System.Collections.Generic.List<double>();
        /// <summary>
        /// This property holds the range of every bar
        /// </summary>
        private readonly System.Collections.Generic.List<double> ranges = new System.Collections.Generic.List<double>();
        /// <summary>
        /// This property holds the undefined data used when no candidate is selected
        /// </summary>
        private readonly System.Collections.Generic.List<double> undefined_values = new System.Collections.Generic.List<double>();
        #endregion

        /// <summary>
        /// Bars whose value list is empty are skipped. The index i in values, minimums, ranges and
        /// data therefore counts kept bars only, not positions in the bars argument.
        /// </summary>
        public REU(MJU<T0, T1> chart_info, System.Collections.Generic.IEnumerable<KEU<T0, T1>> bars, int bin_count = 6)
        {
            this.chart_info = chart_info;

            var max = new System.Collections.Generic.List<double>();
            var min = new System.Collections.Generic.List<double>();
            var title = new System.Collections.Generic.List<string>();
            var data = new System.Collections.Generic.List<XJN>();


            // min_number starts at int.MaxValue so the first bar's smallest bin count replaces it.
            int max_number = 0;
            int min_number = int.MaxValue;

            foreach (var v in bars)
            {
                System.Collections.Generic.List<double> k;
                v.ZJRT.VCRG(chart_info.Optimiser, out k, true, true);
                if (!k.Any())
                    continue;
                values.Add(k);
                double min_value, max_value;
                XBP.EG(k, out min_value, out max_value);
                minimums.Add(min_value);
                ranges.Add(max_value - min_value);
                max.Add(max_value);
                min.Add(min_value);
                title.Add(v.ZJRT.ECRG(true).NG(30));
                // bin_count only ever shrinks. For example, with the default 6, a bar of 10 values
                // gets 6 bins; a later bar of 4 values gets 4 bins, and every bar after it is also
                // held to at most 4.
                if(bin_count > k.Count)
                    bin_count = k.Count;
                var v2 = new XJN(k, bin_count, true);
                max_number = System.Math.Max(max_number, v2.MT.Max());
                min_number = System.Math.Min(min_number, v2.MT.Min());
                data.Add(v2);
            }

            // One NaN per kept bar, which FT uses when no candidate is selected.
            undefined_values = Enumerable.Repeat(double.NaN, values.Count).ToList();
            // CT must run after the loop, because it reads values, minimums and ranges.
            CT();

            // Maps a share from 0 to 1 to a shade of blue: 0 gives (222,222,255), 0.5 gives
            // (111,111,255) after truncation, and 1 gives (0,0,255).
            Func<double, Color> colour = x => Color.FromArgb ((int)(222 * (1 - x)), (int)(222 * (1 - x)), 255);

            var number_2_x_axis = new System.Collections.Generic.Dictionary<int, System.Drawing.Color>();

            // The colour key is built only when bin counts are non-zero and vary. Distinct removes
            // repeated integers before Dictionary.Add, which would otherwise throw on duplicate
            // keys. Each key k is shaded by k/max_number; for example, 3 out of 6 gives
            // colour(0.5).
            if (max_number != 0 && max_number != min_number)
            {
                var steps = bin_count;
                var map = new DoubleRange((double)min_number, max_number).GriddedValues(steps, false).Reverse().Select(x=> Convert.ToInt32(x)).Distinct();

                foreach(var k in map)
                {
                    number_2_x_axis.Add(k, colour((double)k / max_number));
                }
            }
            
            // Passed only to the interior gradient points; the first and last points use 80
            // instead.
            var colour_steps =50;

            var colour_grid = new System.Collections.Generic.List<System.Collections.Generic.List<Nevron.GraphicsCore.NAdvancedGradientFillStyle>>(); 

            foreach(var v in data)
            {
                var row = new System.Collections.Generic.List<double>();
                var step = new System.Collections.Generic.List<double>();

                for(int i =0; i < v.MT.Count; i++)
                {
                    var hit = v.MT[i];
                    // Each bin count is divided by the largest bin count over all bars, so shades
                    // are comparable between bars; for example, 3 hits against a maximum of 6
                    // gives 0.5.
                    var percentage = (double)hit / max_number;
                    row.Add(percentage);
                    if(i > 0)
                        step.Add((row[i - 1] + row[i]) / 2);
                }

                var colour_row = row.Select(x => colour(x)).ToList();
                var gas = new System.Collections.Generic.List<Nevron.GraphicsCore.NAdvancedGradientFillStyle>();

                // With two or more bins, the first and last fills place their gradient point at
                // (50,0) and (50,100) with 80, and the interior fills use (50,50) with
                // colour_steps.
                if (colour_row.Count >= 2)
                {
                    Nevron.GraphicsCore.NAdvancedGradientFillStyle gbs = new Nevron.GraphicsCore.NAdvancedGradientFillStyle();
                    gbs.BackgroundColor = colour_row.DG();
                    gbs.Points.Add(new Nevron.GraphicsCore.NAdvancedGradientPoint(colour_row.DG(), 50, 0, 0, 80, Nevron.GraphicsCore.AGPointShape.Circle));
                    gas.Add(gbs);

                    for (int i = 1; i < colour_row.Count - 1; i++)
                    {
                        var gad = new Nevron.GraphicsCore.NAdvancedGradientFillStyle();
                        gad.BackgroundColor = colour_row[i];
                        gad.Points.Add(new Nevron.GraphicsCore.NAdvancedGradientPoint(colour_row[i], 50, 50, 0, colour_steps, Nevron.GraphicsCore.AGPointShape.Circle));
                        gas.Add(gad);
                    }

                    var gaz = new Nevron.GraphicsCore.NAdvancedGradientFillStyle();
                    gaz.BackgroundColor = colour_row.WT();
                    gaz.Points.Add(new Nevron.GraphicsCore.NAdvancedGradientPoint(colour_row.WT(), 50, 100, 0, 80, Nevron.GraphicsCore.AGPointShape.Circle));
                    gas.Add(gaz);

                }
                else
                {
                    // With fewer than two bins, only a background colour is set, and no bins gives
                    // an empty row.
                    foreach (var c in colour_row)
                    {
                        var gas_fill = new Nevron.GraphicsCore.NAdvancedGradientFillStyle();
                        gas_fill.BackgroundColor = c;
                        gas.Add(gas_fill);
                    }
                }

                colour_grid.Add(gas);
            }

            var legend_name = new System.Collections.Generic.List<string>() { "Original Design".NG(10), "Selected Candidate".NG(10) };

            // Every list passed here is in kept-bar order, so it stays aligned with values and
            // with KT and RT.
            QT = new DVV(max, min, title, colour_grid, number_2_x_axis, legend_name);
        }

        /// <summary>
        /// Generate the normalised data of the original design.
        /// </summary>
        private void CT()
        {
            // For each bar, normalises WT() of its values as (v - min) / range and keeps the raw
            // value as the second item. For example, min 2, range 8 and v 6 give (0.5, 6).
            KT = new System.Collections.Generic.List<System.Tuple<double, double>>();
            for (int i = 0; i < values.Count; i++)
            {
                double last_value = values[i].WT();
                // A zero range means every value in the bar is equal; a NaN pair is stored instead
                // of dividing by zero.
                if (ranges[i] != 0)
                {
                    KT.Add(new System.Tuple<double, double>((last_value - minimums[i]) / ranges[i], last_value));
                }
                else
                {
                    KT.Add(new System.Tuple<double, double>(double.NaN, double.NaN));
                }
            }
        }

        /// <summary>
        /// Generate Normalized data for Selected Optimiser Design Point
        /// </summary>
        public void FT()
        {
            // When JMRT is null, RT becomes one (NaN, NaN) pair per kept bar.
            var optimiser = chart_info.Optimiser.JMRT;
            if (optimiser == null)
            {
                RT = undefined_values.Select(x => new System.Tuple<double, double>(x, x)).ToList();
                return;
            }
            else
                RT = new System.Collections.Generic.List<System.Tuple<double, double>>();


            // With no kept bars, RT stays an empty list.
            if (values.Count == 0)
                return;

            int k;
            // The original design uses index values[0].Count - 1, and other candidates use TJRT -
            // 1, so TJRT is treated as 1-based. The same index k is used for every bar.
            if (optimiser.Name == "Original Design")
                k = values[0].Count - 1;
            else
                k = optimiser.TJRT - 1;

            for (int i = 0; i < values.Count; i++)
            {
                double result = values[i][k];
                // Uses the same normalisation, and the same NaN handling for zero range, as CT.
                if(ranges[i] != 0)
                    RT.Add(new System.Tuple<double, double>((result - minimums[i]) / ranges[i], result));
                else
                    RT.Add(new System.Tuple<double, double>(double.NaN, double.NaN));
            }
        }

    }
    #endregion
    #region Microgeometry Bar / Stacked Bar Pareto Objetcive
    /// <summary>
    /// This Class Defines a new Line/Stacked Bar Pareto Objective
    /// </summary>
    [ZSL(typeof(KEU<PFG, CEU>))]
    [Description("Bar For Pareto")]
    public sealed class KEU<T0, T1> : VGN where T0 : YRG where T1 : OMU<T0, T1>
    {
        /// <summary>
        /// The property shown by this bar.
        /// </summary>
        private ATL property;
        /// <summary>
        /// This Property Gets and Sets the property
        /// shown by this bar.  
        /// </summary>
        [SFL("Property", new UVL[] { })]
        public override ATL KBV
        {
            get
            {
                return property;
            }
            // The setter stores the property, passes it to MJU.SQRT, then calls ARRT on the chart
            // info, and only then raises the change notification.
            set
            {
                property = value;
                MJU<T0, T1>.SQRT(value);
                chart_info.ARRT();
                onPropertyChanged();
            }
        }

        /// <summary>
        /// This Property Converts the property
        /// for the Optimiser chart
        /// </summary>
        [SFL("Property for Chart", new UVL[] { })]
        public ATL ZJRT
        {
            get
            {
                // Recomputed on every get from the current KBV through BQRT; REU reads it twice
                // per bar.
                return chart_info.BQRT(KBV);
            }
        }

        private readonly MJU<T0, T1> chart_info;
        /// <summary>
        /// This Constructor defines a KEU Objetcive
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public KEU(ATL a, MJU<T0, T1> b)
        {
            // Writes the field directly, bypassing the KBV setter, so construction triggers no
            // SQRT, ARRT or notification.
            property = a;
            this.chart_info = b;
        }

        /// <summary>
        /// This Function Removes the current
        /// KEU objetcive from optimiser
        /// </summary>
        [SFL("Remove Bar", new UVL[] { })]
        public override FOV CBV
        {
            get
            {
                // Each get returns a new FOV bound to RemoveBar with the label "Remove".
                return new FOV(RemoveBar, "Remove");
            }
        }
        /// <summary>
        /// This Function Returns the name of KEU
        /// </summary>
        public override string Name
        {
            get
            {
                return "Bar For Pareto";
            }
        }

        private void RemoveBar()
        {
            // The bar is removed with TRRT before ARRT runs, so ARRT sees the list without this
            // bar.
            chart_info.TRRT(this);
            chart_info.ARRT();
            onPropertyChanged();
        }

    }
    #endregion
    #endregion

    #region Optimiser Candidate
    /// <summary>
    /// Optimiser Defines a Cadinate Created by 
    /// Optimiser Class Contains Information
    /// About the Candidate.
    /// </summary>
    [Description("Gear Set Optimiser Candidate")]
    public sealed class CEU : OMU<PFG, CEU>, IDisposable
    {
        /// <summary>
        /// Exposes UTM as an expandable property; derived return types are not inspected.
        /// </summary>
        [ExpandablePropertyAttribute("Candidate", DoNotInspectDerivedPropertyReturnTypes = true)]
        public override PFG MBV { get { return UTM; } }

        /// <summary>
        /// This Constructor creates a candidate
        /// from the optimiser
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="calc"></param>
        /// <param name="optimiser"></param>
        public CEU(PFG variable, FQG calc, PEU optimiser) : base(variable, calc, optimiser) { }

        [SFL("Add Design", new UVL[] { })]
        public override FOV EBV => new FOV(AddCopiedDesign, "Add");

        private void AddCopiedDesign()
        {
            // Works on MFW of MJY() taken from the candidate's design and sets WVRT false on it
            // before naming.
            var copied_design = MBV.MJY().MFW;
            copied_design.WVRT = false;
            // Select is deferred, so the names in DHV are read when CU enumerates them, which is
            // before GHV adds the copy.
            var current_names = YERT.DHV.Select(x => x.Name);
            // The name passed to CU is built as "<CSO name> - <candidate name> from DSS"; for
            // example, "Set A" and "Candidate 3" give "Set A - Candidate 3 from DSS". CU also
            // receives the existing names, a space and a current-culture comparison.
            copied_design.Name = (YERT.CSO.Name + " - " + Name + " from DSS").CU(current_names, ' ', StringComparison.CurrentCulture);
            YERT.GHV(copied_design);
        }
    }
    #endregion
}
