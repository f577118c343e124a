using CALLEMEX.Gears;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using Math = System.Math;
namespace CALLEMEX
{
	/// <summary>Represents a pair of Gleason Zerol bevel gears.</summary>
	[Description("Zerol Bevel Gear Set Design")]
	public sealed class ACU : AGMAGleasonZerolBevelGearSetDesign
	{
		private ZerolBevelGleasonToothTaperOption toothTaperOption;

		public ACU()
			: this(37, 10)
		{
			// These values are set after the chained (37, 10) constructor has built the wheel and
			// pinion, so GAGT and DAGT already exist here.
			GAGT.JRV = 0.015;
			DAGT.JRV = 0.015;
			SetNewCutters();
		}

		public ACU(int P, params int[] TT)
			: base(P, TT)
		{
		}

		public ACU(XmlElement P)
			: base(P)
		{
			// Only loads that set WQL map the stored ToothTaper onto the zerol option; any other ToothTaper
			// leaves the option at its default value.
			if (WQL)
			{
				if (ToothTaper == SpiralBevelToothTaper.UserSpecified)
				{
					toothTaperOption = ZerolBevelGleasonToothTaperOption.UserSpecified;
				}
				else if (ToothTaper == SpiralBevelToothTaper.Standard)
				{
					toothTaperOption = ZerolBevelGleasonToothTaperOption.DuplexGleasonOld;
				}
			}
		}

		/// <summary>
		/// Retrieves the collection of Zerol bevel wheels and pinion in this gear set
		/// </summary>
		[NamedObjectList("Zerol Bevel Gears", new UVL[0], Interleave = true)]
		public IReadOnlyList<NCU> NTGT => base.NTGT.Cast<NCU>().ToList();

		/// <summary>
		/// Retrieves the collection of Zerol bevel meshes in this gear set
		/// </summary>
		[NamedObjectList("Zerol Bevel Meshes", new UVL[0], Interleave = true)]
		public IReadOnlyList<ICU> MWRT => EWRT<ICU>();

		public override JCU AHL(XmlElement P)
		{
			return new NCU(this, P);
		}

		/// <summary>Called when a new default gear mesh is required</summary>
		protected override CCU IHL()
		{
			return new ICU(this);
		}

		/// <summary>Called when a new specific gear mesh is required</summary>
		protected override void IHL(JCU P, JCU TT, int GT, int DT)
		{
			new ICU((NCU)P, (NCU)TT, GT, DT);
		}

		/// <remarks>Returns a gear blank with some default properties.</remarks>
		public override RNU GDL()
		{
			NCU pinion = new NCU(this, true);
			QDW(pinion);
			return pinion;
		}

		/// <summary>Called when a new gear set design is required</summary>
		/// <returns>a mesh of gears suitable for this style of gear set</returns>
		public override CXG MHL(LDU P)
		{
			return new WXG(this, (UUU)P);
		}

		/// <summary>Called when a saved gear set design is required</summary>
		/// <returns>an initialized mesh of gears</returns>
		public override CXG UHL(XmlElement P)
		{
			return new WXG(P, this);
		}

		/// <summary>
		/// Entry 0 of IFCT holds the wheel, because DDL adds the wheel before any pinion.
		/// </summary>
		public NCU GAGT => (NCU)IFCT[0];

		public NCU DAGT => (NCU)base.DAGT;

		protected override void DDL(int P, params int[] TT)
		{
			NCU nCU = new NCU(this, false);
			nCU.SYO = P;
			nCU.Name = "Wheel";
			QDW(nCU);
			// Pinions are named "Pinion 1", "Pinion 2" and so on, in the order TT lists them; if
			// TT is empty, only the wheel is added.
			int num = 1;
			int[] array = TT;
			foreach (int sYO in array)
			{
				NCU nCU2 = new NCU(this, true);
				nCU2.SYO = sYO;
				nCU2.Name = "Pinion " + num;
				num++;
				QDW(nCU2);
			}
		}

		protected override SpiralBevelRootLineTilt RootLineTiltMethodUsed
		{
			get
			{
				if (LQL)
				{
					return SpiralBevelRootLineTilt.AboutMeanPoint;
				}
				return SpiralBevelRootLineTilt.AboutLargeEnd;
			}
		}

		protected override IEnumerable<Expression<GXL>> MDL
		{
			get
			{
				foreach (Expression<GXL> item in base.MDL)
				{
					yield return item;
				}
				// Listed alongside the base settings so that a change to WZRT is handled like any
				// other design setting.
				yield return () => WZRT;
			}
		}

		/// <summary>
		/// Describes the reason for any difference in the current tooth tapers to other tooth tapers
		/// for this gear set.
		/// </summary>
		[SFL("Tooth Taper - Zerol", new UVL[0])]
		[Category("Main")]
		[Description("If not 'User-Specified' dedendum angles are calculated. If 'User-Specified' dedendum angles must be specified.")]
		public ZerolBevelGleasonToothTaperOption WZRT {
			get { return toothTaperOption; }
			// AWRT runs after every assignment, including when the value is the same as before.
			set { toothTaperOption = value; AWRT(); } }

		public override ToothTaper ToothTaperForGleason()
		{
			if (LQL)
			{
				return ToothTaperForGleason(DefaultToothTaper());
			}
			// Any value not listed here throws, so a newly added enum member must also be mapped
			// in JDL.
			return WZRT switch
			{
				ZerolBevelGleasonToothTaperOption.UserSpecified => GleasonCALLEMEXLink.ToothTaper.Duplex,
				ZerolBevelGleasonToothTaperOption.FinePitch => GleasonCALLEMEXLink.ToothTaper.Duplex,
				ZerolBevelGleasonToothTaperOption.CoarsePitch => GleasonCALLEMEXLink.ToothTaper.TiltedRootLine,
				ZerolBevelGleasonToothTaperOption.DuplexGleasonOld => GleasonCALLEMEXLink.ToothTaper.Standard,
				_ => throw JMV.EG<ZerolBevelGleasonToothTaperOption>(WZRT),
			};
		}

		protected override SpiralBevelToothTaper DefaultToothTaper()
		{
			if (LQL)
			{
				return base.DefaultToothTaper();
			}
			return WZRT switch
			{
				ZerolBevelGleasonToothTaperOption.UserSpecified => SpiralBevelToothTaper.UserSpecified,
				ZerolBevelGleasonToothTaperOption.FinePitch => SpiralBevelToothTaper.Duplex,
				ZerolBevelGleasonToothTaperOption.CoarsePitch => SpiralBevelToothTaper.TiltedRootLine,
				ZerolBevelGleasonToothTaperOption.DuplexGleasonOld => SpiralBevelToothTaper.Standard,
				_ => throw JMV.EG<ZerolBevelGleasonToothTaperOption>(WZRT),
			};
		}

		/// <summary>
		/// The range is given in degrees and converted to SI units, which gives radians.
		/// </summary>
		public override DoubleRange DefaultPressureAngleRange => new DoubleRange(20.0, 25.0).ToSIUnitsFrom(SCV.TT.OKQG);

		/// <summary>
		/// Gets whether or not the first order coefficient of friction factor is used in the calculations.
		/// </summary>
		/// <returns>
		/// True if the first order coefficient of friction factor is used; otherwise, false.
		/// </returns>
		public sealed override bool RDL => !PXCT;

		public override HRG ZHL(UXG P)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		///  Gets and sets the mean spiral angle 
		/// </summary>
		[SFL("Mean Spiral Angle", "&psi;", MeasurementType.Angle, new UVL[0])]
		[TJL]
		[Browsable(false)]
		public override double KDL {
			// Zerol gears have a zero mean spiral angle at the set level, so this property is
			// read-only.
			get { return 0; } set { throw new InvalidOperationException("Cannot set. "); } }

		[SFL("Minimum Number Of Teeth for Recommended Tooth Proportions", new UVL[0])]
		public override int MinNumberOfTeethForRecommendedToothProportions => 13;

		public override double RecommendedWorkingDepthFactor => 2.0;

		public override void CheckCageVersion() => GleasonGearSet.CheckVersion("zerol bevel set");

		public override double RecommendedWholeDepthFactor => 2.188;

		public override double RecommendedWheelAddendumFactor => 0.54;

		/// <summary>
		/// 0.002 in is stored in metres so it can be added directly to PinionOuterDedendumBasic and WheelOuterDedendumBasic, which are in
		/// SI units.
		/// </summary>
		private double ClearanceAllowance => 0.002.InchesToMetres();

		/// <remarks>Zero-length clearances are not acceptable</remarks>
		public override double AdditionalOuterWholeDepth => WZRT switch
		{
			ZerolBevelGleasonToothTaperOption.UserSpecified => ClearanceAllowance,
			_ => 0.0,
		};

		public override double DuplexSumOfDedendumAngles
		{
			get
			{
				if (LQL)
				{
					return base.DuplexSumOfDedendumAngles;
				}
				// The sum of the two dedendum angles: each side is atan((PinionOuterDedendumBasic or WheelOuterDedendumBasic + 0.002 in)
				// / GXCT), plus the ZZRT correction once per gear.
				return Math.Atan((PinionOuterDedendumBasic + ClearanceAllowance) / GXCT) + Math.Atan((WheelOuterDedendumBasic + ClearanceAllowance) / GXCT) + 2.0 * ZZRT;
			}
		}

		public override double TiltedRootLineSumOfDedendumAngles
		{
			get
			{
				if (LQL)
				{
					return base.TiltedRootLineSumOfDedendumAngles;
				}
				// Caps the sum at 1.2 × StandardSumOfDedendumAngles but never lets it exceed DuplexSumOfDedendumAngles. For example, with StandardSumOfDedendumAngles
				// = 0.05 rad and DuplexSumOfDedendumAngles = 0.055 rad, the result is 0.055 rather than 0.06.
				return Math.Min(1.2 * StandardSumOfDedendumAngles, DuplexSumOfDedendumAngles);
			}
		}

		public override double WheelDedendumAngle
		{
			get
			{
				// When GTL or DTL is set, the values take precedence over the LQL and taper-option
				// branches and come straight from the gears' YEL.
				if (GTL || DTL)
				{
					return DAGT.YEL;
				}
				if (LQL)
				{
					return base.WheelDedendumAngle;
				}
				if (WZRT == ZerolBevelGleasonToothTaperOption.UserSpecified)
				{
					// For a user-specified taper, the ZZRT correction is added to SpecifiedWheelDedendumAngle.
					return SpecifiedWheelDedendumAngle + ZZRT;
				}
				return base.WheelDedendumAngle;
			}
		}

		public override double PinionDedendumAngle
		{
			get
			{
				if (GTL || DTL)
				{
					return GAGT.YEL;
				}
				if (LQL)
				{
					return base.PinionDedendumAngle;
				}
				if (WZRT == ZerolBevelGleasonToothTaperOption.UserSpecified)
				{
					// The same ZZRT correction as in WheelDedendumAngle is applied here to SpecifiedPinionDedendumAngle.
					return SpecifiedPinionDedendumAngle + ZZRT;
				}
				return base.PinionDedendumAngle;
			}
		}

		private double DedendumAngleCorrection(double P)
		{
			// Every term below is divided by crownGearTeeth, which is twice GXCT over GBO.
			double crownGearTeeth = 2.0 * GXCT / GBO;
			double correctionMinutes = P / crownGearTeeth;
			// Divides by the wheel's JRV in inches and by crownGearTeeth, so JRV and GXCT must be non-zero;
			// the square root needs IQL·sin(GQL) to be non-negative.
			correctionMinutes -= 300.0 / (DAGT.JRV.MetresToInches() * crownGearTeeth) * Math.Sqrt(DAGT.IQL.MetresToInches() * Math.Sin(DAGT.GQL));
			correctionMinutes -= 14.0 * DiametralPitch / crownGearTeeth;
			// The bracketed quantity is in minutes of arc: it is divided by 60 to give degrees,
			// then converted to radians.
			return (correctionMinutes / 60.0).ToRadians();
		}

		public double ZZRT
		{
			get
			{
				TBP interpolator = new TBP();
				// The three points (20°, 22.5°, 25°) match the 20–25 range returned by QDL, so PressureAngle
				// in degrees is expected to fall inside that span.
				interpolator.BT(new UZP(20.0, DedendumAngleCorrection(6668.0)));
				interpolator.BT(new UZP(22.5, DedendumAngleCorrection(4868.0)));
				interpolator.BT(new UZP(25.0, DedendumAngleCorrection(3412.0)));
				// PressureAngle is in radians and the table is keyed in degrees, so PressureAngle is converted before
				// interpolating.
				return interpolator.RT(PressureAngle.ToDegrees());
			}
		}

		/// <remarks>The reportable properties of this class are ReportedPropertyAttribute decorated
		/// readable accessors whose value changes upon a change in a setting in this gear set or any
		/// of its gears.</remarks>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (Expression<GXL> item in base.invalidReportableProperties)
				{
					yield return item;
				}
				// WZRT is reported when LQL is true and ToothTaper otherwise, which is the reverse of
				// the branches EDL and JDL use for WZRT.
				if (LQL)
				{
					yield return () => WZRT;
				}
				else
				{
					yield return () => ToothTaper;
				}
				yield return () => RootLineTiltMethod;
			}
		}

		public override bool LDL(bool P)
		{
			if (!GTL)
			{
				if (!DTL)
				{
					// Returns true only when neither GTL nor DTL is set and the cutter method is
					// face milled.
					return ManufacturingMethod == CutterMethod.FaceMilled;
				}
				return false;
			}
			return false;
		}
	}
	/// <summary>Represents a meshing of zerol bevel gears.</summary>
	[Description("Zerol Bevel Gear Mesh Design")]
	public sealed class ICU : XOU  {

	internal ICU(NCU P, NCU TT, int GT, int DT)
			: base(P, TT, GT, DT)
		{
		}

		public ICU(ACU P)
			: base(P)
		{
		}

		[NamedObjectList("Zerol Bevel Gears", new UVL[0], Interleave = true)]
		[Browsable(false)]
		public IReadOnlyList<NCU> NTGT => base.NTGT.Cast<NCU>().ToList();

		[NamedObjectList("Zerol Bevel Meshed Gears", new UVL[0], Interleave = true)]
		[Browsable(false)]
		public IReadOnlyList<OCU> SZRT => base.SZRT.Cast<OCU>().ToList();

		[ExpandableProperty("Zerol Bevel Gear Set", new UVL[0])]
		[Browsable(false)]
		public ACU QTGT => (ACU)base.QTGT;

		public NCU GAGT => (NCU)base.GAGT;

		public NCU DAGT => (NCU)base.DAGT;

		public OCU EIGT => (OCU)CCM;

		public OCU QIGT => (OCU)FCM;

		/// <summary>
		/// CCM pairs with GAGT and FCM pairs with DAGT; EIGT and QIGT return them in that order.
		/// </summary>
		protected override void WDL()
		{
			CCM = new OCU(this, GAGT);
			FCM = new OCU(this, DAGT);
		}
	}

	/// <summary>Represents a meshing of tapered bevel gears.</summary>
	public sealed class PCU : LKU
	{
		public PCU()
		{
		}
	}
	/// <summary>Represents a Gleason Zerol bevel gear</summary>
	[Description("Zerol Bevel Gear Design")]
	public sealed class NCU : YOU
	{
		public NCU(ACU P, bool TT)
			: base(P, TT)
		{
			SDV = EEL.QFV;
		}

		public NCU(ACU P, XmlElement TT)
			: base(P, TT)
		{
		}

		public new ACU QTGT => (ACU)base.QTGT;

		// Writes the gear's cutter in its Cutter element, which XVU reads back, as the spiral and
		// straight bevel gears (SFU, QFU) write theirs.
		public override void NTL(XmlElement P)
		{
			MQL.ZHV(P.WT("Cutter"));
			base.NTL(P);
		}

		[Description("This is the spiral angle at the geometric mean cone distance of the gear blank")]
		[SFL("Mean Spiral Angle", "&psi;", MeasurementType.Angle, new UVL[0])]
		public override double KDL
		{
			get
			{
				// When GTL or DTL is set, the spiral angle is reported as 0.
				if (QTGT.GTL || QTGT.DTL)
				{
					return 0.0;
				}
				return EUL(TOCT);
			}
		}

		/// <remarks>Instances of gear objects that are in a gear set or mesh must validate the
		/// gear set or mesh so that these gear instances do not have extraneous warnings and errors.</remarks>
		protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
		{
			// The set is validated first so that the gear's own status does not carry messages
			// belonging to the set.
			if (QTGT.YQL)
			{
				TVCT(status);
			}
			base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
		}
	}
}
