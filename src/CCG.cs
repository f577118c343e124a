using System;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
	/// <summary>
	/// The microgeometry on one flank
	/// </summary>
	[Description("Flank Micro Geometry")]
	public abstract class CCG : DynamicReportableProperty, OEV
	{
		private VCG longitudinalModification;
		private ACG profileModification;
		private KCG reliefModification;
		private TKG gear;

		/// <summary>
		/// Get the total height of the micro geometry on this flank
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The height</returns>
		public abstract double HGV(double rollParameter);
		/// <summary>
		/// Get the total width of the micro geometry on this flank
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The width</returns>
		public abstract double TGV(double rollParameter);

		/// <summary>
		/// Formatter for HGV measurement
		/// </summary>
		public abstract GFV GGV { get; }
		/// <summary>
		/// Column header for HGV measurement
		/// </summary>
		public abstract string DGV { get; }

		/// <summary>
		/// Formatter for TGV measurment
		/// </summary>
		public abstract GFV UGV { get; }
		/// <summary>
		/// Column header for TGV measurement
		/// </summary>
		public abstract string MGV { get; }

		/// <summary>
		/// Convert roll parameter to diameter
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The diameter on the gear</returns>
		public abstract double EGV(double rollParameter);
		/// <summary>
		/// Convert roll parameter to lead position
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The lead position</returns>
		public abstract double JGV(double rollParameter);
		/// <summary>
		/// Convert roll parameter to profile position
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The profile position</returns>
		public abstract double QGV(double rollParameter);
		/// <summary>
		/// Convert roll parameter to relief position
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The relief position</returns>
		public abstract double RGV(double rollParameter);
		/// <summary>
		/// Convert roll parameter to clearance as a number 
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <returns>The clearance</returns>
		public abstract double KGV(double rollParameter);
		/// <summary>
		/// Get the UI display name.
		/// </summary>
		public abstract string CGV { get; }

		protected abstract VCG FGV();
		protected abstract ACG XGV();
		protected abstract KCG AGV();

		protected abstract VCG FGV(XmlElement element);
		protected abstract ACG XGV(XmlElement element);
		protected abstract KCG AGV(XmlElement element);

		[BJV("microGeometryInputType")]
		private MicroGeometryInputTypes microGeometryInputType = MicroGeometryInputTypes.Measurements;

		/// <summary>
		/// Create a new CCG for the passed gear
		/// </summary>
		/// <param name="parentGear">The parent gear</param>
		protected CCG(TKG parentGear)
		{
			// The gear is assigned before the calculators are created so the abstract factory
			// overrides can reach RIV.
			RIV = parentGear;
			longitudinalModification = FGV();
			profileModification = XGV();
			reliefModification = AGV();
		}
		/// <summary>
		/// Read this CCG from the passed xml element
		/// </summary>
		/// <param name="element">The element</param>
		/// <param name="parentGear">The parent gear</param>
		protected CCG(XmlElement element, TKG parentGear)
		{
			// The gear must be set before WHV, because reading can go through IGV, whose setter
			// calls RIV.LTV().
			RIV = parentGear;
			// This virtual call runs before any derived constructor body. Overrides of WHV and of
			// the factory methods must not rely on fields that a derived constructor sets.
			WHV(element);
		}
		/// <summary>
		/// Read from an element
		/// </summary>
		/// <param name="element">The element</param>
		public virtual void WHV(XmlElement element)
		{
			longitudinalModification = FGV(element);
			profileModification = XGV(element);
			reliefModification = AGV(element);
			// Properties are read after the calculators are rebuilt. Any setter that clears caches
			// then acts on the new calculators.
			HRV.UG(element, this);
		}
		/// <summary>
		/// Get the UI display name
		/// </summary>
		string OEV.Name => CGV;
		/// <summary>
		/// Clear the cached values of the modification calculators
		/// </summary>
		public void IOO()
		{
			// There are no null checks here, unlike PGV. The calculators must already exist.
			longitudinalModification.IOO();
			profileModification.IOO();
			reliefModification.IOO();
		}

		/// <summary>
		/// The UOM for this gear, dependent on its parent units
		/// </summary>
		[YUL]
		public JCU IZO => RIV.MFW;

		/// <summary>
		/// The UOM LengthScaleFactor
		/// </summary>
		public double JRV => IZO.JRV;
		/// <summary>
		/// The UOM MetricUnits
		/// </summary>
		public bool AGY => IZO.AGY;

		/// <summary>
		/// Raised when the micro geometry changes.
		/// </summary>
		public event EventHandler NCG;
		/// <summary>
		/// Modification in the total direction from start height IL (HGV) to height O (TGV) on the reference diagram using linear interpolation between the two
		/// </summary>
		/// <param name="inner">IL</param>
		/// <param name="outer">O</param>
		/// <param name="reliefParameter">relief parameter</param>
		/// <returns></returns>
		public double IUGT(double inner, double outer, double reliefParameter)
		{
			// Linearly interpolate the height between the inner and outer points, then read the
			// width at that height. For example, HGV(inner)=2, HGV(outer)=6 and
			// reliefParameter=0.25 give a height of 3, and the result is TGV(3).
			double intermediateH = HGV(inner) + reliefParameter * (HGV(outer) - HGV(inner));
			double ret = TGV(intermediateH);
			return ret;
		}
		/// <summary>
		/// The roll parameter value of a given total-direction result
		/// </summary>
		/// <param name="inner">IL</param>
		/// <param name="outer">O</param>
		/// <param name="value">The total-direction (vertical) value</param>
		/// <returns></returns>
		public double PUGT(double inner, double outer, double value)
		{
			double h = HGV(value);
			double hi = HGV(inner);
			double ho = HGV(outer);
			// invert very crudely - no need for a powerful solver just to find a #
			double ret = (h - hi) / (ho - hi);
			return ret;
		}
		/// <summary>
		/// Get a rectangular mesh of the micro geometry with the passes resolutions
		/// </summary>
		/// <param name="includeProfile">whether to include profile modification</param>
		/// <param name="includeLongitudinal">whether to include longitudinal modification</param>
		/// <param name="includeRelief">whether to include relief</param>
		/// <param name="resolution">orthogonal mesh resolution</param>
		/// <returns>mesh values</returns>
		public YOM NUGT(bool includeProfile, bool includeLongitudinal, bool includeRelief, int resolution)
		{
			// Use resolution+1 points per axis so both ends, 0 and 1, are sampled. A resolution of
			// 100 gives a 101 x 101 grid. A resolution of 0 makes the parameter divisions below
			// produce NaN.
			YOM mesh = new YOM(resolution + 1, resolution + 1,
				GGV, SCV.VU, SCV.SU);
			double minPar = 0.0;
			double maxPar = 1.0;

			for (int i = 0; i < resolution + 1; ++i)
			{
				for (int j = 0; j < resolution + 1; ++j)
				{
					// The row index i drives the vertical (profile/roll) parameter, and the column
					// index j drives the horizontal parameter.
					double vert= (double)i / resolution;
					double horiz = minPar + (maxPar - minPar) * j / (double)resolution;
					double modification = 0.0;
					if (includeRelief)
					{
						// Relief is the only term that depends on both parameters. Profile uses
						// only vert and longitudinal uses only horiz.
						modification += LUGT.BTV(vert, horiz); //direction relief
					}
					if (includeProfile)
					{
						modification += VUGT.BTV(vert); //profile modification
					}
					if (includeLongitudinal)
					{
						modification += OUGT.BTV(horiz); //lead point invariant modification
					}
					// convert both parameters to coordinate positions
					double d = EGV(horiz); //radius
					// The vertical coordinate comes from the diameter at horiz, passed through the
					// HGV formatter, so the axis matches the units of the HGV column.
					double fUsefulVertical = GGV.QXY(d);
					double fUsefulHorizontal = QGV(vert); //derive the point position for the user-useful variable
					// Each cell holds the position in user units plus the summed modification used
					// for the contour value.
					mesh.JCIT[i, j] = new OVP(fUsefulHorizontal, fUsefulVertical, modification);
				}
			}
			return mesh;
		}
		/// <summary>
		/// The <see cref="TKG"/>
		/// </summary>
		public TKG RIV
		{
			get => gear;
			protected set => gear = value;
		}
		/// <summary>
		/// Write to the element
		/// </summary>
		/// <param name="parent">The element</param>
		/// <param name="elementName">The element name</param>
		public virtual void ZHV(XmlElement parent, string elementName)
		{
			XmlElement xCcgElm = HRV.WT(parent, elementName);

			//write stored input cell ranges
			OUGT.ZHV(xCcgElm);
			VUGT.ZHV(xCcgElm);
			LUGT.ZHV(xCcgElm);

			AUL.ET(xCcgElm, this, false);
		}
		/// <summary>
		/// How the micro geometry on this flank is specified
		/// </summary>
		[SFL("Micro Geometry Input Type")]
		public virtual MicroGeometryInputTypes IGV
		{
			get => microGeometryInputType;
			set
			{
				// Store the new type before clearing caches so that any recalculation sees it.
				microGeometryInputType = value;
				PGV();
			}
		}
		/// <summary>
		/// The longitudinal-transverse modification calculator
		/// </summary>
		public VCG OUGT => longitudinalModification;
		/// <summary>
		/// The profile (CA) modification calculator
		/// </summary>
		public ACG VUGT => profileModification;
		/// <summary>
		/// The direction relief modification calculator
		/// </summary>
		public KCG LUGT => reliefModification;
		/// <summary>
		/// Bust the cache for any calculated formulae (e.g. <see cref="VUGT"/>) if a user input was changed
		/// </summary>
		public virtual void PGV()
		{
			// The null-conditional calls let this run when a calculator has not been created yet.
			OUGT?.IOO();
			VUGT?.IOO();
			LUGT?.IOO();

			//reset rolling range parameters also
			RIV.LTV();
		}
		/// <summary>
		/// Raise <see cref="NCG"/>
		/// </summary>
		public void CTV()
		{
			NCG?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Get the total modification at roll parameter P
		/// </summary>
		/// <param name="rollParameter">roll parameter, 0=TIP to 1=ROOT</param>
		/// <param name="longitudinalParameter">longitudinal parameter</param>
		/// <returns>The sum of the longitudinal, profile and relief modifications</returns>
		public double NOY(double rollParameter, double longitudinalParameter)
		{
			double longdE = OUGT.BTV(longitudinalParameter);
			double crowndE = VUGT.BTV(rollParameter);
			double reliefdE = LUGT.BTV(rollParameter, longitudinalParameter);
			// The three modifications are independent and are combined by plain addition, as NUGT
			// does when all three are included.
			double tot = longdE + crowndE + reliefdE;
			return tot;
		}
		/// <summary>
		/// If any of the three modification calculators are non-nothing
		/// </summary>
		public bool WUGT => VUGT.STV || OUGT.STV || LUGT.STV;

		/// <summary>
		/// The basic micro geometry modification chart.
		/// </summary>
		[SFL("Modification Chart")]
		public OffScreenChartRenderer YUGT => BUGT("Micro Geometry for " + RIV.Name + " on flank " + CGV);
		/// <summary>
		/// Get a mod chart with some name
		/// </summary>
		/// <param name="chartName">mod chart name</param>
		/// <returns>renderer to display the plot</returns>
		public OffScreenChartRenderer BUGT(string chartName)
		{
			// Include all three modifications on a 101 x 101 grid.
			YOM mesh = NUGT(true, true, true, 100);

			MathChartWPFControl mathChart = OffScreenChartRenderer.MathChartControl(chartName, false, false);
			MathChart c = mathChart.Chart;

			ZTU.TT(mathChart, IZO is DZU, false);
			// Axis titles are set explicitly only when the units are not DZU.
			if (!(IZO is DZU))
			{
				c.SetAxisMeasuredTitlesIJResult("Lead Factor", SCV.VU, "Profile Factor", SCV.VU, "Relief", SCV.SU);
			}

			// Clear the chart before plotting so a reused control shows only this mesh.
			c.Clear(true);
			c.PlotMeshContourFlat(mesh,
				GuiSettings.Instance.ColourProvider.FullRange(false), mesh.NCIT, true);
			// The renderer is created from the chart name, not from the chart object built above.
			return new OffScreenChartRenderer(chartName);
		}

		/// <summary>
		/// Get a user-friendly description
		/// </summary>
		/// <returns>The UI display name</returns>
		public override string ToString()
		{
			return CGV;
		}

	}
}
