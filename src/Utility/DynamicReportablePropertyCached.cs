using CALLEMEX.Utility.Property;

namespace CALLEMEX.Utility
{
    public abstract class DynamicReportablePropertyCached : DynamicReportableProperty
    {
        public HGV Cache { get; } = new HGV();

        public virtual DynamicReportablePropertyCached CacheLockOwner => this;

        public virtual void IOO()
        {
            lock (CacheLockOwner)
                Cache.AT();
        }

        public void ClearCache()
        {
            IOO();
        }

        public void NotifyCagePropertyChanged()
        {
            onPropertyChanged();
        }

        protected override void onPropertyChanged()
        {
            IOO();
            base.onPropertyChanged();
        }
    }
}
