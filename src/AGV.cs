/*
 * Compares values with tolerance on numbers. ET is the entry point: it settles references, nulls
 * and numbers first, then type, then simple values, then sequences item by item, and hands any
 * other object to QT. QT walks the public readable properties and feeds each comparable value back
 * into ET. Every mismatch is appended to the optional log, and neither method stops at the first
 * difference. KT is a separate check of two lists, without tolerance, that reports where they
 * first differ.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CALLEMEX
{
    public static class AGV
    {
        private const double DefaultEqualityTolerance = 1e-08;
        private const double DefaultDifferenceTolerance = 1e-07;

        // Compares two values: numbers within the tolerances, lists item by item, other objects by their public properties.
        public static bool ET(object first, object second, StringBuilder log = null, double equalityTolerance = DefaultEqualityTolerance, double differenceTolerance = DefaultDifferenceTolerance)
        {
            if (ReferenceEquals(first, second)) return true;
            if (first == null || second == null) return Fail(log, "One value is null and the other is not.");
            // Numbers are tested before the type check, so an int 3 and a double 3.0 compare
            // equal.
            if (IsNumber(first) && IsNumber(second))
            {
                double a = Convert.ToDouble(first), b = Convert.ToDouble(second);
                // Two numbers are equal when identical (double.Equals also matches NaN with NaN),
                // when within equalityTolerance absolutely, or when within differenceTolerance of
                // the larger magnitude. For example, 1000 and 1000.00005 differ by 5e-5, which is
                // above 1e-8 but below 1e-7 × 1000 = 1e-4, so they match.
                if (a.Equals(b) || Math.Abs(a - b) <= equalityTolerance || Math.Abs(a - b) <= differenceTolerance * Math.Max(Math.Abs(a), Math.Abs(b)))
                    return true;
                return Fail(log, $"{a} differs from {b}.");
            }
            if (first.GetType() != second.GetType()) return Fail(log, $"{first.GetType().Name} differs from {second.GetType().Name}.");
            // Strings are caught here, before the IEnumerable branch, so they compare as whole
            // values rather than as sequences of characters.
            if (IsSimple(first.GetType())) return first.Equals(second) || Fail(log, $"{first} differs from {second}.");
            if (first is IEnumerable firstItems && second is IEnumerable secondItems)
            {
                object[] a = firstItems.Cast<object>().ToArray(), b = secondItems.Cast<object>().ToArray();
                if (a.Length != b.Length) return Fail(log, $"{a.Length} items differ from {b.Length} items.");
                bool same = true;
                // The non-short-circuit &= keeps comparing after a mismatch, so that every
                // differing item is logged.
                for (int i = 0; i < a.Length; i++)
                    same &= ET(a[i], b[i], log, equalityTolerance, differenceTolerance);
                return same;
            }
            return QT(first, second, log, equalityTolerance, differenceTolerance);
        }

        // Compares the public properties of two objects that hold numbers, text, enums or lists of those, logging every mismatch.
        public static bool QT(object first, object second, StringBuilder log, double equalityTolerance, double differenceTolerance)
        {
            if (ReferenceEquals(first, second)) return true;
            if (first == null || second == null) return Fail(log, "One object is null and the other is not.");
            if (first.GetType() != second.GetType()) return Fail(log, $"{first.GetType().Name} differs from {second.GetType().Name}.");
            bool same = true;
            foreach (PropertyInfo property in first.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only simple types and collections of them are compared, so properties holding
                // other objects are ignored rather than recursed into.
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || !IsComparable(property.PropertyType)) continue;
                object a, b;
                try
                {
                    a = property.GetValue(first);
                    b = property.GetValue(second);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                // The inner log is null, so each differing property gives exactly one line,
                // written here with its type and property name.
                if (!ET(a, b, null, equalityTolerance, differenceTolerance))
                {
                    same = false;
                    log?.AppendLine($"{first.GetType().Name}.{property.Name}: {a} differs from {b}.");
                }
            }
            return same;
        }

        // IT is true when both lists hold the same items in the same order; Index is the first position where they differ.
        public static (bool IT, int Index) KT(IList first, IList second)
        {
            if (ReferenceEquals(first, second)) return (true, -1);
            // Both lists being null is already handled by ReferenceEquals; when only one is null,
            // the result is index 0.
            if (first == null || second == null) return (false, 0);
            int count = Math.Min(first.Count, second.Count);
            for (int i = 0; i < count; i++)
                if (!Equals(first[i], second[i])) return (false, i);
            // Items are compared with object.Equals, without tolerance. When one list is a prefix
            // of the other, the index is the shorter length, so [1, 2] against [1, 2, 3] gives
            // (false, 2).
            return first.Count == second.Count ? (true, -1) : (false, count);
        }

        private static bool Fail(StringBuilder log, string message)
        {
            log?.AppendLine(message);
            return false;
        }

        private static bool IsNumber(object value) => value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;

        private static bool IsSimple(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);

        private static bool IsComparable(Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (IsSimple(underlying)) return true;
            if (underlying.IsArray) return IsSimple(underlying.GetElementType());
            return underlying.IsGenericType && typeof(IEnumerable).IsAssignableFrom(underlying) && underlying.GetGenericArguments().All(IsSimple);
        }
    }
}
