/*
 * Holds one gear flank's specified profile as four point lists over roll distance. Two are
 * segmented profiles (LRD), for the designed shape and the heat treatment distortion. The other
 * two are offset lists (VRD), for required finishing stock and specified points. NRD reads and
 * writes these lists through XML, seeds them on an even grid, and clips them to the gear
 * geometry's roll-distance range the next time they are read after TG. LT combines the designed,
 * distortion and stock curves into three deviation curves, and HG turns a profile into a rack
 * half-thickness over height. ZRD<T> and WRD are cutter database tables whose default content is a
 * single read-only item named "None".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Databases;
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
	/// <summary>
	/// Both constructors read GearGeometry, which goes through owner.BNL, so owner must be non-null
	/// when constructing even though IT checks it for null.
	/// </summary>
	public sealed class NRD
	{
		[BJV("DesignedProfileFromMicroGeometry")]
		private bool designedProfileFromMicroGeometry;
		private readonly CylindricalFlanks flank;
		private readonly JKD owner;
		private LRD designedProfile;
		private LRD heatTreatmentDistortionProfile;
		/// <summary>
		/// True means the four lists already sit inside KT..RT; TG clears it so the next read of
		/// PT, NT, OT or VT clips them again.
		/// </summary>
		private bool segmentsClipped = true;
		private VRD finishingStock = new VRD("Required Finishing Stock");
		private VRD specifiedPoints = new VRD("Specify Points");

		public NRD(CylindricalFlanks flank, JKD owner)
		{
			this.flank = flank;
			this.owner = owner;
			PT         = new LRD(GearGeometry);
			NT         = new LRD(GearGeometry);
		}

		/// <summary>
		/// Fields tagged with BJV are restored by HRV.UG first; the child element names must match
		/// the ones QT writes.
		/// </summary>
		public NRD(CylindricalFlanks flank, JKD owner, XmlElement element)
		{
			this.flank = flank;
			this.owner = owner;
			HRV.UG(element, this);
			PT = new LRD(element["DesignedProfile"], GearGeometry);
			NT = new LRD(element["HeatTreatmentDistortionProfile"], GearGeometry);
			OT = new VRD(element["FinishingStockOffset"]);
			VT = new VRD(element["SpecifyPointsOffset"]);
		}

		/// <summary>
		/// Writes the same four child elements that the XML constructor reads, so renaming one here
		/// breaks loading of saved data.
		/// </summary>
		public void QT(XmlElement parent, string name)
		{
			XmlElement element = HRV.WT(parent, name);
			AUL.ET(element, this, false, null);
			PT.ZHV(element, "DesignedProfile");
			NT.ZHV(element, "HeatTreatmentDistortionProfile");
			OT.GT(element, "FinishingStockOffset");
			VT.GT(element, "SpecifyPointsOffset");
		}

		/// <summary>
		/// Upper end of the roll-distance range; together with KT it bounds CT's grid, the clipping
		/// and IT's sampling.
		/// </summary>
		public double RT => CGM.ED(GearGeometry, ((JYM)GearGeometry).LOV);

		public double KT => CGM.ED(GearGeometry, ((JYM)GearGeometry).QWO);

		/// <summary>
		/// Appends five gridded roll distances between KT and RT, each with a zero value, to all
		/// four lists without clearing them first; on empty lists this gives four matching flat
		/// lists.
		/// </summary>
		public void CT()
		{
			foreach (var d in new DoubleRange(KT, RT).GriddedValues(5, false))
			{
				PT.MEET.Add(KRD.HMET(d, 0d, 0d, GearGeometry));
				NT.MEET.Add(KRD.HMET(d, 0d, 0d, GearGeometry));
				OT.DT.Add(new FKD(d, 0d));
				VT.DT.Add(new FKD(d, 0d));
			}
		}

		/// <summary>
		/// The flag is set first because reading PT, NT, OT and VT below would otherwise re-enter
		/// this method; if the range fails IsValidAndNonZero(1e-30), nothing changes but the lists
		/// still count as clipped.
		/// </summary>
		private void ClipSegmentsToRange()
		{
			segmentsClipped = true;
			var spacer = new DoubleRange(KT, RT);
			if (spacer.IsValidAndNonZero(1e-30))
			{
				// An unusable designed profile discards all four lists, not just the designed one,
				// and reseeds them with CT's flat grid.
				if (HasNoUsableSegments)
				{
					PT.MEET.Clear();
					NT.MEET.Clear();
					OT.DT.Clear();
					VT.DT.Clear();
					CT();
					return;
				}

				// The first entry is moved to Min and the last to Max rather than clamped, while
				// interior entries are clamped. For KT=2 and RT=8, roll distances 1, 3, 9.5, 10
				// become 2, 3, 8, 8; a single entry ends at Max.
				foreach (var profileSegments in new[] { PT.MEET, NT.MEET })
				{
					profileSegments[0].DMET = spacer.Min;
					for (int i = 1; i < profileSegments.Count - 1; i++)
					{
						profileSegments[i].DMET = spacer.Clip(profileSegments[i].DMET);
					}

					profileSegments[profileSegments.Count - 1].DMET = spacer.Max;
				}

				foreach (var offsetSegments in new[] { OT.DT, VT.DT })
				{
					// An empty offset list is left empty rather than reseeded.
					if (offsetSegments.Count == 0)
					{
						continue;
					}

					offsetSegments[0].DT = spacer.Min;
					for (int i = 1; i < offsetSegments.Count - 1; i++)
					{
						offsetSegments[i].DT = spacer.Clip(offsetSegments[i].DT);
					}

					offsetSegments[offsetSegments.Count - 1].DT = spacer.Max;
				}
			}
		}

		/// <summary>
		/// True when VUV.TG rejects the designed segment list, or when either segment picked by
		/// VUV.DG or VUV.WT has a NaN DMET.
		/// </summary>
		private bool HasNoUsableSegments
		{
			get
			{
				if (!VUV.TG(PT.MEET))
				{
					return true;
				}

				return double.IsNaN(VUV.DG(PT.MEET).DMET) || double.IsNaN(VUV.WT(PT.MEET).DMET);
			}
		}

		/// <summary>
		/// When true, LT takes its designed curve from IT instead of from PT.
		/// </summary>
		public bool AT
		{
			get => designedProfileFromMicroGeometry;
			set => designedProfileFromMicroGeometry = value;
		}

		/// <summary>
		/// Rebuilt on every read by sampling the owner's micro-geometry for this flank at 50
		/// gridded roll distances across KT..RT; with a null owner the curve has labels but no
		/// points.
		/// </summary>
		public CEN IT {
			get {
				CEN curve = new CEN
						  {
							  TSDG = (GFV)SCV.SU,
							  JPUG = (GFV)SCV.SD,
							  MPUG = "Deviation",
							  EPUG = "Roll Distance"
						  };
				if (owner != null)
				{
					YJM valueProvider = owner.IKL.TJAT(flank);
					foreach (var rollDistance in new DoubleRange(KT, RT).GriddedValues(50, false))
					{
						double value = valueProvider.OUGT.NQAT(rollDistance);
						curve.FGO(value, rollDistance);
					}
				}

				return curve;
			}
		}

		/// <summary>
		/// Reading any of the four list properties runs the pending clip first, so callers see
		/// clipped data after TG; the private setter doesn't clip.
		/// </summary>
		public LRD PT {
			get {
				if (!segmentsClipped)
				{
					ClipSegmentsToRange();
				}

				return designedProfile;
			}
			private set => designedProfile = value;
		}

		public LRD NT {
			get {
				if (!segmentsClipped)
				{
					ClipSegmentsToRange();
				}

				return heatTreatmentDistortionProfile;
			}
			private set => heatTreatmentDistortionProfile = value;
		}

		public VRD OT {
			get {
				if (!segmentsClipped)
				{
					ClipSegmentsToRange();
				}

				return finishingStock;
			}
			set => finishingStock = value;
		}

		public VRD VT {
			get {
				if (!segmentsClipped)
				{
					ClipSegmentsToRange();
				}

				return specifiedPoints;
			}
			set => specifiedPoints = value;
		}

		/// <summary>
		/// Adds points to three caller-owned curves, combining the designed curve (from PT, or from
		/// IT when AT is set), the distortion curve and the finishing-stock curve at each roll
		/// distance. If any source curve is empty or the range has no width, the three curves only
		/// get their labels.
		/// </summary>
		public void LT(int steps, CEN firstCurve, CEN secondCurve, CEN thirdCurve)
		{
			if (steps <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(steps), "Number of Steps should be greater then zero");
			}

			firstCurve.TSDG = (GFV)SCV.SU;
			firstCurve.JPUG = (GFV)SCV.SD;
			firstCurve.MPUG = "Deviation";
			firstCurve.EPUG = "Roll Distance";
			secondCurve.TSDG = (GFV)SCV.SU;
			secondCurve.JPUG = (GFV)SCV.SD;
			secondCurve.MPUG = "Deviation";
			secondCurve.EPUG = "Roll Distance";
			thirdCurve.TSDG = (GFV)SCV.SU;
			thirdCurve.JPUG = (GFV)SCV.SD;
			thirdCurve.MPUG = "Deviation";
			thirdCurve.EPUG = "Roll Distance";
			CEN designed;
			if (!AT)
			{
				designed = PT.JEET(10);
			}
			else
			{
				designed = IT;
			}

			CEN distortion     = NT.JEET(10);
			CEN stock          = VRD.UT(OT.DT);
			CEN[] curves       = new CEN[3] { designed, distortion, stock };
			double initialValue = MinimumRollDistance(curves);
			double finalValue   = MaximumRollDistance(curves);
			// The infinity checks catch the case where no curve had points; steps > 0 is already
			// guaranteed by the guard above.
			if (initialValue != double.PositiveInfinity && finalValue != double.NegativeInfinity && finalValue > initialValue && designed.Count > 0 && distortion.Count > 0 && stock.Count > 0 && steps > 0)
			{
				// With steps == 1 the step is zero; the grid then holds only initialValue plus the
				// curves' own points.
				double step = steps > 1 ? (finalValue - initialValue) / (steps - 1) : 0.0;
				List<double> rollDistances = new List<double>();
				for (int i = 0; i < steps; i++)
				{
					double rollDistance = initialValue + i * step;
					rollDistances.Add(rollDistance);
				}

				// Each point's ROA is merged in using exact equality, so two values that differ
				// only by rounding both stay in the list.
				foreach (CEN curve in curves)
				{
					foreach (UZP point in curve)
					{
						if (!rollDistances.Contains(point.ROA))
						{
							rollDistances.Add(point.ROA);
						}
					}
				}

				rollDistances.Sort();
				foreach (double rollDistance in rollDistances)
				{
					double designedValue   = 0.0;
					double distortionValue = 0.0;
					double stockValue      = 0.0;
					// A source curve that doesn't cover the roll distance, as judged by VMN.ET,
					// contributes zero. An exception leaves zero for that curve and any later ones
					// at this roll distance instead of stopping the loop.
					try
					{
						if (VMN.ET(designed, rollDistance))
						{
							designedValue = VMN.UT(designed, rollDistance);
						}

						if (VMN.ET(distortion, rollDistance))
						{
							distortionValue = VMN.UT(distortion, rollDistance);
						}

						if (VMN.ET(stock, rollDistance))
						{
							stockValue = VMN.UT(stock, rollDistance);
						}
					}
					catch (Exception)
					{
					}

					// For designed 2, stock 10 and distortion 3: first is 8, second is 9, third is
					// 11.
					double firstValue = stockValue - designedValue;
					double secondValue = designedValue + stockValue - distortionValue;
					double thirdValue = 0.0 - designedValue + stockValue + distortionValue;
					firstCurve.FGO(firstValue, rollDistance);
					secondCurve.FGO(secondValue, rollDistance);
					thirdCurve.FGO(thirdValue, rollDistance);
				}
			}
		}

		/// <summary>
		/// Keeps the smallest value that KPUG gives at index 0 across the non-empty curves; if
		/// every curve is empty it returns positive infinity, which LT treats as having no range.
		/// </summary>
		private double MinimumRollDistance(CEN[] curves)
		{
			double minimum = double.PositiveInfinity;
			foreach (CEN curve in curves)
			{
				if (curve.Count > 0)
				{
					minimum = Math.Min(minimum, curve.KPUG(0));
				}
			}

			return minimum;
		}

		/// <summary>
		/// Mirror of MinimumRollDistance using each curve's last index; returns negative infinity
		/// if every curve is empty.
		/// </summary>
		private double MaximumRollDistance(CEN[] curves)
		{
			double maximum = double.NegativeInfinity;
			foreach (CEN curve in curves)
			{
				if (curve.Count > 0)
				{
					maximum = Math.Max(maximum, curve.KPUG(curve.Count - 1));
				}
			}

			return maximum;
		}

		public CylindricalFlanks BT => flank;

		/// <summary>
		/// A cast throws InvalidCastException if owner.QTGT.MFW isn't a CALLEMEXObjectBase.
		/// </summary>
		public HAL ZT => ((CALLEMEXObjectBase)owner.QTGT.MFW).Status;

		private KGM GearGeometry => owner.BNL;

		/// <summary>
		/// Evaluates profile at the roll distance of each specified point in VT. Points that
		/// profile doesn't cover, as judged by VMN.ET, are skipped, so the result can hold fewer
		/// points than VT. The finishing-stock curve from OT is read at the same roll distances
		/// without that check.
		/// </summary>
		public CEN HG(CEN profile)
		{
			CEN finishingStockCurve = VRD.UT(OT.DT);
			double angle            = CGM.UT(GearGeometry);
			double baseHeight       = (CGM.RT(GearGeometry) - GearGeometry.TWO) / 2.0;
			CEN rackProfile         = new CEN();
			rackProfile.Name        = "Rack Profile";
			rackProfile.TSDG        = (GFV)SCV.SD;
			rackProfile.JPUG        = (GFV)SCV.SD;
			rackProfile.MPUG        = "Half Thickness";
			rackProfile.EPUG        = "Height";
			List<FKD> points = VT.DT;
			for (int i = 0; i < points.Count; i++)
			{
				double rollDistance = points[i].DT;
				// Height rises with roll distance times sin(angle), offset so that a roll distance
				// of CGM.GT·tan(angle) lands exactly at baseHeight.
				double height       = baseHeight + (rollDistance - CGM.GT(GearGeometry) * Math.Tan(angle)) * Math.Sin(angle);
				if (VMN.ET(profile, rollDistance))
				{
					double profileValue = VMN.UT(profile, rollDistance);
					double stockValue = VMN.UT(finishingStockCurve, rollDistance);
					// Example: UBO 2 gives π·UBO = 6.2832; with XNV 0.5 and stock 0.1, the half
					// thickness is (6.2832 − 0.6) / 2 = 2.8416.
					double halfThickness = (Math.PI * ((EYM)GearGeometry).UBO - GearGeometry.XNV - stockValue) / 2.0;
					double profileTerm = profileValue * Math.Cos(((EYM)GearGeometry).MBO) / Math.Cos(angle);
					double heightTerm = (height - baseHeight) * Math.Tan(((EYM)GearGeometry).JBO);
					double value = halfThickness - profileTerm + heightTerm;
					// The right flank is mirrored by sign so both flanks share one formula.
					if (BT == CylindricalFlanks.Right)
					{
						value = 0.0 - value;
					}

					rackProfile.FGO(value, height);
				}
			}

			return rackProfile;
		}

		/// <summary>
		/// Only marks the lists stale; the clip runs on the next read of PT, NT, OT or VT, not
		/// here.
		/// </summary>
		public void TG() => segmentsClipped = false;
	}

	/// <summary>
	/// Named list of FKD points, each with a roll distance DT and a value UT; entries keep the
	/// order they were added in until JT sorts them.
	/// </summary>
	public sealed class VRD
	{
		private readonly List<FKD> segments = new List<FKD>();
		private string name = "";

		public VRD()
		{
		}

		public VRD(string name) => this.name = name;

		/// <summary>
		/// Reads the Segments child that GT writes; entries keep their saved order.
		/// </summary>
		public VRD(XmlElement element)
		{
			HRV.UG(element, this);
			foreach (XmlElement item in element["Segments"].Cast<XmlElement>())
			{
				DT.Add(new FKD(item));
			}
		}

		public void GT(XmlElement parent, string name)
		{
			XmlElement element = HRV.WT(parent, name);
			AUL.ET(element, this, false, null);
			XmlElement segmentsElement = HRV.WT(element, "Segments");
			foreach (FKD item in DT)
			{
				item.GT(segmentsElement);
			}
		}

		public List<FKD> DT => segments;

		/// <summary>
		/// Static so that LT and HG can turn OT's list into a curve; points are added in list order
		/// without sorting.
		/// </summary>
		public static CEN UT(IReadOnlyList<FKD> segments)
		{
			CEN curve = new CEN
					  {
						  TSDG = (GFV)SCV.SU,
						  JPUG = (GFV)SCV.SD,
						  MPUG = "Finishing Stock",
						  EPUG = "Roll Distance"
					  };
			for (int i = 0; i < segments.Count; i++)
			{
				FKD segment = segments[i];
				double value = segment.UT;
				double rollDistance = segment.DT;
				curve.FGO(value, rollDistance);
			}

			return curve;
		}

		/// <summary>
		/// Same points as UT, but the value axis is labelled as a deviation.
		/// </summary>
		public CEN MT()
		{
			CEN curve = new CEN
					  {
						  TSDG = (GFV)SCV.SU,
						  JPUG = (GFV)SCV.SD,
						  MPUG = "Deviation",
						  EPUG = "Roll Distance"
					  };
			for (int i = 0; i < segments.Count; i++)
			{
				FKD segment = segments[i];
				double value = segment.UT;
				double rollDistance = segment.DT;
				curve.FGO(value, rollDistance);
			}

			return curve;
		}

		public string ET {
			get => name;
			set => name = value;
		}

		public void JT() => segments.Sort(new ORD());

		/// <summary>
		/// Sorts from Lowest Roll Distance to Highest
		/// </summary>
		public sealed class ORD : IComparer, IComparer<FKD>
		{
			int IComparer.Compare(object x, object y) => ((IComparer<FKD>)this).Compare((FKD)x, (FKD)y);

			/// <summary>
			/// Equal roll distances, and any NaN roll distance, compare as 0, and List.Sort isn't
			/// stable, so such entries can swap places.
			/// </summary>
			int IComparer<FKD>.Compare(FKD x, FKD y)
			{
				if (x.DT < y.DT)
				{
					return -1;
				}

				if (x.DT > y.DT)
				{
					return 1;
				}

				return 0;
			}
		}
	}

	[Description("Cylindrical Gear Specified Profile")]
	public sealed class LRD : QUL
	{
		[BJV("OffsetAtMinimumRollDistance")]
		private double offsetAtMinimumRollDistance;
		private readonly KGM geometry;
		private List<KRD> segments = new List<KRD>();

		public LRD(KGM geometry) => this.geometry = geometry;

		/// <summary>
		/// Each segment gets this profile as its parent before KUL.JT fills it from its XML item.
		/// </summary>
		public LRD(XmlElement element, KGM geometry)
		{
			this.geometry = geometry;
			HRV.UG(element, this);
			foreach (XmlElement item in element["Segments"].Cast<XmlElement>())
			{
				KRD segment = new KRD(this);
				KUL.JT(segment, item, null);
				MEET.Add(segment);
			}
		}

		public void ZHV(XmlElement parent, string name)
		{
			XmlElement element = HRV.WT(parent, name);
			AUL.ET(element, this, false, null);
			XmlElement segmentsElement = HRV.WT(element, "Segments");
			foreach (KRD item in MEET)
			{
				item.ZHV(segmentsElement);
			}
		}

		public List<KRD> MEET {
			get => segments;
			set => segments = value;
		}

		[SFL("Offset at Minimum Roll Distance", MeasurementType.Lead, new UVL[] { })]
		public double EEET {
			get => offsetAtMinimumRollDistance;
			set => offsetAtMinimumRollDistance = value;
		}

		/// <summary>
		/// Walks neighbouring pairs: each segment except the last yields points up to its
		/// neighbour's NKET, starting from the value the previous span ended on (EEET for the first
		/// span). The last segment only marks the end, so five segments give four spans and fewer
		/// than two give an empty curve.
		/// </summary>
		public CEN JEET(int pointsPerSegment)
		{
			CEN curve = new CEN
					  {
						  TSDG = (GFV)SCV.SU,
						  JPUG = (GFV)SCV.SD,
						  MPUG = "Deviation",
						  EPUG = "Roll Distance"
					  };
			double previousValue = EEET;
			for (int i = 0; i < segments.Count - 1; i++)
			{
				KRD segment = segments[i];
				KRD nextSegment = segments[i + 1];
				foreach (UZP item in segment.WKET(nextSegment.NKET, previousValue, pointsPerSegment))
				{
					// previousValue carries each span's last value into the next span so adjacent
					// spans join.
					curve.FGO(item.ROA, item.QOA);
					previousValue = item.ROA;
				}
			}

			return curve;
		}

		/// <summary>
		/// Relies on KRD's default comparison; List.Sort throws InvalidOperationException if KRD
		/// provides none.
		/// </summary>
		public void QEET() => segments.Sort();

		public KGM VUET => geometry;
	}

	[Description("Cylindrical Shaper Database")]
	public sealed class WRD : ZRD<YYD>
	{
		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected WRD(WRD other)
			: base(other)
		{
		}

		public WRD() : base("New Shaper", "CylindricalShaperDatabase", "Cylindrical Shaper Database")
		{
		}

		public static WRD Instance => XGW.OT.GT<WRD>();
	}

	[Description("Cylindrical Cutter Database")]
	public class ZRD<T> : OGW<T>, JRD, VTW, OEV, DTW where T : IYD, new()
	{
		private readonly string newItemName;
		private readonly string name;
		private readonly string readableName;

		private protected ZRD(string newItemName, string name, string readableName)
		{
			this.newItemName  = newItemName;
			this.name         = name;
			this.readableName = readableName;
		}

		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected ZRD(ZRD<T> other)
			: base(other)
		{
			// The clone copies the three names so a cloned table keeps its identity and its
			// new-item name.
			newItemName  = other.newItemName;
			name         = other.name;
			readableName = other.readableName;
		}

		/// <summary>
		/// The editor panel class is named by a string rather than referenced, so renaming that GUI
		/// class isn't caught at compile time.
		/// </summary>
		private static readonly BSL editorPanel = new BSL(CallemexAssembly.CALLEMEX_GearsGUI, "CALLEMEX.GearsGUI.Manufacturing.Cylindrical.CylindricalCutterDatabaseEditorPanel");

		IYD JRD.HAV => HAV;

		/// <summary>
		/// Looks up the item named "None", the same name that XRO seeds and CEET returns.
		/// </summary>
		public T HAV => FCV("None");

		public override string DefaultItemName => "None";

		public override NTW IRO => (NTW)editorPanel.MT();

		IYD JRD.SXV(QTV database, string itemName) => SXV(database, itemName);

		[EHW]
		public virtual void KAV(string itemName, T item)
		{
			JGO(new YGW(itemName), item);
			WWY(item);
		}

		public void REET(T item)
		{
			((VTW)this).PWY((LTW)item);
			LGL(item, false);
		}

		IEnumerable<IYD> JRD.XCV => XCV;

		public Type TAV => typeof(T);

		protected override IEnumerable<T> XRO()
		{
			// The table's default content is one item named "None", matching DefaultItemName; it is
			// read only (UOO), so a configuration using it asks for a suitable cutter to be created.
			T none = EGO(CEET);
			none.UOO = true;
			yield return none;
		}

		public override string NewItemName => newItemName;

		public override string Name => name;

		public override string ReadableName => readableName;

		/// <summary>
		/// Each time the delegate runs it builds a fresh table with the given names and calls DGO
		/// on it before returning it.
		/// </summary>
		public static REV<ZRD<T>> KEET(string newItemName, string name, string readableName) => new REV<ZRD<T>>(delegate
																						   {
																							   ZRD<T> table = new ZRD<T>(
																									newItemName, name, readableName);
																							   table.DGO();
																							   return table;
																						   });

		public static string CEET => "None";

		public override DatabaseCategory DatabaseCategory => DatabaseCategory.CylindricalCutters;

		void JRD.GAV(string itemName, IYD item) => KAV(itemName, (T)item);

		void JRD.UAV(IYD item) => REET((T)item);

		bool JRD.MAV(IYD item) => MAV((T)item);
	}
}
