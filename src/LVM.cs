using System;

namespace CALLEMEX
{
    // The test that a point found by a search meets its condition.
    public sealed class LVM
    {
        private readonly Func<QZP, bool> condition;

        public LVM(Func<QZP, bool> condition)
        {
            this.condition = condition;
        }

        public bool P(QZP point) => condition(point);
    }
}
