/*
 * Pairs an untyped IList with a label. ToString returns the label, so the object shows as its
 * label wherever it is turned into text, and as null if the label is null.
 */
using System.Collections;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    public class CustomEditableCollection
    {
        public CustomEditableCollection(IList underlyingList, string label)
        {
            UnderlyingList = underlyingList;
            Label = label;
        }

        public IList UnderlyingList { get; }

        public string Label { get; }

        public override string ToString() => Label;
    }
}
