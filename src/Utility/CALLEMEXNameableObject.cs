using System;

namespace CALLEMEX.Utility
{
    /// <summary>
    /// A named, reportable model object whose checks fill a validity status.
    /// </summary>
    public abstract class CALLEMEXNameableObject : HDV
    {
        /// <summary>
        /// The stored status is filled through the validity checks of the object.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            var validity = new ValidityStatus(status.ETQ);
            updateStatus(validity);
            status.ETQ = validity.ReportName;
            status.KZRG = validity.Information ?? status.KZRG;
            status.FZRG(validity);
        }

        protected virtual void updateStatus(ValidityStatus status)
        {
        }

        /// <summary>
        /// A temporary status worked out by the given check, kept in the cache under the key until
        /// the object changes.
        /// </summary>
        protected ValidityStatus GetCachedStatus(string key, Func<ValidityStatus> check)
        {
            return Cache.LT(key, check);
        }

        /// <summary>
        /// Forgets the calculated values and the status and tells the watchers.
        /// </summary>
        public virtual void RefreshPolo()
        {
            onPropertyChanged();
        }
    }
}
