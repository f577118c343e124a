/*
 * Holds the inputs of an abstract conical gear set design in serialized fields and derives cutter,
 * tooth-gap and tooth-tip geometry from them together with abstract members that derived classes
 * supply. Input setters store their value and then call AWRT. Cutter settings come from
 * CutterRange through a stored index that NCKT checks against the ranges available for the current
 * module. Chains of computed properties build on one another: FRKT feeds the base-circle,
 * auxiliary-angle and spiral-angle values, and the tip-thickness chain YKKT → BKKT → SKKT → TCKT
 * feeds UCKT and MCKT. DRKT uses the cut-off, ridge and VKKT checks to pick a cutter, and XCKT and
 * ACKT keep RPG objects in base.Cache.
 */
namespace CALLEMEX {
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using static System.Math;
	using Gears.GearDesigns.Conical;
	using MathUtility;
	using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
	using System.ComponentModel;
	using System.Xml;
	using Utility.Property;
	using Utility.UnitsAndMeasurements;

	[Description("Klingelnberg Conical Gear Set Design")]
	public abstract class SXU : ConicalGearSetDesign {

		[BJV("WheelPitchDiameter")]
		double wheelPitchDiameter;

		[BJV("ToothTipChamferingFactor")]
		double toothTipChamferingFactor;

		[BJV("MachineOptionsIndex")]
		int machineOptionsIndex;

		/// <summary>
		/// While true, MCKT returns the computed UCKT instead of the stored
		/// toothTipChamferingFactor.
		/// </summary>
		[BJV("UseRequiredToothTipChamferingFactor")]
		bool useRequiredToothTipChamferingFactor = true;

		[BJV("StubFactor")]
		double stubFactor = 1D;

		[BJV("ToothThicknessModificationFactor")]
		double toothThicknessModificationFactor = .05;

		/// <summary>
		/// NaN marks the factor as never set; FHTT fills it from PML on the first read made while
		/// JKKT is false.
		/// </summary>
		[BJV("AddendumModificationFactor")]
		double addendumModificationFactor = double.NaN;

		[BJV("UseMinimumAddendumModificationFactor")]
		bool useMinimumAddendumModificationFactor = true;

		/// <summary>
		/// 30 degrees kept in radians, which lies inside the range the RRKT setter accepts.
		/// </summary>
		[BJV("MeanSpiralAngle")]
		double meanSpiralAngle = UnitConversions.ToRadians(30D);

		[BJV("finish")]
		KlingelnbergFinishingMethods finish;

		protected SXU(int id,
					   params int[] ids) : base(id,
																	ids) { }

		/// <summary>
		/// XmlElement's indexer looks for a child element named loadStage, and the value is read
		/// into YUB.JCDG only when that element exists.
		/// </summary>
		protected SXU(XmlElement element) : base(element) {
			if (element["loadStage"] is not null)
				YUB.JCDG = HRV.ReadAttribute<int>(element,
																"loadStage");
		}


		[Browsable(false),
		 NamedObjectList("Klingelnberg Conical Meshes",
										DoNotInspectDerivedPropertyReturnTypes = true)]
		public IReadOnlyList<PXU> MWRT => this.EWRT<PXU>();

		/// <summary>
		/// The direct cast throws InvalidCastException when VUV.DG&lt;CCU&gt;(JTGT) does not return
		/// a PXU.
		/// </summary>
		public PXU CMUT => (PXU)VUV.DG<CCU>(JTGT);

		/// <summary>
		/// Uses as, so DAGT is null when the first NTGT entry is not a WXU, while GAGT casts and
		/// throws in that case.
		/// </summary>
		public WXU DAGT => NTGT[0] as WXU;

		public WXU GAGT => (WXU)IFCT[0];

		public new PXU XGKT => (PXU)base.XGKT;

		public override bool RHL => false;

		[SFL("Wheel Pitch Diameter",
					 "d<sub>o2</sub>",
					 MeasurementType.LENGTH)]
		[Category("Main")]
		public override double NQL {
			get {
				// Zero means unset, so the first read stores UML and later reads return that
				// stored value. Assigning 0 makes the next read take UML again.
				if (wheelPitchDiameter == 0) wheelPitchDiameter = UML;
				return wheelPitchDiameter;
			}
			set {
				wheelPitchDiameter = value;
				AWRT();
			}
		}

		protected abstract double UML { get; }

		public abstract double JBO { get; set; }

		public abstract double JML { get; }

		public abstract double QML { get; }

		public abstract double KML { get; }

		public abstract double CML { get; }

		public abstract double FML { get; }

		public abstract double AML { get; }

		public abstract double IML { get; }

		public abstract double NML { get; }

		public abstract double PML { get; }

		public abstract double OML { get; }

		public abstract double VML { get; }

		public abstract double LML { get; }

		public abstract double WML { get; }

		public abstract double YML { get; }

		public abstract double BML { get; }

		public abstract double GEL { get; }


		/// <summary>
		/// Assigns each cutter range for the current module to PCKT in list order and stops at the
		/// first that causes neither cut-off nor ridge and passes VKKT. If no range passes, the
		/// last one stays selected. An empty list leaves PCKT unchanged.
		/// </summary>
		protected void DRKT() {
			foreach (CutterRange settings in CutterRange.GetCutterRanges(MML,
																 false)) {
				PCKT = settings;
				if (!MKKT && !EKKT && VKKT) break;
			}
		}


		[Category("Main")]
		[SFL("Stub Factor",
					 MeasurementType.NUMBER)]
		public double URKT {
			get => stubFactor;
			set {
				stubFactor = value;
				AWRT();
			}
		}

		[SFL("Addendum Modification Factor",
					 "x<sub>1</sub>",
					 MeasurementType.NUMBER)]
		[Category("Main")]
		public double FHTT {
			get {
				// While JKKT is set, PML is returned and the stored value is ignored.
				// readOnlyProperties also reports FHTT as read-only in that state.
				if (JKKT)
					return PML;
				if (double.IsNaN(addendumModificationFactor))
					addendumModificationFactor = PML;
				return addendumModificationFactor;
			}
			set {
				addendumModificationFactor = value;
				// Assigning an explicit value turns the minimum mode off through JKKT's setter,
				// which also calls AWRT.
				JKKT = false;
			}
		}

		[Category("Main")]
		[SFL("Tooth Thickness Modification Factor",
					 "x<sub>s</sub>",
					 MeasurementType.NUMBER)]
		public double MRKT {
			get => toothThicknessModificationFactor;
			set {
				toothThicknessModificationFactor = value;
				AWRT();
			}
		}

		[SFL("Angle Modification",
					 "&theta;<sub>k</sub>",
					 MeasurementType.ANGLE)]
		[Category("Main")]
		public virtual double WJL {
			// Returns 0 here, so QKKT equals GAGT.GQL unless a derived class overrides this
			// property.
			get => 0;
			set => throw new Exception("Angle Modification Disabled for Klingelnberg Hypoid Gear");
		}

		[SFL("Shaft Angle",
					 "&Sigma;",
					 MeasurementType.ANGLE)]
		public double DWET => CMUT.DWET;

		[Browsable(false),
		 SFL("Pinion Number of Teeth")]
		public int ERKT {
			get => GAGT.SYO;
			set => GAGT.SYO = value;
		}

		[Browsable(false)]
		[SFL("Wheel Number of Teeth")]
		public int JRKT {
			get => DAGT.SYO;
			set => DAGT.SYO = value;
		}

		[Browsable(false)]
		[SFL("Wheel Face Width",
					 MeasurementType.LENGTH)]
		public double QRKT {
			get => DAGT.JRV;
			set => DAGT.JRV = value;
		}

		[SFL("Module",
					 MeasurementType.LENGTH)]
		public override double GBO {
			get => MML;
			set => base.GBO = value;
		}

		[Category("Main")]
		[SFL("Wheel Mean Spiral Angle",
					 "&beta;<sub>m2</sub>",
					 MeasurementType.ANGLE)]
		public double RRKT {
			get => meanSpiralAngle;
			set {
				// Radians. Negative values and values of π/2 or more are rejected, and zero is
				// accepted.
				if (value < 0 || value >= 0.5 * Math.PI)
					throw new ArgumentException("Mean Spiral Angle has to be greater than zero and less than 90 Degrees");
				meanSpiralAngle = value;
				AWRT();
			}
		}

		[SFL("Lead Angle on Cutter Head",
					 "&upsilon;",
					 MeasurementType.ANGLE)]
		public double KRKT => CRKT(MML);

		protected double CRKT(double module) {
			CutterRange settings = NCKT(module);
			// Example: module 5, 5 blade groups and cutter radius 100 give Asin(25 / 200) =
			// Asin(0.125) ≈ 0.1253 rad. A ratio above 1 makes Asin return NaN.
			return Asin(module * settings.NumberOfBladeGroups / (2 * settings.CutterRadius));
		}

		[SFL("Machine Distance",
					 "Md",
					 MeasurementType.LENGTH)]
		public double FRKT {
			get {
				// Combines KML and the cutter radius VQL through KWP.RT terms and the sine of the
				// wheel's DAGT.KDL less the lead angle KRKT.
				double result = Sqrt(KWP.RT(KML) + KWP.RT(VQL) - 2 * KML * VQL * Sin(DAGT.KDL - KRKT));
				return result;
			}
		}

		[SFL("Base Circle Radius",
					 "&sigma;",
					 MeasurementType.LENGTH)]
		public double XRKT {
			get {
				// Example: FRKT 200, OCKT 5 and QML 45 give 200 / (1 + 0.111) ≈ 180.
				double result = FRKT / (1 + OCKT / QML);
				return result;
			}
		}

		[SFL("AuxiliaryAngleAtRe",
					 "&psi;<sub>e2</sub>",
					 MeasurementType.ANGLE,
					 Shorthand = "Auxiliary Angle at Outer Diameter")]
		public double ARKT {
			get {
				// An Acos argument outside [-1, 1] yields NaN, which then carries into PRKT, ORKT
				// and the tooth-gap values built on them.
				double result = Acos((KWP.RT(GXCT) + KWP.RT(FRKT) - KWP.RT(VQL)) / (2 * GXCT * FRKT));
				return result;
			}
		}

		[SFL("AuxiliaryAngleAtRi",
					 "&psi;<sub>i2</sub>",
					 MeasurementType.ANGLE,
					 Shorthand = "Auxiliary Angle at Inner Diameter")]
		public double IRKT {
			get {
				double result = Acos((KWP.RT(CML) + KWP.RT(FRKT) - KWP.RT(VQL)) / (2 * CML * FRKT));
				return result;
			}
		}

		[SFL("Spiral Angle at Wheel Outer Diameter",
					 "&beta;<sub>e2</sub>",
					 MeasurementType.ANGLE)]
		public double PRKT {
			get {
				// Uses the outer values GXCT and ARKT. NRKT repeats the same form with the inner
				// values CML and IRKT.
				double result = Atan((GXCT - XRKT * Cos(ARKT)) / (XRKT * Sin(ARKT)));
				return result;
			}
		}

		[SFL("Spiral Angle at Wheel Inner Diameter",
					 "&beta;<sub>i2</sub>",
					 MeasurementType.ANGLE)]
		public double NRKT {
			get {
				double result = Atan((CML - XRKT * Cos(IRKT)) / (XRKT * Sin(IRKT)));
				return result;
			}
		}

		[SFL("Normal Module at Outer Diameter",
					 "m<sub>ne</sub>",
					 MeasurementType.LENGTH)]
		public double ORKT {
			get {
				// Example: GXCT 100, PRKT 0.5 rad (cos ≈ 0.8776) and QML 40 give 2 * 100 * 0.8776
				// / 40 ≈ 4.388.
				double result = 2 * GXCT * Cos(PRKT) / QML;
				return result;
			}
		}

		[SFL("Normal Module at Inner Diameter",
					 "m<sub>ni</sub>",
					 MeasurementType.LENGTH)]
		public double VRKT {
			get {
				double result = 2 * CML * Cos(NRKT) / QML;
				return result;
			}
		}

		[SFL("Cone Distance Maximum Tooth Gap",
					 "R<sub>y</sub>",
					 MeasurementType.LENGTH)]
		public double LRKT {
			get {
				double result = Sqrt((QML - OCKT) / (QML + OCKT) * KWP.RT(FRKT) + KWP.RT(VQL));
				return result;
			}
		}

		[SFL("Addendum Of Tool",
					 "h<sub>a0</sub>",
					 MeasurementType.LENGTH)]
		public double WRKT {
			get {
				// Example: stub factor 1 and MML 4 give 5. TUL then adds URKT * MML, giving a
				// whole depth of 9.
				double result = 1.25 * URKT * MML;
				return result;
			}
		}

		/// <summary>
		/// YRKT, ZRKT and HKKT take the base-circle, outer and inner positions, each less FML. The
		/// paired values add 4 * MRKT * MML, which is 0.8 for MRKT 0.05 and MML 4.
		/// </summary>
		public double YRKT => Math.PI * XRKT / QML - FML;

		public double BRKT => YRKT + 4 * MRKT * MML;

		public double ZRKT => Math.PI * ORKT / 2 - FML;

		public double SRKT => ZRKT + 4 * MRKT * MML;

		public double HKKT => Math.PI * VRKT / 2 - FML;

		public double TKKT => HKKT + 4 * MRKT * MML;

		/// <summary>
		/// Gathers all six widths so that DKKT and UKKT can read their minimum and maximum.
		/// </summary>
		DoubleRange GKKT => new(YRKT,
														BRKT,
														ZRKT,
														SRKT,
														HKKT,
														TKKT);

		public double DKKT => GKKT.Min;

		public double UKKT => GKKT.Max;

		[SFL("Cutter Blade Tip Width Causes Cut-Off?")]
		public bool MKKT {
			get {
				bool result = false;
				// Example: with MML 4, cut-off is reported when AML is at most 0.8 or is larger
				// than the smallest width DKKT.
				if (AML > DKKT || AML <= .2 * MML) result = true;
				return result;
			}
		}

		[SFL("Cutter Blade Tip Width Causes Ridge?")]
		public bool EKKT {
			get {
				// Uses a factor of 3.8 when there are more than 4 blade groups and 3 otherwise.
				// Example: DKKT 2 and OCKT 5 report a ridge once UKKT exceeds 7.6.
				bool result = OCKT > 4 ? 3.8 * DKKT < UKKT : 3 * DKKT < UKKT;
				return result;
			}
		}

		[SFL("Use Minimum Addendum Modification Factor?")]
		[Category("Main")]
		public bool JKKT {
			get => useMinimumAddendumModificationFactor;
			set {
				useMinimumAddendumModificationFactor = value;
				AWRT();
			}
		}

		[SFL("Whole Depth",
					 "h",
					 MeasurementType.LENGTH)]
		public double TUL {
			get {
				double result = WRKT + URKT * MML;
				return result;
			}
		}

		public override double OQL => DAGT.IRL - GAGT.BEL;

		// The teeth are of constant depth, so the outer working depth is the working depth.
		public override double SQL {
			// Constant-depth teeth make the working depth DEL, and the setter always throws.
			get => DEL;
			set => throw new System.InvalidOperationException("The working depth of a Klingelnberg set follows from its module and depth factors.");
		}

		[SFL("Pinion Generating Cone Angle",
					 "&delta;<sub>E1</sub>",
					 MeasurementType.ANGLE)]
		public double QKKT {
			get {
				double result = GAGT.GQL - WJL;
				return result;
			}
		}

		[SFL("Wheel Generating Cone Angle",
					 "&delta;<sub>E2</sub>",
					 MeasurementType.ANGLE)]
		public double RKKT {
			get {
				double result = DAGT.GQL - JML;
				return result;
			}
		}

		[SFL("Auxiliary Value For Angle Modification",
					 "&delta;h",
					 MeasurementType.NUMBER)]
		public double KKKT {
			get {
				double result = KML * Tan(JML);
				return result;
			}
		}

		public double CKKT => FRKT * Sin(ARKT - OML);

		public double FKKT => FRKT * Cos(ARKT - OML);

		/// <summary>
		/// XKKT and AKKT are evaluated at GXCT, and IKKT and PKKT repeat them at CML. A negative
		/// radicand makes Sqrt return NaN.
		/// </summary>
		public double XKKT => Sqrt(2 * TUL * (GXCT * Tan(RKKT) + DAGT.SDL - KKKT) - KWP.RT(TUL / Cos(RKKT)));

		public double AKKT => GXCT - TUL * Tan(RKKT);

		public double IKKT => Sqrt(2 * TUL * (CML * Tan(RKKT) + DAGT.SDL - KKKT) - KWP.RT(TUL / Cos(RKKT)));

		public double PKKT => CML - TUL * Tan(RKKT);

		/// <summary>
		/// NKKT and OKKT pass the outer and inner points, offset by CKKT and FKKT, to XBP.YT.
		/// </summary>
		public double NKKT => XBP.YT(XKKT - CKKT,
																			 AKKT - FKKT);

		public double OKKT => XBP.YT(IKKT - CKKT,
																			 PKKT - FKKT);

		public bool VKKT {
			get {
				// Both the outer and the inner results must lie below the cutter radius plus WRKT
				// * Tan(JBO). A NaN result fails the comparison, so VKKT is false.
				double limit = VQL + WRKT * Tan(JBO);
				return NKKT < limit && OKKT < limit;
			}
		}

		public double LKKT {
			get {
				double result = Max(NKKT,
											 OKKT);
				// Subtracts the same WRKT * Tan(JBO) offset that VKKT adds to its limit.
				return result - WRKT * Tan(JBO);
			}
		}

		public DoubleRange WKKT {
			get {
				DoubleRange result = new(KML * Sin(DAGT.KDL),
														GXCT * Sin(PRKT));
				return result;
			}
		}

		[SFL("Tip Circle Diameter Of Virtual Gear",
					 "(d<sub>a</sub>)<sub>ni</sub>",
					 MeasurementType.NUMBER)]
		public double YKKT {
			get {
				// Example: VRKT 4, IML 30, URKT 1, NML 0.2 and MML 4 give 120 + 2 * 1.2 * 4 =
				// 129.6.
				double result = VRKT * IML + 2 * (URKT + NML) * MML;
				return result;
			}
		}

		public double BKKT(double diameter) {
			// The result is NaN for diameters below VRKT * IML * Cos(JBO), because the Acos
			// argument then exceeds 1.
			double result = Acos(VRKT * IML * Cos(JBO) / diameter);
			return result;
		}

		[SFL("Normal Pressure Angle At Tooth Tip",
					 "(&alpha;<sub>a</sub>)<sub>ni</sub>",
					 MeasurementType.NUMBER)]
		public double ELDT {
			get {
				double result = BKKT(YKKT);
				return result;
			}
		}

		[SFL("Tooth Thickness Half-Angle On Pitch Cone",
					 "&psi;<sub>ni</sub>",
					 MeasurementType.NUMBER)]
		public double ZKKT {
			get {
				double result = (VRKT * Math.PI + 4 * MML * (MRKT + NML * Tan(JBO))) / (2 * VRKT * IML);
				return result;
			}
		}

		public double SKKT(double diameter) {
			// Moves the pitch-cone half-angle ZKKT to the given diameter using XBP.NU at JBO and
			// at that diameter's pressure angle. TCKT multiplies the result by the diameter.
			double result = ZKKT + XBP.NU(JBO) - XBP.NU(BKKT(diameter));
			return result;
		}

		[SFL("Tooth Thickness Half-Angle On Tooth Tip",
					 "(&psi;<sub>a</sub>)<sub>ni</sub>",
					 MeasurementType.NUMBER)]
		public double HCKT {
			get {
				double result = SKKT(YKKT);
				return result;
			}
		}

		public double TCKT(double diameter) {
			double result = diameter * SKKT(diameter);
			return result;
		}

		[SFL("Tooth Tip Thickness At Inner",
					 "(s<sub>a</sub>)<sub>ni</sub>",
					 MeasurementType.NUMBER)]
		public double GCKT {
			get {
				double result = TCKT(YKKT);
				return result;
			}
		}

		/// <summary>
		/// The threshold of 0.3 * MML is the same one UCKT's loop works toward.
		/// </summary>
		public bool DCKT => GCKT < .3 * MML;

		public double UCKT {
			get {
				// If the tip is already thick enough, no chamfering is needed and the factor is 0.
				// A NaN thickness also ends the loop, because the comparison is then false.
				if (!DCKT) return 0;
				double factor = 0;
				double thickness = GCKT;
				double diameter = YKKT;
				// Each pass widens the factor by the remaining shortfall below 0.3 modules, then
				// sets the test diameter to the tip diameter less 2 * factor * MML and measures again, so the loop
				// stops at the first diameter whose tip thickness reaches 0.3 * MML.
				while (thickness < .3 * MML) {
					// The tangent uses the tip pressure angle at the current diameter minus the
					// tooth thickness half-angle at the current diameter.
					factor += (.3 - thickness / MML) / (2 * Tan(BKKT(diameter) - SKKT(diameter)));
					// Example: MML 4 and thickness 0.8 leave a shortfall of 0.3 - 0.2 = 0.1. With
					// a tangent term of 0.5 the factor grows by 0.1, so the diameter becomes YKKT
					// - 0.8.
					diameter = YKKT - 2 * factor * MML;
					thickness = TCKT(diameter);
				}
				return factor;
			}
		}

		[SFL("Tooth Tip Chamfering Factor",
					 "k",
					 MeasurementType.NUMBER)]
		[Category("Main")]
		public double MCKT {
			get {
				// In automatic mode the stored value is ignored, yet the setter still stores it
				// and calls AWRT.
				if (ECKT)
					return UCKT;
				return toothTipChamferingFactor;
			}
			set {
				toothTipChamferingFactor = value;
				AWRT();
			}
		}

		[SFL("Use Required Tooth Tip Chamfering Factor?")]
		[Category("Main")]
		public bool ECKT {
			get => useRequiredToothTipChamferingFactor;
			set {
				useRequiredToothTipChamferingFactor = value;
				AWRT();
			}
		}

		protected double JCKT(double angle) {
			// Uses the pinion's tooth count and angles. KCKT has the same form for the wheel.
			double result = GAGT.SYO / (KWP.RT(Cos(angle)) * Cos(GAGT.KDL) * Cos(GAGT.GQL));
			return result;
		}

		[SFL("Tooth Tip Thickness At Mean Cone Distance",
					 "(s<sub>a</sub>)<sub>nm</sub>",
					 MeasurementType.ANGLE)]
		public double QCKT {
			get {
				// Runs the tip-thickness chain inline at the mean cone distance, using MML * VML
				// in place of VRKT * IML and FHTT in place of NML. Since MML cancels in
				// pitchHalfAngle, only the factors remain there.
				double tipDiameter = MML * VML + 2 * (URKT + FHTT) * MML;
				double tipPressureAngle = Acos(MML * VML * Cos(JBO) / tipDiameter);
				double pitchHalfAngle = (Math.PI + 4 * (MRKT + NML * Tan(JBO))) / (2 * VML);
				double tipHalfAngle = pitchHalfAngle + XBP.NU(JBO) - XBP.NU(tipPressureAngle);
				double tipThickness = tipHalfAngle * tipDiameter;
				return tipThickness;
			}
		}

		[SFL("Tip Cone Angle From Tooth Tip Chamfering Reduction",
					 "(&delta;<sub>a</sub>)<sub>k</sub>",
					 MeasurementType.ANGLE)]
		public double RCKT {
			get {
				// Adds Atan(MCKT * MML / LML) to the pinion generating cone angle. A chamfering
				// factor of 0 therefore returns QKKT.
				double result = QKKT + Atan(MCKT * MML / LML);
				return result;
			}
		}

		protected double KCKT(double angle) {
			double result = DAGT.SYO / (KWP.RT(Cos(angle)) * Cos(DAGT.KDL) * Cos(DAGT.GQL));
			return result;
		}

		[SFL("AuxilliaryAngleAtRe2",
					 "&eta;<sub>e</sub>",
					 MeasurementType.ANGLE,
					 Shorthand = "Auxiliary Angle at Outer Diameter")]
		public double CCKT {
			get {
				// Both CCKT and FCKT divide by 2 * VQL * FRKT and give NaN when the Acos argument
				// falls outside [-1, 1].
				double result = Acos((KWP.RT(FRKT) + KWP.RT(VQL) - KWP.RT(GXCT)) / (2 * VQL * FRKT));
				return result;
			}
		}

		[SFL("AuxilliaryAngleAtRi2",
					 "&eta;<sub>i</sub>",
					 MeasurementType.ANGLE,
					 Shorthand = "Auxiliary Angle at Inner Diameter")]
		public double FCKT {
			get {
				double result = Acos((KWP.RT(FRKT) + KWP.RT(VQL) - KWP.RT(CML)) / (2 * VQL * FRKT));
				return result;
			}
		}

		[SFL("Face Contact Ratio",
					 "&eta;<sub>&beta;</sub>",
					 MeasurementType.NUMBER)]
		public double ZHDT {
			get {
				// Example: BML 1.2 and QML 40 give 48 / 2π ≈ 7.64.
				double result = BML * QML / (2 * Math.PI);
				return result;
			}
		}

		public RPG XCKT(bool flag) {
			// The flag's ToString text is part of the key, so true and false each get their own
			// cache entry.
			string key = "VirtualCylindricalGearSetForScuffing" + flag.ToString();
			if (!((MGV<string,
					 object>)base.Cache).FT(key,
																					out RPG result) && !((MGV<string,
																															 object>)base.Cache).FT(key,
																																									out result))
				((MGV<string,
						object>)base.Cache)[key] = result = new RPG(GAGT.GRKT(flag),
																														 DAGT.GRKT(flag),
																														 CMUT);
			return result;
		}

		public RPG ACKT(bool flag) {
			// Works like XCKT but under its own key and from the gears' TRKT(flag) results.
			string key = "VirtualGearSetForContactAndBendingRating" + flag.ToString();
			if (!((MGV<string,
					 object>)base.Cache).FT(key,
																					out RPG result) && !((MGV<string,
																															 object>)base.Cache).FT(key,
																																									out result))
				((MGV<string,
						object>)base.Cache)[key] = result = new RPG(GAGT.TRKT(flag),
																														 DAGT.TRKT(flag),
																														 CMUT);
			return result;
		}

		[Category("Main")]
		[SFL("Gear Finish")]
		public KlingelnbergFinishingMethods XVGT {
			get => finish;
			set {
				finish = value;
				AWRT();
			}
		}

		[SFL("Effective Face Width",
					 "b<sub>eff</sub>",
					 MeasurementType.LENGTH)]
		public double DQKT {
			get {
				// Example: face widths of 30 and 32 give 0.85 * 30 = 25.5.
				double result = .85 * Min(DAGT.JRV,
														 GAGT.JRV);
				return result;
			}
		}


		[SFL("Gear Cutting Machine Options"),
		 Category("Gear Cutting Machine")]
		public ListWithSelectedItem<string> ICKT {
			get {
				// Lists descriptions in GetCutterRanges order and marks PCKT's description as the
				// selected one.
				List<string> names = new();
				foreach (CutterRange settings in CutterRange.GetCutterRanges(MML,
																	 false))
					names.Add(settings.Description);
				return new(PCKT.Description,
								 names);
			}
			set {
				// A null value, or a selection that matches no description, leaves the current
				// cutter unchanged.
				if (value != null) {
					string selected = value.SelectedItem;
					foreach (CutterRange settings in CutterRange.GetCutterRanges(MML,
																		 false))
						if (settings.Description == selected) {
							PCKT = settings;
							break;
						}
				}
			}
		}

		[Browsable(false),
		 SFL("Cutter Machine Settings")]
		public CutterRange PCKT {
			// Reads through NCKT, so reading this property can overwrite machineOptionsIndex with
			// a fallback. The setter keeps only the index.
			get => NCKT(MML);
			set {
				machineOptionsIndex = value.Index;
				AWRT();
			}
		}

		protected CutterRange NCKT(double module) {
			CutterRange result = CutterRange.GetByIndex(machineOptionsIndex);
			List<CutterRange> available = CutterRange.GetCutterRanges(module,
														 false);
			// A stored index that is not valid for this module is replaced by the first available
			// range, and the replacement is saved. An empty list makes available[0] throw.
			if (!available.Contains(result)) {
				result = available[0];
				machineOptionsIndex = result.Index;
			}
			return result;
		}

		[SFL("Cutter Radius",
					 MeasurementType.LENGTH)]
		[Category("Gear Cutting Machine")]
		public override double VQL => PCKT.CutterRadius;

		[SFL("Cutter Module",
					 MeasurementType.LENGTH)]
		[Category("Gear Cutting Machine")]
		public double AVGT => CutterRange.GetBladeModuleRanges(MML)[0].BladeModule;

		[SFL("Number of Starts",
					 MeasurementType.NUMBER)]
		[Category("Gear Cutting Machine")]
		public double OCKT => PCKT.NumberOfBladeGroups;

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
			get {
				foreach (Expression<GXL> property in base.invalidReportableProperties)
					yield return property;
				// Adds WJL, GBO and GRL to the properties inherited from the base class.
				yield return (() => WJL);
				yield return (() => GBO);
				yield return (() => GRL);
			}
		}

		protected override IEnumerable<Expression<GXL>> readOnlyProperties {
			get {
				foreach (Expression<GXL> property in base.readOnlyProperties)
					yield return property;
				// FHTT is reported read-only only while JKKT makes its value follow PML.
				if (JKKT)
					yield return (() => FHTT);
			}
		}

		public override bool LQL => false;

		public override bool WQL => false;

		public override bool YQL => false;

		public override bool BQL => false;

		public override bool ZQL => false;

		/// <summary>
		/// There is no optimiser for Klingelnberg sets.
		/// </summary>
		public override HRG ZHL(UXG P) {
			// Every call throws, whatever argument is passed.
			throw new InvalidOperationException("A Klingelnberg gear set cannot be optimised.");
		}

		protected override double HRL() => KML;

		public override string MUO(SFL attribute) {
			// The attribute named after UXCT, as resolved through YFL.MT, gets a fixed symbol, and
			// every other attribute falls through to the base class.
			if (((NFL)attribute).Name == YFL.MT((TXL)this, () => UXCT)) return "R<sub>m</sub>";
			return base.MUO(attribute);
		}
	}
}
