/*
 * Pareto optimiser wrapper for cylindrical gear sets. Like the other gear set optimisers, it
 * chooses a strategy field by owner type and exposes DesignSpaceSearchStrategy through two
 * database views. Unlike them, it calls DURT(null) before every strategy change, and it types
 * candidates as PWU.
 */
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Cylindrical Gear Set Pareto Optimiser")]
    public sealed class WJU : PEU
    {
        public WJU(PFG owner) : base(owner)
        {
            // A UXG owner sets QMRT from FJU, the database PYV lists; any other owner sets RMRT
            // from XJU, the one IYV lists.
            if(owner is UXG) QMRT=FJU.Instance.AFV;
            else RMRT=XJU.Instance.AFV;
        }

        [SFL("Design Space Search Strategy")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem IYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(XJU.Instance, DesignSpaceSearchStrategy);
            set
            {
                // DURT(null) runs while the previous strategy is still set, before the new
                // selection is cast and stored.
                DURT(null);
                DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
            }
        }  
        
        [SFL("Design Space Search Strategy (Duty Cycle)")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem PYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(FJU.Instance, DesignSpaceSearchStrategy);
            set
            {
                DURT(null);
                DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for a selection that is not a PWU; null passes
        /// through.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [ExpandableProperty("Selected Candidate Geometry")]
        public PWU SDRT => (PWU)base.SDRT;

        /// <summary>
        /// Each read builds a new list, and Cast fails during ToList on any element that is not a
        /// PWU.
        /// </summary>
        [NamedObjectList("Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<PWU> HURT => base.HURT.Cast<PWU>().ToList();

        [NamedObjectList("All Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<PWU> TURT => base.TURT.Cast<PWU>().ToList();
    }
}
