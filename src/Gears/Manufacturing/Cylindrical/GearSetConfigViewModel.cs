using System;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical
{
    /// <summary>
    /// This wraps the config view model for a single gear generation config so that it can accept an AGMA gear config
    /// I need this to present the defaults for positive and negative flank in different boxes whilst not using this as an excuse to try to support multiple configs
    /// See Also:
    /// <seealso cref="JKD"/>
    /// <seealso cref="GearConfigViewModel"/>
    /// </summary>
    [System.ComponentModel.Description("Gear Set Config View Model")]
    public class GearSetConfigViewModel : NotifiableViewModel, IPropertyUpdateNotifier, IRefreshable, IDisposable
    {
        #region constructors

        /// <summary>
        /// The wrapped view model may be null; the setter below handles that, and GearConfig
        /// creates a placeholder when it is needed.
        /// </summary>
        public GearSetConfigViewModel(GearConfigViewModel gearViewModel)
        {
            GearViewModel = gearViewModel;
        }

        #endregion constructors

        #region other properties

        private GearConfigViewModel _gearViewModel;

        public GearConfigViewModel GearViewModel
        {
            get => _gearViewModel;
            set
            {
                // Re-assigning the same instance is ignored so the handler is never subscribed
                // twice.
                if (_gearViewModel != value)
                {
                    if (_gearViewModel != null)
                    {
                        // Unhook from the old view model before replacing it so it no longer
                        // forwards updates through this wrapper.
                        _gearViewModel.PropertyUpdated -= _gearViewModel_PropertyChanged;
                    }

                    _gearViewModel = value;

                    if (_gearViewModel != null)
                    {
                        _gearViewModel.PropertyUpdated += _gearViewModel_PropertyChanged;
                    }

                    onPropertyChanged();
                }
            }
        }

        private void _gearViewModel_PropertyChanged(object sender, PropertyUpdatedEventArgs e)
        {
            // Updates from the wrapped view model are re-raised with this wrapper as sender,
            // passing the original event args through.
            PropertyUpdatedEventHandlerExtensions.Raise(PropertyUpdated, this, e);
        }
        #endregion other properties

        private JKD _gearConfig;

        public JKD GearConfig
        {
            get => _gearConfig;
            set
            {
                if (_gearConfig != value)
                {
                    _gearConfig = value;
                    
                    if (_gearConfig != null)
                    {
                        // A placeholder view model is created so the gear can always be handed on
                        // when a config is set.
                        if (GearViewModel == null)
                        {
                            GearViewModel = new GearConfigViewModelNullObject();
                        }
                        GearViewModel.Gear = _gearConfig;
                    }
                    else
                    {
                        // Clearing the config only needs to reach a wrapped view model that exists;
                        // only the non-null branch creates the placeholder.
                        if (GearViewModel != null)
                        {
                            GearViewModel.Gear = null;
                        }
                    }

                    onPropertyChanged();
                }
            }
        }
        public override string Name
        {
            get
            {
                if (GearViewModel == null)
                {
                    return "Gear Set Config View Model";
                }
                else
                {
                    return GearViewModel.Name;
                }
            }
        }


        public event PropertyUpdatedEventHandler PropertyUpdated;

        public void Refresh(object sender)
        {
            GearViewModel?.Refresh(sender);
        }

        #region IDisposable

        /// <summary>
        /// Include the dispose logic for subobjects
        /// </summary>
        public void Dispose()
        {
            // Dispose the wrapped view model and drop both references; the PropertyUpdated handler
            // is not unsubscribed here.
            _gearViewModel?.Dispose();
            _gearConfig = null;
            _gearViewModel = null;
        }

        #endregion IDisposable
    }
}
