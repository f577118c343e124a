/*
 * Names a property by a path of property names from an owner type and records the type reached at
 * each step in OwnerTypes. The public constructor works these out by reflection, stopping with
 * null where a step is not found. Value type, unit and applicability are read from the last owner
 * type and the final name. TryGetDoubleValue walks the same path on a live object, and ReadFromXml
 * rebuilds a property from saved owner types and a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace CALLEMEX.Utility.Property
{
    public class ReportableProperty
    {
        /// <summary>
        /// Includes non-public instance properties, so private steps in a path are found too.
        /// </summary>
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        public ReportableProperty(Type ownerType, IEnumerable<string> path)
            : this(OwnersAlong(ownerType, path.ToList()), path.ToList())
        {
        }

        private ReportableProperty(IList<Type> ownerTypes, IList<string> path)
        {
            // Both lists are copied and made read-only, so callers cannot change them afterwards.
            OwnerTypes = ownerTypes.ToList().AsReadOnly();
            Path = path.ToList().AsReadOnly();
        }

        public IList<Type> OwnerTypes { get; }

        public IList<string> Path { get; }

        public Type OwnerType => OwnerTypes[0];

        /// <summary>
        /// An empty path makes this index out of range and throw.
        /// </summary>
        public string Name => Path[Path.Count - 1];

        /// <summary>
        /// Null when a type along the path could not be resolved.
        /// </summary>
        public Type ValueType => Find(OwnerTypes[OwnerTypes.Count - 1], Name)?.PropertyType;

        // The quantity that the value is shown in, or null for a value without unit.
        public GFV GetUnit()
        {
            CALLEMEX.SFL label = Find(OwnerTypes[OwnerTypes.Count - 1], Name)?.GetCustomAttribute<CALLEMEX.SFL>(true);
            return label == null ? null : SCV.For(label.MeasurementType);
        }

        private static List<Type> OwnersAlong(Type ownerType, IList<string> path)
        {
            var owners = new List<Type> { ownerType };
            // Adds one owner for each step but the last: path A.B.C from T gives [T, type of A,
            // type of B]. A missing step adds null and ends the loop, so OwnerTypes can be shorter
            // than the path.
            for (int i = 0; i < path.Count - 1 && owners[i] != null; i++)
                owners.Add(owners[i].GetProperty(path[i], Flags)?.PropertyType);
            return owners;
        }

        private static PropertyInfo Find(Type type, string name) => type?.GetProperty(name, Flags);

        public bool AppliesTo(object owner)
        {
            // Steps are looked up from the owner's run-time type, so a first step declared only on
            // a subclass still applies.
            if (owner == null || !OwnerType.IsInstanceOfType(owner))
                return false;
            Type type = owner.GetType();
            foreach (string step in Path)
            {
                PropertyInfo property = Find(type, step);
                if (property == null)
                    return false;
                type = property.PropertyType;
            }
            return true;
        }

        public ReportableProperty GetReportablePropertyOfType(Type type, bool searchByName)
        {
            var candidate = new ReportableProperty(type, Path);
            // First tries the same path on the new type; every owner must resolve and the last
            // must have Name.
            if (candidate.OwnerTypes.All(t => t != null) && Find(candidate.OwnerTypes.Last(), Name) != null)
                return candidate;
            // Otherwise, when searchByName is set, falls back to a one-step property found by Name
            // alone; null when neither works.
            if (searchByName && Find(type, Name) != null)
                return new ReportableProperty(type, new[] { Name });
            return null;
        }

        public bool TryGetDoubleValue(object owner, out double value, bool allowNaN)
        {
            value = double.NaN;
            object current = owner;
            foreach (string step in Path)
            {
                // A null value partway along the path makes the next lookup fail, so the method
                // returns false.
                PropertyInfo property = Find(current?.GetType(), step);
                if (property == null)
                    return false;
                current = property.GetValue(current, null);
            }
            // Strings and booleans are refused even though they are IConvertible.
            if (!(current is IConvertible convertible) || current is string || current is bool)
                return false;
            // Converted with a null format provider: an int 3 gives 3.0.
            value = convertible.ToDouble(null);
            // A NaN result counts as success only when allowNaN is set.
            return allowNaN || !double.IsNaN(value);
        }

        public static ReportableProperty ReadFromXml(XmlElement element)
        {
            var children = element.ChildNodes.OfType<XmlElement>().ToList();
            List<Type> owners = children.Where(e => e.Name == "OwnerType")
                .Select(e => Type.GetType(e.InnerText) ?? typeof(ReportableProperty).Assembly.GetType(e.InnerText))
                .ToList();
            string name = children.FirstOrDefault(e => e.Name == "Name")?.InnerText;
            // All OwnerType elements are kept in order, but the path holds only Name, so ValueType
            // and GetUnit look Name up on the last owner type listed.
            if (owners.Count == 0 || owners.Contains(null) || name == null)
                throw new FormatException("The property definition in " + element.Name + " names no known owner type and property.");
            return new ReportableProperty(owners, new[] { name });
        }
    }
}
