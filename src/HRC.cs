/*
 * Models measured flank micro-geometry for a cylindrical gear as a grid: lead modifications pinned
 * at profile positions, an optional profile modification pinned at a face-width position, and a
 * map that combines and interpolates them. QEM picks a lead-based grid (CEM) or a profile-based
 * grid (OEM) from an external map, XML or a TYP table, then forwards evaluation, serialization and
 * the maximum value to it. QEM.AHAT samples the chosen grid across the face width at the
 * bias-relief profile factor. FEM classifies the data types the same way QEM.ReadMap groups them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;

namespace CALLEMEX
{
	#region Lead

	/// <summary>
	/// Lead modification tied to one profile position, stored as a factor. MWXT exposes that factor
	/// as a roll-angle position whose edits flow back through BackPropagate into EHAT.
	/// </summary>
	[Description("Cylindrical Gear Lead Modification at Profile Position")]
	public sealed class JEM : SJM
	{
		#region Constructor(s)

		public JEM(CCG design, double profilePositionFactor, CEN cs)
			: base(design)
		{
			// Assigned straight to the field, so the constructor skips the EHAT check and the PGV
			// call.
			this.profilePositionFactor = profilePositionFactor;
			FMGT(cs, true);
		}

		public JEM(XmlElement element, CCG design)
			: base(element, design) { }

		#endregion

		#region Properties

		[BinarySerializable("ProfilePositionFactor")]
		double profilePositionFactor;
		public double EHAT
		{
			get { return profilePositionFactor; }
			set
			{
				// Rejected values throw ArgumentException before the field changes. Accepted ones
				// are stored and then PGV runs.
				if (!VCG.KEGT(value))
				{
					throw new ArgumentException("Profile Position Factor must be between 0 and 100%");
				}
				profilePositionFactor = value;
				PGV();
			}
		}

		public STM MWXT
		{
			get
			{
				// Factor to evaluation value (REGT.HGV) to roll angle (CGM.DD). BackPropagate
				// applies the inverse calls, CGM.ED then REGT.TGV.
				var evaluationValue = REGT.HGV(EHAT);
				var rollAngle = CGM.DD(REGT.IZO, evaluationValue);
				return STM.RNXT(REGT.IZO, rollAngle, GetBackPropagationDelegate());
			}
		}

		/// <summary>
		/// Returns the delegate used to back propagate the specified profile roll angle to the profile position factor.
		/// </summary>
		Action<double> GetBackPropagationDelegate()
		{
			return BackPropagate;
		}

		#endregion

		#region CALLEMEXObjectBase Members

		protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
		{
			get
			{
				foreach (var ep in base.hiddenReportableProperties)
				{
					yield return ep;
				}

				// The profile-position item hidden here is the one Name does not show: in
				// Measurements mode Name shows the factor and MWXT is hidden, otherwise the
				// reverse.
				yield return () => KHAT;

				{
					// Profile Position
					if (REGT.IGV == MicroGeometryInputTypes.Measurements)
					{
						yield return () => MWXT;
					}
					else
					{
						yield return () => EHAT;
					}
				}
			}
		}

		#endregion

		#region DynamicReportablePropertyCached Members

		public override string Name
		{
			get
			{
				String valStr;
				if (REGT.IGV == MicroGeometryInputTypes.Measurements)
				{
					// In Measurements mode the label carries the raw factor; in other modes it
					// carries the position in the unit of the chosen profile measurement type.
					valStr = SCV.MD.TEQG(EHAT, true);
				}
				else
				{
					switch (YDM.LYY.EWXT)
					{
						case CylindricalGearProfileMeasurementType.Diameter:
							valStr = SCV.SD.TEQG(MWXT.EEW, true);
							break;
						case CylindricalGearProfileMeasurementType.Radius:
							valStr = SCV.SD.TEQG(MWXT.OXV, true);
							break;
						case CylindricalGearProfileMeasurementType.RollAngle:
							valStr = SCV.TT.TEQG(MWXT.NSDT, true);
							break;
						case CylindricalGearProfileMeasurementType.RollDistance:
							valStr = SCV.SD.TEQG(MWXT.CNXT, true);
							break;
						default:
							// Any measurement type not handled above throws instead of producing
							// an empty label.
							throw JMV.EG(YDM.LYY.EWXT);
					}
				}
				return base.Name + " " + valStr;
			}
		}

		#endregion

		#region Private Method(s)

		void BackPropagate(double rollAngle)
		{
			var evaluationValue = CGM.ED(REGT.IZO, rollAngle);
			// Goes through the EHAT setter, so a roll angle that maps outside the allowed factor
			// range throws and PGV runs only on success.
			EHAT = REGT.TGV(evaluationValue);
		}

		#endregion
	}

	#endregion

	#region Map

	/// <summary>
	/// Wraps one concrete grid (CEM or OEM) and records which data layout it came from in RHAT.
	/// Every property change is pushed to the owning design via design.CTV().
	/// </summary>
	[Description("Cylindrical Gear Micro Geometry Map")]
	public sealed class QEM : CALLEMEXObjectBase
	{
		#region Field(s)

		readonly YJM design;

		#endregion

		#region Constructor(s)

		public QEM(YJM design, XEM map)
		{
			// Must be assigned before SetMap, because setting RHAT raises onPropertyChanged, which
			// calls design.CTV().
			this.design = design;
			SetMap(map);
		}

		public QEM(XmlElement element, YJM design)
		{
			this.design = design;
			HRV.UG(element, this);
			// RHAT has to be restored from the element first, since ReadMap chooses the grid type
			// from it.
			ReadMap(element);
		}

		public QEM(YJM design, TYP map)
		{
			this.design = design;

			// More ZTUG entries than STUG entries gives a profile-based grid. Equal counts fall to
			// the lead-based grid.
			if (map.ZTUG.CYL > map.STUG.CYL)
			{
				RHAT = MeasuredMapDataTypes.MultipleProfiles;
				microGeometryMap = new OEM(this.design, map);
			}
			else
			{
				RHAT = MeasuredMapDataTypes.MultipleLeads;
				microGeometryMap = new CEM(this.design, map);
			}
		}

		private void ReadMap(XmlElement element)
		{
			switch (RHAT)
			{
				case MeasuredMapDataTypes.MultipleProfiles:
				case MeasuredMapDataTypes.MultipleProfilesOneLead:
					microGeometryMap = new OEM(element, design);
					break;
				case MeasuredMapDataTypes.MultipleLeads:
				case MeasuredMapDataTypes.MultipleLeadsOneProfile:
					microGeometryMap = new CEM(element, design);
					break;
				default:
					throw JMV.EG(RHAT);
			}
		}
		#endregion

		#region Properties

		[Browsable(false)]
		public MeasuredMapDataTypes RHAT
		{
			get { return measuredMapDataType; }
			set
			{
				measuredMapDataType = value;
				onPropertyChanged();
			}
		}

		[BinarySerializable("MeasuredMapDataType")]
		MeasuredMapDataTypes measuredMapDataType;

		NEM microGeometryMap;

		public FOV KHAT
		{
			get { return microGeometryMap.ET(); }
			set { }
		}

		public void ZHV(XmlElement corrElement, string includeDataAfterElement)
		{
			AUL.ET(corrElement, this);

			microGeometryMap?.XT(corrElement, includeDataAfterElement);
		}

		protected override void onPropertyChanged()
		{
			base.onPropertyChanged();
			design.CTV();
		}

		public double ZTV => 0.5;

		[Description("The specified position on the profile will be used to determine the Lead relief used in System Deflection. The location on the profile where the bias relief is 0. Specified as a factor between lower (factor value of 0) and upper (factor value of 1) profile evaluation limits. For cylindrical gears the factor corresponds to a proportion of roll distance (equivalently, roll angle). The default value corresponds to the reference diameter.")]
		[CALLEMEXQuantity("Profile Factor for 0 Bias Relief", (MeasurementType)34)]
		public double CHAT
		{
			get { return factorAtCentreOfBiasRelief; }
			set
			{
				// Both ends are allowed, so 0 and 1 are valid factors here; the default is 0.5.
				if (value < 0.0 || 1.0 < value) throw new ArgumentException("Profile Factor for 0 Bias Relief must be between 0 and 100%");
				factorAtCentreOfBiasRelief = value;
				onPropertyChanged();
			}
		}

		[Browsable(false)]
		public STM FHAT => STM.RNXT(design.IZO, ProfilePositionAtCentreOfBiasRelief, SetProfilePositionAtCentreOfBiasRelief);

		[BinarySerializable("FactorAtCentreOfBiasRelief")]
		private double factorAtCentreOfBiasRelief = 0.5;

		double ProfilePositionAtCentreOfBiasRelief
		{
			get
			{
				var evaluationValue = design.HGV(CHAT);
				return CGM.DD(design.IZO, evaluationValue);
			}
			set
			{
				var evaluationValue = CGM.ED(design.IZO, value);
				var lowerLimit = design.HZFT;
				var upperLimit = design.JBFT;
				// Strict containment: a roll angle landing exactly on either evaluation limit is
				// rejected, although CHAT itself accepts 0 and 1.
				if (!new DoubleRange(lowerLimit, upperLimit).ContainsStrictly(evaluationValue))
				{
					throw new ArgumentException("Value must be between the Evaluation Lower Limit " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG(CGM.PD(design.IZO, lowerLimit), true) + ") and the Evaluation Upper Limit " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG(CGM.PD(design.IZO, upperLimit), true) + ")");
				}
				// Converted back to a factor and stored through CHAT, which checks it again and
				// raises the change notification.
				CHAT = design.TGV(evaluationValue);
			}
		}

		#endregion

		#region Method(s)

		public WYP AHAT()
		{
			var profileFactor = CHAT;
			var numberOfPoints = 30;
			var positions = new List<double>();
			var values = new List<double>();
			// Positions are centred on mid face width: with JRV = 20, factor 0 gives -10, 0.5
			// gives 0 and 1 gives 10. Each value is the grid evaluated at that face-width factor
			// and the bias-relief profile factor.
			foreach (var factor in new DoubleRange(0, 1).GriddedValues(numberOfPoints))
			{
				positions.Add(design.JRV * factor - design.JRV / 2.0);
				values.Add(NOY(factor, profileFactor));
			}

			var result = new WYP(positions, values, 2);
			return result;
		}

		public double NOY(double eh, double dh)
		{
			return microGeometryMap.AT(eh, dh);
		}

		/// <summary>
		/// Calculates and returns the maximum value of the entire grid.
		/// </summary>
		public double IHAT => Cache.LT("MaximumValue", GetMaximumValue);

		/// <summary>
		/// Gets a boolean value indicating whether the grid has at least two presently evaluable Lead or Profile corrections.
		/// </summary>
		public bool PHAT => microGeometryMap != null && microGeometryMap.RT();

		public bool NHAT => microGeometryMap != null && microGeometryMap.KT;

		public TYP OHAT()
		{
			// Returns null unless the grid can be expressed as a regular table (see CEM.KT).
			if (!NHAT) return null;
			return microGeometryMap.CT();
		}

		#endregion

		#region CALLEMEXObjectBase

		public override void IOO()
		{
			base.IOO();
			// Base reset runs first, then the grid resets its own modifications and cached values.
			microGeometryMap?.QT();
		}

		#endregion

		private void SetMap(XEM externalMap)
		{
			// Matrix topology, or plain topology with more than one lead, builds a lead-based
			// grid; FG == 0 marks it as leads only.
			if (externalMap.KG == LdpExternalMicroGeometryType.MatrixTopology || externalMap.KG == LdpExternalMicroGeometryType.Topology && externalMap.XG > 1)
			{
				var leadsOnly = externalMap.FG == 0;
				RHAT = leadsOnly ? MeasuredMapDataTypes.MultipleLeads : MeasuredMapDataTypes.MultipleLeadsOneProfile;
				microGeometryMap = new CEM(design, externalMap);
			}
			// Separate if, not else: a topology with more than one lead and more than one profile
			// is replaced here by a profile-based grid, and RHAT ends as a profile type.
			if (externalMap.KG == LdpExternalMicroGeometryType.Topology && externalMap.FG > 1)
			{
				var profilesOnly = externalMap.XG == 0;
				RHAT = profilesOnly ? MeasuredMapDataTypes.MultipleProfiles : MeasuredMapDataTypes.MultipleProfilesOneLead;
				microGeometryMap = new OEM(design, externalMap);
			}
			// Also catches the case where neither branch ran: microGeometryMap is then null, PHAT
			// is false and the load fails.
			if (!PHAT)
			{
				throw new System.FormatException("File includes duplicate measurements or number of measurements is less than 2.");
			}
		}

		void SetProfilePositionAtCentreOfBiasRelief(double value)
		{
			ProfilePositionAtCentreOfBiasRelief = value;
		}

		/// <summary>
		/// Gets the maximum value within the grid.
		/// </summary>
		double GetMaximumValue()
		{
			return microGeometryMap.FT;
		}
	}

	#endregion

	#region Profile

	/// <summary>
	/// Profile modification tied to one face-width position, kept as a factor from 0 to 1, with
	/// ZHAT giving it as an absolute distance.
	/// </summary>
	[Description("Cylindrical Gear Profile Modification at Face Width Position")]
	public sealed class KEM : OQM
	{
		[BinarySerializable("FaceWidthPositionFactor")]
		double faceWidthPositionFactor;

		#region Constructor(s)

		public KEM(CCG design, double faceWidthPositionFactor, CEN cs)
			: base(design)
		{
			// Stored without the range check in BHAT.
			this.faceWidthPositionFactor = faceWidthPositionFactor;
			OQGT(cs);
		}

		public KEM(XmlElement element, CCG design)
			: base(element, design) { }

		#endregion

		#region Properties

		public double YHAT
		{
			get
			{
				return faceWidthPositionFactor;
			}

			set
			{
				// BHAT checks and stores the value; PGV then runs. ReOrient calls BHAT directly,
				// so it skips PGV.
				BHAT(value);
				PGV();
			}
		}

		internal void BHAT(double value)
		{
			// Inclusive range: 0 and 1 are accepted.
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentException("Face Width Position Factor must be between 0 and 100%");
			}
			faceWidthPositionFactor = value;
		}

		public double ZHAT
		{
			get { return REGT.QGV(YHAT); }
			set
			{
				// Checked against the face width of the design before conversion. The factor from
				// REGT.RGV then passes through YHAT, which checks it again.
				if (!REGT.IZO.VZFT(value))
				{
					throw new ArgumentException("Face Width Position must be between 0 and the face width of the gear (" + SCV.SD.TEQG(REGT.JRV, true) + ")");
				}
				YHAT = REGT.RGV(value);
			}
		}

		protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
		{
			get
			{
				foreach (var ep in base.hiddenReportableProperties)
				{
					yield return ep;
				}

				{
					// Face Width Position Factor
					if (REGT.IGV == MicroGeometryInputTypes.Measurements)
					{
						// Measurements mode hides the absolute position and Name shows the factor;
						// other modes hide the factor and show the distance.
						yield return () => ZHAT;
					}
					else
					{
						yield return () => YHAT;
					}
				}
			}
		}

		#endregion

		#region DynamicReportablePropertyCached members

		public override string Name
		{
			get
			{
				String valStr;
				if (REGT.IGV == MicroGeometryInputTypes.Measurements)
				{
					valStr = SCV.MD.TEQG(YHAT, true);
				}
				else
				{
					valStr = SCV.SD.TEQG(ZHAT, true);
				}
				return base.Name + " " + valStr;
			}
		}

		#endregion
	}

	#endregion

	#region Concrete MicroGeometryMap Classes

	/// <summary>
	/// Lead-based grid: lead modifications sorted by profile-position factor, plus at most one
	/// profile modification whose shape is added onto each lead.
	/// </summary>
	public sealed class CEM : NEM
	{
		#region Field(s)

		private KEM profileModification;
		private List<JEM> leadModifications = new List<JEM>();

		#endregion

		#region  Constructor(s)

		public CEM(YJM design, XEM map) : base(design)
		{
			for (var i = 0; i < map.XG; i++)
			{
				// PG[i] gives the profile-position factor of lead i and QG[i] its shape; XG is the
				// number of leads read.
				AddLeadModification(map.PG[i], map.QG[i]);
			}

			// A nonzero FG means the map carries a profile measurement, which is converted with
			// VUV.DG and added as the single profile modification.
			if (map.FG != 0)
			{
				var faceWidthFactor = VUV.DG(map.IG);
				var cs = VUV.DG(map.JG);
				SetProfileModification(faceWidthFactor, cs);
			}

			DG();
		}

		public CEM(XmlElement correctionElement, YJM design) : base(design)
		{
			JT(correctionElement);
		}

		public CEM(YJM design, TYP map) : base(design)
		{
			for (var i = 0; i < map.ZTUG.CYL; i++)
			{
				// Each ZTUG entry becomes a lead's profile position. Its shape pairs the shared
				// STUG grid with the values returned by QGUG(i).
				AddLeadModification(map.ZTUG[i], new CEN(map.STUG, map.QGUG(i)));
			}
			DG();
		}

		#endregion

		#region Private Method(s)

		private void AddLeadModification(double profilePositionFactor, CEN cs)
		{
			leadModifications.Add(new JEM(HG, profilePositionFactor, cs));

			#region Sorting
			// The list is re-sorted after every add, so it stays ascending by EHAT. AT and CT use
			// list indices as positions along the profile.
			leadModifications.Sort((l1, l2) => l1.EHAT.CompareTo(l2.EHAT));
			#endregion
		}

		private void SetProfileModification(double factorOfFaceWidth, CEN cs)
		{
			profileModification = new KEM(HG, factorOfFaceWidth, cs);
		}

		private List<double> ProfileCorrectionValues => Cache.LT("ProfileCorrectionValues", CalculateProfileCorrectionValues);
		
		#endregion

		#region MicroGeometryMap Method(s)

		public override FOV ET()
		{
			return new FOV(ReOrient, "Click to re-orient...");
		}

		#endregion

		#region CALLEMEXObjectBase Method(s)

		protected sealed override void JT(XmlElement correctionsElement)
		{
			base.JT(correctionsElement);
			if (correctionsElement.TryGetChild("LeadModifications", out XmlElement leadModsElement))
			{
				// Replaces the list with the children in their XML order; no sort is done here. XT
				// writes them in list order.
				leadModifications = new List<JEM>();
				foreach (XmlElement pmElement in leadModsElement.Cast<XmlElement>())
				{
					leadModifications.Add(new JEM(pmElement, HG));
				}
			}

			if (correctionsElement.TryGetChild("ProfileCorrection", out XmlElement profileModElement))
			{
				profileModification = new KEM(profileModElement["ProfileModification"], HG);
			}
		}

		public override void QT()
		{
			foreach (var p in leadModifications)
			{
				p.IOO();
			}
			profileModification?.IOO();
			base.QT();
		}

		#endregion

		#region  CALLEMEX.Gears.MicroGeometry.NominalValueEditor Method(s)

		/// <summary>
		/// Returns true if there are at least 2 different leads.
		/// </summary>
		public override bool RT()
		{
			// Fewer than two leads can never form a grid. Otherwise VUV.ST decides over the leads'
			// profile factors.
			if (leadModifications.Count < 2) return false;
			return VUV.ST(leadModifications.Select(l => l.EHAT));
		}

		public override bool KT
		{
			get
			{
				// A table is possible only with no profile modification and every lead on the same
				// profile grid as the first lead.
				return profileModification == null && leadModifications.All(HasSameProfileGrid);
			}
		}

		public override TYP CT()
		{
			if (!KT) return null;
			var profilePositions = leadModifications.Select(l => l.EHAT).ToArray();
			// Column headings come from the first lead. KT has already ensured every other lead
			// uses the same grid.
			var gridValues = leadModifications[0].AMGT.ZTUG.ToArray();
			var result = new TYP(profilePositions, gridValues);

			for (var i = 0; i < profilePositions.Length; i++)
			{
				for (var j = 0; j < gridValues.Length; j++)
				{
					// Row i is lead i in sorted order and column j is point j of its shape, read
					// with KPUG.
					result[i, j] = leadModifications[i].AMGT.KPUG(j);
				}
			}
			return result;
		}

		/// <summary>
		/// Each lead's GEGT is shifted by its profile correction before the maximum is taken, so
		/// the maximum includes the profile shape.
		/// </summary>
		public override double FT => leadModifications.Select((l, i) => l.GEGT + ProfileCorrectionValues[i]).Max();

		#endregion

		#region XmlSerializationCache Members

		public override void XT(XmlElement element, string includeDataAfterElementName)
		{
			base.XT(element, includeDataAfterElementName);

			// Empty lists and a missing profile modification write no child elements. JT then
			// leaves the field at its current value.
			if (leadModifications.Count != 0)
			{
				var leadModsElement = element.AddChild("LeadModifications");
				foreach (var leadCorr in leadModifications)
				{
					leadCorr.ZHV(leadModsElement);
				}
			}

			if (profileModification != null)
			{
				var profileModElement = element.AddChild("ProfileCorrection");
				profileModification.ZHV(profileModElement);
			}
		}

		#endregion

		#region Grid Misalignment Method(s)

		/// <summary>
		/// Interpolates over lead indices 0 to Count-1. Lead i sits at profile factor EHAT, and its
		/// value is the lead evaluated at the given position plus its profile correction.
		/// </summary>
		public override double AT(double eh, double dh) => TG(i => leadModifications[i].EHAT, (i, l) => leadModifications[i].BTV(l) + ProfileCorrectionValues[i], eh, dh, leadModifications.Count - 1);

		#endregion

		#region Private Method(s)

		List<double> CalculateProfileCorrectionValues()
		{
			// With no profile modification, every lead gets a correction of zero, one entry per
			// lead.
			if (profileModification == null) return new List<double>(new double[leadModifications.Count]);
			return leadModifications.Select(l =>
			{
				// The profile shape at this lead's profile position, minus the lead's own value
				// where the two cross at the profile's face-width factor. For example, 3 minus 1
				// adds 2 to every point of that lead, so the crossing point is not counted twice.
				var profileValue = profileModification.BTV(l.EHAT);
				var leadValue = l.BTV(profileModification.YHAT);
				return profileValue - leadValue;
			}).ToList();
		}

		void ReOrient()
		{
			foreach (var p in leadModifications)
			{
				// Each lead may change its profile factor here, so the sort that follows restores
				// ascending order.
				p.CMAT(true);
			}
			leadModifications.Sort((l1, l2) => l1.EHAT.CompareTo(l2.EHAT));
			// Mirrors the face-width position through BHAT, so PGV is not called: for example,
			// 0.25 becomes 0.75.
			profileModification?.BHAT(System.Math.Abs(1.0 - profileModification.YHAT));
			DG();
		}

		bool HasSameProfileGrid(JEM leadModification) => CALLEMEX.KWP.UT(leadModifications[0].AMGT.ZTUG, leadModification.AMGT.ZTUG);

		#endregion
	}
	#endregion

	/// <summary>
	/// Groups the four measured-map data types into profile-based and lead-based, matching how
	/// QEM.ReadMap chooses OEM or CEM.
	/// </summary>
	public static class FEM
	{
		/// <summary>
		/// A value corresponding to a Corset style matrix i.e. a limited number of leads with more profiles and profile measurement points.
		/// </summary>
		public static bool P(this CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry.MeasuredMapDataTypes dataType)
		{
			return dataType == CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry.MeasuredMapDataTypes.MultipleProfilesOneLead || dataType == MeasuredMapDataTypes.MultipleProfiles;
		}

		/// <summary>
		/// A value corresponding to a Prodige style matrix i.e. a limited number of profiles with more leads and lead measurement points.
		/// </summary>
		public static bool TT(this CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry.MeasuredMapDataTypes dataType)
		{
			return dataType == MeasuredMapDataTypes.MultipleLeadsOneProfile || dataType == CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry.MeasuredMapDataTypes.MultipleLeads;
		}
	}
}
