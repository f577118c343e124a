using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class EnumerableHelper
    {
        /// <summary>
        /// The source followed by the items when the condition holds, else the source alone.
        /// </summary>
        public static IEnumerable<T> AppendIf<T>(this IEnumerable<T> source, bool condition, IEnumerable<T> items) =>
            condition ? source.Concat(items) : source;
    }
}
