using System.Collections;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public class VFL : CustomEditableCollection
    {
        public VFL(IList list, string label)
            : base(list, label)
        {
        }

        public IList GT => UnderlyingList;
    }
}
