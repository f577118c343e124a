using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// Settings shared by the whole program, under the names the settings classes use. The saved
    /// members are the fields marked with a BJV attribute.
    /// </summary>
    public abstract class CALLEMEXSharedSettings : YJV
    {
        protected CALLEMEXSharedSettings()
        {
        }

        protected CALLEMEXSharedSettings(CALLEMEXSharedSettings other) : base(other)
        {
        }

        // Saved in a file named after the settings class; a change needs a recalculation unless a
        // settings class says otherwise.
        protected override string fileName => GetType().Name;

        public override UpdateRequirements DefaultUpdateRequirement => UpdateRequirements.Calculation;

        private IEnumerable<FieldInfo> SavedFields()
        {
            for (Type type = GetType(); type != null && type != typeof(YJV); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(BJV), true))
                        yield return field;
        }

        // Reads each saved member from the child element of its name; members without one keep
        // their value.
        public virtual void ReadFromXml(XmlElement element)
        {
            foreach (FieldInfo field in SavedFields())
            {
                XmlElement child = element[field.GetCustomAttribute<BJV>(true).Name];
                TypeConverter converter = TypeDescriptor.GetConverter(field.FieldType);
                if (child != null && converter.CanConvertFrom(typeof(string)))
                    field.SetValue(this, converter.ConvertFromInvariantString(child.InnerText));
            }
        }

        protected bool HasSameValuesAs(CALLEMEXSharedSettings source) =>
            source.GetType() == GetType() && SavedFields().All(field => Equals(field.GetValue(this), field.GetValue(source)));

        protected void CopyValuesFrom(CALLEMEXSharedSettings source)
        {
            foreach (FieldInfo field in SavedFields())
                field.SetValue(this, field.GetValue(source));
        }

        public virtual void CopyFrom(CALLEMEXSharedSettings source, UpdateRequirements updateRequirement)
        {
            if (HasSameValuesAs(source))
                return;
            CopyValuesFrom(source);
            OnPropertyChanged(updateRequirement);
        }

        protected void OnPropertyChanged(UpdateRequirements updateRequirement)
        {
            ZFY(updateRequirement);
            OnSettingsChanged();
        }

        // A change of one setting from an old to a new value.
        protected void OnPropertyChanged<T>(UpdateRequirements updateRequirement, T oldValue, T newValue)
        {
            if (!Equals(oldValue, newValue))
                OnPropertyChanged(updateRequirement);
        }

        protected virtual void OnSettingsChanged()
        {
        }
    }
}
