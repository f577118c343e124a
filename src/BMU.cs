/*
 * Exposes the PEU Pareto optimiser with its candidates typed as DFU.
 */
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Straight Bevel Gear Set Pareto Optimiser")]
    public sealed class BMU : PEU
    {
        public BMU(PFG owner) : base(owner)
        {
        }

        [ExpandableProperty("Selected Candidate Geometry")]
        [System.ComponentModel.ReadOnly(true)]
        public DFU SDRT => (DFU)base.SDRT;

        /// <summary>
        /// Each get casts and copies the base list anew, and throws if any candidate is not a DFU.
        /// </summary>
        [NamedObjectList("Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<DFU> HURT => base.HURT.Cast<DFU>().ToList();

        [NamedObjectList("All Candidate Gear Sets")]
        public System.Collections.Generic.IReadOnlyList<DFU> TURT => base.TURT.Cast<DFU>().ToList();
    }
}
