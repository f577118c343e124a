using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Design space search strategy: the design variables that a search varies and the targets
    /// that it aims for.
    /// </summary>
    public class ZDN : XTW<YGW>
    {
        private readonly List<HDN> variables = new List<HDN>();

        private readonly List<DDN> targets = new List<DDN>();

        public ZDN()
        {
        }

        public ZDN(ZDN source) : base(source)
        {
            variables.AddRange(source.variables);
            targets.AddRange(source.targets);
            EAUG.AddRange(source.EAUG.Select(chart => new WGN(chart)));
        }

        // The design variables.
        public IReadOnlyList<HDN> PropertiesList => variables;

        // The targets.
        public IReadOnlyList<DDN> TargetsList => targets;

        // The charts that the search shows.
        public List<WGN> EAUG { get; } = new List<WGN>();

        public void DAUG(HDN variable)
        {
            variables.Add(variable);
            OnChanged();
        }

        public void MAUG(DDN target)
        {
            targets.Add(target);
            OnChanged();
        }

        /// <summary>
        /// Makes the input setters of the search: one for each value that a variable's path reaches
        /// in a design made with create (started from the object that root gives), with the values
        /// that the variable gives it, keyed by key (from the value's path), else by the variable. The design is
        /// released with dispose afterwards unless setters start from it.
        /// </summary>
        public List<PGN<T>> VYV<T, TRoot>(TaskProgress progress, Func<T> create, Func<T, TRoot> root, Action<T> dispose, Func<ATL, object> key = null) where T : class
        {
            var setters = new List<PGN<T>>();
            T design = create();
            try
            {
                using (TaskProgress task = progress.CreateNewTask("Creating Input Setters", variables.Count, true))
                {
                    foreach (HDN variable in variables)
                    {
                        object start = root(design);
                        List<ATL> leaves = variable.NORT.RPY(start, true).ZRRG(false).ToList();
                        for (int i = 0; i < leaves.Count; i++)
                        {
                            // An overridable value (a dedendum factor) is varied as its value.
                            if (!(Number(leaves[i].VIY) is IConvertible current))
                            {
                                continue;
                            }

                            int index = i;
                            HDN input = variable;
                            // Where the path reaches several values (e.g. one on each gear), the prefix numbers them.
                            string prefix = leaves.Count > 1 ? "#" + (i + 1) : string.Empty;
                            setters.Add(new PGN<T>(variable, start, key == null ? variable : key(leaves[i]), prefix, Values(variable, current.ToDouble(null)),
                                d => ValueAt(input, root(d), index),
                                (d, value) => input.NORT.SetValueAt(root(d), index, value)));
                        }

                        task.IncrementProgress();
                    }
                }
            }
            finally
            {
                // The setters start from the design (their paths are walked from it again), so it is
                // released only when none does.
                if (setters.Count == 0)
                {
                    dispose(design);
                }
            }

            return setters;
        }

        private static double ValueAt(HDN variable, object start, int index)
        {
            object value = Number(variable.NORT.RPY(start, true).IPY.ElementAtOrDefault(index));
            return value is IConvertible number ? number.ToDouble(null) : double.NaN;
        }

        private static object Number(object value) => value is Utility.Property.OverridableBase<double> overridable ? overridable.Value : value;

        /// <summary>
        /// The values a variable gives: OQB values evenly from BEY below to ZEY above the current value, OQB
        /// values from BEY below it in steps of YEY, or OQB values of the current value changed
        /// over a percentage range.
        /// </summary>
        private static IEnumerable<double> Values(HDN variable, double current)
        {
            int count = Math.Max(variable.OQB, 1);
            // The bounds and the step are in the unit the property is shown in (degrees for an
            // angle, millimetres for a length), BEY below and ZEY above the current value: the
            // helix 15 below and 5 above, the centre distance in steps of 2 mm from the current one.
            GFV unit = variable.NORT.RIY();
            double shown = unit == null ? current : unit.QXY(current);
            IEnumerable<double> values;
            switch (variable.WEY)
            {
                case SpecifyOptimisationInputAs.Percentage:
                    if (variable.LEY == null)
                    {
                        return new[] { current };
                    }

                    return MathUtility.DoubleRange.GriddedValues(variable.LEY.Min, variable.LEY.Max, count - 1)
                        .Select(percent => current * (1.0 + percent / 100.0)).ToList();
                case SpecifyOptimisationInputAs.BoundsAndVector:
                    // OQB values from the lower bound in steps of YEY, stopping at the upper bound
                    // when one is given.
                    var stepped = new List<double>();
                    for (int i = 0; i < count; i++)
                    {
                        double value = shown - variable.BEY + i * variable.YEY;
                        if (variable.ZEY > 0 && value > shown + variable.ZEY + 1e-9 * Math.Abs(variable.YEY))
                        {
                            break;
                        }

                        stepped.Add(value);
                    }

                    values = stepped;
                    break;
                default:
                    values = MathUtility.DoubleRange.GriddedValues(shown - variable.BEY, shown + variable.ZEY, count - 1);
                    break;
            }

            return values.Select(value => unit == null ? value : unit.RXY(value)).ToList();
        }
    }
}
