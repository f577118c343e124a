using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CALLEMEX.Utility
{
    /// <summary>
    /// The base of the model objects: a name, a cache of calculated values, and a status that is
    /// worked out on demand by updateStatus and kept until a property changes. The property lists
    /// tell the reports which properties are hidden, read-only or cannot be reported now.
    /// </summary>
    public abstract class CALLEMEXObjectBase : HHV, UZV
    {
        private HAL status;

        public HGV Cache { get; } = new HGV();

        private string name;

        /// <summary>
        /// The name given to the object, else the description of its class, else its class name.
        /// </summary>
        public virtual string Name
        {
            get => name ?? GetType().GetCustomAttribute<DescriptionAttribute>()?.Description ?? GetType().Name;
            set => name = value;
        }

        public HAL Status
        {
            get
            {
                if (status != null)
                {
                    return status;
                }
                // Held while it is filled, so a check that reads the status meanwhile sees the
                // messages found so far instead of starting the update again.
                var building = new HAL(statusTitle);
                status = building;
                try
                {
                    updateStatus(building);
                }
                catch
                {
                    if (status == building)
                    {
                        status = null;
                    }
                    throw;
                }
                return building;
            }
        }

        public bool IsStatusUpToDate => status != null;

        public virtual IEnumerable<HHV> RelatedStatusOwners => Enumerable.Empty<HHV>();

        protected virtual string statusTitle => Name;

        protected virtual IEnumerable<Expression<GXL>> invalidReportableProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<string> invalidReportablePropertyStrings => Enumerable.Empty<string>();

        protected virtual IEnumerable<Expression<GXL>> readOnlyProperties => Enumerable.Empty<Expression<GXL>>();
        protected virtual IEnumerable<string> readOnlyPropertyStrings => Enumerable.Empty<string>();

        protected virtual IEnumerable<Expression<GXL>> hiddenReportableProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual bool allPropertiesAreInvalid => false;

        /// <summary>
        /// The names of the properties that cannot be reported now.
        /// </summary>
        public virtual IEnumerable<string> InvalidReportablePropertyStrings =>
            invalidReportableProperties.Select(property => YFL.MT(this, property)).Concat(invalidReportablePropertyStrings).Distinct();

        /// <summary>
        /// The names of the properties that the reports do not show.
        /// </summary>
        public IEnumerable<string> HiddenReportablePropertyStrings => hiddenReportableProperties.Select(property => YFL.MT(this, property));

        // Internal: it is no value of the object, and the print lists an unlabelled object's public plain properties (Program.Print).
        internal bool AllPropertiesAreInvalid => allPropertiesAreInvalid;

        public virtual ELV IsReadyToReport()
        {
            return Status.EHGT ? new ELV(false, Status.ToString()) : new ELV(true, string.Empty);
        }

        protected virtual void updateStatus(HAL status)
        {
        }

        /// <summary>
        /// Forgets the calculated values and the status, so both are worked out again when next
        /// asked for.
        /// </summary>
        public virtual void IOO()
        {
            Cache.AT();
            status = null;
        }

        /// <summary>
        /// Called after a property of the object has changed; watchers combine their handlers
        /// into it.
        /// </summary>
        public EventHandler Changed { get; set; }

        protected virtual void onPropertyChanged()
        {
            IOO();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnChanged() => onPropertyChanged();

        protected void MSW() => OnChanged();

        protected void MSW(object sender, EventArgs e) => OnChanged();
    }
}
