using System;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The filter of a chart path: the types of value it lets through (all when none are given).
    /// </summary>
    public sealed class DGL
    {
        public DGL()
        {
        }

        // A copy of another path's filter (given as that path's LPY); anything else gives an open
        // filter.
        public DGL(object source)
        {
            AllowedTypes = (source as DGL)?.AllowedTypes;
        }

        public Type[] AllowedTypes { get; set; }

        public bool Allows(object value)
        {
            if (value == null)
            {
                return false;
            }

            return AllowedTypes == null || AllowedTypes.Any(type => type.IsInstanceOfType(value));
        }
    }
}
