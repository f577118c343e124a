/*
 * Makes a name unique among the names of a collection's items, read through INamed or a public
 * Name property, by adding the lowest free number after its stem when the name is taken.
 */
using System;
using System.Collections;
using System.Linq;

namespace CALLEMEX
{
    public static class NameUtility
    {
        /// <summary>
        /// The name itself when no item of <paramref name="existing"/> bears it; otherwise its stem
        /// (without a trailing number) followed by the separator and the lowest free number.
        /// </summary>
        public static string GetUniqueName(string name, IEnumerable existing, char separator, StringComparison comparison)
        {
            var names = existing?.Cast<object>().Select(NameOf).Where(n => n != null).ToList();
            if (names == null || !names.Any(n => string.Equals(n, name, comparison)))
            {
                return name;
            }

            string stem = name ?? string.Empty;
            int split = stem.LastIndexOf(separator);
            // Only a non-empty all-digit suffix is stripped: with '_' and "Gear_2" taken, the stem
            // is "Gear" and "Gear_1" is tried first, while "Gear_" keeps its separator and gives
            // "Gear__1".
            if (split >= 0 && split < stem.Length - 1 && stem.Substring(split + 1).All(char.IsDigit))
            {
                stem = stem.Substring(0, split);
            }

            // The loop ends, as the finite list cannot hold every number.
            for (int i = 1; ; i++)
            {
                string candidate = stem + separator + i;
                if (!names.Any(n => string.Equals(n, candidate, comparison)))
                {
                    return candidate;
                }
            }
        }

        public static string UniqueName(string name, IEnumerable existing, char separator, StringComparison comparison) => GetUniqueName(name, existing, separator, comparison);

        /// <summary>
        /// Items with no such name, or whose Name is not a string, give null and are left out.
        /// </summary>
        private static string NameOf(object item) => item is INamed named ? named.Name : item?.GetType().GetProperty("Name")?.GetValue(item) as string;
    }
}
