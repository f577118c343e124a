/*
 * Settings objects saved as XML under the user's application data folder, in
 * CALLEMEX/Settings/<fileName>.xml. A new instance loads its persisted fields on construction,
 * while the copy constructor copies them from another instance without reading the disk. Persisted
 * fields are the instance fields marked BJV, from the runtime type up to but not including YJV.
 * ZFY saves, then raises property change, then SettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    public abstract class YJV : HDV
    {
        protected YJV()
        {
            // Runs from the base constructor, after the derived field initialisers but before the
            // derived constructor bodies. Loaded values therefore override initialisers but can be
            // overwritten by a constructor body, and the fileName override must not depend on
            // anything that a body sets.
            Load();
        }

        protected YJV(YJV source)
        {
            // The copy is shallow: reference-type fields end up shared with source. source must
            // have these fields, which means the same type or a subtype, or GetValue throws.
            foreach (FieldInfo field in PersistedFields(GetType()))
                field.SetValue(this, field.GetValue(source));
        }

        protected abstract string fileName { get; }

        protected virtual string legacyFileName => null;

        public abstract UpdateRequirements DefaultUpdateRequirement { get; }

        public event Action<YJV, UpdateRequirements> SettingsChanged;

        private static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CALLEMEX", "Settings");

        private static string FileFor(string name) => Path.Combine(Folder, name + ".xml");

        private static IEnumerable<FieldInfo> PersistedFields(Type type)
        {
            // DeclaredOnly while walking up the base types is what finds private fields declared
            // in base classes, which a single GetFields call on the derived type does not return.
            for (; type != null && type != typeof(YJV); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(BJV), true))
                        yield return field;
        }

        public virtual void Load()
        {
            string file = FileFor(fileName);
            // The legacy file is read only when the current one is missing; with neither present,
            // every field keeps its value.
            if (!File.Exists(file) && legacyFileName != null)
                file = FileFor(legacyFileName);
            if (!File.Exists(file))
                return;
            var document = new XmlDocument();
            document.Load(file);
            foreach (FieldInfo field in PersistedFields(GetType()))
            {
                // Looks up the first child of the root whose name is the field's BJV name. The
                // root's own name is ignored, and a missing element leaves the field unchanged.
                XmlElement element = document.DocumentElement?[field.GetCustomAttribute<BJV>(true).Name];
                TypeConverter converter = TypeDescriptor.GetConverter(field.FieldType);
                if (element != null && converter.CanConvertFrom(typeof(string)))
                    field.SetValue(this, converter.ConvertFromInvariantString(element.InnerText));
            }
        }

        private void Save()
        {
            var document = new XmlDocument();
            // The root element is named after fileName, so fileName must be a valid XML name or
            // CreateElement throws.
            XmlElement root = document.AppendChild(document.CreateElement(fileName)) as XmlElement;
            foreach (FieldInfo field in PersistedFields(GetType()))
            {
                object value = field.GetValue(this);
                TypeConverter converter = TypeDescriptor.GetConverter(field.FieldType);
                // Null values and types without a string converter are not written, so the next
                // Load leaves those fields at their defaults.
                if (value == null || !converter.CanConvertTo(typeof(string)))
                    continue;
                root.AppendChild(document.CreateElement(field.GetCustomAttribute<BJV>(true).Name)).InnerText = converter.ConvertToInvariantString(value);
            }
            Directory.CreateDirectory(Folder);
            document.Save(FileFor(fileName));
        }

        protected void ZFY(UpdateRequirements requirement)
        {
            // Saving first means a handler that builds a new instance, which loads from the file,
            // already sees the new values.
            Save();
            onPropertyChanged();
            SettingsChanged?.Invoke(this, requirement);
        }
    }
}
