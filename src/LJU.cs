/*
 * Pareto optimiser wrapper for spiral bevel gear sets. It sets one of two strategy fields from its
 * owner's type, and lets two database-backed properties read and write the single
 * DesignSpaceSearchStrategy. It also re-types the base class's candidate results as WFU.
 */
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Spiral Bevel Gear Set Pareto Optimiser")]
    public sealed class LJU : PEU
    {
        public LJU(PFG owner) : base(owner)
        {
            // A UXG owner sets QMRT from EJU, the database PYV lists; any other owner sets RMRT
            // from QJU, the one IYV lists.
            if(owner is UXG) QMRT=EJU.Instance.AFV;
            else RMRT=QJU.Instance.AFV;
        }

        [SFL("Design Space Search Strategy")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem IYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(QJU.Instance, DesignSpaceSearchStrategy);
            // Both setters write the same DesignSpaceSearchStrategy, so the last one used wins.
            set => DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
        }  
        
        [SFL("Design Space Search Strategy (Duty Cycle)")]
        public override CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem PYV
        {
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(EJU.Instance, DesignSpaceSearchStrategy);
            set => DesignSpaceSearchStrategy=(ZDN)value.SelectedItem;
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if the base selection is not a WFU; a null
        /// selection passes through as null.
        /// </summary>
        [ExpandableProperty("Selected Candidate Geometry")]
        [System.ComponentModel.ReadOnly(true)]
        public WFU SDRT => (WFU)base.SDRT;

        /// <summary>
        /// Each read copies into a new list, and Cast fails during ToList if any candidate is not a
        /// WFU.
        /// </summary>
        [NamedObjectList("Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<WFU> HURT => base.HURT.Cast<WFU>().ToList();

        [NamedObjectList("All Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<WFU> TURT => base.TURT.Cast<WFU>().ToList();
    }
}
