using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ReportedPropertyAttribute : SFL
    {
        public ReportedPropertyAttribute(string name, ReportOption[] options)
            : base(name)
        {
            Options = options;
        }

        public ReportedPropertyAttribute(string name, string symbol, MeasurementType measurementType, ReportOption[] options)
            : base(name, symbol, measurementType)
        {
            Options = options;
        }

        public ReportedPropertyAttribute(string name, PropertyFlag[] flags)
            : base(name)
        {
            Flags = flags;
        }

        public ReportedPropertyAttribute(string name, MeasurementType measurementType, PropertyFlag[] flags)
            : base(name, measurementType)
        {
            Flags = flags;
        }

        public ReportedPropertyAttribute(string name, string symbol, MeasurementType measurementType, PropertyFlag[] flags)
            : base(name, symbol, measurementType)
        {
            Flags = flags;
        }

        public ReportOption[] Options { get; } = new ReportOption[0];

        public PropertyFlag[] Flags { get; } = new PropertyFlag[0];
    }
}
