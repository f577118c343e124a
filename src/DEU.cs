using System.ComponentModel;
using System.Linq;
using CALLEMEX.UtilityGUI.Databases;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Extends <see cref="HEU"/> by allowing information to be added to a results chart for micro-geometry optimisations. 
    /// </summary>
    [Description("Micro Geometry Gear Set Design Space Search")]
    public sealed class DEU : HEU
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="analysis">Analysis</param>
        public DEU(NDU analysis) : base(analysis) => RMRT = JEU.Instance.First();
        #endregion
        
        /// <summary>
        /// Gets the name of the design space search strategy type.
        /// </summary>
        protected override string CYE => "Micro Geometry";

        /// <summary>
        /// Gets or sets the design space search strategy.
        /// </summary>
        [SFL("Design Space Search Strategy")]
        public override DatabaseWithSelectedItem IYV
        {
            // Lists the load case strategies; PYV lists the duty cycle ones, and both set the same
            // strategy field.
            get { return new DatabaseWithSelectedItem(JEU.Instance, DesignSpaceSearchStrategy); }
            set
            {
                // The existing searches are cleared before the strategy changes, so results never
                // mix strategies.
                DURT(null);
                DesignSpaceSearchStrategy = (ZDN)value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the design space search strategy.
        /// </summary>
        [SFL("Design Space Search Strategy (Duty Cycle)")]
        public override DatabaseWithSelectedItem PYV
        {
            get { return new DatabaseWithSelectedItem(MEU.Instance, DesignSpaceSearchStrategy); }
            set
            {
                DURT(null);
                DesignSpaceSearchStrategy = (ZDN)value.SelectedItem;
            }
        }

        /// <summary>
        /// Makes a new candidate variable set object.
        /// </summary>
        /// <returns>A candidate variable set object.</returns>
        protected override NDU BYV()
        {
            var design = base.BYV();
            // A fresh NDU is built from the base design's IKL and DDGT, so the AXQT flags are set
            // again below.
            var newDesign = new NDU(design.IKL, design.DDGT, false);
            var hasAllMeshOptimisation = design.JTGT.Any(mesh => mesh.AXQT);

            foreach (var setMesh in newDesign.JTGT)
            {
	            // If any mesh of the source had AXQT, every mesh of the new design gets it;
	            // otherwise all are cleared.
	            setMesh.AXQT = hasAllMeshOptimisation;
            }

            return newDesign;
        }
    }
}
