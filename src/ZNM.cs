using System.Collections.Generic;

namespace CALLEMEX
{
    // A search for the solutions of type T: the solutions (QT), the test each must meet (RT) and
    // the map of a point through the search variable (KT).
    public abstract class ZNM<T> where T : VOM
    {
        public abstract IEnumerable<T> QT();

        protected abstract LVM RT { get; }

        protected abstract RVM KT { get; }
    }
}
