using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Rating;
using CALLEMEX.Materials;
using CALLEMEX.Geometry;
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
	/// <summary>
	/// Base class for gear rating results.
	/// </summary>
	[Description("Gear Rating")]
	public abstract class YFG : XFG
	{
		/// <summary>
		/// Constructor for gear rating result
		/// </summary>
		/// <param name="rating"> The rating the result is a member of.</param>
		protected YFG(JCU rating, CXG settings) : base(rating, settings) {}

		/// <summary>
		/// The name of the corresponding Load Case
		/// </summary>
		[Browsable(false)]
		[SFL("Load Case Name")]
		public ROV GTO { get { var result = QTGT.DDGT; return result.GTO; } }
		/// <summary>
		/// The corresponding Load Sharing
		/// </summary>
		public List<JXG> JTGT { get { return base.JTGT.Cast<JXG>().ToList(); } }

		/// <summary>
		/// Settings used to run rating
		/// </summary>
		public CXG QTGT { get { return (CXG)base.QTGT; } }

		/// <summary>
		/// The calculation options for this
		/// </summary>
		public VDU DDGT { get { return (VDU)QTGT.DDGT.PCW(this); } }

		/// <summary>
		/// Results relating to flank A
		/// </summary>
		public override MFG GDV { get { return new MFG(this, GearFlanks.FlankA); } }
		/// <summary>
		/// Results relating to flank B
		/// </summary>
		public override MFG DDV { get { return new MFG(this, GearFlanks.FlankB); } }

		/// <summary>
		/// The material this component is made from.
		/// </summary>
		public virtual TTD SDV { get { throw new InvalidOperationException("Gear material is unknown"); } }

		/// <summary>
		/// Whether or not to show results relating to thermal flash temperature.
		/// </summary>
		public virtual bool HUV { get { return false; } }

		/// <summary>
		/// Ambient temperature (Celcius).
		/// </summary>
		public override double HTO { get { return DDGT.HTO; } }

		/// <summary>
		/// Whether or not any mesh acting on this gear is loaded
		/// </summary>
		public bool GQB
		{
			get
			{
				// With no meshes this is false, so XFGT is false too.
				foreach (JXG mesh in JTGT)
					if (mesh.GQB) return true;
				return false;
			}
		}

		/// <summary>
		/// The meshes acting on this gear that have a non-zero torque
		/// </summary>
		public IEnumerable<JXG> FFGT { get { return JTGT.Where(m => m.DDGT.AXGT); } }

		/// <summary>
		/// Updates the status message
		/// </summary>
		/// <param name="status"></param>
		protected override void updateStatus(HAL status)
		{
			status.ETQ = Name;
		}

		/// <summary>
		/// Force during a load case.
		/// </summary>
		public virtual double TUV(JXG mesh, FailureModes failureMode)
		{
			//In one particular case were teeth are not loaded but the remaining life analysis might still be valid e.g. A gear/pinion
			//system where there is an overrun condition resulting in no torque on the pinion but there is torque on the gear, the pinion
			//spur life needs to calculated for just one time but its teeth are not technically loaded so all parts of the rating are zero.			
			if (!IHV.Contains(failureMode))
			{
				// Modes outside IHV have no mesh result. They give NaN when any mesh is flagged
				// not rateable or the mode is in XFG.VAG, and zero otherwise.
				if (OFGT || XFG.VAG.Contains(failureMode))
					return double.NaN;
				else
					return 0;
			}
			return mesh.UUV(this).LGV(failureMode);
		}

		/// <summary>
		/// One entry for each mesh acting on this gear
		/// </summary>
		protected override IEnumerable<XFG.RFG> MDV
		{
			get
			{
				foreach (JXG mesh in JTGT)
					yield return new XFG.RFG(this, mesh);
			}
		}

		/// <summary>
		/// Safety factor of a single tooth of the gear during a load case
		/// </summary>
		public override CIP HEO(FailureModes mode, GearFlanks face = GearFlanks.Worst, bool applyApproximateSolverFix = true)
		{
			// The key holds all three arguments, so each mode, flank and fix-flag combination is
			// cached on its own. The Worst case reuses the cached FlankA and FlankB entries.
			string key = $"{mode} : {face} : {applyApproximateSolverFix}";
			return Cache.LT<CIP>(key, delegate ()
			{

				// Modes outside IHV get a placeholder. Its values are NaN when the teeth carry
				// load and zero when they do not.
				if (!IHV.Contains(mode))
				{
					return GUV(mode, XFGT);
				}
				if (face == GearFlanks.Worst)
				{
					// Worst takes the combination of both flanks, so one call computes two flank
					// results.
					RIP results = new RIP();
					results.ET(HEO(mode, GearFlanks.FlankA, applyApproximateSolverFix));
					results.ET(HEO(mode, GearFlanks.FlankB, applyApproximateSolverFix));
					return results.FT;
				}

				IEnumerable<CIP> fsResults = JTGT.Select(
					delegate (JXG mesh)
					{
						// A mesh on the other flank, or with AXGT false, adds an unloaded
						// placeholder: zero values and an infinite OVZ.
						if (mesh.DDGT.AYV != face || mesh.DDGT.AXGT == false)
						{
							return this.GUV(mode, false);
						}
						return mesh.UUV(this).HEO(mode, this, applyApproximateSolverFix);
					}
				);
				//if multiple meshes combine results
				CIP result = XXP.P(fsResults).KT[0];
				// Only a CAP result carries an ambient temperature; it is given this gear's value.
				CAP combined = result as CAP;
				if (combined != null)
					combined.HTO = HTO;

				return result;

			});
		}

		/// <summary>
		/// Get the safety factor for a specific mesh with the same face as the one this rating is for.
		/// </summary>
		public virtual CIP HEO(JXG mesh, FailureModes failureMode, GearFlanks face = GearFlanks.Worst, bool applyApproximateSolverFix = true)
		{
			if (!IHV.Contains(failureMode))
			{
				return GUV(failureMode, XFGT);
			}
			// Same flank and AXGT filter as the per-flank combination in the overload above, except
			// that Worst accepts the mesh on whichever flank it acts.
			if ((face != GearFlanks.Worst && mesh.DDGT.AYV != face) || !mesh.DDGT.AXGT)
			{
				return GUV(failureMode, false);
			}

			return mesh.UUV(this).HEO(failureMode, this, applyApproximateSolverFix);
		}

		/// <summary>
		/// Whether or not the teeth of this gear carry load
		/// </summary>
		protected bool XFGT { get { return !NFGT && QTGT.WDV && GQB; } }

		/// <summary>
		/// Utility function to get a placeholder safety factor result.
		/// 
		/// Values are NaN when the teeth carry load, otherwise zero.
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="hasToothLoad"></param>
		/// <returns></returns>
		protected virtual CIP GUV(FailureModes mode, bool hasToothLoad)
		{
			CIP result;
			// Only bending and contact fatigue get a CAP with a nested placeholder: each nests its
			// static mode (as the flank's SafetyFactorItem does), with the same load flag.
			if (mode == FailureModes.BendingStrength || mode == FailureModes.Contact)
			{
				double value = hasToothLoad ? double.NaN : 0;
				// Unloaded gives a damage of 0 and an infinite life at any safety factor (no share of the duty cycle's
				// damage). Loaded gives NaN for both.
				double factor = hasToothLoad ? double.NaN : double.PositiveInfinity;
				result = new CAP(new CXP.DamageFunction((loaded, x) => value), GUV(mode == FailureModes.Contact ? FailureModes.StaticContact : FailureModes.StaticBending, hasToothLoad), HTO, new Func<double, double>(x => factor));
			}
			else
				result = new CIP();

			// NaN marks a loaded result that has no figure. Infinity marks a tooth with no load.
			result.OVZ = hasToothLoad ? double.NaN : double.PositiveInfinity;
			result.BIDG = PHV(mode);
			result.ITT = YJG.GT(this, mode);
			result.YIDG = true;
			return result;
		}

		public double AFGT { get { return System.Math.Max(JDV, QDV); } }

		/// <summary>
		/// Static safety results for summary table
		/// </summary>
		[Browsable(false)]
		[ExpandableProperty("Static Safety Factor")]
		public UFG XYZ { get { return new UFG(EKGT, JKGT); } }

		/// <summary> Safety factor for bending stress failure mode </summary>
		[Browsable(false)]
		[ExpandableProperty("Bending Safety Factor Results")]
		public CIP IFGT { get { return HEO(FailureModes.BendingStrength); } }

		/// <summary> Safety factor for surface durability failure mode </summary>
		[Browsable(false)]
		[ExpandableProperty("Contact Safety Factor Results")]
		public CIP PFGT { get { return HEO(FailureModes.Contact); } }

		/// <summary>
		/// Results combined over the failure modes of this gear
		/// </summary>
		public RIP ADO { get { return HQG.CT(this, IHV.Where(mode => mode != FailureModes.Static).ToList()); } }

		/// <summary>
		/// True if none of the meshes of this gear are expected to have tooth contact.
		/// </summary>
		public bool NFGT
		{
			get
			{
				// With no meshes this is true.
				foreach (JXG mesh in JTGT)
					if (!mesh.NFGT) return false;
				return true;
			}
		}

		/// <summary>
		/// True if any of the meshes of this gear is flagged as not rateable.
		/// </summary>
		public bool OFGT
		{
			get
			{
				foreach (JXG mesh in JTGT)
				{
					if (mesh.DDGT.DCUT) return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Message which occurs in place of failure mode results for one reason or another.
		/// </summary>
		public override string NHV(FailureModes failureMode)
		{
			// "Not Rateable" is shown only when some mesh is loaded and some mesh is flagged not
			// rateable. Every other case shows " - ".
			if (!GQB)
				return " - ";

			if (!OFGT)
				return " - ";

			return "Not Rateable";
		}

		/// <summary>
		/// The total number of cycles for a given flank.
		/// </summary>
		/// <param name="face"></param>
		/// <returns></returns>
		public override double EDV(GearFlanks face)
		{
			// Cycles are counted per flank, so Worst has no total.
			if (face == GearFlanks.Worst)
				throw new InvalidOperationException("Worst flank for cycles for not identified.");

			double total = 0;

			// Only meshes on the requested flank count. If none do, the total is 0.
			foreach (JXG mesh in JTGT)
			{
				if (mesh.DDGT.AYV == face)
					total += mesh.EDV(this);
			}
			return total;
		}

		/// <summary>
		/// The number of tooth engagements per revolution.
		/// 
		/// Usually 1 but may be different for worms or other components.
		/// </summary>
		public virtual double DUV { get { return 1; } }

		/// <summary>
		/// Name of object in excel, so that the excel file can be referenced.
		/// </summary>
		[Browsable(false)]
		public ROV VFGT
		{
			get
			{
				// An explicit name in the options wins over one built from Name.
				if (DDGT.NYY != null)
					return DDGT.NYY;

				return ROV.JLQG(Name);
			}
		}

		/// <summary>
		/// Name of object in excel but with the name of the corresponding safety factors taken out.
		/// </summary>
		[Browsable(false)]
		public ROV LFGT
		{
			get
			{
				if (DDGT.JTRT != null)
					return DDGT.JTRT;

				return ROV.JLQG(Name);
			}
		}

		override protected IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				//override me, but always add these base class calls at the start
				foreach (var p in base.invalidReportableProperties)
					yield return p;

				// These three properties are reported invalid only when QHL is off.
				if (!QTGT.MFW.QHL)
				{
					yield return () => GKGT;
					yield return () => DKGT;
					yield return () => ACGT;
				}
			}
		}

		/// <summary>
		/// The loading state for a given flank
		/// </summary>
		/// <param name="flank"></param>
		/// <returns></returns>
		public FlankLoadingState WFGT(GearFlanks flank)
		{
			// The first loaded mesh touching the flank decides its state. A flank with no such
			// mesh is Unloaded.
			JXG hertzCon = JTGT.Where(mesh => mesh.GQB && mesh.IDV(flank)).FirstOrDefault();
			if (hertzCon != null)
			{
				// The object cast makes this a reference comparison, so only this gear's own
				// options instance counts as driving.
				if ((object)hertzCon.DDGT.PTRT == DDGT)
					return FlankLoadingState.Driving;
				else
					return FlankLoadingState.Driven;
			}
			return FlankLoadingState.Unloaded;
		}
	}
}
