using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// One way of giving a tooth thickness, with a value for each tolerance measurement.
    /// </summary>
    public class JGM<T> : DynamicReportableProperty, CLU
    {
        private readonly Dictionary<ToleranceMeasurement, Overridable<double>> values = new Dictionary<ToleranceMeasurement, Overridable<double>>();

        public JGM(ThicknessType type, object owner)
        {
            Type = type;
            Owner = owner;
        }

        public ThicknessType Type { get; }

        public object Owner { get; }

        public Overridable<double> this[ToleranceMeasurement measurement]
        {
            get => values.TryGetValue(measurement, out Overridable<double> value) ? value : new Overridable<double>();
            set
            {
                values[measurement] = value;
                MSW();
            }
        }

        /// <summary>
        /// True when a value is held for <paramref name="measurement"/>.
        /// </summary>
        public bool PKL(ToleranceMeasurement measurement) => values.ContainsKey(measurement);

        public Overridable<double> ROXT
        {
            get => this[ToleranceMeasurement.Nominal];
            set => this[ToleranceMeasurement.Nominal] = value;
        }

        public Overridable<double> QOXT
        {
            get => this[ToleranceMeasurement.MaximumMetal];
            set => this[ToleranceMeasurement.MaximumMetal] = value;
        }

        public Overridable<double> KOXT
        {
            get => this[ToleranceMeasurement.MinimumMetal];
            set => this[ToleranceMeasurement.MinimumMetal] = value;
        }

        public Overridable<double> GZTT
        {
            get => this[ToleranceMeasurement.Tolerance];
            set => this[ToleranceMeasurement.Tolerance] = value;
        }

        // The value given for this thickness type (the profile shift coefficient the design is set to).
        public Overridable<double> JOXT
        {
            get => jo;
            set
            {
                jo = value;
                MSW();
            }
        }

        private Overridable<double> jo = new Overridable<double>();

        public Overridable<double> COXT
        {
            get => co;
            set
            {
                co = value;
                MSW();
            }
        }

        private Overridable<double> co = new Overridable<double>();

        // The mean of the upper and lower allowances.
        public Overridable<double> MeanAverage
        {
            get => this[ToleranceMeasurement.AverageAllowance];
            set => this[ToleranceMeasurement.AverageAllowance] = value;
        }

        public Overridable<double> EOXT
        {
            get => this[ToleranceMeasurement.MinimumThicknessReduction];
            set => this[ToleranceMeasurement.MinimumThicknessReduction] = value;
        }
    }
}
