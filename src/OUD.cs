using CALLEMEX.Utility.Translation;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Controls properties based on the CNCMachine and ManufacturingMethod chosen.
    /// </summary>
    [Description("Conical Gear Manufacturing Config")]
    public abstract class OUD : QTD, PTW, HHV
    {
        #region fields

        /// <summary>
        /// A Message that describes why a gear's suitability changed from 'Suitable' to 'Caution'.
        /// </summary>
        protected static readonly TranslatableString0Parameters KPD =
            "CALLEMEX method does not support curved blades";

        /// <summary>
        /// Like KPD, these are protected for derived classes to report; only EFD is used in this
        /// class.
        /// </summary>
        protected static readonly TranslatableString0Parameters CPD =
            "The manufacturing machine selected is not suitable for pinion finish cutting process.";

        protected static readonly TranslatableString0Parameters FPD =
            "The manufacturing machine selected is not suitable for finish cutting process. Please select a machine that has Formate capability.";

        protected static readonly TranslatableString0Parameters XPD =
            "The manufacturing machine selected is not suitable for rough cutting process. Please select a machine that has Formate capability.";

        /// <summary>
        /// A Message that describes why a gear's suitability changed from 'Suitable' to 'Unsuitable'.
        /// </summary>
        [ParameterDescription("Name")]
        private static readonly TranslatableString1Parameter EFD =
            "Measurement Border for {0} is less than 0.6mm at tip or root";

        #endregion

        #region constructors

        /// <summary>
        /// Protected because the class is abstract, so only derived classes call it.
        /// </summary>
        protected OUD(RNU P, QMD TT)
            : base(P, TT)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Get the GearPresenter attached to this GearManager.
        /// </summary>
        public QMD QTGT => (QMD)base.QTGT;

        /// <summary>
        /// Returns Name unchanged.
        /// </summary>
        public string FullName => Name;

        #endregion

        #region abstract methods

        /// <summary>
        /// Every derived class must implement this.
        /// </summary>
        public abstract void ReplaceItem(object oldItem, object newItem);

        #endregion

        #region helper methods

        /// <summary>
        /// Allow this object to change settings in response to another object's events.
        /// </summary>
        protected void ZBMT(object P, System.EventArgs TT)
        {
		    // The (object, EventArgs) signature lets this be subscribed to a standard event
		    // handler. Both arguments are ignored.
		    LTV();
        }

        #endregion

        #region SuitabilityManager methods

        /// <summary>
        /// Determine the reason why the GearManager is not suitable.
        /// </summary>
        /// <param name="status">A list of descriptions of why suitability changed, of any order.</param>
        protected override void updateStatus(HAL status)
        {
            // The base reasons are gathered first; status accepts reasons in any order.
            base.updateStatus(status);
            // The reason is added only when DAMT.DTY returns false, and Name fills the {0}
            // placeholder of EFD.
            if (!DAMT.ValidMeasurementBorders(QTGT.MFW))
                PXL.JT(status, EFD, Name);
        }
        #endregion
    }
}
