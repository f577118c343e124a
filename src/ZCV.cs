using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A titled list of values, one for each item (such as a tooth), shown in the unit given.
    public class ZCV<T>
    {
        public ZCV(GFV unit, string title)
        {
            Unit = unit;
            Title = title;
        }

        public GFV Unit { get; }

        public string Title { get; protected set; }

        public List<T> JCIT { get; } = new List<T>();

        // Sets the number of values: new ones are the default, those beyond the count are dropped.
        public void LYOT(int count)
        {
            if (count < 0) count = 0;
            if (JCIT.Count > count) JCIT.RemoveRange(count, JCIT.Count - count);
            JCIT.AddRange(Enumerable.Repeat(default(T), count - JCIT.Count));
        }
    }
}
