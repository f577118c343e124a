/*
 * Computes ISO 10300 Method B1 mesh rating values for a bevel gear set, working on the virtual
 * cylindrical gear set exposed as MJDT and on values from PKGT, ZKGT and SKGT. Contact-line
 * distances and lengths from MJDT give load factors, then areas above the tip, middle and root
 * lines, then the middle-line load ratio SJDT and the load sharing factor HQDT. HQDT then bounds
 * the transverse load factors, scales the nominal contact stress FJDT and gives the bending factor
 * TRDT. Sliding and summed velocities feed the hypoid factor, and face-width and tooth-depth
 * ratios feed the spiral angle factor. The class has no fields, so every getter recomputes its
 * whole chain on each access.
 */
using System.ComponentModel;
using System.Linq;
using System;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Rating;
using CALLEMEX.Utility.Property;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears.Rating.VirtualCylindricalGears;

namespace CALLEMEX
{
	/// <summary>
	/// A sealed mesh rating that overrides base hooks (EEV, JEV, QEV, REV, KEV) with Method B1
	/// values and creates UNG objects for the individual gear ratings.
	/// </summary>
	[Description("ISO 10300 Mesh Single Flank Rating Method B1")]
	public sealed class IPG : CPG<GPG>
	{
		public IPG(VPG<GPG> gearSetRating)
		   : base(gearSetRating)
		{
		}

		/// <summary>
		/// The cast goes through object, so it is checked only at run time: a rating that is not an
		/// OPG throws InvalidCastException here, not at compile time.
		/// </summary>
		protected override JFG HDV(QXG rating)
		{
			return new UNG((OPG)(object)rating, this);
		}

		/// <summary>
		/// The same run-time cast through object applies: PKGT.BPGT must be an EPG, or any getter
		/// that reaches MJDT throws.
		/// </summary>
		[ExpandablePropertyAttribute("Virtual Cylindrical Gear Set Method B1", new UVL[0])]
		public EPG MJDT
		{
			get
			{
				return (EPG)(object)PKGT.BPGT;
			}
		}

		private double VirtualOverlapRatio
		{
			get
			{
				return MJDT.ZHDT;
			}
		}

		/// <summary>
		/// Hands the clamped contact transverse load factor JJDT to the base.
		/// </summary>
		protected override double EEV()
		{
			return JJDT;
		}

		/// <summary>
		/// Clamps OMDT between 1 and an upper limit. For example, with OMDT 0.9 the result is 1,
		/// and with OMDT 2.0 and a limit of 1.6 the result is 1.6.
		/// </summary>
		[LHV("ISO 10300-1:2014", "39 a")]
		[SFL("Transverse Load Factors for Contact Method B1", "K<sub>Hα</sub>", (MeasurementType)56, new UVL[0])]
		public double JJDT
		{
			get
			{
				double factor = OMDT;
				// The lower bound is tested first, so a factor below 1 returns 1 even when the
				// limit computed below is itself under 1.
				if (factor < 1.0)
				{
					return 1.0;
				}
				// TRDT is defined as KWP.RT(HQDT), so this limit equals the one in QJDT and the
				// two factors differ only if that definition changes.
				double limit = SHDT / RDDT / KWP.RT(HQDT);
				if (factor > limit)
				{
					return limit;
				}
				return factor;
			}
		}

		[LHV("ISO 10300-1:2014", "40 a")]
		[SFL("Transverse Load Factors for Bending Method B1", "K<sub>Fα</sub>", (MeasurementType)56, new UVL[0])]
		public double QJDT
		{
			get
			{
				double factor = OMDT;
				if (factor < 1.0)
				{
					return 1.0;
				}
				double limit = SHDT / RDDT / TRDT;
				if (factor > limit)
				{
					return limit;
				}
				return factor;
			}
		}

		protected override double JEV()
		{
			return QJDT;
		}

		/// <summary>
		/// Matches REV exactly, because TRDT returns KWP.RT(HQDT).
		/// </summary>
		protected override double QEV()
		{
			return 1.0 / KWP.RT(HQDT);
		}

		protected override double REV()
		{
			return 1.0 / TRDT;
		}

		protected override double KEV()
		{
			return RelativeRadiusOfCurvature;
		}

		private double RelativeRadiusOfCurvature
		{
			get
			{
				return MJDT.RGDT;
			}
		}

		/// <summary>
		/// Scales the nominal stress FJDT by the square root of the product of four factors from
		/// the base, so FJDT is zero whenever that product is zero.
		/// </summary>
		[LHV("ISO 10300-2:2014", "1")]
		[SFL("Contact Stress (Method B1)", "σ<sub>H-B1</sub>", (MeasurementType)44, new UVL[0])]
		public double KJDT
		{
			get
			{
				return FJDT * System.Math.Sqrt(VXTT * PUV * GMDT * FMDT);
			}
		}

		/// <summary>
		/// DQDT is fixed at 0.85, so dividing by it raises KJDT by about 17.6 percent.
		/// </summary>
		[LHV("ISO 10300-2:2014", "1")]
		[SFL("Contact Stress Use Bevel Slip Factor (Method B1)", "σ<sub>H-B1</sub>", (MeasurementType)44, new UVL[0])]
		public double CJDT
		{
			get
			{
				return KJDT / DQDT;
			}
		}

		/// <summary>
		/// The force per contact-line length per relative radius goes under the square root, and
		/// the factor product, which includes DQDT, multiplies the result outside it.
		/// </summary>
		[LHV("ISO 10300-2:2014", "2")]
		[SFL("Nominal Value Of Contact Stress (Method B1)", "σ<sub>H0-B1</sub>", (MeasurementType)44, new UVL[0])]
		public double FJDT
		{
			get
			{
				double stressFactors = AJDT * HQDT * ENGT * DQDT;
				double contactLineLength = MJDT.GGDT(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.SurfaceDurability);
				double stress = System.Math.Sqrt(XJDT / contactLineLength / RelativeRadiusOfCurvature) * stressFactors;
				return stress;
			}
		}

		/// <summary>
		/// Divides the base force ZKGT.ACDT by the cosines of the virtual pressure angle and of
		/// KDDT, so the force grows as either angle approaches 90 degrees.
		/// </summary>
		[SFL("Nominal Normal Force Of Virtual Cylindrical Gear At Mean Point P", "F<sub>n</sub>", (MeasurementType)15, new UVL[0])]
		[LHV("ISO 10300-2:2014", "3")]
		public double XJDT
		{
			get
			{
				double pressureAngle = MJDT.FGDT();
				double force = ZKGT.ACDT / (System.Math.Cos(pressureAngle) * System.Math.Cos(KDDT));
				return force;
			}
		}

		/// <summary>
		/// Each gear's term subtracts its zone factor times pi over NSGT, and the overlap ratio
		/// chooses that zone factor. The square root of the product of the pinion and wheel terms
		/// then divides the tangent of the pinion's DVGT.
		/// </summary>
		[SFL("Mid-Zone Factor", "Z<sub>M-B</sub>", (MeasurementType)56, new UVL[0])]
		[LHV("ISO 10300-2:2014", "6")]
		public double AJDT
		{
			get
			{
				GPG pinion = MJDT.VirtualPinion;
				GPG wheel = MJDT.VirtualWheel;
				double pinionTerm = System.Math.Sqrt(KWP.RT(pinion.HWO / pinion.UYO) - 1.0) - PinionZoneFactor * Math.PI / pinion.NSGT;
				double wheelTerm = System.Math.Sqrt(KWP.RT(wheel.HWO / wheel.UYO) - 1.0) - WheelZoneFactor * Math.PI / wheel.NSGT;
				double factor = System.Math.Tan(pinion.DVGT) / System.Math.Sqrt(pinionTerm * wheelTerm);
				return factor;
			}
		}

		/// <summary>
		/// Interpolates linearly from 2 at zero overlap to RDDT at an overlap of 1 or more. For
		/// example, RDDT 1.5 and overlap 0.5 give 2 + (-0.5)(0.5) = 1.75.
		/// </summary>
		private double PinionZoneFactor
		{
			get
			{
				if (VirtualOverlapRatio >= 1.0)
				{
					return RDDT;
				}
				if (VirtualOverlapRatio > 0.0)
				{
					return 2.0 + (RDDT - 2.0) * VirtualOverlapRatio;
				}
				return 2.0;
			}
		}

		/// <summary>
		/// Mirrors PinionZoneFactor, so at any overlap the two factors sum to 2*RDDT. With RDDT 1.5
		/// and overlap 0.5 this gives 1 + 0.25 = 1.25, and 1.75 + 1.25 = 3.
		/// </summary>
		private double WheelZoneFactor
		{
			get
			{
				if (VirtualOverlapRatio >= 1.0)
				{
					return RDDT;
				}
				if (VirtualOverlapRatio > 0.0)
				{
					return 2.0 * RDDT - 2.0 + (2.0 - RDDT) * VirtualOverlapRatio;
				}
				return 2.0 * (RDDT - 1.0);
			}
		}

		/// <summary>
		/// Load falls off with the distance of the line from MJDT.JGDT. A ratio of 0.5 gives 1 -
		/// 0.125 = 0.875 with exponent 3 (low crowning), and about 0.646 with exponent 1.5 (high
		/// crowning).
		/// </summary>
		private double ContactLineLoadFactor(Iso10300MethodB1ContactLineType lineType, Iso10300MethodB1ContactLineApplication application)
		{
			double distance = MJDT.LTDT(lineType, application);
			double maximumDistance = MJDT.JGDT;
			double factor = 1.0 - System.Math.Pow(System.Math.Abs(distance) / System.Math.Abs(maximumDistance), CrowningExponent);
			return factor;
		}

		/// <summary>
		/// The area is the line length times its load factor times pi/4, so a line with zero length
		/// or zero load contributes no area.
		/// </summary>
		private double AreaAboveContactLine(Iso10300MethodB1ContactLineType lineType, Iso10300MethodB1ContactLineApplication application)
		{
			double loadFactor = ContactLineLoadFactor(lineType, application);
			double contactLineLength = MJDT.GGDT(lineType, application);
			return 0.25 * loadFactor * contactLineLength * Math.PI;
		}

		[SFL("Area Above The Tip Contact Line For Contact", "A<sub>t</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-2:2014", "8")]
		public double VJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.SurfaceDurability);
			}
		}

		[SFL("Area Above The Middle Contact Line For Contact", "A<sub>m</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-2:2014", "8")]
		public double LJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.SurfaceDurability);
			}
		}

		[LHV("ISO 10300-2:2014", "8")]
		[SFL("Area Above The Root Contact Line For Contact", "A<sub>r</sub>", (MeasurementType)40, new UVL[0])]
		public double WJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.SurfaceDurability);
			}
		}

		[SFL("Area Above The Tip Contact Line For Bending", "A<sub>t</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-2:2014", "8")]
		public double YJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.ToothRootStrength);
			}
		}

		[LHV("ISO 10300-2:2014", "8")]
		[SFL("Area Above The Middle Contact Line For Bending", "A<sub>m</sub>", (MeasurementType)40, new UVL[0])]
		public double BJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.ToothRootStrength);
			}
		}

		[SFL("Area Above The Root Contact Line For Bending", "A<sub>r</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-2:2014", "8")]
		public double ZJDT
		{
			get
			{
				return AreaAboveContactLine(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.ToothRootStrength);
			}
		}

		/// <summary>
		/// Uses the contact-durability areas. The ToothRootStrength branch of MiddleLineLoadRatio
		/// is not used by any getter in this class.
		/// </summary>
		[SFL("The Ratio Of Maximum Load Over The Middle Contact Line And Total Load", "V", (MeasurementType)56, new UVL[0])]
		[LHV("ISO 10300-2:2014", "9")]
		public double SJDT
		{
			get
			{
				return MiddleLineLoadRatio(Iso10300MethodB1ContactLineApplication.SurfaceDurability);
			}
		}

		/// <summary>
		/// For positive areas SJDT lies between 0 and 1, so this factor also lies between 0 and 1
		/// and reduces FJDT.
		/// </summary>
		[LHV("ISO 10300-2:2014", "10")]
		[SFL("Load Sharing Factor (Pitting)", "Z<sub>LS</sub>", (MeasurementType)56, new UVL[0])]
		public double HQDT
		{
			get
			{
				return System.Math.Sqrt(SJDT);
			}
		}

		private double MiddleLineLoadRatio(Iso10300MethodB1ContactLineApplication application)
		{
			double middleArea, tipArea, rootArea;
			if (application == Iso10300MethodB1ContactLineApplication.SurfaceDurability)
			{
				middleArea = LJDT;
				tipArea = VJDT;
				rootArea = WJDT;
			}
			else
			{
				middleArea = BJDT;
				tipArea = YJDT;
				rootArea = ZJDT;
			}
			double ratio = middleArea / (rootArea + middleArea + tipArea);
			return ratio;
		}

		/// <summary>
		/// Any setting other than Low or High throws. That exception then reaches every area, SJDT,
		/// HQDT, the load factors and both stresses.
		/// </summary>
		protected double CrowningExponent
		{
			get
			{
				if (PKGT.UCDT == ProfileCrowningSetting.Low)
				{
					return 3.0;
				}
				if (PKGT.UCDT == ProfileCrowningSetting.High)
				{
					return 1.5;
				}
				throw new InvalidOperationException("Invalid Profile Crowing Setting");
			}
		}

		[LHV("ISO 10300-2:2014", "11")]
		[SFL("Bevel Gear Factor", "Z<sub>K</sub>", (MeasurementType)56, new UVL[0])]
		public double DQDT
		{
			get
			{
				return 0.85;
			}
		}

		/// <summary>
		/// Returns 1 when PKGT.RCDT is set. Otherwise it clamps the formula to between 0.6 and 1: a
		/// velocity ratio of 0.15 gives 1.0, a ratio of 0.65 gives 0.85, and a ratio of 1.65 gives
		/// 0.55, which is raised to 0.6.
		/// </summary>
		[LHV("ISO 10300-2:2014", "12")]
		[SFL("Hypoid Factor", "Z<sub>Hyp</sub>", (MeasurementType)56, new UVL[0])]
		public double UQDT
		{
			get
			{
				if (PKGT.RCDT)
				{
					return 1.0;
				}
				double factor = 1.0 - 0.3 * (EQDT / CQDT - 0.15);
				return DoubleRange.Clip(factor, 0.6, 1.0);
			}
		}

		/// <summary>
		/// This value is zero when KDDT equals CDDT, and its sign follows which tangent is larger.
		/// EQDT, and so the hypoid factor, keeps that sign.
		/// </summary>
		[LHV("ISO 10300-2:2014", "13")]
		[SFL("Sliding Velocity At Mean Point P", "v<sub>g</sub>", (MeasurementType)60, new UVL[0])]
		public double MQDT
		{
			get
			{
				return TangentialVelocity * System.Math.Cos(KDDT) * (System.Math.Tan(KDDT) - System.Math.Tan(CDDT));
			}
		}

		[LHV("ISO 10300-2:2014", "14")]
		[SFL("Sliding Velocity Parallel To The Contact Line", "v <sub>g par</sub>", (MeasurementType)60, new UVL[0])]
		public double EQDT
		{
			get
			{
				return MQDT * System.Math.Cos(ContactLineInclination);
			}
		}

		[SFL("Sum Of Velocities In Profile Direction", "v<sub>Σh</sub>", (MeasurementType)60, new UVL[0])]
		[LHV("ISO 10300-2:2014", "15")]
		public double JQDT
		{
			get
			{
				double pressureAngle = MJDT.FGDT();
				double velocity = 2.0 * TangentialVelocity * System.Math.Cos(KDDT) * System.Math.Sin(pressureAngle);
				return System.Math.Abs(velocity);
			}
		}

		[SFL("Sum Of Velocities In Lengthwise Direction", "v<sub>Σl</sub>", (MeasurementType)60, new UVL[0])]
		[LHV("ISO 10300-2:2014", "16")]
		public double QQDT
		{
			get
			{
				double velocity = TangentialVelocity * (System.Math.Sin(KDDT) + System.Math.Sin(CDDT) * System.Math.Cos(KDDT) / System.Math.Cos(CDDT));
				return System.Math.Abs(velocity);
			}
		}

		[LHV("ISO 10300-2:2014", "17")]
		[SFL("Sum Of Velocities", "v<sub>Σ</sub>", (MeasurementType)60, new UVL[0])]
		public double RQDT
		{
			get
			{
				return System.Math.Sqrt(KWP.RT(JQDT) + KWP.RT(QQDT));
			}
		}

		/// <summary>
		/// Both arguments are non-negative, so Atan2 already returns a value between 0 and pi/2,
		/// and Abs does not change it.
		/// </summary>
		[LHV("ISO 10300-2:2014", "18")]
		[SFL("Inclination Angle Of The Sum Of Velocities Vector", "ω<sub>Σ</sub>", (MeasurementType)2, new UVL[0])]
		public double KQDT
		{
			get
			{
				double angle = System.Math.Atan2(JQDT, QQDT);
				return System.Math.Abs(angle);
			}
		}

		/// <summary>
		/// ContactLineInclination is an absolute value, so the sine argument is never below KQDT.
		/// </summary>
		[SFL("Sum Of Velocities Vertical To The Contact Line", "v<sub>Σ,vert</sub>", (MeasurementType)60, new UVL[0])]
		[LHV("ISO 10300-2:2014", "19")]
		public double CQDT
		{
			get
			{
				return RQDT * System.Math.Sin(KQDT + ContactLineInclination);
			}
		}

		/// <summary>
		/// FJDT already includes DQDT as a factor, so this division cancels it and leaves the
		/// nominal stress without the bevel gear factor.
		/// </summary>
		[SFL("Nominal Value Of Contact Stress Using Bevel Slip Factor (Method B1)", "σ<sub>H0-B1</sub>", (MeasurementType)44, new UVL[0])]
		[LHV("ISO 10300-2:2014", "A 1")]
		public double FQDT
		{
			get
			{
				return FJDT / DQDT;
			}
		}

		/// <summary>
		/// Pinion and wheel pass the same AJDT with the two pairs' second values swapped, and each
		/// result is clamped to between 1 and 1.175.
		/// </summary>
		[SFL("Pinion Bevel Slip Factor", "Z<sub>S;</sub>", (MeasurementType)56, new UVL[0])]
		[LHV("ISO 10300-2:2014", "A3 A4")]
		public double XQDT
		{
			get
			{
				UZP first = new UZP(1.0, 1.0);
				UZP second = new UZP(0.98, 1.175);
				double factor = XBP.ED(first, second, AJDT);
				return DoubleRange.Clip(factor, 1.0, 1.175);
			}
		}

		[LHV("ISO 10300-2:2014", "A3 A4")]
		[SFL("Wheel Bevel Slip Factor", "Z<sub>S;</sub>", (MeasurementType)56, new UVL[0])]
		public double AQDT
		{
			get
			{
				UZP first = new UZP(1.0, 1.175);
				UZP second = new UZP(0.98, 1.0);
				double factor = XBP.ED(first, second, AJDT);
				return DoubleRange.Clip(factor, 1.0, 1.175);
			}
		}

		[SFL("Size Factor", "Z<sub>X</sub>", (MeasurementType)56, new UVL[0])]
		public double IQDT
		{
			get
			{
				return 1.0;
			}
		}

		private double TangentialVelocity
		{
			get
			{
				return ZKGT.NCDT;
			}
		}

		private double ContactLineInclination
		{
			get
			{
				return System.Math.Abs(MJDT.KGDT);
			}
		}

		/// <summary>
		/// At an overlap above 1 the result is 0.625. Otherwise it runs from 0.25 + 0.75/RDDT at
		/// zero overlap to exactly 0.625 at overlap 1, with 0.625 as a floor. For example, RDDT 1.5
		/// and overlap 0.5 give 0.75 - 0.5(0.125) = 0.6875.
		/// </summary>
		[LHV("ISO 10300-3:2014", "27")]
		[SFL("Contact Ratio Factor For Bending (Method B1)", "Y<sub>ε</sub>", (MeasurementType)56, new UVL[0])]
		public double OQDT
		{
			get
			{
				double factor;
				if (VirtualOverlapRatio > 1.0)
				{
					factor = 0.625;
				}
				else
				{
					double contactTerm = 0.75 / RDDT;
					factor = 0.25 + contactTerm;
					if (VirtualOverlapRatio > 0.0)
					{
						factor = 0.25 + contactTerm - VirtualOverlapRatio * (contactTerm - 0.375);
					}
				}
				return System.Math.Max(factor, 0.625);
			}
		}

		/// <summary>
		/// Combines the three auxiliary values with the ratio of covered length to model face
		/// width. It returns 1 when WQDT is zero.
		/// </summary>
		[LHV("ISO 10300-3:2014", "28")]
		[SFL("Bevel Spiral Angle Factor", "Y<sub>BS</sub>", (MeasurementType)56, new UVL[0])]
		public double VQDT
		{
			get
			{
				return WQDT / BQDT * KWP.RT(SQDT / ZQDT - 1.05 * YQDT) + 1.0;
			}
		}

		private double FaceWidthToToothDepthRatio
		{
			get
			{
				return ZQDT / HRDT;
			}
		}

		/// <summary>
		/// WQDT, YQDT and BQDT are quadratics in ZQDT/HRDT. At a ratio of 10 they give 2.596, 0.918
		/// and 0.89.
		/// </summary>
		[LHV("ISO 10300-3:2014", "29")]
		[SFL("Auxiliary Value a<sub>BS</sub>", "a<sub>BS</sub>", (MeasurementType)56, new UVL[0])]
		public double WQDT
		{
			get
			{
				return -0.0182 * KWP.RT(FaceWidthToToothDepthRatio) + 0.4736 * FaceWidthToToothDepthRatio - 0.32;
			}
		}

		[LHV("ISO 10300-3:2014", "30")]
		[SFL("Auxiliary Value b<sub>BS</sub>", "b<sub>BS</sub>", (MeasurementType)56, new UVL[0])]
		public double YQDT
		{
			get
			{
				return -0.0032 * KWP.RT(FaceWidthToToothDepthRatio) + 0.0526 * FaceWidthToToothDepthRatio + 0.712;
			}
		}

		[LHV("ISO 10300-3:2014", "31")]
		[SFL("Auxiliary Value c<sub>BS</sub>", "c<sub>BS</sub>", (MeasurementType)56, new UVL[0])]
		public double BQDT
		{
			get
			{
				return -0.005 * KWP.RT(FaceWidthToToothDepthRatio) + 0.085 * FaceWidthToToothDepthRatio + 0.54;
			}
		}

		/// <summary>
		/// Dividing OMV by the cosine of FDDT lengthens the face width as FDDT grows.
		/// </summary>
		[SFL("Developed Length Of One Tooth As The Face Width Of The Calculation Model", "b<sub>a</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-3:2014", "32")]
		public double ZQDT
		{
			get
			{
				return OMV / System.Math.Cos(FDDT);
			}
		}

		[SFL("Part Of The Model's Face Width Covered By The Constance", "l<sub>bb</sub>", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-3:2014", "33")]
		public double SQDT
		{
			get
			{
				double length = MJDT.YTDT;
				double coveredLength = length * System.Math.Cos(MJDT.BHDT) / System.Math.Cos(FDDT);
				return coveredLength;
			}
		}

		/// <summary>
		/// Averages the WKDT of the two IKGT sub-ratings reached through ZKGT and SKGT.
		/// </summary>
		[SFL("Average Tooth Depth", "h", (MeasurementType)40, new UVL[0])]
		[LHV("ISO 10300-3:2014", "34")]
		public double HRDT
		{
			get
			{
				return (ZKGT.IKGT.WKDT + SKGT.IKGT.WKDT) * 0.5;
			}
		}

		/// <summary>
		/// Uses the same expression as the limit in JJDT and the reciprocal returned by QEV.
		/// </summary>
		[SFL("Load Sharing Factor (Bending)", "Y<sub>LS</sub>", (MeasurementType)56, new UVL[0])]
		[LHV("ISO 10300-3:2014", "35")]
		public double TRDT
		{
			get
			{
				return KWP.RT(HQDT);
			}
		}
	}
}
