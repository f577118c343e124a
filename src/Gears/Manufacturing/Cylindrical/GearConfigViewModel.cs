/*
 * Abstract base view model that holds one selected JKD gear and raises change notifications for
 * it. Assigning a different gear stores it and then calls the overridable onSelectedGearChanged
 * hook. The expression overload of onPropertyChanged raises the parameterless notification and
 * then PropertyChanged for the member the expression names. PropertyUpdated is raised through
 * onPropertyUpdated. Dispose drops the gear reference and the PropertyUpdated subscribers.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical
{
    [Description("Gear Manufacturing Configuration View Model")]
    public abstract class GearConfigViewModel : ViewModelBase, INotifyPropertyChanged, INotifyPropertyUpdated, IRefreshable, IDisposable
    {
        #region -- PROTECTED CTORS  --

        protected GearConfigViewModel()
        { }

        #endregion

        #region -- PUBLIC PROPERTIES  --
        
        private JKD _gear;
        public virtual JKD Gear
        {
            get { return _gear; }
            set
            {
                // Uses the != operator, so assigning the gear already held raises no notification.
                if (_gear != value)
                {
                    _gear = value;
                    // Runs after the field is assigned, so handlers reading Gear see the new
                    // value.
                    onSelectedGearChanged();
                }
            }
        }

        /// <summary>
        /// An override that skips the base call also suppresses the onPropertyChanged notification
        /// raised here.
        /// </summary>
        protected virtual void onSelectedGearChanged()
        {
            onPropertyChanged();
        }

        #endregion

        #region -- PUBLIC NAME  --

        public override string Name { get { return "Gear Manufacturing Configuration";} }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The parameterless notification is raised first, then PropertyChanged for the member
        /// named by the expression.
        /// </summary>
        protected void onPropertyChanged(Expression<GXL> expression)
        {
            onPropertyChanged();
            PropertyChanged.OnMemberChanged(this, expression);
        }

        protected void onPropertyUpdated()
        {
            PropertyUpdated.OnNotify(this, new PropertyUpdatedEventArgs());
        }

        public event PropertyUpdatedEventHandler PropertyUpdated;

        public void Refresh(object sender)
        {
        }

        #region IDisposable

        public virtual void Dispose()
        {
            _gear = null;
            // Setting the event to null removes every PropertyUpdated handler at once.
            PropertyUpdated = null;
        }

        #endregion
    }
}
