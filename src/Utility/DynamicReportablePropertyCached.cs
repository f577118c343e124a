/*
 * Runs the base IOO under a lock on CacheLockOwner, which defaults to this object and can be
 * overridden so several objects share one lock. ClearCache calls IOO.
 */
using CALLEMEX.Utility.Property;

namespace CALLEMEX.Utility
{
    public abstract class DynamicReportablePropertyCached : DynamicReportableProperty
    {
        public virtual DynamicReportablePropertyCached CacheLockOwner => this;

        public override void IOO()
        {
            // A null lock owner falls back to this object.
            lock (CacheLockOwner ?? this)
                base.IOO();
        }

        public void ClearCache()
        {
            IOO();
        }

        public virtual void NotifyCagePropertyChanged()
        {
            onPropertyChanged();
        }
    }
}
