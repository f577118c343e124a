/*
 * Reads XML back into objects by reflection. UG records the element against the object in the
 * document's QTV. It then takes every BJV-tagged field and property of the object's runtime type
 * and its base types. Simple members are parsed from attributes with Parse. Other members are read
 * from a same-named child element by ReadObject, which fills an existing object or builds one with
 * Create. Format and Parse are the matching culture-invariant text conversions, and NT writes
 * through Format. Most short public methods are alternate names for WT, NT, VT, LT or QTV.For.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.Property;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Reads values and [BJV] members from XML; AUL writes them.
    /// Simple values and lists of them are attributes, other objects child elements.
    /// </summary>
    public static class HRV
    {
        /// <summary>
        /// Selects instance members of any visibility declared on exactly that type. SavedMembers
        /// walks the base types itself, and the constructor lookups remove DeclaredOnly, which also
        /// lets them find non-public constructors.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Creates the element in the owning document, which is P itself when P is the document,
        /// and appends it as P's last child. A document accepts only one root element, so a second
        /// append there throws.
        /// </summary>
        public static XmlElement WT(this XmlNode P, string TT)
        {
            XmlElement element = (P as XmlDocument ?? P.OwnerDocument).CreateElement(TT);
            P.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Alternate names for WT with the same arguments.
        /// </summary>
        public static XmlElement CreateChildElement(XmlNode P, string TT) => WT(P, TT);

        public static XmlElement CreateChild(this XmlNode P, string TT) => WT(P, TT);

        public static XmlElement AddChild(this XmlNode P, string TT) => WT(P, TT);

        public static XmlElement AppendChildElement(this XmlNode P, string TT) => WT(P, TT);

        /// <summary>
        /// Alternate names for QTV.For on a document.
        /// </summary>
        public static QTV HG(this XmlDocument P) => QTV.For(P);

        public static QTV GetTopLevelNode(XmlDocument P) => QTV.For(P);

        public static QTV DataService(this XmlDocument P) => QTV.For(P);

        /// <summary>
        /// When Format gives null, writes nothing and leaves any existing attribute as it was. This
        /// happens for a null value and for an overridable that is not overridden.
        /// </summary>
        public static void NT(this XmlElement P, string TT, object GT)
        {
            string text = Format(GT);
            if (text != null) P.SetAttribute(TT, text);
        }

        public static void WriteValue(XmlElement P, string TT, object GT) => NT(P, TT, GT);

        public static void WriteAttribute(this XmlElement P, string TT, object GT) => NT(P, TT, GT);

        /// <summary>
        /// Returns T's default when the attribute is missing: zero, null, an empty list, or a
        /// non-overridden overridable. Use VT to tell a missing attribute from a default value.
        /// </summary>
        public static T ReadAttribute<T>(this XmlElement P, string TT)
        {
            VT(P, TT, out T value);
            return value;
        }

        /// <summary>
        /// A null element counts as missing. Parse still runs with null text, so GT is a real
        /// default, for example an empty List&lt;int&gt; rather than null. Text that is present but
        /// badly formed makes Parse throw instead of returning false.
        /// </summary>
        public static bool VT<T>(this XmlElement P, string TT, out T GT)
        {
            bool found = P != null && P.HasAttribute(TT);
            GT = (T)Parse(typeof(T), found ? P.GetAttribute(TT) : null);
            return found;
        }

        /// <summary>
        /// The owner argument is ignored; this reads exactly as VT does.
        /// </summary>
        public static bool XG<T, O>(this XmlElement P, string TT, O owner, out T GT) => VT(P, TT, out GT);

        public static bool TryReadAttribute<T>(this XmlElement P, string TT, out T GT) => VT(P, TT, out GT);

        public static bool TryGetProperty<T>(this XmlElement P, string TT, out T GT) => VT(P, TT, out GT);

        /// <summary>
        /// The XmlNode indexer returns the first child element with that name; a null P gives
        /// false.
        /// </summary>
        public static bool LT(this XmlElement P, string TT, out XmlElement GT)
        {
            GT = P?[TT];
            return GT != null;
        }

        public static bool TryGetChild(this XmlElement P, string TT, out XmlElement GT) => LT(P, TT, out GT);

        // Reads every [BJV] member of TT that the element holds; the others keep their values.
        public static void UG<T>(XmlElement P, T TT)
        {
            // Records TT against P in the PG map of the document's QTV before any member is read.
            // P must belong to a document, and TT must not be null, since its runtime type drives
            // the member list.
            QTV.For(P.OwnerDocument).PG[TT] = P;
            // Uses the runtime type, so members declared on derived classes are read too.
            foreach (var member in SavedMembers(TT.GetType()))
            {
                Type type = member.Type;
                // A simple member with no attribute keeps its current value. Present text is
                // parsed, so empty text gives null for a nullable type and an empty list for a
                // list type.
                if (IsSimple(type))
                {
                    if (P.HasAttribute(member.Name)) member.Set(TT, Parse(type, P.GetAttribute(member.Name)));
                }
                else if (LT(P, member.Name, out XmlElement child))
                {
                    // A complex member is read from the child element of the same name. Its
                    // current value is passed in, so an existing object is filled in place rather
                    // than replaced.
                    member.Set(TT, ReadObject(type, child, member.Get(TT)));
                }
            }
        }

        /// <summary>
        /// For a non-collection, reuses the existing object or builds a new one. Only a reused
        /// object is re-read through KUL.JT, because Create already fills a new one. For a
        /// collection, every child element becomes one item, whatever its name, and the existing
        /// list is replaced rather than merged.
        /// </summary>
        private static object ReadObject(Type type, XmlElement element, object existing)
        {
            Type item = ItemType(type);
            if (item == null)
            {
                object result = existing ?? Create(type, element);
                if (result != null && existing != null) KUL.JT(result, element, null);
                return result;
            }
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>()) list.Add(Create(item, child));
            return ToCollection(type, item, list);
        }

        private static object Create(Type type, XmlElement element)
        {
            // Prefers a constructor that takes the XmlElement and lets it read itself. Otherwise
            // uses a parameterless constructor, public or not, and then fills the object through
            // KUL.JT.
            ConstructorInfo fromXml = type.GetConstructor(Members & ~BindingFlags.DeclaredOnly, null, new[] { typeof(XmlElement) }, null);
            if (fromXml != null) return fromXml.Invoke(new object[] { element });
            ConstructorInfo plain = type.GetConstructor(Members & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            // With neither constructor available, returns null, so the member or list item becomes
            // null.
            if (plain == null) return null;
            object result = plain.Invoke(null);
            KUL.JT(result, element, null);
            return result;
        }

        /// <summary>
        /// Gives fields and properties one shape, so that UG can get and set either kind through
        /// delegates.
        /// </summary>
        internal sealed class Member
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        /// <summary>
        /// Lazily walks from the type up to, but not including, object, and reflects again on every
        /// enumeration. The most derived members come first, and querying each level separately
        /// includes private base fields. Indexed properties are skipped. A read-only property
        /// ignores Set, and a write-only one reads as null, which makes ReadObject create a new
        /// object.
        /// </summary>
        internal static IEnumerable<Member> SavedMembers(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Members))
                {
                    var saved = field.GetCustomAttribute<BJV>();
                    if (saved != null)
                        yield return new Member { Name = saved.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue };
                }
                foreach (PropertyInfo property in t.GetProperties(Members))
                {
                    var saved = property.GetCustomAttribute<BJV>();
                    if (saved != null && property.GetIndexParameters().Length == 0)
                        yield return new Member
                        {
                            Name = saved.Name,
                            Type = property.PropertyType,
                            Get = property.CanRead ? (Func<object, object>)property.GetValue : _ => null,
                            Set = (o, v) => { if (property.CanWrite) property.SetValue(o, v); },
                        };
                }
            }
        }

        /// <summary>
        /// Returns the type argument of the first OverridableBase&lt;&gt; in the inheritance chain,
        /// for example double for a type derived from OverridableBase&lt;double&gt;, or null if
        /// there is none.
        /// </summary>
        internal static Type OverridableType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(OverridableBase<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // The item type of an array or List<>, else null.
        internal static Type ItemType(Type type)
        {
            // Only arrays and exactly List<> count. Other collection types, including classes
            // derived from List<T>, are treated as single objects.
            if (type.IsArray) return type.GetElementType();
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        /// <summary>
        /// Unwraps Nullable first. An overridable of a scalar also counts as scalar, so it is
        /// stored as an attribute.
        /// </summary>
        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid) || type == typeof(DateTime)
                || (OverridableType(type) != null && IsScalar(OverridableType(type)));
        }

        /// <summary>
        /// Simple means a scalar, or an array or List&lt;&gt; of scalars; a
        /// List&lt;List&lt;int&gt;&gt; is not simple and goes to a child element.
        /// </summary>
        internal static bool IsSimple(Type type) => IsScalar(type) || (ItemType(type) != null && IsScalar(ItemType(type)));

        /// <summary>
        /// A List&lt;&gt; is returned as built, while an array gets a new array with the items
        /// copied in.
        /// </summary>
        private static object ToCollection(Type type, Type item, IList list)
        {
            if (!type.IsArray) return list;
            Array array = Array.CreateInstance(item, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        // The attribute text of a value; null when there is nothing to write.
        internal static string Format(object value)
        {
            // Strings are matched before IEnumerable, because a string is itself enumerable and
            // would otherwise be written as its characters joined by commas.
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return text;
                case double number:
                    // "R" keeps enough digits to read back the same double, so 0.1 is written as
                    // "0.1".
                    return number.ToString("R", CultureInfo.InvariantCulture);
                case float number:
                    return number.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    // Covers integers, decimal, Guid, DateTime and enums with the invariant
                    // culture; an enum is written as its member name, which Parse reads back.
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                case IEnumerable items:
                    // Items are joined with commas, so [1, 2, 3] becomes "1,2,3", and a null item
                    // becomes an empty string.
                    return string.Join(",", items.Cast<object>().Select(item => Format(item) ?? string.Empty));
            }
            // Any other non-overridable type falls back to ToString. An overridable writes its
            // OverrideValue only while Overridden is true, and otherwise gives null, so no
            // attribute is written.
            Type inner = OverridableType(value.GetType());
            if (inner == null) return value.ToString();
            var overridden = (bool)value.GetType().GetProperty("Overridden").GetValue(value);
            return overridden ? Format(value.GetType().GetProperty("OverrideValue").GetValue(value)) : null;
        }

        // The value of an attribute's text; a null text gives the type's default (an overridable that is not overridden).
        internal static object Parse(Type type, string text)
        {
            // Overridables are handled before the null check, so missing or empty text still
            // yields a new, non-overridden instance rather than null. For example, "2.5" for a
            // type over double gives an OverrideValue of 2.5 with Overridden set to true.
            Type inner = OverridableType(type);
            if (inner != null)
            {
                object overridable = Activator.CreateInstance(type);
                if (!string.IsNullOrEmpty(text))
                {
                    type.GetProperty("OverrideValue").SetValue(overridable, Parse(inner, text));
                    type.GetProperty("Overridden").SetValue(overridable, true);
                }
                return overridable;
            }
            Type item = ItemType(type);
            if (item != null)
            {
                // Splits on commas and parses each part, so "1,2,3" for int[] gives a
                // three-element array. Null or empty text gives an empty collection, never null.
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (!string.IsNullOrEmpty(text))
                    foreach (string part in text.Split(',')) list.Add(Parse(item, part));
                return ToCollection(type, item, list);
            }
            // With no text, value types get their zero value, and reference types get null.
            if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type underlying = Nullable.GetUnderlyingType(type);
            // Empty text makes a nullable null; any other text is parsed as the underlying type.
            if (underlying != null) return text.Length == 0 ? null : Parse(underlying, text);
            if (type == typeof(string) || type == typeof(object)) return text;
            // Matching ignores case, and Enum.Parse also accepts numeric text.
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Guid)) return new Guid(text);
            // Every other type goes through Convert.ChangeType with the invariant culture, so
            // "1.5" reads as a double, and unparsable text throws.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
