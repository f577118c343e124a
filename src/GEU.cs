using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Helper class for container information about charts that show the results of
	/// micro-geometry optimisation. 
	/// </summary>
	[Description("Micro Geometry Design Space Search Chart Information")]
	public sealed class GEU : MJU<NDU, TEU>
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="optimiser">Optimiser used to create the chart</param>
		public GEU(HEU optimiser) : base(optimiser) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="chartInformation">WGN containing the chart information</param>
		/// <param name="optimiser">Strength optimiser containing the chart information</param>
		public GEU(WGN chartInformation, HEU optimiser) : base(chartInformation, optimiser)
		{
			// If any reference value is missing, QBV recomputes it from the original design.
			if (!PQRT.VRRG || !NQRT.VRRG || !OQRT.VRRG)
			{
				QBV();
			}
		}

		#endregion

		/// <summary>
		/// Gets the strength micro-geometry optimiser that was used to generate the charts.
		/// </summary>
		[ExpandableProperty("Optimiser")]
		public new HEU Optimiser => (HEU)base.Optimiser;

		/// <summary>
		/// Gets the information used to display the chart.
		/// </summary>
		/// <param name="plotInformation">Optimisation information to plot</param>
		/// <returns>A chart containing the maximum and calculated values.</returns>
		public override ATL JBV(ATL plotInformation)
		{
			// ReSharper disable once RedundantCollectionInitializer
			List<string> names = new List<string>
			{
				"All Candidate Designs To Display Without Original Design:",
				XGL.JCN,
				"Candidate For Slider"
			};

			// The fixed series names come first, followed by the plotted names in their given
			// order.
			names.AddRange(plotInformation.GPY);
			WTL chart = new WTL(Optimiser, names, new DGL(plotInformation.LPY), new UGL(), false);
			SQRT(chart);
			return chart;
		}

		/// <summary>
		/// Finds the gears with the smallest allowable values.
		/// </summary>
		protected override void QBV()
		{
			// Reference values are always taken from the original design VURT, not from the
			// candidates.
			GGL<NDU> designs = new GGL<NDU>(Optimiser.VURT.MBV, null, null);
			GGL<RDU> meshes = designs.OFRG(x => x.MTRT);
			PQRT = ((ATL)new WTL(Optimiser.VURT.MBV, ((ATL)meshes.NFRG(x => x.ELV)).GPY, 
				null, null, false)).ZRRG(false).FirstOrDefault();
			NQRT = ((ATL)new WTL(Optimiser.VURT.MBV, ((ATL)meshes.NFRG(x => x.YZQT)).GPY,
				null, null, false)).ZRRG(false).FirstOrDefault();
			OQRT = ((ATL)new WTL(Optimiser.VURT.MBV, ((ATL)meshes.NFRG(x => x.SRGT)).GPY,
				null, null, false)).ZRRG(false).FirstOrDefault();
		}

		/// <summary>
		/// Function that returns the list of loads being analysed.
		/// </summary>
		/// <returns> Returns the list of loads</returns>
		protected override GGL<PFG> RBV()
		{
			GGL<NDU> designs = new GGL<NDU>(Optimiser.VURT.MBV, null, null);
			// The loads come from the original design's SAGT.
			return new GGL<PFG>((ATL)designs.NFRG(x => x.SAGT));
		}
	}
}
