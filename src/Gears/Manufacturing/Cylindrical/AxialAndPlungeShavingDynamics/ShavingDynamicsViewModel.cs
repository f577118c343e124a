using System.ComponentModel;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics
{
    /// <summary>
    /// Base for the shaving dynamics view models. Subclasses supply the calculation and the
    /// finishing method check.
    /// </summary>
    [Description("Shaving Dynamics View Model Base")]
    public abstract class ShavingDynamicsViewModel : GearConfigViewModel
    {
        internal static readonly TranslatableString0Parameters chartIndicatorTitle =
            "Chart Indicator";
        protected ShavingDynamicsViewModel()
        {

        }

        public abstract ShavingDynamicsCalculation DynamicsCalculation
        {
            get;
        }

        /// <summary>
        /// This is to check if the finishing method selected doesn't match the analysis is 
        /// supposed to be performed. This would set the validation of the property to invalid.  
        /// </summary>
        public abstract bool IsSuitableAnalysisForSelectedFinishingMethod
        {
            get;
        }
    }
}
