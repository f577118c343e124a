using System;
using System.Linq;
using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// A property of a target type, read from objects by reflection.
    /// </summary>
    public sealed class PropertyStub
    {
        public PropertyStub(Type targetType, PropertyInfo property, bool targetGuaranteedToBeSameType)
        {
            TargetType = targetType;
            Property = property;
            TargetGuaranteedToBeSameType = targetGuaranteedToBeSameType;
        }

        public Type TargetType { get; }

        public PropertyInfo Property { get; }

        public bool TargetGuaranteedToBeSameType { get; }

        public string Name => Property.Name;

        public Type PropertyType => Property.PropertyType;

        public bool AppliesTo(object target) => target != null && Property.DeclaringType.IsInstanceOfType(target);

        /// <summary>
        /// The property of the same name and type on the given type, or null.
        /// </summary>
        public PropertyStub GetFirstMatchingProperty(Type type, bool includeInherited)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (includeInherited ? 0 : BindingFlags.DeclaredOnly);
            PropertyInfo match = type.GetProperties(flags).FirstOrDefault(p => p.Name == Name && p.PropertyType == PropertyType && p.CanRead);
            return match == null ? null : new PropertyStub(type, match, true);
        }

        public bool TryGetValue(object target, out object value, bool throwOnError)
        {
            try
            {
                value = Property.GetValue(target);
                return true;
            }
            catch (Exception) when (!throwOnError)
            {
                value = null;
                return false;
            }
        }

        /// <summary>
        /// The quantity that the property's value is shown in, or null for a value without unit.
        /// </summary>
        public GFV GetUnitInfo()
        {
            SFL label = Property.GetCustomAttribute<SFL>(true);
            return label == null ? null : SCV.For(label.MeasurementType);
        }

        public override string ToString() => TargetType.Name + "." + Name;
    }
}
