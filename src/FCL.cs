using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A range with a value selected in it; with LOY set the value snaps to the nearest of the
    // listed values VOY.
    public class FCL<TRange, TValue>
    {
        private TValue value;

        public FCL(TRange range, TValue value)
        {
            Range = range;
            this.value = value;
        }

        public TRange Range { get; }

        public List<TValue> VOY { get; set; }

        public bool LOY { get; set; }

        public TValue Value
        {
            get => value;
            set => this.value = LOY && VOY != null && VOY.Count > 0
                ? VOY.OrderBy(v => Math.Abs(Convert.ToDouble(v) - Convert.ToDouble(value))).First()
                : value;
        }

        public override string ToString() => Range + " ~ " + value;
    }
}
