/*
 * An Overridable that also carries the values allowed for it. The list is empty until
 * SetPossibleValues stores the caller's list itself.
 */
using System.Collections.Generic;

namespace CALLEMEX.Utility.Property
{
    public class OverridableEnum<T> : Overridable<T>
    {
        public OverridableEnum()
        {
        }

        public OverridableEnum(T overrideValue)
            : base(overrideValue)
        {
        }

        public IList<T> PossibleValues { get; private set; } = new List<T>();

        public void SetPossibleValues(IList<T> possibleValues)
        {
            PossibleValues = possibleValues;
        }
    }
}
