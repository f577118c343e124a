using System.Collections;
using System.Linq;

namespace CALLEMEX
{
    public static class StringUtility
    {
        /// <summary>
        /// Joins with bare commas, so 1, 2, 3 become "1,2,3".
        /// </summary>
        public static string CommaSeparated(IEnumerable values) => string.Join(",", values.Cast<object>());
    }
}
