/*
 * Pareto optimiser wrapper for hypoid gear sets, built the same way as the other gear set
 * optimisers. It picks one of two strategy fields by owner type and shares one
 * DesignSpaceSearchStrategy between two database views. Candidates are exposed as UAU.
 */
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Hypoid Gear Set Pareto Optimiser")]
    public sealed class OJU : PEU
    {
        public OJU(PFG owner) : base(owner)
        {
            // A UXG owner sets QMRT from JJU, the database PYV lists; any other owner sets RMRT
            // from RJU, the one IYV lists.
            if(owner is UXG) QMRT=JJU.Instance.AFV;
            else RMRT=RJU.Instance.AFV;
        }

        [SFL("Design Space Search Strategy")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem IYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(RJU.Instance, DesignSpaceSearchStrategy);
            set => DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
        }  
        
        [SFL("Design Space Search Strategy (Duty Cycle)")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem PYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(JJU.Instance, DesignSpaceSearchStrategy);
            set => DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a selection that is not a UAU; null passes
        /// through.
        /// </summary>
        [ExpandableProperty("Selected Candidate Geometry")]
        [System.ComponentModel.ReadOnly(true)]
        public UAU SDRT => (UAU)base.SDRT;

        /// <summary>
        /// Each read builds a fresh list, and Cast fails during ToList if any element is not a UAU.
        /// </summary>
        [NamedObjectList("Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<UAU> HURT => base.HURT.Cast<UAU>().ToList();

        [NamedObjectList("All Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<UAU> TURT => base.TURT.Cast<UAU>().ToList();
    }
}
