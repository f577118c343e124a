/*
 * Holds the load case for one conical gear mesh (DUU) and the load case group for bevel gear sets
 * (JUU), which builds the rating objects for such meshes. DUU stores several sets of pinion and
 * wheel misalignments: calculated ones relative to the cross point and to the mesh node, ones
 * relative to a reference imported FE node, and user-specified ones. It picks which set the tooth
 * contact analysis uses. It also picks the active flank and the TCA torques from which side ITGT
 * sits on in the mesh. JUU casts each incoming rating to the conical type and wraps it in EUU or
 * MUU.
 */
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[Description("Conical Mesh Load Case")]
	public class DUU : WDU
	{
		/// <summary>
		/// Backs UseUserSpecifiedMisalignmentsInTCA; when true, EffectiveMisalignmentsUsedInTCA
		/// returns the user-specified set instead of the calculated sum.
		/// </summary>
		[PersistentField("OverrideMisalignmentInTCA")]
		private bool overrideMisalignmentInTCA;

		[PersistentField("UserSpecifiedMisalignments")] private CALLEMEX.Misalignments _UserSpecifiedMisalignments = new CALLEMEX.Misalignments();

		/// <summary>
		/// Unlike the calculated fields below, these two have no initializer and stay null until
		/// assigned; invalidReportableProperties checks the pinion one for null.
		/// </summary>
		[PersistentField("pinionMisalignmentsWithRespectToCrossPointForReferenceImportedFENode")]
		private CALLEMEX.Misalignments pinionMisalignmentsWithRespectToCrossPointForReferenceImportedFENode;
		[PersistentField("wheelMisalignmentsWithRespectToCrossPointForReferenceImportedFENode")]
		private CALLEMEX.Misalignments wheelMisalignmentsWithRespectToCrossPointForReferenceImportedFENode;

		[PersistentField("calculatedPinionMisalignmentsWithRespectToCrossPoint")]
		private CALLEMEX.Misalignments calculatedPinionMisalignments = new CALLEMEX.Misalignments();
		[PersistentField("calculatedWheelMisalignmentsWithRespectToCrossPoint")]
		private CALLEMEX.Misalignments calculatedWheelMisalignments = new CALLEMEX.Misalignments();
		[PersistentField("calculatedPinionMisalignmentsWithRespectToMeshPoint")]
		private CALLEMEX.Misalignments _CalculatedPinionMisalignmentsWithRespectToMeshNode = new CALLEMEX.Misalignments();
		[PersistentField("calculatedWheelMisalignmentsWithRespectToMeshPoint")]
		private CALLEMEX.Misalignments _CalculatedWheelMisalignmentsWithRespectToMeshNode = new CALLEMEX.Misalignments();

		public DUU(CCU parent, UUU loadCaseGroup)
			: base(parent, loadCaseGroup)
		{
		}

		public DUU(XmlElement element, WIU shaft, UUU loadCaseGroup)
			: base(element, shaft, loadCaseGroup)
		{
		}

		public new UUU QTGT =>
			(UUU) base.QTGT;

		/// <summary>
		/// Returns ITGT when its MFW is the mesh's ITGT, otherwise PTGT, so the result always
		/// follows the mesh's own ordering rather than this rating's.
		/// </summary>
		public TUU GearAMeshRating =>
			(TUU) (ITGT.MFW == MFW.ITGT
				? ITGT
				: PTGT);

		public new TUU ITGT =>
			(TUU) base.ITGT;

		public new WIU MFW => (WIU) base.MFW;

		/// <summary>
		/// True when gear A drives the mesh.
		/// </summary>
		public bool ZIGT => ReferenceEquals(PTRT, base.ITGT);

		// The FE model of the mesh in the gear set FE model, as JCU.UUGT finds a gear's.
		public ERU ADRT => MFW.QTGT.UUGT == null ? null : (ERU)MFW.QTGT.UUGT.PCW(MFW, -1);

		// The settings of the tooth contact analysis of the load case.
		public PPU YFV { get; set; } = new PPU();

		/// <summary>
		/// Strictly positive TorqueTCA gives Flank1; zero or negative torque gives Flank2.
		/// </summary>
		public override GearFlanks AYV => TorqueTCA > 0 ? GearFlanks.Flank1 : GearFlanks.Flank2;

		/// <summary>
		/// When the orientation test agrees with isForGearA, the torque is taken as given;
		/// otherwise it is scaled by the factor MFW.IJMT returns for the other side's MFW. Example:
		/// torque 10 on a mismatched side with a factor of -2 gives -20, so the method returns
		/// false; zero also returns false.
		/// </summary>
		protected override bool XYV(double torqueForOneFlank, bool isForGearA)
		{
			var wheelTorque = (ITGT.MFW == MFW.ITGT) == isForGearA
				? torqueForOneFlank
				: (torqueForOneFlank * MFW.IJMT(isForGearA ? PTGT.MFW : ITGT.MFW));

			return wheelTorque > 0;
		}

		#region Properties

		/// <summary>
		/// Recomputed on every get from the pinion and wheel sets; nothing is cached, so replacing
		/// either set changes the total at once.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments (Total)")]
		public Misalignments MisalignmentsSummed =>
			Misalignments.Sum(MisalignmentsPinion, MisalignmentsWheel);

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments (Pinion)")]
		public CALLEMEX.Misalignments MisalignmentsPinion
		{
			get { return calculatedPinionMisalignments; }
			set { calculatedPinionMisalignments = value; }
		}

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments (Wheel)")]
		public CALLEMEX.Misalignments MisalignmentsWheel
		{
			get { return calculatedWheelMisalignments; }
			set { calculatedWheelMisalignments = value; }
		}

		/// <summary>
		/// Combines the reference-node sets, which may still be null when no reference FE node
		/// result has been stored.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments with Respect to Cross Point Using Reference Imported FE Node (Total)")]
		public Misalignments CrossPointMisalignmentsSummed =>
			Misalignments.Sum(PinionMisalignmentsWithCrossPointRef, WheelMisalignmentsWithCrossPointRef);

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments with Respect to Cross Point Using Reference Imported FE Node (Pinion)")]
		public Misalignments PinionMisalignmentsWithCrossPointRef
		{
			get { return pinionMisalignmentsWithRespectToCrossPointForReferenceImportedFENode; }
			set { pinionMisalignmentsWithRespectToCrossPointForReferenceImportedFENode = value; }
		}

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Misalignments with Respect to Cross Point Using Reference Imported FE Node (Wheel)")]
		public Misalignments WheelMisalignmentsWithCrossPointRef
		{
			get { return wheelMisalignmentsWithRespectToCrossPointForReferenceImportedFENode; }
			set { wheelMisalignmentsWithRespectToCrossPointForReferenceImportedFENode = value; }
		}

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Mesh Node Misalignments (Total)"),
		 Description("Misalignments with respect to the mesh node at mean effective face width.")]
		public Misalignments MeshNodeMisalignmentsSummed =>
			Misalignments.Sum(MeshNodeMisalignmentsPinion, MeshNodeMisalignmentsWheel);

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Mesh Node Misalignments (Pinion)"),
		 Description("Misalignments with respect to the mesh node at mean effective face width.")]
		public Misalignments MeshNodeMisalignmentsPinion
		{
			get { return _CalculatedPinionMisalignmentsWithRespectToMeshNode; }
			set { _CalculatedPinionMisalignmentsWithRespectToMeshNode = value; }
		}

		[Browsable(false), ReadOnly(true)]
		[ExpandableProperty("Mesh Node Misalignments (Wheel)"),
		 Description("Misalignments with respect to the mesh node at mean effective face width.")]
		public Misalignments MeshNodeMisalignmentsWheel
		{
			get { return _CalculatedWheelMisalignmentsWithRespectToMeshNode; }
			set { _CalculatedWheelMisalignmentsWithRespectToMeshNode = value; }
		}

		/// <summary>
		/// Yields the base entries first, then marks all three cross-point properties as invalid
		/// when the pinion reference-node set is null; the wheel set is not checked on its own.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties)
					yield return property;
				if (PinionMisalignmentsWithCrossPointRef == null)
				{
					yield return () => PinionMisalignmentsWithCrossPointRef;
					yield return () => WheelMisalignmentsWithCrossPointRef;
					yield return () => CrossPointMisalignmentsSummed;
				}
			}
		}
		
		[CALLEMEX.Utility.Property.AutomaticDescriptionBrowsableProperty("Use User-Specified Misalignments in TCA?")]
		public bool UseUserSpecifiedMisalignmentsInTCA
		{
			get { return overrideMisalignmentInTCA; }
			set { overrideMisalignmentInTCA = value; }
		}
		[CALLEMEX.Utility.Property.ExpandableProperty("User-Specified Misalignments")]
		public Misalignments UserSpecifiedMisalignments
		{
			get { return _UserSpecifiedMisalignments; }
			set { _UserSpecifiedMisalignments = value; }
		}

		/// <summary>
		/// Chooses between the user-specified set and the calculated pinion-plus-wheel sum
		/// according to UseUserSpecifiedMisalignmentsInTCA.
		/// </summary>
		public Misalignments EffectiveMisalignmentsUsedInTCA
		{
			get
			{
				if (UseUserSpecifiedMisalignmentsInTCA) return UserSpecifiedMisalignments;
				return MisalignmentsSummed;
			}
		}

		[AutomaticDescriptionBrowsableProperty("Active Flank")]
		public ActiveConicalFlank XVV => ITGT.MFW.DRCT(ITGT.MFW.MRCT(AYV));

		/// <summary>
		/// TorqueTCA and TorqueTCB always take opposite members of VTRT and LTRT. Which one each
		/// gets flips with whether ITGT.MFW is the mesh's ITGT.
		/// </summary>
		public double TorqueTCA => ITGT.MFW == MFW.ITGT
			? VTRT
			: LTRT;

		public double TorqueTCB => ITGT.MFW == MFW.ITGT
			? LTRT
			: VTRT;

		public bool IsDriveFlank => XVV == ActiveConicalFlank.Drive;

		#endregion
	}
	/// <summary>
	/// Specialised <see cref="UUU"/> for the bevel sets (<see cref="AGMAGleasonConicalGearSetDesign"/>).
	/// </summary>
	[Description("Bevel Set Load Case"), PersistentClass]
	public sealed class JUU : UUU
	{
		public JUU(AGMAGleasonConicalGearSetDesign parent)
			: base(parent)
		{
		}

		public JUU(XmlElement element, AGMAGleasonConicalGearSetDesign parent)
			: base(element, parent)
		{
		}

		/// <summary>
		/// Each factory method casts its argument to the conical rating type (XOU or YOU); passing
		/// any other rating type throws InvalidCastException.
		/// </summary>
		public override ORG HTV(CCU ratings) => new EUU((XOU) ratings, this);

		public override NRG HTV(JCU rating) => new MUU((YOU) rating, this);

		protected override NRG TTV(XmlElement element, JCU rating) => new MUU(element, (YOU) rating, this);

		protected override ORG GTV(XmlElement element, CCU ratings) => new EUU(element, (XOU) ratings, this);

		/// <summary>
		/// Hides the base MFW with the bevel set design type; a parent of another type would fail
		/// this cast.
		/// </summary>
		public new AGMAGleasonConicalGearSetDesign MFW => (AGMAGleasonConicalGearSetDesign) base.MFW;
	}
}
