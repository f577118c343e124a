using System;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A property's label given by name: its display name, abbreviation (symbol), units and XML
    /// setting options; the SFL label the program reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class CALLEMEXAttribute : SFL
    {
        public CALLEMEXAttribute()
            : base(null)
        {
        }

        public string DisplayName
        {
            get => Name;
            set => Name = value;
        }

        public string Abbreviation
        {
            get => Symbol;
            set => Symbol = value;
        }

        public MeasurementType UnitsType
        {
            get => MeasurementType;
            set => MeasurementType = value;
        }

        // The XML settings (XMLSettingOption) that change how the value is read and shown.
        public string[] Options { get; set; }
    }
}
