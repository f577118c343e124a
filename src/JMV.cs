/*
 * Lists enum values, builds display texts from Description or XmlEnum attributes with the value's
 * name as fallback, caches display texts, and builds out-of-range exceptions that name the type
 * and the value.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.Translation;
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Enumeration helpers: values, display texts and the exception for an unhandled value.
    /// </summary>
    public static class JMV
    {
        public static T[] LT<T>() => Enum.GetValues(typeof(T)).Cast<T>().ToArray();

        /// <summary>
        /// Except also removes repeats: LT&lt;HardnessType&gt;() lists Brinell twice, once more
        /// through HB, but after any exclusion it appears only once.
        /// </summary>
        public static T[] LT<T>(params T[] P) => LT<T>().Except(P).ToArray();

        public static string ST<T>(T P) => P.ToString();

        // The [Description] text of the value, else its name with underscores as spaces.
        public static string ZT<T>(this T P) => Attribute<T, DescriptionAttribute>(P)?.Description ?? P.ToString().Replace('_', ' ');

        public static TranslatableString0Parameters MT<T>(T P) => ZT(P);

        /// <summary>
        /// Keys are boxed values, so equal numbers of different enum types never share an entry.
        /// </summary>
        private static readonly ConcurrentDictionary<Enum, string> texts = new ConcurrentDictionary<Enum, string>();

        // ZT of the value, worked out once each.
        public static string ToStringCached<T>(this T P) where T : struct, Enum => texts.GetOrAdd(P, value => ZT(P));

        public static string XmlName<T>(T P) => Attribute<T, XmlEnumAttribute>(P)?.Name ?? P.ToString();

        public static string NT(bool P) => P ? "Yes" : "No";

        public static Exception EG<T>(T P) =>
            new ArgumentOutOfRangeException(typeof(T).Name, P, "Unexpected value " + P + " of " + typeof(T).Name + ".");

        public static Exception EG(this Enum P) =>
            new ArgumentOutOfRangeException(P.GetType().Name, P, "Unexpected value " + P + " of " + P.GetType().Name + ".");

        private static A Attribute<T, A>(T value) where A : Attribute
        {
            // An undefined value has no name, finds no field and so falls back to its number text;
            // a non-enum T gets no attribute at all.
            var field = typeof(T).IsEnum ? typeof(T).GetField(Enum.GetName(typeof(T), value) ?? string.Empty) : null;
            return field == null ? null : (A)System.Attribute.GetCustomAttribute(field, typeof(A));
        }
    }
}
