/*
 * Sets up the inputs and the view model for a worm grinding process simulation. JID builds a
 * manufacture error object (JXD) from a worm grinder: the gear's own grinder when its finishing
 * method is worm grinding, otherwise one from XYD.WXJT. JID subscribes itself to that object's
 * Changed event. The view model ties its ProcessSimulation to the gear and drives a two-step
 * prompt: first set worm grinding as the finishing method, then create a grinder while XJET.UOO
 * holds.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew;
using CALLEMEX.Utility.Property;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    [Description("Worm Grinding Process Simulation Input")]
    public sealed class JID : GXD

    {

        /// <summary>
        /// Rebuilt by FIV; JID is subscribed to its Changed event.
        /// </summary>
        private JXD manufactureError;

        public JID(JKD gear) : base(gear) {
            // Builds the manufacture error at once, so ASET is set before any caller reads it.
            FIV();

        }

        protected override bool XIV => false;

        [ExpandableProperty("Worm Grinder Manufacture Error")]
        public JXD ASET
        {
            get => manufactureError;
        }

        protected override AnalysisMethod AIV => AnalysisMethod.HeuristicSearch;


        public override string Name => "Worm Grinding Process Simulation Input";

        #region Reportable Stuff

        /// <summary>
        /// Adds nothing, so the reportable properties here are only those the base marks invalid.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
            }

        }
        #endregion

        protected sealed override void FIV()
        {
            // Unsubscribes from the old error object before replacing it, so repeated FIV calls
            // leave only one subscription, on the current object.
            if (!(manufactureError is null))
            {
                manufactureError.Changed -= this;
            }
            JBD wg;

            // Uses the gear's own grinder (XJET) only when the finishing method is worm grinding;
            // any other method gets one from XYD.WXJT.
            wg = YAET.LYHT == CylindricalMftFinishingMethods.WormGrinding? YAET.XJET:XYD.WXJT<JBD>();
            manufactureError = new JXD(wg);


            manufactureError.Changed += this;
        }
    }




}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew
{
    [Description("Worm Grinding Process Simulation View Model")]
    public class WormGrindingProcessSimViewModel : ProcessSimViewModel<WXD>
    {
        public WormGrindingProcessSimViewModel()
        {

        }

        public override JKD Gear
        {
            get => base.Gear; set
            {
                // The base setter runs first, then ProcessSimulation follows the gear: DRET for a
                // gear, null when the gear is cleared.
                base.Gear = value;
                if (value is null)
                {
                    ProcessSimulation = null;
                }
                else
                {
                    ProcessSimulation = value.DRET;
                }
            }
        }
        public override bool HasManufacturingMethod
        {
            get
            {
                if (Gear is null) return false;
                return Gear.LYHT == CylindricalMftFinishingMethods.WormGrinding;
            }
        }

        
        public override JOV ErrorCommand
        {
            get
            {
                
                // A new command object on every read; Gear is read when it runs, not when it is
                // created.
                return new JOV(x =>
                {
                    if (Gear is null) return;
                    // Each run does one step: set the finishing method, or, once worm grinding is
                    // set and XJET.UOO is true, call JQET(false).
                    if (!HasManufacturingMethod)
                    {
                        Gear.LYHT = CylindricalMftFinishingMethods.WormGrinding;
                    }
                    else if (Gear.LYHT == CylindricalMftFinishingMethods.WormGrinding && Gear.XJET.UOO)
                        Gear.JQET(false);
                });
            }
        }

        public override string ErrorString
        {
            get
            {
                // HasManufacturingMethod is false for a null gear, so Gear is not null on the
                // lines below.
                if (!HasManufacturingMethod) return "Finishing method must be set to Worm Grinding.";
                if (Gear.LYHT == CylindricalMftFinishingMethods.WormGrinding && Gear.XJET.UOO)
                {
                    // The text is empty when worm grinding is set and XJET.UOO is false.
                    return "Create a suitable cutter.";
                }
                else return "";
            }
        }

        
        public override string ErrorButtonText
        {
            get
            {
                // Mirrors ErrorString, so the button text matches what ErrorCommand will do next.
                if (!HasManufacturingMethod) return "Set the finish method to Worm Grinding.";
                if (Gear.LYHT == CylindricalMftFinishingMethods.WormGrinding && Gear.XJET.UOO)
                {
                    return "Create Worm Grinder";
                }
                else return "";
            }
        }
        public override string Name => "Worm Grinding Process Simulation Analysis";
    }
}
