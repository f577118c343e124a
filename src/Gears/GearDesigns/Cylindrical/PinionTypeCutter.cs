/*
 * Models a pinion type shaper cutter that generates a cylindrical gear RIV. It keeps the cutter
 * tooth count and its profile shift coefficient. From these and the gear's values it solves the
 * involute mesh equation for the working transverse pressure angle and the working centre
 * distance. These two values then drive the tip radius, the tip arc (DFL), the generating motion
 * (UFL, MFL), the YYD tool built by KFL and the design checks in updateStatus. Derived values are
 * cached in Cache under string keys; the constructor clears Cache after setting the edge radius.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
	/// <summary>
	/// Settings on RIV, the gear being cut, decide most cases here: RIV.AGY switches the
	/// internal-gear handling, and a zero sum of teeth takes special branches throughout.
	/// </summary>
	[Description("Cylindrical Gear Pinion Type Cutter")]
	public sealed class AUM : WSU, MGL, EYM
	{
		/// <summary>
		/// Backing store for SYO. The default of 20 matters: the constructor compares against it
		/// before any setter runs.
		/// </summary>
		[BJV("NumberOfTeeth")]
		private int m_numberOfTeeth = 20;

		/// <summary>
		/// Backing store for the profile shift coefficient. Its calculated value is refreshed on
		/// each WNJT read.
		/// </summary>
		[BJV("ProfileShiftCoefficient")]
		private Overridable<double> m_profileShiftCoefficient = new Overridable<double>();

		public AUM(System.Xml.XmlElement node, DZU gearDesign) : base(node, gearDesign)
		{
		}

		/// <summary>
		/// With RIV.AGY set, the tooth count is first raised to at least half the gear's count
		/// (integer division), then set to the gear count less 5, clamped to 10..39. For a 60-tooth
		/// gear: max(20, 30) = 30, then min(max(10, 55), 39) = 39. Without AGY the count is set to
		/// 10000.
		/// </summary>
		public AUM(PDM inputs) : base(inputs.RIV)
		{
			m_numberOfTeeth = RIV.AGY ? Math.Max(m_numberOfTeeth, RIV.SYO / 2) : m_numberOfTeeth;
			if(RIV.AGY)
			{
				SYO = Math.Min(Math.Max(10, RIV.SYO - 5), 39);
			}
			else
			{
				SYO = 10000;
			}

			KPV = inputs.ADXT.Value * inputs.UBO;
			// Cached geometry depends on the edge radius just set.
			Cache.AT();

			HBHT = new Overridable<double>(OverridableBase<double>.ValueOf(inputs.HBHT), true, null, null);
			ZYHT = inputs.ZYHT;

			// Raises the tooth count one at a time while WDXT stays below the same product stored
			// in KPV. The loop stops one short of the gear's tooth count. WDXT is read again on
			// every pass.
			if (RIV.AGY)
			{
				while (WDXT < inputs.ADXT.Value * inputs.UBO && SYO < (RIV.SYO - 1))
				{
					SYO++;
				}
			}
		}

		private static readonly TranslatableString0Parameters s_tooManyTeethForInternalGear = "Pinion Type Cutter has too many teeth for internal gear.";
		private static readonly TranslatableString0Parameters s_cutterInterference = "Cutter interference on gear tip.";
		private static readonly TranslatableString0Parameters s_insufficientTeethOnCutter = "Insufficient Teeth on Pinion Type Cutter.";
		private static readonly TranslatableString0Parameters s_pointedTip = "Pinion Type Cutter has a pointed tip.";

		/// <summary>
		/// The gear's profile shift coefficient at tolerance extent VCL. The cutter's default
		/// coefficient is its negation.
		/// </summary>
		private double gearProfileShiftCoefficient => OverridableBase<double>.ValueOf(RIV.JSFT.WNJT[QQG.TT(VCL)]);

		[Description(
			"The number of teeth of the pinion type cutter. For internal gears this value must be less than the number of teeth of the gear.")]
		public int SYO
		{
			get => m_numberOfTeeth;
			// Zero or negative counts throw. With RIV.AGY set, a count above the gear's also
			// throws, but a count equal to it is accepted.
			set
			{
				if (value <= 0)
				{
					throw new InvalidOperationException("Number of teeth must be greater than 0.");
				}

				if (RIV.AGY && RIV.SYO < value)
				{
					throw new InvalidOperationException(
						"For an internal gear the Pinion Type Cutter must have fewer teeth than the gear.");
				}

				m_numberOfTeeth = value;
				onPropertyChanged();
			}
		}

		[CalculatedProperty("Nominal Addendum Factor", MeasurementType.Unitless)]
		[Description(
			"This is the Addendum Factor for the reference circle where the circular tooth thickness of the tool equals half the circular pitch. This reference circle is different to the standard reference circle when the cutter addendum modification coefficient is non zero. See e.g. AGMA 908-B89.")]
		public double MZXT
		{
			// Measured from ASGT, the tip radius, to half the reference diameter, in units of UBO,
			// less the profile shift coefficient.
			get => (ASGT - referenceDiameter / 2) / UBO - OverridableBase<double>.ValueOf(WNJT);
			set
			{
				// Inverts the getter: it turns the requested factor into a root diameter, two
				// working centre distances less the cutter tip diameter. With a = 50, value + x =
				// 1, UBO = 2 and a reference diameter of 40, this gives 100 - (4 + 40) = 56. That
				// diameter is passed to FMXT and stored in HBHT, so the getter only reflects it
				// through ASGT.
				var rootDiameter = 2 * workingCentreDistance - ((value + OverridableBase<double>.ValueOf(WNJT)) * UBO * 2 + referenceDiameter);
				var specification = FMXT(rootDiameter);
				HBHT = new Overridable<double>(specification, true, null, null);
			}
		}

		[CalculatedProperty("Nominal Dedendum Factor", MeasurementType.Unitless)]
		[Description(
			"This is the Dedendum Factor for the reference circle where the circular tooth thickness of the tool equals half the circular pitch. This reference circle is different to the standard reference circle when the cutter addendum modification coefficient is non zero. See e.g. AGMA 908-B89.")]
		public double dedendum
		{
			get
			{
				// The cutter root radius is the working centre distance less half NUQT.
				var cutterRootRadius = workingCentreDistance - NUQT / 2;
				return (referenceDiameter / 2 - cutterRootRadius) / UBO +
				       OverridableBase<double>.ValueOf(WNJT);
			}
		}

		public Overridable<double> WNJT
		{
			get
			{
				// When the sum of teeth is zero and RIV.AGY is set, a fresh, non-overridable
				// default is returned each time and the stored value is ignored.
				if (hasZeroToothSum)
				{
					var externalProfileShiftCoefficient = new Overridable<double>(defaultProfileShiftCoefficient(), true, null, null);
					externalProfileShiftCoefficient.AllowOverrideStateToBeUserSpecified = false;
					return externalProfileShiftCoefficient;
				}

				m_profileShiftCoefficient.SetCalculatedValue(defaultProfileShiftCoefficient(), "Default");
				return m_profileShiftCoefficient;
			}
			set
			{
				// Assigning an equal value returns early, so no change notification is raised.
				if (value.IsEqualTo(m_profileShiftCoefficient))
				{
					return;
				}

				m_profileShiftCoefficient = value;
				onPropertyChanged();
			}
		}

		private double defaultProfileShiftCoefficient()
		{
			return -gearProfileShiftCoefficient;
		}

		public double workingTransversePressureAngle => workingTransversePressureAngleFor(VCL);

		private double workingTransversePressureAngleFor(ToleranceExtents toleranceExtent)
		{
			return Cache.LT($"workingTransversePressureAngleFor{toleranceExtent}", () =>
			{
				// A zero sum of teeth would divide by zero below, so the angle falls back to DVGT.
				if (sumOfTeeth == 0)
				{
					return DVGT;
				}

				// Involute mesh equation: inv(αw) = 2(xPMXT + x0)·tan(JBO)/(sum of teeth) +
				// inv(DVGT). If the two coefficients cancel, the first term is zero and αw equals
				// DVGT. Results are cached per tolerance extent.
				var involuteOfWorkingAngle = 2 * (PMXT(ThicknessType.ProfileShiftCoefficient, toleranceExtent) + OverridableBase<double>.ValueOf(WNJT)) *
				                             Math.Tan(JBO) / sumOfTeeth +
				                             MathFunctions.Involute(DVGT);
				return MathFunctions.InverseInvolute(involuteOfWorkingAngle);
			});
		}

		public double workingCentreDistance => workingCentreDistanceFor(VCL);

		private double workingCentreDistanceFor(ToleranceExtents toleranceExtent)
		{
			// Returns NaN when there is no gear, and 0 when the sum of teeth is zero.
			if (RIV == null)
			{
				return double.NaN;
			}

			if (sumOfTeeth == 0)
			{
				return 0;
			}

			// Base radius plus RIV.DGTT, divided by the cosine of the working pressure angle.
			var centreDistance = (baseRadius + RIV.DGTT) / Math.Cos(workingTransversePressureAngleFor(toleranceExtent));
			return centreDistance;
		}

		private int sumOfTeeth
		{
			get
			{
				if (RIV == null)
				{
					return 0;
				}

				// The double RIV.QHTT is truncated toward zero by the cast before it is added.
				return SYO + (int)RIV.QHTT;
			}
		}

		private double baseDiameter => CGM.DT(this);
		private double baseRadius => CGM.GT(this);
		private double referenceDiameter => CGM.RT(this);
		private double transverseModule => CGM.CT(this);

		private double effectiveTipDiameter => effectiveTipRadius * 2;
		/// <summary>
		/// Places the edge-round centre at ASGT - KPV and extends the tangent length from the base
		/// circle by KPV. The result is converted back to a radius together with the base radius.
		/// </summary>
		private double effectiveTipRadius => Math.Sqrt(KWP.RT(MathFunctions.PythagoreanLeg(ASGT - KPV, baseRadius) + KPV) + KWP.RT(baseRadius));

		/// <summary>
		/// The tip radius is the working centre distance less half OUQT, capped at the radius where
		/// the tooth flanks meet.
		/// </summary>
		public double ASGT => Math.Min(workingCentreDistance - 0.5 * OUQT, maximumTipRadius);

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				foreach (var property in base.readOnlyProperties)
				{
					yield return property;
				}

				// WNJT becomes read-only only in the zero-tooth-sum case, where its getter ignores
				// user overrides. MZXT is always reported as read-only.
				if (hasZeroToothSum)
				{
					yield return () => WNJT;
				}

				yield return () => MZXT;
			}
		}

		[Browsable(false)]
		public override double JCL
		{
			get => 0;
			set => throw new InvalidOperationException(
				"Residual fillet undercut cannot be specified for pinion type cutters.");
		}

		/// <summary>
		/// Needs RIV to be non-null: unlike sumOfTeeth, it reads RIV.AGY directly.
		/// </summary>
		private bool hasZeroToothSum => (sumOfTeeth == 0 && RIV.AGY);

		protected override double GFL()
		{
			var deltaH = ASGT - baseRadius;
			// Searches calculateThickness over depths from 1E-8 to the tip's height above the base
			// circle. A NaN result becomes 0. The final value is clamped to at least 1E-6 and at
			// most that height.
			IRN nr = new IRN(new CRN(calculateThickness), new DoubleRange(1E-8, ASGT - baseRadius), 1E-09, 1E-09);
			double maxAngle = nr.FU();
			if (double.IsNaN(maxAngle))
			{
				maxAngle = 0;
			}

			return Math.Max(1E-06, Math.Min(maxAngle, deltaH));
		}

		private double calculateThickness(double h, params object[] arguments)
		{
			// At depth h below the tip, the pressure angle on the involute is found from the base
			// radius. The function compares the involute there with the half-thickness angle,
			// shifted by h over the base radius.
			var pressureAngle = Math.Acos(baseRadius / (ASGT - h));
			var tanAngle = Math.Tan(pressureAngle);
			var minusB = baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius;
			var tanDeltaX = tanAngle - pressureAngle - (minusB - h / baseRadius);
			return tanDeltaX;
		}

		public override YYD KFL(double extraPressureAngle)
		{
			var cutter = XYD.WXJT<YYD>();
			cutter.SYO = SYO;
			cutter.UBO = UBO;
			cutter.JBO = JBO;
			cutter.MBO = RIV.MBO;
			// The hand is Right when RIV.EBO is false and Left when it is true.
			cutter.VKJT = !RIV.EBO ? Hand.Right : Hand.Left;
			cutter.AEJT.WNJT.ROXT = new Overridable<double>(WNJT.Value, true, null, null);
			cutter.IPJT = ShaperEdgeTypes.SingleCircle;
			// A pointed tip swaps in an edge radius of 1E-6, so the built tool keeps a tiny round
			// instead of the stored one.
			cutter.KPV = isPointedTip ? 1E-06 : KPV;
			cutter.EPJT = MZXT;
			cutter.JPJT = dedendum;
			return cutter;
		}

		protected override double FFL()
		{
			var depth = RIV.ZBV * Math.Sqrt(KWP.RT(2 * workingCentreDistance * Math.Sin(workingTransversePressureAngle) - MathFunctions.PythagoreanLeg(effectiveTipDiameter, baseDiameter)) + KWP.RT(RIV.UYO));
			return depth;
		}

		/// <summary>
		/// Cached because DFL and calculateMaximumTipRadius both read it, and DFL is evaluated
		/// often.
		/// </summary>
		private double baseThicknessHalfAngle => Cache.LT<double>("BaseTransverseThicknessHalfAngle", calculateBaseThicknessHalfAngle);

		private double gearWorkingPitchRadius
		{
			get
			{
				double radius = workingCentreDistance * RIV.SYO / sumOfTeeth;
				return radius;
			}
		}

		/// <summary>
		/// Splits the working centre distance in proportion to cutter teeth over the sum of teeth.
		/// For a = 100, 20 cutter teeth and a sum of 80, the radius is 25. With a zero sum this
		/// gives NaN, as 0/0.
		/// </summary>
		private double cutterWorkingPitchRadius
		{
			get
			{
				double radius = workingCentreDistance * SYO / sumOfTeeth;
				return radius;
			}
		}

		/// <summary>
		/// JCL is fixed at 0 in this class, so this term evaluates to zero.
		/// </summary>
		private double residualFilletUndercutRollLength => JCL / Math.Cos(RIV.MBO);

		protected override GSM DFL
		{
			get
			{
				GSM tipCurve;
				if (!Cache.TryGetValue("CutterTip", out tipCurve))
				{
					// The tip arc is a circle of radius KPV whose centre sits ASGT - KPV from the
					// axis. Its angular position is found from the roll angle on the base circle
					// and the half-thickness angle.
					double radius = KPV;
					double edgeCentreRadius = ASGT - radius;
					double tangentLength = MathFunctions.PythagoreanLeg(edgeCentreRadius, baseRadius);
					double tangentRatio = tangentLength / baseRadius;
					double rollAngle = (tangentLength + radius) / baseRadius;
					double centreAngle = Math.Atan(tangentRatio);
					double halfThicknessAngle = baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius;
					double edgeCentreAngle = centreAngle - rollAngle + halfThicknessAngle;
					Point2D edgeCentre = HZP.PT(new Point2D(0, edgeCentreRadius), -edgeCentreAngle);
					double tipX = MathFunctions.Pi / 2 - (rollAngle - halfThicknessAngle);
					IZM retVal;
					// Here the arc runs further than the tip-only span, up to an end angle picked
					// by the branches below.
					if (UCJT || JCL > 0)
					{
						var sinPressureAngle = cutterWorkingPitchRadius / edgeCentreRadius;
						// With a zero sum of teeth, the arc is followed by a straight flank along
						// its end tangent. The flank has length MZXT + dedendum, and the two
						// pieces are cached together as one composite curve.
						if (sumOfTeeth == 0)
						{
							tipX = MathFunctions.Pi / 2 - 1E-09;
							var curveList = new List<GSM>();
							var topCurve = new IZM(edgeCentre, radius, new JNP(MathFunctions.Pi / 2 - edgeCentreAngle, MathFunctions.Pi / 2 - tipX, false));
							curveList.Add(topCurve);
							var prevEndPoint = topCurve.endPoint;
							var flankLength = MZXT + dedendum;
							var flankVector = Point2D.Multiply(flankLength, topCurve.tangentAt(topCurve.TRange.Max).Normalised());
							curveList.Add(QTE.WA(prevEndPoint, flankVector));
							var returnValue = new HHE(curveList.ToArray());
							Cache["CutterTip"] = returnValue;
							return returnValue;
						}
						else if(sinPressureAngle < 1.0)
						{
							// The end angle follows from the pitch-circle pressure angle, capped
							// at π/2. It is pulled back by 1E-9 so the arc never reaches exactly
							// π/2.
							tipX = Math.Min(Math.PI / 2, Math.Asin(sinPressureAngle) + edgeCentreAngle) - 1E-09;
						}
						else
						{
							tipX = MathFunctions.Pi / 2 - 1E-09;
						}
					}

					retVal = new IZM(edgeCentre, radius, new JNP(MathFunctions.Pi / 2 - edgeCentreAngle, MathFunctions.Pi / 2 - tipX, false));
					tipCurve = retVal;
					Cache["CutterTip"] = retVal;
				}

				return tipCurve;
			}
		}

		protected override FRD UFL
		{
			get
			{
				FRD retVal;
				if (!Cache.TryGetValue("CuttingMotionTransformation", out retVal))
				{
					// The generating motion is undefined when the sum of teeth is zero, so the
					// transform throws rather than cache a broken one.
					if (sumOfTeeth == 0)
					{
						throw new InvalidOperationException();
					}

					retVal = new FRD();
					EZP spinAxis = EZP.ZVOT;
					retVal.CT = new KGE(spinAxis, new HGE(calculateSpinAngle));
					retVal.RT = new HGE(MFL);
					QZP cutterCenter;
					// Both branches place the cutter centre at the absolute working centre
					// distance on the y axis. Only the non-AGY branch also composes
					// BBP.TEUG(Math.PI).
					if (RIV.AGY)
					{
						cutterCenter = new QZP(0, Math.Abs(workingCentreDistance), 0);
						retVal.FT = new WTE(BBP.DEUG(ref cutterCenter));
					}
					else
					{
						cutterCenter = new QZP(0, Math.Abs(workingCentreDistance), 0);
						retVal.FT = new WTE(BBP.Multiply(BBP.DEUG(ref cutterCenter), BBP.TEUG(Math.PI)));
					}

					Cache["CuttingMotionTransformation"] = retVal;
				}

				return retVal;
			}
		}

		private double calculateSpinAngle(double s, int derivativeNumber)
		{
			if(sumOfTeeth == 0)
			{
				return 0;
			}
			// The point's normal meets the pitch circle where r_w0 cos(Δε) = p · t; of the two crossings
			// the one nearer the point is taken, by the sign of p · n, as the shaper's turn (BZD) takes it.
			double across = DFL.JK.LT(s, 0) * Math.Cos(calculatePressureAngle(s, 0)) - DFL.UK.LT(s, 0) * Math.Sin(calculatePressureAngle(s, 0));
			// The π/2 offset is added only to the angle itself, since derivatives of a constant
			// are zero.
			var returnValue = (across < 0 ? 1 : -1) * calculateDeltaEpsilon(s, derivativeNumber) - calculatePressureAngle(s, derivativeNumber);
			if (derivativeNumber == 0)
			{
				returnValue += Math.PI / 2;
			}
			return returnValue;
		}

		/// <summary>
		/// Divides by the cutter working pitch radius. The derivative order is passed through to
		/// the composed functions.
		/// </summary>
		private double calculateCosDeltaEpsilon(double s, int derivativeNumber)
		{
			double returnValue = (DGE.DG(DFL.UK, new TGE(new HGE(calculatePressureAngle)).DD()).LT(s, derivativeNumber)
			                      + DGE.DG(DFL.JK, new TGE(new HGE(calculatePressureAngle)).GD()).LT(s, derivativeNumber)) / cutterWorkingPitchRadius;
			return returnValue;
		}

		private double calculateDeltaEpsilon(double s, int derivativeNumber)
		{
			if (derivativeNumber == 0)
			{
				return Math.Acos(calculateCosDeltaEpsilon(s, derivativeNumber));
			}

			// Orders above zero are built from the derivative of calculateCosDeltaEpsilon and a
			// recursive call at one order lower. Each order therefore bottoms out at the arccos at
			// order zero.
			return -DGE.UG(
					new TGE(new HGE(calculateCosDeltaEpsilon)).Derivative,
					new TGE(new HGE(calculateDeltaEpsilon)).GD())
				.LT(s, derivativeNumber - 1);
		}

		protected override double MFL(double s, int derivativeNumber)
		{
			// Gear rotation is the cutter spin scaled by the tooth ratio and by RIV.ZBV. With 20
			// cutter teeth, a 60-tooth gear and a spin of 0.3, the rotation is 0.1·ZBV.
			double returnValue = RIV.ZBV * calculateSpinAngle(s, derivativeNumber) * SYO / RIV.SYO;
			// For non-AGY gears the angle is offset by half a pitch, π·m/2 divided by RIV.ZNJT.
			// This applies only at order zero.
			if (derivativeNumber == 0 && !RIV.AGY)
			{
				returnValue -= Math.PI * transverseModule / 2 / RIV.ZNJT;
			}

			return returnValue;
		}

		[LHV("ISO 21771:2007", "131", CallemexNote = "Use the standard equation rearranged using equation 17 to get the result in Roll Distance.")]
		protected override double CFL()
		{
			double tipTangentLength = Math.Sqrt(KWP.RT(effectiveTipRadius) - KWP.RT(baseRadius));
			double rollDistance = workingCentreDistance * Math.Sin(workingTransversePressureAngle) - Math.Cos(CGM.MT(this)) / Math.Cos(CGM.MT(RIV)) * tipTangentLength;
			// The roll distance along the line of action, scaled by RIV.ZBV like the other motion
			// terms.
			return rollDistance * RIV.ZBV;
		}

		private double interferenceProfileShiftLimit
		{
			get
			{
				// With a zero sum of teeth the limit is set to 10.
				if (sumOfTeeth == 0)
				{
					return 10;
				}

				double limit = -MathFunctions.Involute(DVGT) * sumOfTeeth / Math.Tan(DVGT) / 2 - gearProfileShiftCoefficient * Math.Cos(RIV.MBO);
				return limit / Math.Cos(RIV.MBO);
			}
		}

		private double toothThicknessProfileShiftLimit => (-SYO * MathFunctions.Involute(DVGT) - 0.5 * MathFunctions.Pi) / (2 * Math.Tan(JBO));

		private double maximumTipRadius => Cache.LT<double>("maximumTipRadius", calculateMaximumTipRadius);

		/// <summary>
		/// Each failed check adds its message and returns, so only the first problem is reported.
		/// base.updateStatus runs only when every check here passes.
		/// </summary>
		protected override void updateStatus(HAL status)
		{
			if (PXL.P(status, this, x => x.RIV.JSFT.WNJT.ROXT).BT(-5, 5))
			{
				return;
			}

			if (sumOfTeeth > 0)
			{
				// A positive sum of teeth with RIV.AGY set is reported as too many cutter teeth.
				// The attached fix sets SYO to the gear's absolute tooth count.
				if (RIV.AGY)
				{
					var tooManyTeeth = PXL.ET(status, s_tooManyTeethForInternalGear);
					tooManyTeeth.YBRG = suggestNumberOfTeethForInternalGear;
					return;
				}

				// For the remaining positive-sum case, the coefficient must not fall below the
				// stricter of the thickness and interference limits.
				double minimum = Math.Max(toothThicknessProfileShiftLimit, interferenceProfileShiftLimit);
				if (PXL.P(status, this, x => x.WNJT).IsBelow(minimum, 1E-08))
				{
					return;
				}
			}
			else
			{
				// When the sum of teeth is not positive, the coefficient must lie between the
				// thickness limit and the interference limit.
				if (PXL.P(status, this, x => x.WNJT).IsBelow(toothThicknessProfileShiftLimit, 1E-08))
				{
					return;
				}

				if (PXL.P(status, this, x => x.WNJT).IsAbove(interferenceProfileShiftLimit, 1E-08))
				{
					return;
				}

			}

			if (isPointedTip)
			{
				// With a zero sum of teeth, the offered fix moves the root so the tip lands just
				// under the maximum tip radius.
				if (sumOfTeeth == 0)
				{
					var pointedWithoutTeethSum = PXL.ET(status, s_pointedTip);
					pointedWithoutTeethSum.YBRG = suggestRootForPointedTip;
					return;
				}

				var pointed = PXL.ET(status, s_pointedTip);
				if (!hasZeroToothSum)
				{
					pointed.YBRG = suggestDefaultProfileShiftCoefficient;
				}

				return;
			}

			if (MathFunctions.IsGreaterThan(workingCentreDistance - ASGT - OUQT / 2, 0, 1E-07, 0))
			{
				PXL.ET(status, s_insufficientTeethOnCutter);
			}

			base.updateStatus(status);
		}

		/// <summary>
		/// True when the uncapped tip radius reaches the radius where the flanks meet, so ASGT is
		/// being held at that cap.
		/// </summary>
		private bool isPointedTip => workingCentreDistance - OUQT / 2 >= maximumTipRadius;

		protected override double EFL(double s)
		{
			return double.NaN;
		}

		protected override double JFL(double intersectionPoint)
		{
			return double.NaN;
		}

		internal override double XFL()
		{
			return double.NaN;
		}

		/// <summary>
		/// Gives the KPV variable the HTML symbol ρ with subscript 0; every other variable keeps
		/// its own symbol.
		/// </summary>
		public String MUO(SFL p_variable)
		{
			if (p_variable.Name == YFL.MT(this, () => KPV))
				return "&rho;<sub>0</sub>";
			return p_variable.Symbol;
		}

		protected double calculatePressureAngle(double s, int derivativeNumber)
		{
			DGE funcToUse = DFL.DU(1);
			return funcToUse.LT(s, derivativeNumber);
		}

		/// <summary>
		/// Seen through EYM the cutter always reports as external.
		/// </summary>
		double EYM.RBO => m_numberOfTeeth;
		InternalExternalType EYM.QBO => InternalExternalType.External;
		double EYM.MBO => RIV.MBO;
		/// <summary>
		/// True when RIV.EBO and RIV.AGY agree. With AGY set this is RIV.EBO itself; otherwise it
		/// is its negation.
		/// </summary>
		bool EYM.EBO => RIV.EBO == RIV.AGY;

		public override double ACL(ToleranceExtents t)
		{
			var retVal = OUQT;

			// The nominal extent returns OUQT unchanged. Other extents add twice the gap between
			// the calculated and specified values: OUQT 5, specified 1.0 and calculated 1.2 give
			// 5.4.
			if (t == ToleranceExtents.Nominal)
			{
				return retVal;
			}

			var specified = OverridableBase<double>.ValueOf(RIV.JSFT.RCXT.JOXT);
			var calc = OverridableBase<double>.ValueOf(RIV.HRET.RCXT[QQG.TT(t)]);
			double adjusted = retVal + 2 * (calc - specified);
			return adjusted;
		}

		/// <summary>
		/// Transverse module times (π/2 + 2x·tan JBO), over the reference diameter, plus inv(DVGT).
		/// For x = 0, a module of 2 and a reference diameter of 40, the first term is 0.0785.
		/// </summary>
		private double calculateBaseThicknessHalfAngle()
		{
			return CGM.CT(this) * (MathFunctions.Pi / 2 + 2 * OverridableBase<double>.ValueOf(WNJT) * Math.Tan(JBO)) / CGM.RT(this) + MathFunctions.Involute(DVGT);
		}

		/// <summary>
		/// Uses the pressure angle whose involute equals the half-thickness angle, which is where
		/// the two flanks meet, and scales it onto the base radius.
		/// </summary>
		private double calculateMaximumTipRadius()
		{
			return Math.Sqrt(KWP.RT(Math.Tan(MathFunctions.InverseInvolute(baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius))) + 1) * baseRadius;
		}

		private IEnumerable<SPV> suggestNumberOfTeethForInternalGear()
		{
			return new SPV[]
			{
				PropertyFixes.Create(this, x => x.SYO, Math.Abs(RIV.SYO))
			};
		}

		private IEnumerable<SPV> suggestRootForPointedTip()
		{
			// The 1E-5 margin puts the resulting tip radius just below the maximum. For a = 50 and
			// a maximum tip radius of 48, this gives 4.00002.
			double rootDiameter = (workingCentreDistance - maximumTipRadius + 1E-05) * 2;
			// When RIV.UVFT is set, the fix targets the gear's RIV.CWHT. Otherwise the diameter is
			// converted by FMXT and applied to HBHT.
			if (RIV.UVFT)
			{
				return new SPV[]
				{
					PropertyFixes.Create(RIV, x => x.CWHT, new Overridable<double>(rootDiameter))
				};
			}

			double specification = FMXT(rootDiameter);
			return new SPV[]
			{
				PropertyFixes.Create(this, x => x.HBHT, new Overridable<double>(specification, true, null, null))
			};
		}

		private IEnumerable<SPV> suggestDefaultProfileShiftCoefficient()
		{
			return new SPV[]
			{
				PropertyFixes.Create(this, x => x.WNJT, new Overridable<double>(defaultProfileShiftCoefficient(), true, null, null))
			};
		}
	}
}
