using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// One way of giving a tooth thickness, with a value for each tolerance measurement: the
    /// owner's (DTM) tooth measured this way, overridden where the owner's user gives that
    /// measurement this way. Setting a value specifies it (DTM.YGXT).
    /// </summary>
    public class JGM<T> : DynamicReportableProperty, CLU
    {
        public JGM(ThicknessType type, object owner)
        {
            Type = type;
            Owner = owner;
        }

        public ThicknessType Type { get; }

        public object Owner { get; }

        private DTM Specification => (DTM)Owner;

        public Overridable<double> this[ToleranceMeasurement measurement]
        {
            get
            {
                double value = Specification.IFL(Type, measurement);
                var result = new Overridable<double>
                {
                    Overridden = PKL(measurement),
                    OverrideValue = value,
                };
                result.SetCalculatedValue(value, Specification.TCL(measurement));
                return result;
            }
            set
            {
                Specification.YGXT(Type, measurement, value.Overridden, OverridableBase<double>.TGUG(value));
                MSW();
            }
        }

        /// <summary>
        /// True when the owner's user gives <paramref name="measurement"/> this way.
        /// </summary>
        public bool PKL(ToleranceMeasurement measurement) => Specification.CCXT[measurement] == Type;

        // The mean metal thickness (the finish stock and the ball size are worked out from it).
        public Overridable<double> ROXT
        {
            get => this[ToleranceMeasurement.MeanMetal];
            set => this[ToleranceMeasurement.MeanMetal] = value;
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

        // The nominal thickness this way (the profile shift coefficient the design is set to).
        public Overridable<double> JOXT
        {
            get => this[ToleranceMeasurement.Nominal];
            set => this[ToleranceMeasurement.Nominal] = value;
        }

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
