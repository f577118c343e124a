using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The redressings of a shaver over its life: one shaving calculation for the new shaver and
    /// one for each regrind, each regrind taking the given normal thickness off and bringing the
    /// tip diameter down in step towards the life tip diameter.
    /// </summary>
    public abstract class NOD<T> : HDV where T : OOD
    {
        private readonly List<T> redressings = new List<T>();

        // P is the gear, TT the new shaver; GT the life normal thickness, DT the thickness taken
        // off by one redressing, UT the life tip diameter; MT and ET the start and end diameters
        // of the shaved profile on the gear.
        protected NOD(CSD P, GBD TT, double GT, double DT, double UT, double MT, double ET)
        {
            double newThickness = TT.XNV;
            double newTipDiameter = TT.HWO;
            int count = DT > 0.0 && newThickness >= GT ? (int)Math.Floor((newThickness - GT) / DT + 1e-9) : 0;
            for (int i = 0; i <= count; i++)
            {
                GBD shaver = GBD.OXJT(TT);
                shaver.AEJT.WTXT.ROXT = new Overridable<double>(newThickness - i * DT);
                shaver.HWO = count == 0 ? newTipDiameter : newTipDiameter + (UT - newTipDiameter) * i / count;
                redressings.Add(LIV(P, shaver, MT, ET, true, i == 0 ? "New Shaver" : "Redressing " + i));
            }
        }

        protected abstract T LIV(CSD P, GBD TT, double GT, double DT, bool UT, string MT);

        public IReadOnlyList<T> Redressings => redressings;

        public IReadOnlyList<T> SelectedRedressings => redressings.Where(redressing => redressing.TUJT).ToList();

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            foreach (T redressing in redressings)
            {
                status.FZRG(redressing.FUJT.Status);
            }
        }
    }
}
