/*
 * Abstract base for plunge-shaver result objects. It computes, caches and turns into chart
 * definitions a set of per-flank results: flank surfaces, lead and profile traces, radius ranges
 * and tooth surfaces. These come from a tooth model that subclasses supply through TPV, plus a
 * shaved-gear model held in CRU. HPV computes only the result for the current chart type and
 * flank, while MJJT fills both flanks in one pass and adds the shaved-gear results when the object
 * is an LLD. OEJT reports which cached results are still missing, and DPV, which the ZSO callback
 * invokes, drops all of them. Calculation details and the crossed-axis model are built lazily
 * through UPV and MPV and kept until DPV runs.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using CALLEMEX.Gears.Manufacturing.Cylindrical;
    using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.UtilityGUI.Charts;

    /// <summary>
    /// Subclasses supply the shaver geometry (shaverMacroGeometry), the tooth model (TPV), the
    /// shaved-gear surfaces (GPV), the calculation details (UPV) and the crossed-axis model (MPV).
    /// Everything else here is shared caching and charting built on those five.
    /// </summary>
    [Description("Plunge Shaver Outputs")]
    public abstract class IVD : CallemexNotifiableObject, ZSO {
		/// <summary>
		/// Starts at the Flank enum's default value. Together with currentChartType it selects
		/// which cached result HPV fills and which one the chart properties read.
		/// </summary>
		private Flank currentFlank;
		private readonly PlungeShaverViewModel plungeShaverViewModel;
		/// <summary>
		/// Each left/right pair below caches one result per flank. HPV fills only the current
		/// flank's entry, MJJT fills both, and DPV resets all of them. List fields start empty and
		/// FYP fields start null, and OEJT treats empty or null as not yet calculated.
		/// </summary>
		private List<UZP> leftLeadModificationsBackAgain = new List<UZP>();
		private List<UZP> rightLeadModificationsBackAgain = new List<UZP>();
		private FYP leftFlankDifference;
		private FYP rightFlankDifference;
		private List<UZP> leftShaverProfileModificationsInPlane = new List<UZP>();
		private List<UZP> rightShaverProfileModificationsInPlane = new List<UZP>();
		private FYP leftFlankProfile;
		private FYP rightFlankProfile;
		private FYP leftFlankProfileBackAgain;
		private FYP rightFlankProfileBackAgain;
		private List<UZP> leftShavedGearProfileModificationsInPlane = new List<UZP>();
		private List<UZP> rightShavedGearProfileModificationsInPlane = new List<UZP>();
		private List<UZP> leftFlankDifferenceInPlane = new List<UZP>();
		private List<UZP> rightFlankDifferenceInPlane = new List<UZP>();
		private List<UZP> leftShaverLeadModifications = new List<UZP>();
		private List<UZP> rightShaverLeadModifications = new List<UZP>();
		private ChartType currentChartType = ChartType.ShaverTooth;
		private List<UZP> leftLowestShaverTipRadii = new List<UZP>();
		private List<UZP> rightLowestShaverTipRadii = new List<UZP>();
		private List<UZP> leftHighestShaverFormRadii = new List<UZP>();
		private List<UZP> rightHighestShaverFormRadii = new List<UZP>();
		/// <summary>
		/// Hold the shaver tooth surfaces and the shaved-gear surfaces. outputGearSurfaces also
		/// acts as the check for whether GPV has to run, since several steps call GPV only while it
		/// is null.
		/// </summary>
		private List<FYP> shaverToothSurfaces;
		private List<FYP> outputGearSurfaces;
		/// <summary>
		/// Shaved-gear model read by the back-again, shaved-gear in-plane and flank-difference
		/// calculations. Every reader here runs GPV first while outputGearSurfaces is null, and DPV
		/// sets this back to null.
		/// </summary>
		protected XDM CRU;
		/// <summary>
		/// Axial positions at which the in-plane traces are taken. Each setter keeps its value
		/// within plus or minus half of the relevant JRV.
		/// </summary>
		private double shaverProfileModificationZPlane;
		private double shavedGearProfileModificationZPlane;
		private double differenceBetweenChartZPlane;
		/// <summary>
		/// Built on demand by RJJT through UPV and reset to null by DPV.
		/// </summary>
		private ALD calculationDetails;
		/// <summary>
		/// Filled lazily by crossedAxisModel through MPV and reset to null by DPV.
		/// </summary>
		private PTM cachedCrossedAxisModel;
		private readonly RVD plungeShaverInputs;
		/// <summary>
		/// Each subclass reports its kind as one of the ShaverDefinitionType values.
		/// </summary>
		public abstract IVD.ShaverDefinitionType ShaverType {
			get;
		}
		/// <summary>
		/// Hands this object, as a ZSO, to BSO.TT together with the settings' Changed value, and
		/// stores the result back into Changed.
		/// </summary>
		protected IVD(PlungeShaverViewModel viewModel) {
			this.plungeShaverViewModel = viewModel;
			this.plungeShaverInputs = PlungeShaverViewModel.PlungeShaverInputs;
			UVD settings = this.plungeShaverInputs.IKL;
			settings.Changed = BSO.TT (settings.Changed, this);
		}
		/// <summary>
		/// Explicit ZSO implementation: any callback discards all cached results through DPV. The
		/// charts then show empty data until HPV or MJJT runs again.
		/// </summary>
		void ZSO.CallBack (object state) {
			this.DPV (false);
		}
		/// <summary>
		/// Shaver geometry. Its JRV bounds the shaver Z planes and the shaver lead filter, and it
		/// is passed to the shaver-side calculations. Only ShaverToothChartDefinition checks it for
		/// null before use.
		/// </summary>
		protected abstract GBD shaverMacroGeometry {
			get;
		}
		/// <summary>
		/// Supplies the tooth model for the shaver-side results. HPV, MJJT and
		/// CalculateShaverToothSurfaces each call it, so one run of MJJT asks for a model more than
		/// once.
		/// </summary>
		protected abstract XDM TPV (TaskProgress progress);
		/// <summary>
		/// Returns a deferred renderer: only when the delegate runs is the named off-screen chart
		/// control fetched, filled for the left flank and wrapped in a renderer with the same title
		/// string. The data follows CurrentChartType, so it is empty unless the current chart is
		/// FlankProfile, FlankProfileBackAgain or FlankDifference and that left-flank result
		/// exists.
		/// </summary>
		[CWV]
		[SFL ("Profile Modification on Conjugate Shaver Chart (Left Flank)")]
		public Func<FZV> ProfileModificationOnShaverChartLeft {
			get {
				return delegate () {
					MathChartWPFControl mathChartWPFControl = OffScreenChartRenderer.MathChartControl ("Profile Modification On Shaver Chart (Left Flank)", false, false);
					mathChartWPFControl.Chart.PopulateChart (this.CreateFlankSurfaceChartDefinition (Flank.Left));
					return new OffScreenChartRenderer ("Profile Modification On Shaver Chart (Left Flank)");
				};
			}
		}
		/// <summary>
		/// Same as the left-flank property above, but for Flank.Right and under its own title
		/// string.
		/// </summary>
		[SFL ("Profile Modification on Conjugate Shaver Chart (Right Flank)")]
		[CWV]
		public Func<FZV> ProfileModificationOnShaverChartRight {
			get {
				return delegate () {
					MathChartWPFControl mathChartWPFControl = OffScreenChartRenderer.MathChartControl ("Profile Modification On Shaver Chart (Right Flank)", false, false);
					mathChartWPFControl.Chart.PopulateChart (this.CreateFlankSurfaceChartDefinition (Flank.Right));
					return new OffScreenChartRenderer ("Profile Modification On Shaver Chart (Right Flank)");
				};
			}
		}
		/// <summary>
		/// Returns true when the result for a chart type and flank is still missing: null for
		/// surface fields, an empty list for trace fields. ShaverTooth and OutputGear ignore the
		/// flank, and ShaverRadiusRange checks only the tip-radius list. Any other value counts as
		/// missing. After DPV every case returns true.
		/// </summary>
		public bool OEJT (ChartType chartType, Flank flank) {
			switch (chartType) {
				case ChartType.FlankDifference:
					return (flank == Flank.Left) ? leftFlankDifference == null : this.rightFlankDifference == null;
				case ChartType.FlankProfile:
					return (flank == Flank.Left) ? this.leftFlankProfile == null : this.rightFlankProfile == null;
				case ChartType.ShaverProfileModificationInPlane:
					return (flank == Flank.Left) ? this.leftShaverProfileModificationsInPlane.Count == 0 : this.rightShaverProfileModificationsInPlane.Count == 0;
				case ChartType.ShavedGearProfileModificationInPlane:
					return (flank == Flank.Left) ? this.leftShavedGearProfileModificationsInPlane.Count == 0 : this.rightShavedGearProfileModificationsInPlane.Count == 0;
				case ChartType.LeadModification:
					return (flank == Flank.Left) ? this.leftShaverLeadModifications.Count == 0 : this.rightShaverLeadModifications.Count == 0;
				case ChartType.ShaverRadiusRange:
					return (flank == Flank.Left) ? this.leftLowestShaverTipRadii.Count == 0 : this.rightLowestShaverTipRadii.Count == 0;
				case ChartType.ShaverTooth:
					return shaverToothSurfaces == null;
				case ChartType.OutputGear:
					return outputGearSurfaces == null || outputGearSurfaces.Count == 0;
				case ChartType.LeadModificationBackAgain:
					return (flank == Flank.Left) ? this.leftLeadModificationsBackAgain.Count == 0 : this.rightLeadModificationsBackAgain.Count == 0;
				case ChartType.FlankProfileBackAgain:
					return (flank == Flank.Left) ? this.leftFlankProfileBackAgain == null : this.rightFlankProfileBackAgain == null;
				case ChartType.FlankDifferenceInPlane:
					return (flank == Flank.Left) ? this.leftFlankDifferenceInPlane.Count == 0 : this.rightFlankDifferenceInPlane.Count == 0;
				default:
					return true;
			}
		}
		/// <summary>
		/// Header for the current chart type and flank. A chart type without a header case makes
		/// GetChartHeader throw.
		/// </summary>
		public string ChartHeader {
			get {
				return this.GetChartHeader (this.CurrentChartType, this.CurrentFlank);
			}
		}
		/// <summary>
		/// Changing the plane clips the value to the shaver face range. It also empties both shaver
		/// in-plane lists, because they were traced at the old plane. The equality check uses the
		/// unclipped value: with JRV 20, setting 15 stores 10. Setting 15 again repeats the clip
		/// and the clearing, since 15 differs from the stored 10.
		/// </summary>
		[SFL ("Shaver Profile Modification Z Plane", MeasurementType.LengthShort)]
		public double ShaverProfileModificationZPlane {
			get {
				return this.shaverProfileModificationZPlane;
			}
			set {
				if (this.shaverProfileModificationZPlane != value) {
					this.shaverProfileModificationZPlane = DoubleRange.Clip (value, -this.shaverMacroGeometry.JRV / 2d, this.shaverMacroGeometry.JRV / 2d);
					this.rightShaverProfileModificationsInPlane.Clear ();
					this.leftShaverProfileModificationsInPlane.Clear ();
					this.onPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// Clipped to plus or minus half the shaver geometry's JRV. Both shaved-gear in-plane lists
		/// are then emptied, so HPV recomputes them at the new plane.
		/// </summary>
		[SFL ("Shaved Gear Profile Modification Z Plane", MeasurementType.LengthShort)]
		public double ShavedGearProfileModificationZPlane {
			get {
				return this.shavedGearProfileModificationZPlane;
			}
			set {
				if (this.shavedGearProfileModificationZPlane != value) {
					this.shavedGearProfileModificationZPlane = DoubleRange.Clip (value, -this.shaverMacroGeometry.JRV / 2d, this.shaverMacroGeometry.JRV / 2d);
					this.rightShavedGearProfileModificationsInPlane.Clear ();
					this.leftShavedGearProfileModificationsInPlane.Clear ();
					this.onPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// Clipped to plus or minus half the JRV of the input KEJT, the same face range
		/// CalculateFlankDifference keeps. Both in-plane difference lists are then emptied.
		/// </summary>
		[SFL ("Difference Between Chart Z Plane", MeasurementType.LengthShort)]
		public double DifferenceBetweenChartZPlane {
			get {
				return this.differenceBetweenChartZPlane;
			}
			set {
				if (this.differenceBetweenChartZPlane != value) {
					double faceWidth = PlungeShaverViewModel.PlungeShaverInputs.KEJT.JRV;
					this.differenceBetweenChartZPlane = DoubleRange.Clip (value, -faceWidth / 2d, faceWidth / 2d);
					this.rightFlankDifferenceInPlane.Clear ();
					this.leftFlankDifferenceInPlane.Clear ();
					this.onPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// Builds a header per chart type and appends flank.ZT() for the per-flank types.
		/// OutputGear and the two back-again types say Predicted for a ZlConjugateShaverOutputs
		/// instance and Real otherwise. The text passes through NG(80) before return, and an
		/// unhandled chart type throws what chartType.EG returns.
		/// </summary>
		private string GetChartHeader (ChartType chartType, Flank flank) {
			string header = "";
			switch (chartType) {
				case ChartType.FlankDifference:
					header = string.Format ("Difference Between Input Gear Flank and Gear Flank Cut With Shaver ({0})", flank.ZT ());
					break;
				case ChartType.FlankProfile:
					header = string.Format ("Profile Modification ({0})", flank.ZT ());
					break;
				case ChartType.ShaverProfileModificationInPlane:
					header = string.Format ("Shaver Profile Modification In Plane ({0})", flank.ZT ());
					break;
				case ChartType.ShavedGearProfileModificationInPlane:
					header = string.Format ("Real Shaved Gear Profile Modification In Plane ({0})", flank.ZT ());
					break;
				case ChartType.LeadModification:
					header = string.Format ("Lead Modification ({0})", flank.ZT ());
					break;
				case ChartType.ShaverRadiusRange:
					header = string.Format ("Shaver Radius Range ({0})", flank.ZT ());
					break;
				case ChartType.OutputGear:
					if (this is ZlConjugateShaverOutputs) {
						header = string.Format ("Predicted Shaved Gear Surface");
					} else {
						header = string.Format ("Real Shaved Gear Surface");
					}
					break;
				case ChartType.ShaverTooth:
					header = string.Format ("Shaver Tooth Surface");
					break;
				case ChartType.LeadModificationBackAgain:
					if (this is ZlConjugateShaverOutputs) {
						header = string.Format ("Predicted Shaved Gear Lead Modification ({0})", flank.ZT ());
					} else {
						header = string.Format ("Real Shaved Gear Lead Modification ({0})", flank.ZT ());
					}
					break;
				case ChartType.FlankProfileBackAgain:
					if (this is ZlConjugateShaverOutputs) {
						header = string.Format ("Predicted Shaved Gear Profile Modification ({0})", flank.ZT ());
					} else {
						header = string.Format ("Real Shaved Gear Profile Modification ({0})", flank.ZT ());
					}
					break;
				case ChartType.FlankDifferenceInPlane:
					header = string.Format ("Difference Between Input Gear Flank and Gear Flank Cut With Shaver In Plane ({0})", flank.ZT ());
					break;
				default:
					throw chartType.EG ();
			}
			return header.NG (80);
		}
		public PlungeShaverViewModel PlungeShaverViewModel {
			get {
				return this.plungeShaverViewModel;
			}
		}
		public IEnumerable<IVD.ShaverDefinitionType> ShaverTypes {
			get {
				return JMV.LT<IVD.ShaverDefinitionType>();
			}
		}
		/// <summary>
		/// Virtual, so a subclass can change the list offered through CurrentSelectedChart.
		/// </summary>
		public virtual IEnumerable<ChartType> ChartTypes {
			get {
				return JMV.LT<ChartType> ().YT (ChartType.ShaverRadiusRange, null);
			}
		}
		/// <summary>
		/// Only raises a change notification; nothing is computed here, so a newly selected chart
		/// stays empty until HPV runs.
		/// </summary>
		public ChartType CurrentChartType {
			get {
				return this.currentChartType;
			}
			set {
				if (this.currentChartType != value) {
					this.currentChartType = value;
					this.onPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// Each read builds a new wrapper from the current value and the ChartTypes list. Setting
		/// it forwards the chosen item to CurrentChartType.
		/// </summary>
		[SFL ("Chart")]
		public EnumWithSelectedValue<ChartType> CurrentSelectedChart {
			get {
				return new EnumWithSelectedValue<ChartType> (this.CurrentChartType, this.ChartTypes);
			}
			set {
				this.CurrentChartType = value.SelectedItem;
			}
		}
		public IEnumerable<Flank> Flanks {
			get {
				return JMV.LT<Flank>();
			}
		}
		public Flank CurrentFlank {
			get {
				return this.currentFlank;
			}
			set {
				if (this.currentFlank != value) {
					this.currentFlank = value;
					this.onPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// Same pattern as CurrentSelectedChart, using the Flanks list and forwarding the chosen
		/// item to CurrentFlank.
		/// </summary>
		[SFL ("Selected Flank", Shorthand = "Flank")]
		public EnumWithSelectedValue<Flank> CurrentSelectedFlank {
			get {
				return new EnumWithSelectedValue<Flank> (this.CurrentFlank, this.Flanks);
			}
			set {
				this.CurrentFlank = value.SelectedItem;
			}
		}
		/// <summary>
		/// Exposes the live cached list, not a copy. HPV and MJJT replace the field with a new
		/// list, so an earlier reference keeps the old values. DPV instead clears the current list
		/// in place.
		/// </summary>
		public List<UZP> ShaverLeadModificationsLeft {
			get {
				return this.leftShaverLeadModifications;
			}
		}
		public List<UZP> ShaverLeadModificationsRight {
			get {
				return this.rightShaverLeadModifications;
			}
		}
		/// <summary>
		/// Asks the tooth model for lead points on one flank using UWD.LYY.FKJT and maps each point
		/// to a UZP from its UT and JT values. Being static, it serves both the shaver (shaver
		/// geometry with the TPV model) and the shaved gear (input KEJT with CRU).
		/// </summary>
		private static List<UZP> CalculateLeadModifications (KGM geometry, XDM toothModel, bool isLeftFlank, TaskProgress progress) {
			IEnumerable<WGM> leadPoints = toothModel.LVXT (geometry, isLeftFlank, UWD.LYY.FKJT, progress);
			return leadPoints.Select (delegate (WGM point) {
				return new UZP (point.UT, point.JT);
			}).ToList<UZP> ();
		}
		/// <summary>
		/// Returns an empty list when OEJT reports the current flank's result missing. Otherwise it
		/// returns a new filtered list, and the cache itself is not changed.
		/// </summary>
		public List<UZP> LeadModificationsBackAgain {
			get {
				if (this.OEJT (ChartType.LeadModificationBackAgain, this.CurrentFlank)) {
					return new List<UZP> ();
				}
				List<UZP> data = (this.CurrentFlank == Flank.Left) ? this.leftLeadModificationsBackAgain : this.rightLeadModificationsBackAgain;
				// The JRV of the input KEJT sets the half-width of the kept range. Points stay
				// when QOA is within that range plus or minus 1e-6, so JRV 30 keeps QOA from -15
				// to 15.
				double transverseMetricModule = PlungeShaverViewModel.PlungeShaverInputs.KEJT.JRV;
				DoubleRange range = new DoubleRange (-transverseMetricModule / 2, transverseMetricModule / 2);
				return data.Where (delegate (UZP point) {
					return range.ContainsApproximately (point.QOA, 0.000001);
				}).ToList ();
			}
		}
		/// <summary>
		/// Gets profile points for one flank from the tooth model's WEJT and turns each into a QZP
		/// from MT, QT and KT. BVXT then forms a surface keyed by IOA, ROA and QOA. The Select is
		/// lazy, so the mapping runs only when BVXT enumerates it.
		/// </summary>
		public FYP WEJT (KGM geometry, XDM toothModel, bool isLeftFlank, MicroGeometryDefinitionMethod definitionMethod, TaskProgress progress) {
			IEnumerable<YGM> profilePoints = toothModel.WEJT (geometry, isLeftFlank, definitionMethod, progress);
			IEnumerable<QZP> points = profilePoints.Select (delegate (YGM point) {
				return new QZP (point.MT, point.QT, point.KT);
			});
			return XDM.BVXT (points, (QZP point) => point.IOA, (QZP point) => point.ROA, (QZP point) => point.QOA);
		}
		/// <summary>
		/// Same construction as WEJT, but from the tooth model's YEJT. Here it is used with the
		/// input KEJT and CRU for the shaved-gear back-again profile.
		/// </summary>
		public FYP YEJT (KGM geometry, XDM toothModel, bool isLeftFlank, MicroGeometryDefinitionMethod definitionMethod, TaskProgress progress) {
			IEnumerable<YGM> profilePoints = toothModel.YEJT (geometry, isLeftFlank, definitionMethod, progress);
			IEnumerable<QZP> points = profilePoints.Select (delegate (YGM point) {
				return new QZP (point.MT, point.QT, point.KT);
			});
			return XDM.BVXT (points, (QZP point) => point.IOA, (QZP point) => point.ROA, (QZP point) => point.QOA);
		}
		/// <summary>
		/// Traces one flank in a single axial plane. Each gridded radius is mapped to a rack point
		/// and passed, with a fixed origin rack point, to YVXT. Each result becomes a UZP from its
		/// KT and QT values.
		/// </summary>
		public List<UZP> BEJT (KGM geometry, XDM toothModel, double zPlane, bool isLeftFlank, MicroGeometryDefinitionMethod definitionMethod, TaskProgress progress) {
			XDM macroGeometryOptimisation = toothModel;
			// The origin uses half of CGM.RT(geometry). It is computed once, outside the parallel
			// loop, and shared by every radius.
			QZP originPointOnRack = macroGeometryOptimisation.HXL (zPlane, CGM.RT (geometry) / 2, isLeftFlank);
			// Radius bounds are half of QWO and half of LOV of the geometry passed in, so shaver
			// and gear traces each use their own limits.
			DoubleRange radiusRange = new DoubleRange (geometry.QWO / 2, geometry.LOV / 2);
			List<UZP> dataList = new List<UZP> ();
			// Radii are processed in parallel, so each add is made under a lock on the shared list
			// and arrives in no fixed order. The OrderBy on QOA afterwards gives a sorted trace.
			radiusRange.GriddedValues (UWD.LYY.UKJT, false).AsParallel ().ForAll (delegate (double radius) {
				QZP pointOnRack = macroGeometryOptimisation.HXL (zPlane, radius, isLeftFlank);
				YGM profilePoint = macroGeometryOptimisation.YVXT (ref pointOnRack, ref originPointOnRack, geometry, isLeftFlank, definitionMethod);
				lock (dataList) {
					dataList.Add (new UZP (profilePoint.KT, profilePoint.QT));
				}
			});
			return dataList.OrderBy ((UZP point) => point.QOA).ToList ();
		}
		/// <summary>
		/// Shows both cached shaver tooth surfaces, or no data when they are missing. It adds
		/// planes at plus and minus half the shaver JRV when the geometry exists. Points of
		/// interest are added only for ZlConjugateShaverOutputs.
		/// </summary>
		public Chart3dDefinition ShaverToothChartDefinition {
			get {
				Chart3dDefinition chart3dDefinition = this.CreateToothSurfaceChartDefinition ();
				if (this.OEJT (ChartType.ShaverTooth, this.CurrentFlank)) {
					chart3dDefinition.Data = new List<FYP> ();
				} else {
					chart3dDefinition.Data = this.shaverToothSurfaces;
				}
				if (this.shaverMacroGeometry != null) {
					chart3dDefinition.YPlanes = new List<double> {
						-this.shaverMacroGeometry.JRV / 2,
						this.shaverMacroGeometry.JRV / 2
					};
				}
				if (this is ZlConjugateShaverOutputs) {
					chart3dDefinition.Points = ((ZlConjugateShaverOutputs)this).ShaverPointsOfInterestForChart;
				}
				return chart3dDefinition;
			}
		}
		/// <summary>
		/// Uses the view model's GearEndPlanes as planes. Only for ZlConjugateShaverOutputs does it
		/// add a list made from the view model's GearPointsOfInterest.
		/// </summary>
		public Chart3dDefinition OutputGearToothChartDefinition {
			get {
				Chart3dDefinition chart3dDefinition = this.CreateToothSurfaceChartDefinition ();
				if (this.OEJT (ChartType.OutputGear, this.CurrentFlank)) {
					chart3dDefinition.Data = new List<FYP> ();
				} else {
					chart3dDefinition.Data = this.outputGearSurfaces;
				}
				chart3dDefinition.YPlanes = this.PlungeShaverViewModel.GearEndPlanes;
				if (this is ZlConjugateShaverOutputs) {
					chart3dDefinition.Points = this.PlungeShaverViewModel.GearPointsOfInterest.ToList<PointForChart3dDefinition> ();
				}
				return chart3dDefinition;
			}
		}
		/// <summary>
		/// Common setup for the two 3D tooth charts, titled with ChartHeader. The legend flag EWQG
		/// is set false, and all three axes use short length units.
		/// </summary>
		private Chart3dDefinition CreateToothSurfaceChartDefinition () {
			Chart3dDefinition chart3dDefinition = new Chart3dDefinition (this.ChartHeader);
			chart3dDefinition.ChartLegendDefinition.EWQG = false;
			chart3dDefinition.XAxis.Measurement = MeasurementType.LengthShort;
			chart3dDefinition.YAxis.Title = "Face Width";
			chart3dDefinition.YAxis.Measurement = MeasurementType.LengthShort;
			chart3dDefinition.ZAxis.Measurement = MeasurementType.LengthShort;
			return chart3dDefinition;
		}
		/// <summary>
		/// All three flank-surface properties call the same builder for the current flank. Which
		/// data it shows is chosen there by CurrentChartType, not by which property was read.
		/// </summary>
		public Chart3dDefinition FlankDifferenceChartDefinition {
			get {
				return this.CreateFlankSurfaceChartDefinition (this.CurrentFlank);
			}
		}
		public Chart3dDefinition FlankProfileBackAgainChartDefinition {
			get {
				return this.CreateFlankSurfaceChartDefinition (this.CurrentFlank);
			}
		}
		public Chart3dDefinition FlankProfileChartDefinition {
			get {
				return this.CreateFlankSurfaceChartDefinition (this.CurrentFlank);
			}
		}
		/// <summary>
		/// Picks the cached surface for the flank when CurrentChartType is FlankProfile,
		/// FlankProfileBackAgain or FlankDifference. It uses an empty FYP when the result is
		/// missing or for any other chart type. The data passes through CT, and the template's
		/// header is then replaced by the FlankProfile header for the given flank.
		/// </summary>
		private Chart3dDefinition CreateFlankSurfaceChartDefinition (Flank flank) {
			FYP data;
			Chart3dDefinition chart3dDefinition;
			if (this.OEJT (this.CurrentChartType, flank)) {
				data = new FYP ();
			} else {
				ChartType currentChartType = this.CurrentChartType;
				if (currentChartType != ChartType.FlankProfile) {
					if (currentChartType != ChartType.FlankProfileBackAgain) {
						if (currentChartType == ChartType.FlankDifference) {
							data = ((flank == Flank.Left) ? this.leftFlankDifference : this.rightFlankDifference);
						} else {
							data = new FYP ();
						}
					} else {
						data = ((flank == Flank.Left) ? this.leftFlankProfileBackAgain : this.rightFlankProfileBackAgain);
					}
				} else {
					data = ((flank == Flank.Left) ? this.leftFlankProfile : this.rightFlankProfile);
				}
			}
			chart3dDefinition = this.CreateFlankChartTemplate ();
			chart3dDefinition.Data = data.CT ();
			chart3dDefinition.Header = this.GetChartHeader (ChartType.FlankProfile, flank);
			return chart3dDefinition;
		}
		/// <summary>
		/// Rainbow contour surface with radius and face width axes. The Z title reads Difference
		/// Between Flanks only for FlankDifference and Profile for every other chart type.
		/// </summary>
		private Chart3dDefinition CreateFlankChartTemplate () {
			Chart3dDefinition chart3dDefinition = new Chart3dDefinition (this.ChartHeader);
			chart3dDefinition.RainbowColours = true;
			chart3dDefinition.PlotContour = true;
			chart3dDefinition.XAxis.Title = "Radius";
			chart3dDefinition.XAxis.Measurement = MeasurementType.LengthShort;
			chart3dDefinition.YAxis.Title = "Face Width";
			chart3dDefinition.YAxis.Measurement = MeasurementType.LengthShort;
			chart3dDefinition.ZAxis.Title = ((this.currentChartType == ChartType.FlankDifference) ? "Difference Between Flanks" : "Profile");
			chart3dDefinition.ZAxis.Measurement = MeasurementType.LengthVeryShort;
			return chart3dDefinition;
		}
		/// <summary>
		/// Reads the current flank's list without an OEJT check; an empty list just gives an empty
		/// series. Each point's QOA goes through ConvertShaverChartXValue for X and ROA stays as Y.
		/// The X axis title and unit come from YDM.LYY.
		/// </summary>
		public Chart2dDefinition ShaverProfileModificationsInPlaneChartDefinition {
			get {
				Chart2dDefinition chartDefinition = new Chart2dDefinition (this.GetChartHeader (ChartType.ShaverProfileModificationInPlane, this.CurrentFlank));
				chartDefinition.ChartLegendDefinition.EWQG = false;
				chartDefinition.XAxis.Title = YDM.LYY.GWXT;
				chartDefinition.XAxis.Measurement = YDM.LYY.MWXT.Type;
				chartDefinition.YAxis.Title = "Profile Modifications";
				chartDefinition.YAxis.Measurement = MeasurementType.LengthVeryShort;
				List<UZP> data = (this.CurrentFlank == Flank.Left) ? this.leftShaverProfileModificationsInPlane : this.rightShaverProfileModificationsInPlane;
				chartDefinition.AddSeriesData ("Profile Modifications", data.ConvertAll (delegate (UZP point) {
					return new UZP (this.ConvertShaverChartXValue (point.QOA), point.ROA);
				}));
				return chartDefinition;
			}
		}
		/// <summary>
		/// Chains CGM.MD and CGM.PD using the shaver geometry, so the X values depend on the shaver
		/// rather than on the gear.
		/// </summary>
		private double ConvertShaverChartXValue (double value) {
			double num = CGM.MD (this.shaverMacroGeometry, value);
			return CGM.PD (this.shaverMacroGeometry, num);
		}
		/// <summary>
		/// Same layout as the shaver in-plane chart, but its X values go through
		/// ConvertGearChartXValue.
		/// </summary>
		public Chart2dDefinition ShavedGearProfileModificationsInPlaneChartDefinition {
			get {
				Chart2dDefinition chartDefinition = new Chart2dDefinition (this.GetChartHeader (ChartType.ShavedGearProfileModificationInPlane, this.CurrentFlank));
				chartDefinition.ChartLegendDefinition.EWQG = false;
				chartDefinition.XAxis.Title = YDM.LYY.GWXT;
				chartDefinition.XAxis.Measurement = YDM.LYY.MWXT.Type;
				chartDefinition.YAxis.Measurement = MeasurementType.LengthVeryShort;
				chartDefinition.YAxis.Title = "Profile Modifications";
				List<UZP> data = (this.CurrentFlank == Flank.Left) ? this.leftShavedGearProfileModificationsInPlane : this.rightShavedGearProfileModificationsInPlane;
				chartDefinition.AddSeriesData ("Profile Modifications", data.ConvertAll (delegate (UZP point) {
					return new UZP (this.ConvertGearChartXValue (point.QOA), point.ROA);
				}));
				return chartDefinition;
			}
		}
		/// <summary>
		/// Gear-side counterpart of ConvertShaverChartXValue, chaining CGM.MD and CGM.PD on
		/// PlungeShaverInputs.KEJT.
		/// </summary>
		private double ConvertGearChartXValue (double value) {
			double num = CGM.MD (PlungeShaverInputs.KEJT, value);
			return CGM.PD (PlungeShaverInputs.KEJT, num);
		}
		/// <summary>
		/// Plots the current flank's cached in-plane difference list as it is, with radius on X and
		/// the difference in very short units.
		/// </summary>
		public Chart2dDefinition FlankDifferenceInPlaneChartDefinition {
			get {
				Chart2dDefinition chart2dDefinition = new Chart2dDefinition (this.GetChartHeader (ChartType.FlankDifferenceInPlane, this.CurrentFlank));
				chart2dDefinition.ChartLegendDefinition.EWQG = false;
				chart2dDefinition.XAxis.Title = "Radius";
				chart2dDefinition.XAxis.Measurement = MeasurementType.LengthShort;
				chart2dDefinition.YAxis.Title = "Difference";
				chart2dDefinition.YAxis.Measurement = MeasurementType.LengthVeryShort;
				chart2dDefinition.AddSeriesData ("Difference Between Flanks", (this.CurrentFlank == Flank.Left) ? this.leftFlankDifferenceInPlane : this.rightFlankDifferenceInPlane);
				return chart2dDefinition;
			}
		}
		/// <summary>
		/// Delegates to DJJT. Because DJJT is protected, subclasses can also build this chart for a
		/// specific flank.
		/// </summary>
		public Chart2dDefinition LeadModificationChartDefinition {
			get {
				return this.DJJT (this.CurrentFlank);
			}
		}
		/// <summary>
		/// Draws two series for the current flank, the lowest shaver tip radii and the highest
		/// shaver form radii, which HPV's ShaverRadiusRange case fills together. EWQG is set true
		/// here, where the other 2D charts set it false.
		/// </summary>
		public Chart2dDefinition LowestShaverTipRadiusChartDefinition {
			get {
				Chart2dDefinition chartDefinition = new Chart2dDefinition (this.ChartHeader);
				chartDefinition.ChartLegendDefinition.EWQG = true;
				chartDefinition.XAxis.Title = "Face Width";
				chartDefinition.XAxis.Measurement = MeasurementType.LengthShort;
				chartDefinition.YAxis.Title = "Radius";
				chartDefinition.YAxis.Measurement = MeasurementType.LengthShort;
				string seriesName = "Lowest Shaver Tip Radius";
				string seriesName2 = "Highest Shaver Form Radius";
				if (this.CurrentFlank == Flank.Left) {
					chartDefinition.AddSeriesData (seriesName, this.leftLowestShaverTipRadii);
					chartDefinition.AddSeriesData (seriesName2, this.leftHighestShaverFormRadii);
				} else {
					chartDefinition.AddSeriesData (seriesName, this.rightLowestShaverTipRadii);
					chartDefinition.AddSeriesData (seriesName2, this.rightHighestShaverFormRadii);
				}
				return chartDefinition;
			}
		}
		/// <summary>
		/// Builds the shaver lead chart for one flank. When the result exists, it keeps only points
		/// whose QOA lies within plus or minus half the shaver JRV, within 1e-6; with JRV 24 that
		/// is -12 to 12. A missing result gives an empty series, and the filter makes a new list,
		/// leaving the cache unchanged.
		/// </summary>
		protected Chart2dDefinition DJJT (Flank flank) {
			string title = this.GetChartHeader (ChartType.LeadModification, flank);
			List<UZP> data = new List<UZP> ();
			if (!this.OEJT (ChartType.LeadModification, flank)) {
				data = ((flank == Flank.Left) ? this.leftShaverLeadModifications : this.rightShaverLeadModifications);
				double transverseMetricModule = this.shaverMacroGeometry.JRV;
				DoubleRange range = new DoubleRange (-transverseMetricModule / 2, transverseMetricModule / 2);
				data = data.Where (delegate (UZP point) {
					return range.ContainsApproximately (point.QOA, 0.000001);
				}).ToList ();
			}
			return this.CreateLeadModificationChartDefinition (title, data);
		}
		/// <summary>
		/// Uses LeadModificationsBackAgain, which already filters to the gear face range.
		/// </summary>
		public Chart2dDefinition LeadModificationBackAgainChartDefinition {
			get {
				string title = this.GetChartHeader (ChartType.LeadModificationBackAgain, this.CurrentFlank);
				List<UZP> leadModificationsBackAgain = this.LeadModificationsBackAgain;
				return this.CreateLeadModificationChartDefinition (title, leadModificationsBackAgain);
			}
		}
		/// <summary>
		/// Shared layout for both lead charts: face width on X in short units and lead modification
		/// on Y in very short units.
		/// </summary>
		private Chart2dDefinition CreateLeadModificationChartDefinition (string title, IEnumerable<UZP> data) {
			Chart2dDefinition chartDefinition = new Chart2dDefinition (title);
			chartDefinition.ChartLegendDefinition.EWQG = false;
			chartDefinition.XAxis.Title = "Face Width";
			chartDefinition.XAxis.Measurement = MeasurementType.LengthShort;
			chartDefinition.YAxis.Title = "Lead Modification";
			chartDefinition.YAxis.Measurement = MeasurementType.LengthVeryShort;
			chartDefinition.AddSeriesData ("Lead Modification", data);
			return chartDefinition;
		}
		/// <summary>
		/// Computes only the result for CurrentChartType and CurrentFlank, replacing whatever was
		/// cached for that pair, then calls base.BFV. The progress task is sized at 3 steps and
		/// advanced once before the tooth model is built.
		/// </summary>
		public virtual void HPV (TaskProgress progress) {
			using (TaskProgress taskProgress = progress.CreateNewTask ("Calculating Results", 3, false, false)) {
				taskProgress.IncrementProgress (1);
				// Built for every case, including the cases that read CRU instead.
				XDM toothModel = this.TPV (taskProgress);
				switch (this.CurrentChartType) {
					case ChartType.FlankDifference:
						if (this.CurrentFlank == Flank.Left) {
							this.leftFlankDifference = this.CalculateFlankDifference (taskProgress, true);
						} else {
							this.rightFlankDifference = this.CalculateFlankDifference (taskProgress, false);
						}
						break;
					case ChartType.FlankProfile:
						if (this.CurrentFlank == Flank.Left) {
							this.leftFlankProfile = this.WEJT (this.shaverMacroGeometry, toothModel, true, this.profileMeasurementMethod, taskProgress);
						} else {
							this.rightFlankProfile = this.WEJT (this.shaverMacroGeometry, toothModel, false, this.profileMeasurementMethod, taskProgress);
						}
						break;
					case ChartType.LeadModification:
						if (this.CurrentFlank == Flank.Left) {
							this.leftShaverLeadModifications = IVD.CalculateLeadModifications (this.shaverMacroGeometry, toothModel, true, taskProgress);
						} else {
							this.rightShaverLeadModifications = IVD.CalculateLeadModifications (this.shaverMacroGeometry, toothModel, false, taskProgress);
						}
						break;
					case ChartType.ShaverRadiusRange:
						// The details come from RJJT, so UPV runs only the first time. Both radius
						// lists for the chosen flank are then computed from the same details.
						using (TaskProgress taskProgress2 = taskProgress.CreateNewTask ("Calculating Shaver Radius Range", 2, true, false)) {
							ALD details = this.RJJT (taskProgress2);
							taskProgress2.UpdateStatus ("Calculating lowest shaver tip radii");
							if (this.CurrentFlank == Flank.Left) {
								this.leftLowestShaverTipRadii = details.WJJT (true, taskProgress2);
								taskProgress2.UpdateStatus ("Calculating highest shaver form radii");
								this.leftHighestShaverFormRadii = details.YJJT (true, taskProgress2);
							} else {
								this.rightLowestShaverTipRadii = details.WJJT (false, taskProgress2);
								taskProgress2.UpdateStatus ("Calculating highest shaver form radii");
								this.rightHighestShaverFormRadii = details.YJJT (false, taskProgress2);
							}
						}
						break;
					case ChartType.ShaverProfileModificationInPlane:
						if (this.CurrentFlank == Flank.Left) {
							this.leftShaverProfileModificationsInPlane = this.BEJT (this.shaverMacroGeometry, toothModel, this.ShaverProfileModificationZPlane, true, this.profileMeasurementMethod, taskProgress);
						} else {
							this.rightShaverProfileModificationsInPlane = this.BEJT (this.shaverMacroGeometry, toothModel, this.ShaverProfileModificationZPlane, false, this.profileMeasurementMethod, taskProgress);
						}
						break;
					case ChartType.FlankDifferenceInPlane:
						if (this.CurrentFlank == Flank.Left) {
							this.leftFlankDifferenceInPlane = this.CalculateFlankDifferenceInPlane (taskProgress, this.DifferenceBetweenChartZPlane, true);
						} else {
							this.rightFlankDifferenceInPlane = this.CalculateFlankDifferenceInPlane (taskProgress, this.DifferenceBetweenChartZPlane, false);
						}
						break;
					case ChartType.ShavedGearProfileModificationInPlane:
						// GPV runs first when no output surfaces are cached, before the BEJT calls
						// below read CRU. The two back-again cases follow the same order.
						if (this.outputGearSurfaces == null) {
							this.outputGearSurfaces = this.GPV (taskProgress);
						}
						if (this.CurrentFlank == Flank.Left) {
							this.leftShavedGearProfileModificationsInPlane = this.BEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, this.ShavedGearProfileModificationZPlane, true, this.profileMeasurementMethod, taskProgress);
						} else {
							this.rightShavedGearProfileModificationsInPlane = this.BEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, this.ShavedGearProfileModificationZPlane, false, this.profileMeasurementMethod, taskProgress);
						}
						break;
					// Both tooth surfaces are recalculated whatever the flank.
					case ChartType.ShaverTooth:
						this.shaverToothSurfaces = this.CalculateShaverToothSurfaces (taskProgress);
						break;
					// Recomputes the output surfaces every time, unlike the cases that fill them
					// only while null.
					case ChartType.OutputGear:
						this.outputGearSurfaces = this.GPV (taskProgress);
						break;
					case ChartType.FlankProfileBackAgain:
						if (this.outputGearSurfaces == null) {
							this.outputGearSurfaces = this.GPV (taskProgress);
						}
						if (this.CurrentFlank == Flank.Left) {
							this.leftFlankProfileBackAgain = this.YEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, true, this.profileMeasurementMethod, taskProgress);
						} else {
							this.rightFlankProfileBackAgain = this.YEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, false, this.profileMeasurementMethod, taskProgress);
						}
						break;
					case ChartType.LeadModificationBackAgain:
						if (this.outputGearSurfaces == null) {
							this.outputGearSurfaces = this.GPV (taskProgress);
						}
						if (this.CurrentFlank == Flank.Left) {
							this.leftLeadModificationsBackAgain = IVD.CalculateLeadModifications (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, true, taskProgress);
						} else {
							this.rightLeadModificationsBackAgain = IVD.CalculateLeadModifications (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, false, taskProgress);
						}
						break;
				}
				base.BFV ();
			}
		}
		/// <summary>
		/// Runs the calculations for both flanks in one pass under an 11-step task. Flank
		/// differences and all shaved-gear results are computed only when this object is an LLD,
		/// and the shaver radius range is not computed here. Between groups it checks
		/// progress.IsAborting and returns early, which keeps earlier results and skips base.BFV.
		/// </summary>
		public void MJJT (TaskProgress progress) {
			using (TaskProgress taskProgress = progress.CreateNewTask ("Running All Calculations", 11, false, false)) {
				XDM toothModel = this.TPV (taskProgress);
				// CalculateFlankDifference calls GPV itself when no output surfaces are cached
				// yet.
				if (this is LLD) {
					this.leftFlankDifference = this.CalculateFlankDifference (taskProgress, true);
					this.rightFlankDifference = this.CalculateFlankDifference (taskProgress, false);
				}
				if (progress.IsAborting)
					return;
				// CalculateShaverToothSurfaces calls TPV again for its own model instead of using
				// toothModel.
				this.shaverToothSurfaces = this.CalculateShaverToothSurfaces (taskProgress);
				if (progress.IsAborting)
					return;
				this.leftShaverLeadModifications = IVD.CalculateLeadModifications (this.shaverMacroGeometry, toothModel, true, taskProgress);
				this.rightShaverLeadModifications = IVD.CalculateLeadModifications (this.shaverMacroGeometry, toothModel, false, taskProgress);
				if (progress.IsAborting)
					return;
				this.leftShaverProfileModificationsInPlane = this.BEJT (this.shaverMacroGeometry, toothModel, this.ShaverProfileModificationZPlane, true, this.profileMeasurementMethod, taskProgress);
				this.rightShaverProfileModificationsInPlane = this.BEJT (this.shaverMacroGeometry, toothModel, this.ShaverProfileModificationZPlane, false, this.profileMeasurementMethod, taskProgress);
				if (progress.IsAborting)
					return;
				this.leftFlankProfile = this.WEJT (this.shaverMacroGeometry, toothModel, true, this.profileMeasurementMethod, taskProgress);
				this.rightFlankProfile = this.WEJT (this.shaverMacroGeometry, toothModel, false, this.profileMeasurementMethod, taskProgress);
				if (progress.IsAborting)
					return;
				if (this is LLD) {
					// This nested 9-step task is created from the caller's progress rather than
					// from the 11-step task. GPV runs unconditionally here, refreshing
					// outputGearSurfaces before the CRU-based back-again and in-plane results.
					using (TaskProgress taskProgress2 = progress.CreateNewTask ("Calculating Output Gear Surface", 9, true, false)) {
						this.outputGearSurfaces = this.GPV (taskProgress2);
						RVD inputs = PlungeShaverViewModel.PlungeShaverInputs;
						this.leftLeadModificationsBackAgain = IVD.CalculateLeadModifications (inputs.KEJT, this.CRU, true, taskProgress2);
						this.rightLeadModificationsBackAgain = IVD.CalculateLeadModifications (inputs.KEJT, this.CRU, false, taskProgress2);
						if (progress.IsAborting)
							return;
						this.leftFlankProfileBackAgain = this.YEJT (inputs.KEJT, this.CRU, true, this.profileMeasurementMethod, taskProgress2);
						this.rightFlankProfileBackAgain = this.YEJT (inputs.KEJT, this.CRU, false, this.profileMeasurementMethod, taskProgress2);
						if (progress.IsAborting) {
							return;
						}
						this.leftShavedGearProfileModificationsInPlane = this.BEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, this.ShavedGearProfileModificationZPlane, true, this.profileMeasurementMethod, taskProgress2);
						this.rightShavedGearProfileModificationsInPlane = this.BEJT (PlungeShaverViewModel.PlungeShaverInputs.KEJT, this.CRU, this.ShavedGearProfileModificationZPlane, false, this.profileMeasurementMethod, taskProgress2);
						this.leftFlankDifferenceInPlane = this.CalculateFlankDifferenceInPlane (taskProgress, this.DifferenceBetweenChartZPlane, true);
						this.rightFlankDifferenceInPlane = this.CalculateFlankDifferenceInPlane (taskProgress, this.DifferenceBetweenChartZPlane, false);
					}
				}
			}
			// Reached after the using block has disposed the task. An abort during the final group
			// still skips base.BFV.
			if (progress.IsAborting) {
				return;
			}
			base.BFV ();
		}
		/// <summary>
		/// Read from the settings on every call, so each calculation uses the current KUET value.
		/// </summary>
		private MicroGeometryDefinitionMethod profileMeasurementMethod {
			get {
				return PlungeShaverViewModel.PlungeShaverInputs.IKL.KUET;
			}
		}
		/// <summary>
		/// Returns only the cached value. It stays null until RJJT has run, either directly or
		/// through HPV's ShaverRadiusRange case.
		/// </summary>
		[ExpandableProperty ("Calculation Details")]
		public ALD CalculationDetails {
			get {
				return this.calculationDetails;
			}
		}
		/// <summary>
		/// Dispatches to the chart property for CurrentChartType, with ShaverRadiusRange mapped to
		/// the tip-radius chart. An unhandled type throws what EG returns.
		/// </summary>
		public ChartNDDefinition CurrentChartDefinition {
			get {
				switch (this.CurrentChartType) {
					case ChartType.FlankDifference:
						return this.FlankDifferenceChartDefinition;
					case ChartType.FlankProfile:
						return this.FlankProfileChartDefinition;
					case ChartType.FlankProfileBackAgain:
						return this.FlankProfileBackAgainChartDefinition;
					case ChartType.LeadModification:
						return this.LeadModificationChartDefinition;
					case ChartType.ShaverRadiusRange:
						return this.LowestShaverTipRadiusChartDefinition;
					case ChartType.ShaverProfileModificationInPlane:
						return this.ShaverProfileModificationsInPlaneChartDefinition;
					case ChartType.ShavedGearProfileModificationInPlane:
						return this.ShavedGearProfileModificationsInPlaneChartDefinition;
					case ChartType.LeadModificationBackAgain:
						return this.LeadModificationBackAgainChartDefinition;
					case ChartType.OutputGear:
						return this.OutputGearToothChartDefinition;
					case ChartType.ShaverTooth:
						return this.ShaverToothChartDefinition;
					case ChartType.FlankDifferenceInPlane:
						return this.FlankDifferenceInPlaneChartDefinition;
					default:
						throw this.CurrentChartType.EG ();
				}
			}
		}
		/// <summary>
		/// Builds the difference surface for one flank from CRU.HLXT, given the input KEJT and an
		/// OTM made from CEJT, YBET and BBET. Points are kept only inside the gear's face range on
		/// QOA and its radius range on IOA before BVXT forms the surface. For JRV 20, QWO 80 and
		/// LOV 100, QOA must lie in -10 to 10 and IOA in 40 to 50.
		/// </summary>
		private FYP CalculateFlankDifference (TaskProgress progress, bool isLeftFlank) {
			RVD inputs = PlungeShaverViewModel.PlungeShaverInputs;
			FYP result;
			using (TaskProgress taskProgress = progress.CreateNewTask ("Calculating Difference Surface", 4, true, false)) {
				OTM oTM = new OTM (inputs.CEJT, inputs.IKL.YBET, inputs.IKL.BBET);
				// GPV runs first when nothing is cached, before CRU is read below.
				if (this.outputGearSurfaces == null) {
					this.outputGearSurfaces = this.GPV (taskProgress);
				}
				List<QZP> list = this.CRU.HLXT (inputs.KEJT, oTM, taskProgress, isLeftFlank);
				DoubleRange doubleRange = new DoubleRange (-inputs.KEJT.JRV / 2, inputs.KEJT.JRV / 2);
				DoubleRange doubleRange2 = new DoubleRange (inputs.KEJT.QWO / 2, inputs.KEJT.LOV / 2);
				// The tolerance here is 1e-7, tighter than the 1e-6 used by the lead filters.
				list = list.Where (point => doubleRange.ContainsApproximately (point.QOA, 1E-07) && doubleRange2.ContainsApproximately (point.IOA, 1E-07)).ToList ();
				result = XDM.BVXT (list, (QZP point) => point.IOA, (QZP point) => point.ROA, (QZP point) => point.QOA);
			}
			return result;
		}
		/// <summary>
		/// Uses the HLXT overload that takes a Z plane and returns its list without filtering or
		/// sorting.
		/// </summary>
		private List<UZP> CalculateFlankDifferenceInPlane (TaskProgress progress, double zPlane, bool isLeftFlank) {
			RVD inputs = PlungeShaverViewModel.PlungeShaverInputs;
			List<UZP> result;
			using (TaskProgress taskProgress = progress.CreateNewTask ("Calculating Difference Surface", 4, true, false)) {
				OTM oTM = new OTM (inputs.CEJT, inputs.IKL.YBET, inputs.IKL.BBET);
				if (this.outputGearSurfaces == null) {
					this.outputGearSurfaces = this.GPV (taskProgress);
				}
				List<UZP> list = this.CRU.HLXT (inputs.KEJT, oTM, zPlane, taskProgress, isLeftFlank);
				result = list;
			}
			return result;
		}
		/// <summary>
		/// Builds a fresh tooth model through TPV and returns the surfaces from ZVXT and SVXT, in
		/// that order.
		/// </summary>
		private List<FYP> CalculateShaverToothSurfaces (TaskProgress progress) {
			XDM toothModel = this.TPV (progress);
			return new List<FYP> {
				toothModel.ZVXT (),
				toothModel.SVXT ()
			};
		}
		/// <summary>
		/// Discards every cached result so that OEJT reports each one missing. Base.Cache.AT and
		/// base.BFV run first; surface fields and CRU go to null, and lists are cleared in place.
		/// References handed out earlier, for example by ShaverLeadModificationsLeft, therefore
		/// become empty as well. Z planes, chart type and flank selection are kept.
		/// </summary>
		protected internal virtual void DPV (bool refresh = false) {
			base.Cache.AT ();
			base.BFV ();
			this.rightFlankDifference = null;
			this.leftFlankDifference = null;
			this.leftFlankProfile = null;
			this.rightFlankProfile = null;
			this.leftShaverLeadModifications.Clear ();
			this.rightShaverLeadModifications.Clear ();
			this.shaverToothSurfaces = null;
			this.outputGearSurfaces = null;
			this.CRU = null;
			this.leftLeadModificationsBackAgain.Clear ();
			this.rightLeadModificationsBackAgain.Clear ();
			this.leftFlankProfileBackAgain = null;
			this.rightFlankProfileBackAgain = null;
			this.leftShaverProfileModificationsInPlane.Clear ();
			this.rightShaverProfileModificationsInPlane.Clear ();
			this.leftShavedGearProfileModificationsInPlane.Clear ();
			this.rightShavedGearProfileModificationsInPlane.Clear ();
			this.leftFlankDifferenceInPlane.Clear ();
			this.rightFlankDifferenceInPlane.Clear ();
			this.leftLowestShaverTipRadii.Clear ();
			this.rightLowestShaverTipRadii.Clear ();
			this.leftHighestShaverFormRadii.Clear ();
			this.rightHighestShaverFormRadii.Clear ();
			this.calculationDetails = null;
			this.cachedCrossedAxisModel = null;
		}
		/// <summary>
		/// Supplies the shaved-gear surfaces. Callers here store the result in outputGearSurfaces
		/// and then read CRU.
		/// </summary>
		protected abstract List<FYP> GPV (TaskProgress progress);
		/// <summary>
		/// Yields the properties that do not apply in the current state. These are each Z plane
		/// except the one the selected in-plane chart uses, the flank selection for the two
		/// whole-tooth charts, and CalculationDetails while it is null. With ShaverTooth selected,
		/// for example, it yields all three Z planes and CurrentSelectedFlank.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
			get {
				if (this.CurrentChartType != ChartType.ShaverProfileModificationInPlane) {
					yield return () => this.ShaverProfileModificationZPlane;
				}
				if (this.CurrentChartType != ChartType.ShavedGearProfileModificationInPlane) {
					yield return () => this.ShavedGearProfileModificationZPlane;
				}
				if (this.CurrentChartType != ChartType.FlankDifferenceInPlane) {
					yield return () => this.DifferenceBetweenChartZPlane;
				}
				if (this.CurrentChartType == ChartType.OutputGear || this.CurrentChartType == ChartType.ShaverTooth) {
					yield return () => this.CurrentSelectedFlank;
				}
				if (this.CalculationDetails == null) {
					yield return () => this.CalculationDetails;
				}
				yield break;
			}
		}
		/// <summary>
		/// Builds the calculation details. Here only RJJT calls it, and RJJT caches the result.
		/// </summary>
		protected internal abstract ALD UPV (TaskProgress progress);
		public override string Name {
			get {
				return "Plunge Shaver";
			}
		}
		/// <summary>
		/// Builds the details once through UPV and raises a property change only on that first
		/// build. Later calls return the cached object until DPV clears it.
		/// </summary>
		public ALD RJJT (TaskProgress progress) {
			if (this.calculationDetails == null) {
				this.calculationDetails = this.UPV (progress);
				this.onPropertyChanged ();
			}
			return this.calculationDetails;
		}
		/// <summary>
		/// Adds the crossed-axis model's status and, when present, the calculation details' status
		/// to the base status. Reading crossedAxisModel here builds it through MPV if needed, but
		/// the details are never built just for status.
		/// </summary>
		protected override void updateStatus (HAL status) {
			base.updateStatus (status);
			status.FZRG (this.crossedAxisModel.Status);
			if (this.CalculationDetails != null) {
				status.FZRG (this.CalculationDetails.Status);
			}
		}
		protected internal abstract PTM MPV ();
		/// <summary>
		/// Built once through MPV on first read and kept until DPV sets the cached field to null.
		/// </summary>
		protected PTM crossedAxisModel {
			get {
				if (this.cachedCrossedAxisModel == null) {
					this.cachedCrossedAxisModel = this.MPV ();
				}
				return this.cachedCrossedAxisModel;
			}
		}
		public RVD PlungeShaverInputs {
			get {
				return this.plungeShaverInputs;
			}
		}
		/// <summary>
		/// Shaver kinds with fixed values 0 and 1, each with a Description display name. ShaverType
		/// reports one of them, and ShaverTypes lists the set.
		/// </summary>
		public enum ShaverDefinitionType {
			[Description ("Conjugate Shaver")]
			Conjugate = 0,
			[Description ("Real Shaver")]
			Real = 1,
		}
	}
}
