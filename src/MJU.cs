using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A chart of the candidates of a design space search: the properties of its three axes, its
    /// bars, the bar and line graph made of them, and the sliders of the inputs.
    /// </summary>
    [Description("Chart Information")]
    public abstract class MJU<P, TT> : HDV, IDisposable where P : YRG where TT : OMU<P, TT>
    {
        private readonly List<KEU<P, TT>> bars = new List<KEU<P, TT>>();

        private List<LEU<P, TT>> sliders = new List<LEU<P, TT>>();

        private REU<P, TT> lineGraph;

        /// <summary>
        /// A chart of the strategy's first three variables (or of properties QBV picks) with a bar
        /// for each variable.
        /// </summary>
        protected MJU(NMU<P, TT> optimiser)
        {
            Optimiser = optimiser;
            ZDN strategy = optimiser.DesignSpaceSearchStrategy;
            if (strategy == null || strategy.PropertiesList.Count < 3)
            {
                Fallback();
            }
            else
            {
                PQRT = Resolve(strategy.PropertiesList[0].NORT, 0);
                NQRT = Resolve(strategy.PropertiesList[1].NORT, 0);
                OQRT = Resolve(strategy.PropertiesList[2].NORT, 0);
                // One axis without data and all three are replaced.
                if (!PQRT.VRRG || !NQRT.VRRG || !OQRT.VRRG)
                {
                    Fallback();
                }
            }

            SQRT(PQRT);
            SQRT(NQRT);
            SQRT(OQRT);
            if (strategy != null)
            {
                foreach (HDN variable in strategy.PropertiesList)
                {
                    AddBar(Resolve(variable.NORT, 0));
                }
            }

            ARRT();
            CreateSliders();
        }

        /// <summary>
        /// The chart a strategy asks for. Where two axes share a property they take its next values.
        /// </summary>
        protected MJU(WGN information, NMU<P, TT> optimiser)
        {
            Optimiser = optimiser;
            Name = information.Name;
            PQRT = Resolve(information.AxisPropertyX, 0);
            NQRT = Resolve(information.AxisPropertyY, information.AxisPropertyX == information.AxisPropertyY ? 1 : 0);
            int z = (information.AxisPropertyX == information.AxisPropertyZ ? 1 : 0) + (information.AxisPropertyY == information.AxisPropertyZ ? 1 : 0);
            OQRT = Resolve(information.AxisPropertyZ, z);
            IsBarChart = information.IsBarChart;
            if (IsBarChart)
            {
                foreach (ATL bar in information.Bars)
                {
                    AddBar(Resolve(bar, 0));
                }
            }

            ARRT();
            CreateSliders();
        }

        /// <summary>
        /// The optimiser whose candidates are shown.
        /// </summary>
        [ExpandableProperty("Optimiser")]
        public NMU<P, TT> Optimiser { get; }

        /// <summary>
        /// True for a bar and line chart, false for a scatter chart.
        /// </summary>
        [SFL("Bar Chart?")]
        public bool IsBarChart { get; set; }

        /// <summary>
        /// The property of the x axis.
        /// </summary>
        [SFL("X-Axis Property")]
        public ATL PQRT { get; set; }

        /// <summary>
        /// The property of the y axis.
        /// </summary>
        [SFL("Y-Axis Property")]
        public ATL NQRT { get; set; }

        /// <summary>
        /// The property of the z axis.
        /// </summary>
        [SFL("Z-Axis Property")]
        public ATL OQRT { get; set; }

        /// <summary>
        /// The values of the x axis over the candidates.
        /// </summary>
        [SFL("X-Axis Chart Property")]
        public ATL ChartPropertyX => BQRT(PQRT);

        /// <summary>
        /// The values of the y axis over the candidates.
        /// </summary>
        [SFL("Y-Axis Chart Property")]
        public ATL ChartPropertyY => BQRT(NQRT);

        /// <summary>
        /// The values of the z axis over the candidates.
        /// </summary>
        [SFL("Z-Axis Chart Property")]
        public ATL ChartPropertyZ => BQRT(OQRT);

        [NamedObjectList("Bars")]
        public IReadOnlyList<KEU<P, TT>> Bars => bars;

        [NamedObjectList("Input Sliders")]
        public IReadOnlyList<LEU<P, TT>> InputSliders => sliders;

        /// <summary>
        /// The largest and smallest value, the title and the shading of each bar.
        /// </summary>
        public DVV BarChartInformation => lineGraph?.QT;

        /// <summary>
        /// The selected candidate on each bar, scaled to the bar.
        /// </summary>
        public List<Tuple<double, double>> LineInformation => lineGraph?.RT;

        /// <summary>
        /// The original design on each bar, scaled to the bar.
        /// </summary>
        public List<Tuple<double, double>> OriginalDesignInformation => lineGraph?.KT;

        [SFL("Add Bar")]
        public FOV AddBarCommand => new FOV(AddFirstVariableBar, "Add");

        [SFL("Remove Chart")]
        public FOV RemoveChart => new FOV(Remove, "Remove");

        /// <summary>
        /// A property of a design as a chart path over the candidates.
        /// </summary>
        public abstract ATL JBV(ATL property);

        /// <summary>
        /// Picks the axes when the strategy gives none that can be plotted.
        /// </summary>
        protected abstract void QBV();

        /// <summary>
        /// The loads or designs that the axes are picked from.
        /// </summary>
        protected abstract GGL<PFG> RBV();

        /// <summary>
        /// The chart path of a property, null for none.
        /// </summary>
        public ATL BQRT(ATL property) => property == null ? null : JBV(property);

        /// <summary>
        /// Lets only numbers through a path, as only they can be plotted.
        /// </summary>
        public static void SQRT(ATL property)
        {
            if (property?.LPY is DGL filter)
            {
                filter.AllowedTypes = new[] { typeof(double), typeof(int), typeof(double?) };
            }
        }

        /// <summary>
        /// Builds the bar and line graph again from the bars.
        /// </summary>
        public void ARRT()
        {
            lineGraph = bars.Count == 0 ? null : new REU<P, TT>(this, bars);
            IRRT();
        }

        /// <summary>
        /// Shows the selected candidate again.
        /// </summary>
        public void IRRT()
        {
            lineGraph?.FT();
            onPropertyChanged();
        }

        /// <summary>
        /// Removes a bar.
        /// </summary>
        public void TRRT(KEU<P, TT> bar) => bars.Remove(bar);

        /// <summary>
        /// The number of the candidate whose inputs match every slider, 0 for none.
        /// </summary>
        public int QRRT()
        {
            if (sliders.Count == 0)
            {
                return 0;
            }

            IReadOnlyList<TT> candidates = Optimiser.AllCandidateDesignsToDisplay;
            if (sliders.Any(slider => slider.RQRT.Count != candidates.Count))
            {
                return 0;
            }

            // Doubles are matched to within 1e-8.
            for (int k = 0; k < candidates.Count; k++)
            {
                if (sliders.All(slider => Math.Abs(slider.RQRT[k] - slider.NOY) < 1e-8))
                {
                    return candidates[k].TJRT;
                }
            }

            return 0;
        }

        /// <summary>
        /// The index-th value's path of a property, started from the original design (the last
        /// one when there are fewer); the path itself when it reaches nothing.
        /// </summary>
        private ATL Resolve(ATL property, int index)
        {
            if (property == null)
            {
                return new GGL<object>();
            }

            ATL path = property.RPY(Optimiser.VURT?.MBV, true);
            List<ATL> leaves = path.ZRRG(false).Where(leaf => leaf.VRRG).ToList();
            return leaves.ElementAtOrDefault(index) ?? leaves.LastOrDefault() ?? path;
        }

        private void Fallback()
        {
            PQRT = PQRT ?? new GGL<object>();
            NQRT = NQRT ?? new GGL<object>();
            OQRT = OQRT ?? new GGL<object>();
            // QBV reads the original design, which exists once the search has run.
            if (Optimiser.VURT != null)
            {
                QBV();
            }
        }

        private void AddBar(ATL property)
        {
            if (!property.VRRG)
            {
                return;
            }

            SQRT(property);
            bars.Add(new KEU<P, TT>(property, this));
        }

        private void AddFirstVariableBar()
        {
            HDN variable = Optimiser.DesignSpaceSearchStrategy?.PropertiesList.FirstOrDefault();
            if (variable != null)
            {
                AddBar(Resolve(variable.NORT, 0));
                ARRT();
            }
        }

        /// <summary>
        /// One slider for each input that takes more than one value and whose rule can be found.
        /// </summary>
        private void CreateSliders()
        {
            sliders = Optimiser.InputSetters.Where(setter => !setter.HXUG && setter.OptimiserInput is QGN input &&
                input.NORT.RPY(setter.DXUG, true).ZRRG(false).Any(rule => rule.IPY.Contains(setter.YFUG)))
                .Select(setter => new LEU<P, TT>(setter, this)).ToList();
        }

        private void Remove()
        {
            Optimiser.GHM.Remove(this);
            Dispose();
            Optimiser.OnChanged();
        }

        public void Dispose()
        {
            foreach (LEU<P, TT> slider in sliders)
            {
                slider.Dispose();
            }

            sliders.Clear();
        }
    }
}
