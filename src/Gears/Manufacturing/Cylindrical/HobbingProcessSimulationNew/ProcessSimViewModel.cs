using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew
{
    /// <summary>
    /// Base for view models that display a process simulation and its error state.
    /// </summary>
    [Description("Process Simulation View Model")]
    public abstract class ProcessSimViewModel<T> : GearConfigViewModel
        where T : HHV
    {
        private T _processSimulation;

        /// <summary>
        /// The error string to show
        /// </summary>
        public abstract string ErrorString { get; }

        /// <summary>
        /// Whether there is a manufacturing method
        /// </summary>
        public abstract bool HasManufacturingMethod { get; }

        /// <summary>
        /// The command for the error
        /// </summary>
        public abstract JOV ErrorCommand { get; }

        /// <summary>
        /// The error button text
        /// </summary>
        public abstract string ErrorButtonText { get; }

        /// <summary>
        /// The process simulation
        /// </summary>
        public T ProcessSimulation
        {
            get { return _processSimulation; }
            set
            {
                // Raises notification both without a name and with this property's name, so views
                // bound either way refresh.
                _processSimulation = value;
                onPropertyChanged();
                onPropertyChanged(() => ProcessSimulation);
            }
        }

        /// <summary>
        /// Indicate whether the result has error
        /// </summary>
        public bool HasError => ErrorString != "";

        /// <summary>
        /// The related status owners
        /// </summary>
        public override System.Collections.Generic.IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                var list = base.RelatedStatusOwners.ToList();
                // Adds the field even when it is null, so code that reads the list must handle a
                // null owner.
                list.Add(_processSimulation);
                return list;
            }
        }

        /// <summary>
        /// Process Simulation Analysis
        /// </summary>
        public override string Name => "Process Simulation Analysis";
    }
}
