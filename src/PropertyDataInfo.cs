using System.ComponentModel;
using System.Reflection;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // A property of a result row as it is reported: its name, measurement and value.
    public sealed class PropertyDataInfo
    {
        private PropertyDataInfo(PropertyInfo property)
        {
            PropertyInfo = property;
            var label = property.GetCustomAttribute<SFL>(true);
            LocalisedName = label?.Name ?? property.GetCustomAttribute<DescriptionAttribute>(true)?.Description ?? property.Name;
            Measurement = label?.MeasurementType ?? default(MeasurementType);
        }

        // Null when the object has no property of that name.
        public static PropertyDataInfo GetPropertyDataInfo(object item, string propertyName)
        {
            PropertyInfo property = item?.GetType().GetProperty(propertyName);
            return property == null ? null : new PropertyDataInfo(property);
        }

        public PropertyInfo PropertyInfo { get; }

        public string LocalisedName { get; }

        public MeasurementType Measurement { get; }

        public object GetValue(object item) => PropertyInfo.GetValue(item);
    }
}
