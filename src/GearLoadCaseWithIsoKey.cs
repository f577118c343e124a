using System;

namespace CALLEMEX
{
    /// <summary>
    /// Base of the named database items that hold gear loss coefficients.
    /// </summary>
    public abstract class GearLoadCaseWithIsoKey : WGW
    {
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        protected GearLoadCaseWithIsoKey()
        {
        }

        protected GearLoadCaseWithIsoKey(GearLoadCaseWithIsoKey other)
            : base(other)
        {
        }
    }
}
