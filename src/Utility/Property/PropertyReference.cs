using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CALLEMEX.Utility.Property
{
    // A property of an object, reached from the root object of a property path.
    public sealed class PropertyReference
    {
        public PropertyReference(object owner, PropertyInfo property, object root = null)
        {
            Owner = owner;
            Property = property;
            Root = root ?? owner;
        }

        public object Owner { get; }

        public PropertyInfo Property { get; }

        public object Root { get; }

        public string Name => Property.Name;

        public object Value => Property.GetValue(Owner);

        // The public properties of an object; with browsableOnly, those not marked [Browsable(false)].
        public static IEnumerable<PropertyReference> GetAll(object owner, bool browsableOnly) =>
            owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && (!browsableOnly || p.GetCustomAttribute<BrowsableAttribute>(true)?.Browsable != false))
                .Select(p => new PropertyReference(owner, p));

        public override string ToString() => Name;
    }
}
