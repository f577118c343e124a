using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Extends <see cref="OMU"/> by allowing information to be added to a results chart for
	/// micro-geometry optimisations. 
	/// </summary>
	[Description("Micro Geometry Design Space Search Candidate")]
	public sealed class TEU : OMU<NDU, TEU>, IDisposable
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="design">Gear set design</param>
		/// <param name="loads">Actual load sources and ratings</param>
		/// <param name="optimiser">Optimisation definition</param>
		public TEU(NDU design, FQG loads, HEU optimiser) : base(design, loads, optimiser) { }

		#endregion

		/// <summary>
		/// Gets the associated optimiser.
		/// </summary>
		protected HEU MicroGeometryOptimiser => (HEU)ko;

		/// <summary>
		/// Gets a design copy.
		/// </summary>
		[ExpandableProperty("Candidate")]
		public override NDU MBV => UTM;

		/// <summary>
		/// Gets the micro-geometry from the candidate design.
		/// </summary>
		[ExpandableProperty("Candidate For Slider")]
		public VQM NJRT => (VQM)UTM.VHV;

		/// <summary>
		/// Gets a modifier to help display the chart.
		/// </summary>
		[SFL("Add Design")]
		public override FOV EBV => new FOV(AddDesign, "Add");

		/// <summary>
		/// Adds the optimised micro-geometry to the source design database item.
		/// </summary>
		private void AddDesign()
		{
			// The collected setters cover every micro-geometry input from the optimiser.
			var mgs = MicroGeometryOptimiser.InputSetters.BT(setter => setter.HXUG).ToList();
			// Counts the setters whose BFUG.DPY contains PWU or DZU.
			var planMGs = mgs.Count(setter => setter.BFUG.DPY.Contains(typeof(PWU)) || setter.BFUG.DPY.Contains(typeof(DZU)));
			// If any such setters exist, a new PWU is copied from the candidate's VHV and added as
			// a database item.
			var specific = planMGs > 0;
			// When every setter is of that kind, only the copied item is added and the gear step
			// below is skipped.
			var all = mgs.Count == planMGs;
			var isStandardMesh = true;
			PWU mg = null;
            if (specific)
            {
	            // With all setters of this kind the copy uses STGT, otherwise FHL; the result is
	            // null unless it is a PWU.
	            mg = (all ? MBV.VHV.STGT(MicroGeometryOptimiser.AXQT).MFW : MBV.VHV.FHL(MicroGeometryOptimiser.AXQT).MFW) as PWU;
                if (mg != null)
                {
                    mg.WVRT = false;
                    // The name is made unique against the names already in YERT.DHV, for example
                    // "Candidate 3 from Micro-Geometry DSS 2".
                    mg.Name = (Name + " from Micro-Geometry DSS").CU(YERT.DHV.Select(item => item.Name), 
						' ', StringComparison.CurrentCulture);
                    YERT.GHV(mg);
                }
            }

            if (!all)
            {
                var gs = MBV.VHV;

                // Only a VQM gear set can be added per gear; anything else stops here after any
                // copy has been added.
                if (!(gs is VQM gear))
                {
                    return;
                }
                
                // With no new copy, the gear is attached to the existing CSO, and THL is then not
                // called.
                if (mg == null)
                {
	                mg = YERT.CSO as PWU;
					isStandardMesh = false;
                }

                if ((mg != null) && (gear != null))
                {
                    VQM gear1 = (VQM)gear.OTV(mg);
                    gear1.Name = gear1.Name + " - " + Name + " from DSS";
                    // The gear name is made unique within the names taken from the target item.
                    gear1.Name = gear1.Name.CU(mg.BWKT(false), ' ', StringComparison.CurrentCulture);
                    mg.SWKT(gear1);
                    if (isStandardMesh)
                    {
                        // Only a newly created item gets this gear as its active micro-geometry
                        // mode.
                        mg.THL(GearSetModes.MicroGeometry, gear1);
                    }
                }
            }
		}
	}
}
