/*
 * Sets up and seeds an optimisation of a cylindrical gear set's shared macro geometry (helix
 * angle, normal pressure angle, normal module) and, optionally, each gear's basic rack. The
 * constructor and AD build the optimiser inputs in CQ. AD also adds per-gear rack inputs through
 * TUM adapters, which address gears by index in whatever design RU currently holds. XD repairs RU
 * and brings it into the active ranges. It then sweeps the normal module over a grid and returns
 * distinct designs ranked by CD cost, while HUM snapshots and restores the optimised values
 * through XE.
 */
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
	/// <summary>
	/// Inputs are found by name through LQ, so the SFL labels on UE, GE and QE must keep matching
	/// the strings used by IE, PE and NormalModuleInput.
	/// </summary>
	[Description("Cylindrical Gear Set Macro Geometry Optimiser")]
	public sealed class GUM : HRG
	{
		/// <summary>
		/// Helix angle, pressure angle and normal module all start active, and with ZM starting
		/// true this makes KE true.
		/// </summary>
		public GUM(LLG P) : this(P, true, true, true) { }
		public GUM(LLG P, bool TT, bool GT, bool DT) : base(P)
		{
			modifyBasicRack = true;
			KQ = XGL.UPY<GUM, GUM.HUM>(this, x => x.XE);
			// The inputs must already be in CQ before the LQ name lookups on the next lines run.
			AddDefaultInputs();
			IE.LT = TT;
			PE.LT = GT;
			NormalModuleInput.LT = DT;
		}
		#region GUIVariables
		private bool modifyBasicRack;
		#region PrivateMethods
		/// <summary>
		/// Builds fresh inputs on each call, taking the angle and module ranges from AU.VMFT by
		/// member selector; the face width input starts inactive.
		/// </summary>
		private List<DUN> GetDefaultInputs()
		{
			var inputs = new List<DUN>();
			MHM ranges = AU.VMFT;
			inputs.Add(DUN.AT<GUM>(x => x.UE, this, ranges.BEXT<PWU>(y => y.MBO), 0.001));
			inputs.Add(DUN.AT<GUM>(x => x.QE, this, ranges.BEXT<PWU>(y => y.JBO), 0.001));
			inputs.Add(DUN.AT<GUM>(x => x.GE, this, ranges.BEXT<PWU>(y => y.UBO), 0.01));
			inputs.Add(DUN.AT<GUM>(x => x.EE, this, ranges.BEXT<QYU>(y => y.MFFT), 0.01));
			var faceWidthInput = DUN.AT<GUM>(x => x.HE, this, ranges.BEXT<QYU>(y => y.MFFT), 0.01);
			((IUN)faceWidthInput).LT = false;
			inputs.Add(faceWidthInput);
			return inputs;
		}
		private void AddDefaultInputs()
		{
			foreach (var input in GetDefaultInputs())
			{
				CQ.Add(input);
			}
		}
		/// <summary>
		/// In AD this runs after RemoveUnlistedInputs, so inputs whose PT is listed in PD keep
		/// their existing state while every unlisted default is recreated.
		/// </summary>
		private void AddMissingDefaultInputs()
		{
			foreach (var input in GetDefaultInputs())
			{
				if (!PD.Contains(input.PT))
				{
					CQ.Add(input);
				}
			}
		}
		/// <summary>
		/// Clears inputs added by a previous AD, such as thickness and rack inputs, unless their PT
		/// is listed in PD.
		/// </summary>
		private void RemoveUnlistedInputs()
		{
			CQ.RemoveAll(IsRemovableInput);
		}
		#endregion PrivateMethods
		#endregion GUIVariables
		/// <summary>
		/// Rebuilds the inputs for design P: base handling, the input reshuffle, an optional
		/// thickness input, then per-gear rack inputs whose activity copies ZM as it is when AD
		/// runs.
		/// </summary>
		public override void AD(DCU P)
		{
			base.AD(P);
			RemoveUnlistedInputs();
			AddMissingDefaultInputs();
			// Gears whose upper allowance is specified elsewhere are left out.
			IEnumerable<DZU> specifiedGears = ((PWU)P).NTGT.Where(x => x.JSFT.UYTT(ToleranceMeasurement.UpperAllowance) != ThicknessType.SpecifiedElsewhere);
			// MZO.GT on the filtered gears and 1 decides whether thickness handling applies, and
			// then only the first filtered gear is adjusted.
			if (MZO.GT(specifiedGears, 1))
			{
				DZU firstGear = specifiedGears.First();
				ThicknessType thicknessType = firstGear.JSFT.CCXT[ToleranceMeasurement.UpperAllowance];
				ToleranceMeasurement measurement = ToleranceMeasurement.UpperAllowance;
				// A default type for the upper allowance switches to the minimum thickness
				// reduction instead.
				if (thicknessType == default(ThicknessType))
				{
					measurement = ToleranceMeasurement.MinimumThicknessReduction;
					thicknessType = firstGear.JSFT.CCXT[ToleranceMeasurement.MinimumThicknessReduction];
				}
				if (thicknessType != ThicknessType.SpecifiedElsewhere && thicknessType != ThicknessType.SpecifiedExternally)
				{
					if (thicknessType != default(ThicknessType)) { firstGear.JSFT.JFXT(thicknessType)[measurement] = new Overridable<double>();}
					// When PKL reports false, EOXT is pinned as overridden at its current value
					// and exposed as the JE input over -0.25 to 0.25.
					if (!firstGear.JSFT.WTXT.PKL(ToleranceMeasurement.MinimumThicknessReduction))
					{
						firstGear.JSFT.WTXT.EOXT = new Overridable<double>(firstGear.JSFT.WTXT.EOXT.Value, true);
						DUN thicknessInput = DUN.AT<GUM>(x => x.JE, this, new DoubleRange(-0.25, 0.25), 0.01);
						CQ.Add(thicknessInput);
					}
				}
			}
			// TUM stores only the index HYTT, so these inputs keep addressing the gear at that
			// index after RU switches to another design.
			foreach (var gear in RU.NTGT)
			{
				gear.PYFT = GeometrySpecificationType.BasicRack;
				TUM rackInputs = new TUM(this, gear.HYTT);
				IUN gtInput = DUN.AT<TUM>(x => x.GT, rackInputs, new DoubleRange(-1, 3));
				gtInput.LT = ZM;
				CQ.Add(gtInput);
				WSU rack;
				if (!gear.AGY && !XBP.NG(rackInputs.UT, 1e-09))
				{
					IUN utInput = DUN.AT<TUM>(x => x.UT, rackInputs, new DoubleRange(0, 0.1), 0.005);
					utInput.LT = ZM;
					CQ.Add(utInput);
				}
				// The GDXT and IDXT flags read here are the ones XD sets, so after a run they
				// decide which rack inputs are offered.
				rack = gear.QSFT.PPFT;
				if (!rack.GDXT)
				{
					// DT, ET and MT are offered only while GDXT is false; ET and MT also shift the
					// other gears (see TUM).
					IUN dtInput = DUN.AT<TUM>(x => x.DT, rackInputs, new DoubleRange(-1, 3));
					dtInput.LT = ZM;
					CQ.Add(dtInput);
					IUN etInput = DUN.AT<TUM>(x => x.ET, rackInputs, new DoubleRange(0.4, 2), 0.005);
					etInput.LT = ZM;
					CQ.Add(etInput);
					IUN mtInput = DUN.AT<TUM>(x => x.MT, rackInputs, new DoubleRange(0.4, 2), 0.005);
					mtInput.LT = ZM;
					CQ.Add(mtInput);
				}
				if (!rack.IDXT)
				{
					IUN jtInput = DUN.AT<TUM>(x => x.JT, rackInputs, new DoubleRange(0.001, 2));
					jtInput.LT = ZM;
					CQ.Add(jtInput);
				}
			}
			if (BM) { RU.CRFT(); }
		}
		#region PublicVariables
		/// <summary>
		/// VM gates the extra QKUT.OXGT call in OD, and BM gates the final RU.CRFT call in AD.
		/// </summary>
		public bool VM {
			get { return vmValue; } set { vmValue = value; }
		}private bool vmValue;

		public bool BM {
			get { return bmValue; } set { bmValue = value; }
		}private bool bmValue;
		/// <summary>
		/// ZM is the "Modify Basic Rack?" option; it gates rack changes in XD, the activity of rack
		/// inputs created in AD, and KE.
		/// </summary>
		public bool ZM {
			get { return modifyBasicRack; } set { modifyBasicRack = value; }
		}
		#endregion PublicVariables
		#region PublicMethodsAndProperties
		public override List<FailureModes> ED {
			get {
				return new List<FailureModes>
				{
					FailureModes.BendingFatigue,
					FailureModes.ContactFatigue,
					FailureModes.EHLFilmCollapse,
					FailureModes.EHLFilmStarvation,
					FailureModes.InterferenceProtuberance,
					FailureModes.BulkTemperature,
					FailureModes.BendingTooth,
					FailureModes.EHLTemperature,
				};
			}
		}
		public PWU AU {
			get { return (PWU)base.AU; }
		}
		public PWU RU {
			get { return (PWU)base.RU; }
		}

		public override List<string> JD
		{
			get { return new List<string>() { "Modify Basic Rack?" }; }
		}

		public override string KD
		{
			get { return ""; }
		}
		/// <summary>
		/// Null and any name other than "Modify Basic Rack?" throw ArgumentException; RD follows
		/// the same rule.
		/// </summary>
		public override bool QD(string P)
		{
			if (P != null)
			{
				if (P == "Modify Basic Rack?")
				{
					return ZM;
				}
			}
			throw new System.ArgumentException("Unknown Boolean Option (" + P + ")");
		}

		public override void RD(string P, bool TT)
		{
			if (P != null)
			{
				if (P == "Modify Basic Rack?")
				{
					ZM = TT;
					return;
				}
			}
			throw new System.ArgumentException("Unknown Boolean Option (" + P + ")");
		}
		/// <summary>
		/// Reading takes a HUM snapshot of RU; assigning writes one back through HUM.MT.
		/// </summary>
		[Browsable(false)]
		public HUM XE {
			get
			{
				return new HUM(RU);
			}
			set
			{
				value.MT(RU);
			}
		}sealed public class HUM
		{
			/// <summary>
			/// Captures the three angle and module values, the WNJT.JOXT override and one JUXT
			/// tuple per gear in NTGT order.
			/// </summary>
			public HUM(PWU P)
			{
				helixAngle = P.MBO;
				normalModule = P.UBO;
				pressureAngle = P.JBO;
				overriddenValue = P.YYTT.JSFT.WNJT.JOXT;
				rackSettings = P.NTGT.Select(x=> x.RSFT.PPFT.JUXT()).ToList();
			}
			/// <summary>
			/// KT is indexed by enumeration position, so P must have no more gears than were
			/// captured or KT[index] throws; FTL runs after every value is written.
			/// </summary>
			public void MT(PWU P)
			{
				P.MBO = ET;
				P.UBO = JT;
				P.JBO = QT;
				P.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(RT.Value, true);
				int index = 0;
				foreach (var gear in P.NTGT)
				{
					gear.RSFT.PPFT.QUXT(KT[index]);
					index++;
				}
				P.FTL();
			}
			public double ET { get{ return helixAngle; } } private readonly double helixAngle;
			public double JT { get{ return normalModule; } }private readonly double normalModule;
			public double QT { get{ return pressureAngle; } }private readonly double pressureAngle;
			public Overridable<double> RT{ get{ return overriddenValue; } }private readonly Overridable<double> overriddenValue;
			public IReadOnlyList<(List<double>, bool, bool)> KT{ get{ return rackSettings; } }private readonly IReadOnlyList<(List<double>, bool, bool)> rackSettings;
		}
		private IUN NormalModuleInput {
			get { return LQ("Normal Module"); }
		}

		public IUN IE {
			get { return LQ("Helix Angle"); }
		}

		public IUN PE {
			get { return LQ("Normal Pressure Angle"); }
		}
		/// <summary>
		/// When KE holds, the value goes through EEFT with false; otherwise MBO is written
		/// directly. QE does the same with KEFT.
		/// </summary>
		[SFL("Helix Angle", MeasurementType.Angle, new UVL[] { })]
		public double UE {
			get {
				return RU.MBO;
			}
			set {
				if (KE)
				{
					RU.EEFT(value, false);
				}
				else
				{
					RU.MBO = value;
				}
			}
		}
		[SFL("Face Width", MeasurementType.LongitudinalDimensions, new UVL[] { })]
		public double HE {
			get { return RU.NTGT[0].JRV; }
			set {
			}
		}
		[SFL("Normal Module", MeasurementType.Length, new UVL[] { })]
		public double GE {
			get { return RU.UBO; }
			set { RU.UBO = value; }
		}
		/// <summary>
		/// Any write stores the value as overridden; reads return the effective value through TGUG.
		/// </summary>
		public double EE {
			get { return OverridableBase<double>.TGUG(RU.YYTT.JSFT.WNJT.JOXT); }
			set { RU.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(value, true); }
		}
		public double JE {
			get { return OverridableBase<double>.TGUG(RU.YYTT.JSFT.WTXT.EOXT); }
			set { RU.YYTT.JSFT.WTXT.EOXT = new Overridable<double>(value, true); }
		}
		[SFL("Normal Pressure Angle", MeasurementType.Angle, new UVL[] { })]
		public double QE {
			get {
				return RU.JBO;
			}
			set {
				if (KE)
				{
					RU.KEFT(value, false);
				}
				else
				{
					RU.JBO = value;
				}
			}
		}

		/// <summary>
		/// True only when the helix, module and pressure inputs are all active and ZM is set.
		/// </summary>
		public bool KE {
			get { return IE.LT && NormalModuleInput.LT && PE.LT && ZM; }
		}
		/// <summary>
		/// Built anew on each read; AddMissingDefaultInputs and IsRemovableInput test PT membership
		/// against it.
		/// </summary>
		public override List<SFL> PD
		{
			get { return new List<SFL>() { SFL.ED(GetType(), "Normal Module"), SFL.ED(GetType(), "Helix Angle"), SFL.ED(GetType(), "Normal Pressure Angle") }; }
		}
		[YUL]
		public bool NE {
			get { return PE.LT; }
			set { PE.LT = value; }
		}

		[YUL]
		public bool OE {
			get { return IE.LT; }
			set { IE.LT = value; }
		}

		/// <summary>
		/// Gates the module sweep in XD.
		/// </summary>
		public override bool FD {
			get { return IE.LT && NormalModuleInput.LT; }
		}
		#endregion PublicMethodsAndProperties
		#region OptimsingMethodsAndProperties
		/// <summary>
		/// Returns up to P starting designs, lowest CD cost first; the normal module sweep runs
		/// only when FD holds and P &gt; 1.
		/// </summary>
		public override List<DCU> XD(int P)
		{			
			List<DCU> result = new List<DCU>();
			
			KU = OU();
			this.RU.DRFT();

			// With ZM set, every gear not flagged CSFT has CWHT cleared and its rack flags reset.
			if (ZM)
			{
				foreach (var gear in RU.NTGT)
				{
					if(!gear.CSFT)
					{
						WSU rack = gear.QSFT.PPFT;
						gear.CWHT = new Overridable<double>();
						if (gear.DVFT)
						{
							rack.ZYHT = rack.ZYHT;
							gear.DVFT = false;
						}
						// JCL is read before NDXT is switched and written back after, so it keeps
						// its value across the change of method.
						if (rack.PDXT)
						{
							double savedValue = rack.JCL;
							rack.NDXT = WSU.ProtuberanceSpecificationMethod.ResidualFilletUndercut;
							rack.JCL = savedValue;
						}
						// Each flag is tried as true and set back to false if any JTGT entry then
						// reports ZBRT.
						rack.GDXT = true;
						if (gear.JTGT.Any(x => x.ZBRT()))
						{
							rack.GDXT = false;
						}
						rack.IDXT = true;
						if (gear.JTGT.Any(x => x.ZBRT()))
						{
							rack.IDXT = false;
						}
					}
				}
			}
			
			// A single JHGT(false) repair is attempted; if RU still reports ZBRT, no start is
			// possible.
			if (RU.ZBRT())
			{
				RU.JHGT(false);
			}
			if (RU.ZBRT())
			{
				throw new GearDesignException("Could not create a valid gear set to start the optimisation");
			}

			// Only active angle inputs are checked; inactive quantities are pinned to a zero-width
			// range, e.g. an inactive module of 3 gives DoubleRange(3, 3).
			if ((IE.LT && !IE.WT.ContainsDistance(RU.MBO)) || (PE.LT && !PE.WT.ContainsDistance(RU.JBO)))
			{
				DoubleRange moduleRange = NormalModuleInput.LT ? NormalModuleInput.WT : new DoubleRange(RU.UBO, RU.UBO);
				DoubleRange helixRange = IE.LT ? IE.WT : new DoubleRange(RU.MBO, RU.MBO);
				DoubleRange pressureRange = PE.LT ? PE.WT : new DoubleRange(RU.JBO, RU.JBO);
				if (!RU.EJFT(moduleRange, helixRange, pressureRange))
				{
					throw new GearDesignException("Could not create a valid gear within the specified ranges!");
				}
			}
			List<KeyValuePair<PWU, CIP>> candidates = new List<KeyValuePair<PWU, CIP>>();
			// The first candidate is added without checking isValid.
			candidates.Add(new KeyValuePair<PWU, CIP>((PWU)RU.MJY(false), (CIP)CD(out bool isValid, out string message)));
			var searchRange = RU.MQFT;
			// original is a copy of RU taken before the sweep and is disposed when the block ends.
			using (var original = (PWU)RU.MJY(false))
			{
				if (FD && P>1)
				{
					if (!IE.LT && NormalModuleInput.LT)
					{
						throw new GearDesignException("Attempt to FindInitialDesigns without HelixAngleInput.Active && NormalModuleInput.Active");
					}
					// At least 20 grid points: P = 5 gives 20 modules, P = 50 gives 50.
					List<double> modules =	searchRange.GriddedValues(System.Math.Max(20, P), false).ToList();
					foreach (var module in modules)
					{
						// When JQ is set, the sweep stops and an empty list is returned.
						if (JQ)
						{
							return new List<DCU>();
						}
						bool added = false;
						// NU makes a fresh copy of original the design for this module, so changes
						// made for one module do not carry to the next.
						KU = NU(original.MJY(false));
						RU.UBO = module;
						RU.UQFT(IE.WT);
						if (!RU.ZBRT())
						{
							if (IE.WT.ContainsDistance(RU.MBO))
							{
								CIP cost = (CIP)CD(out isValid, out message);
								if (isValid)
								{
									// A module within 0.000005 of an earlier candidate's module,
									// as judged by XBP.WG, counts as a duplicate.
									bool duplicate = false;
									foreach (var candidate in candidates)
									{
										if (XBP.WG(candidate.Key.UBO, RU.UBO, 0.000005))
										{
											duplicate = true;
										}
									}
									if(!duplicate)
									{
										candidates.Add(new KeyValuePair<PWU, CIP>(RU, cost));
										added = true;
									}
								}
							}
							// A rejected design disposes RU; an accepted one keeps RU in the list
							// and disposes KU.
							if (!added) 
							{ 
								RU.Dispose(); 
							}
							else { this.KU.Dispose(); }
						}
					}
				}
			}
			if (candidates.Count == 0)
			{
				throw new GearDesignException("No suitable initial designs could be found");
			}
			// Sorts by ascending cost; List.Sort is unstable, so equal costs may swap. With P = 3
			// and five candidates, the three cheapest are kept and two are disposed.
			SortByCost(candidates);
			for (int index = 0; index < candidates.Count; index++)
			{
				if (result.Count < P)
				{
					result.Add((DCU)candidates[index].Key);
				}
				else
				{
					candidates[index].Key.Dispose();
				}
			}
			return result;
		}
		private void SortByCost(List<KeyValuePair<PWU, CIP>> P)
		{
			P.Sort((first, second) => first.Value.CompareTo(second.Value));
		}
		#endregion OptimsingMethodsAndProperties
		#region ProtectedMethods
		/// <summary>
		/// The OXGT call runs only when KU is an LLG and VM is set.
		/// </summary>
		protected override void OD()
		{
			base.OD();
			LLG design;
			if ((design = this.KU as LLG) != null)
			{
				if (VM) { design.QKUT.OXGT(0.001, 1, 0.0001, 1e-06); }
			}
		}
		/// <summary>
		/// RU is repaired before base.XQ, and a cancel from XQ skips base.VD.
		/// </summary>
		protected override void VD(string P)
		{
			RU.JHGT(false);
			base.XQ(out bool cancel, out string message);
			if (cancel)
			{
				return;
			}
			base.VD(P);
		}
		#endregion ProtectedMethods
		#region PrivateMethods
		/// <summary>
		/// Each property re-resolves the gear from owner.RU by gearIndex on every access.
		/// </summary>
		sealed private class TUM
		{
			private readonly GUM owner;
			private readonly int gearIndex;
			public TUM(GUM owner, int gearIndex)
			{
				this.owner = owner;
				this.gearIndex = gearIndex;
			}
			public double GT
			{
				get { return owner.RU.GWRT(gearIndex).RSFT.PPFT.ZYHT; }
				set { owner.RU.GWRT(gearIndex).RSFT.PPFT.ZYHT = value; }
			}
			public double DT
			{
				get { return OverridableBase<double>.TGUG(owner.RU.GWRT(gearIndex).RSFT.PPFT.HBHT); }
				set { owner.RU.GWRT(gearIndex).RSFT.PPFT.HBHT = new Overridable<double>(value, true); }
			}
			public double UT
			{
				get { return owner.RU.GWRT(gearIndex).RSFT.PPFT.EDXT; }
				set { owner.RU.GWRT(gearIndex).RSFT.PPFT.EDXT = OverridableBase<double>.TGUG(new Overridable<double>(value, true)); }
			}
			/// <summary>
			/// Sets this gear's HBHT and adds the same change to every other gear's ZYHT. For
			/// example, DT 1.0 set to 1.25 gives D = 0.25. D must be computed before DT is written.
			/// </summary>
			public double MT
			{
				get { return DT; }
				set
				{
					double D = value - DT;
					foreach (var N in owner.RU.NTGT)
					{
						if (N.HYTT != gearIndex)
						{
							N.RSFT.PPFT.ZYHT += D;
						}
					}
					DT = value;
				}
			}
			/// <summary>
			/// Mirrors MT: the change in this gear's ZYHT is added to every other gear's HBHT,
			/// which is stored as overridden.
			/// </summary>
			public double ET
			{
				get { return GT; }
				set
				{
					double D = value - GT;
					foreach (var N in owner.RU.NTGT)
					{
						if (N.HYTT != gearIndex)
						{
							N.RSFT.PPFT.HBHT = new Overridable<double>(OverridableBase<double>.TGUG(N.RSFT.PPFT.HBHT) + D, true);
						}
					}
					GT = value;
				}
			}
			[Description("The edge radius is equal to the factor multiplied by the normal module. This property is limited to the maximum possible value.")]
			public double JT
			{
				get { return OverridableBase<double>.TGUG(owner.RU.GWRT(gearIndex).RSFT.PPFT.ADXT); }
				set { owner.RU.GWRT(gearIndex).RSFT.PPFT.ADXT = new Overridable<double>(value, true); }
			}

		}
		/// <summary>
		/// True for any input that is not a DUN, and for a DUN whose PT is not in PD.
		/// </summary>
		private bool IsRemovableInput(IUN P)
		{
			return !(P is DUN) || !PD.Contains(((DUN)P).PT);
		}
		#endregion PrivateMethods
	}
}
