using System;
using System.Linq;
using System.Reflection;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class SFL : Attribute
    {
        public SFL(string name, params UVL[] features)
            : this(name, null, MeasurementType.None, features)
        {
        }

        public SFL(string name, string symbol, params UVL[] features)
            : this(name, symbol, MeasurementType.None, features)
        {
        }

        public SFL(string name, MeasurementType measurementType, params UVL[] features)
            : this(name, null, measurementType, features)
        {
        }

        public SFL(string name, PropertyRestrictions restrictions, params UVL[] features)
            : this(name, null, MeasurementType.None, features)
        {
            Restrictions = restrictions;
        }

        public SFL(string name, string symbol, MeasurementType measurementType, params UVL[] features)
        {
            Name = name;
            Symbol = symbol ?? string.Empty;
            MeasurementType = measurementType;
            Features = features ?? new UVL[0];
        }

        public string Name { get; }

        public string Symbol { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public UVL[] Features { get; }

        public PropertyRestrictions Restrictions { get; }

        public string Shorthand { get; set; }

        public string StringToDisplayIfNaN { get; set; }

        public bool UseRounding { get; set; } = true;

        public bool UseSmallNumberCutOff { get; set; } = true;

        public bool HideName { get; set; }

        public PropertyTraits PropertyTraits { get; set; }

        public static SFL ED(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            SFL label = type.GetProperties(flags)
                .Select(p => p.GetCustomAttribute<SFL>(true))
                .FirstOrDefault(a => a != null && a.Name == name);
            if (label == null)
                throw new ArgumentException("No property of " + type.Name + " is labelled \"" + name + "\".", nameof(name));
            return label;
        }
    }
}
