/*
 * Defines the label attribute holding a display name, symbol, measurement type and UVL features,
 * and finds labels by reflection. Every constructor funnels into the four-argument one, the
 * name-and-features forms first reading a leading unit code through Measurement and Licensed.
 * Labels enumerates a type's labelled properties and binds each attribute to its PropertyInfo,
 * which VG, AllAttributes and the ED, QD and FD lookups rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class SFL : NFL
    {
        // Where a label gives no MeasurementType, a UVL in its place is the value's measurement (Length, Temperature, ...), the
        // features following it; where it gives one, every UVL after it is a feature.
        public SFL(string name, params UVL[] features)
            : this(name, null, Measurement(features), Licensed(features))
        {
        }

        public SFL(string name, string symbol, params UVL[] features)
            : this(name, symbol, Measurement(features), Licensed(features))
        {
        }

        public SFL(string name, MeasurementType measurementType, params UVL[] features)
            : this(name, null, measurementType, features)
        {
        }

        /// <summary>
        /// Features are kept whole here: a leading unit code is not read, and the measurement stays
        /// None.
        /// </summary>
        public SFL(string name, PropertyRestrictions restrictions, params UVL[] features)
            : this(name, null, MeasurementType.None, features)
        {
            Restrictions = restrictions;
        }

        /// <summary>
        /// A null symbol becomes empty and a null features array an empty one, so construction
        /// leaves neither null.
        /// </summary>
        public SFL(string name, string symbol, MeasurementType measurementType, params UVL[] features)
        {
            Name = name;
            Symbol = symbol ?? string.Empty;
            MeasurementType = measurementType;
            Features = features ?? new UVL[0];
        }

        // The UVL codes that name a measurement, not a licence feature, and the measurement each is.
        private static readonly Dictionary<UVL, MeasurementType> Units = new Dictionary<UVL, MeasurementType>
        {
            [UVL.L] = MeasurementType.LengthShort, [UVL.LS] = MeasurementType.Length, [UVL.F] = MeasurementType.Temperature,
            [UVL.H] = MeasurementType.TemperatureDifference, [UVL.X] = MeasurementType.SafetyFactor, [UVL.P] = MeasurementType.Stress,
            [UVL.B] = MeasurementType.StiffnessPerUnitFaceWidth, [UVL.I] = MeasurementType.Time, [UVL.D] = MeasurementType.Density,
            [UVL.FL] = MeasurementType.ForcePerUnitLength, [UVL.M] = MeasurementType.Torque, [UVL.N] = MeasurementType.RotationSpeed,
            [UVL.G] = MeasurementType.RelativeMassPerUnitFaceWidth, [UVL.V] = MeasurementType.Text,
            [UVL.PVC] = MeasurementType.PressureViscosityCoefficient, [UVL.KCV] = MeasurementType.DynamicViscosity, [UVL.TEF] = MeasurementType.Factor
        };

        private static MeasurementType Measurement(UVL[] features) =>
            features != null && features.Length > 0 && Units.TryGetValue(features[0], out MeasurementType type) ? type : MeasurementType.None;

        /// <summary>
        /// Drops the first code exactly when Measurement used it, so the two always agree;
        /// otherwise the array, or null, comes back unchanged.
        /// </summary>
        private static UVL[] Licensed(UVL[] features) =>
            features != null && features.Length > 0 && Units.ContainsKey(features[0]) ? features.Skip(1).ToArray() : features;

        public new string Name { get; protected set; }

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

        /// <summary>
        /// Kept in the base Member; null until Labels binds the label, or when Member holds
        /// something other than a PropertyInfo.
        /// </summary>
        public PropertyInfo PropertyInfo { get => Member as PropertyInfo; private set => Member = value; }

        public IEnumerable<Attribute> AllAttributes => PropertyInfo == null ? Enumerable.Empty<Attribute>() : PropertyInfo.GetCustomAttributes(true).Cast<Attribute>();

        public string DescriptionWithHTMLUnits
        {
            get
            {
                // When SCV.For yields null, units is null and only Name is returned; otherwise
                // Name, a space and the bracketed HTML symbol.
                string units = SCV.For(MeasurementType)?.QMQG.HTMLSymbolWithBrackets;
                return string.IsNullOrEmpty(units) ? Name : Name + " " + units;
            }
        }

        /// <summary>
        /// Needs PropertyInfo set, as on labels from ED, QD or FD; on an unbound label it throws
        /// NullReferenceException.
        /// </summary>
        public object VG(object owner) => PropertyInfo.GetValue(owner, null);

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        private static IEnumerable<SFL> Labels(Type type, bool inherited)
        {
            foreach (PropertyInfo property in type.GetProperties(inherited ? Flags : Flags | BindingFlags.DeclaredOnly))
            {
                // Any attribute deriving from SFL counts, and only the first is used per property.
                SFL label = property.GetCustomAttributes(typeof(SFL), true).OfType<SFL>().FirstOrDefault();
                if (label == null)
                    continue;
                // GetCustomAttributes builds fresh attribute instances on each call, so this
                // binding ties the instance to this property alone; because the method yields
                // lazily, binding happens only as items are enumerated.
                label.PropertyInfo = property;
                yield return label;
            }
        }

        // The label of that name (or of the property of that name) on the type, null where it has none, as its callers test.
        public static SFL ED(Type type, string name) =>
            Labels(type, true).FirstOrDefault(a => a.Name == name) ?? Labels(type, true).FirstOrDefault(a => a.PropertyInfo.Name == name);

        public static SFL ED(object owner, string name) => ED(owner.GetType(), name);

        public static IEnumerable<string> QD(object owner, bool inherited = true) => Labels(owner.GetType(), inherited).Select(a => a.PropertyInfo.Name).Distinct();

        /// <summary>
        /// A property qualifies only when its declared type equals one of propertyTypes exactly;
        /// derived types don't match.
        /// </summary>
        public static IEnumerable<SFL> FD(object owner, PropertyRequirements requirements, Type[] propertyTypes) =>
            Labels(owner.GetType(), true).Where(a => propertyTypes.Contains(a.PropertyInfo.PropertyType));
    }
}
