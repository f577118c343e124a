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
	[Description("Cylindrical Gear Pinion Type Cutter")]
	public sealed class PinionTypeCutter : CuttingTool, ICustomSymbolProvider, IToolWithToothCount
	{
		[AutoRegisterProperty("NumberOfTeeth")]
		private int m_numberOfTeeth = 20;

		[AutoRegisterProperty("ProfileShiftCoefficient")]
		private Overridable<double> m_profileShiftCoefficient = new Overridable<double>();

		public PinionTypeCutter(System.Xml.XmlElement node, CylindricalGearDesign gearDesign) : base(node, gearDesign)
		{
		}

		public PinionTypeCutter(PinionTypeCutterInputs inputs) : base(inputs.gear)
		{
			m_numberOfTeeth = gear.isInternal ? Math.Max(m_numberOfTeeth, gear.numberOfTeeth / 2) : m_numberOfTeeth;
			if(gear.isInternal)
			{
				numberOfTeeth = Math.Min(Math.Max(10, gear.numberOfTeeth - 5), 39);
			}
			else
			{
				numberOfTeeth = 10000;
			}

			edgeRadius = inputs.edgeRadiusFactor * inputs.moduleTransverse;
			// Cached geometry depends on the edge radius just set. The cache is left alone while
			// the design is loading.
			if (!gear.designState.isLoading)
			{
				Cache.Clear();
			}

			rootSpecification = new Overridable<double>(OverridableBase<double>.ValueOf(inputs.rootSpecification), true, null, null);
			toolTipSpecification = inputs.toolTipSpecification;

			if (gear.isInternal)
			{
				// Add cutter teeth until the tip is wide enough to hold the requested edge radius
				// (edge radius factor times module). The count stops at one fewer than the gear,
				// because the setter rejects more teeth than an internal gear has.
				while (maximumEdgeRadius < inputs.edgeRadiusFactor * inputs.moduleTransverse && numberOfTeeth < (gear.numberOfTeeth - 1))
				{
					numberOfTeeth++;
				}
			}
		}

		private static readonly TranslatableString0Parameters s_tooManyTeethForInternalGear = "Pinion Type Cutter has too many teeth for internal gear.";
		private static readonly TranslatableString0Parameters s_cutterInterference = "Cutter interference on gear tip.";
		private static readonly TranslatableString0Parameters s_insufficientTeethOnCutter = "Insufficient Teeth on Pinion Type Cutter.";
		private static readonly TranslatableString0Parameters s_pointedTip = "Pinion Type Cutter has a pointed tip.";

		private double gearProfileShiftCoefficient => OverridableBase<double>.ValueOf(gear.inputTolerances.profileShiftCoefficient[ToleranceTable.ConvertToRowColumn(toleranceExtent)]);

		[Description(
			"The number of teeth of the pinion type cutter. For internal gears this value must be less than the number of teeth of the gear.")]
		public int numberOfTeeth
		{
			get => m_numberOfTeeth;
			set
			{
				// The count must be positive. Pitch and base geometry divide by it.
				if (value <= 0)
				{
					throw new InvalidOperationException("Number of teeth must be greater than 0.");
				}

				// An equal count is still allowed here. It gives a zero tooth sum, which is
				// handled as a special case elsewhere.
				if (gear.isInternal && gear.numberOfTeeth < value)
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
		public double addendum
		{
			// Tip height above the reference circle, in modules, minus the profile shift. Example:
			// m=2, d=40, tip radius 22.5, x=0.25 gives (22.5-20)/2-0.25 = 1.0.
			get => (tipRadius - referenceDiameter / 2) / moduleTransverse - OverridableBase<double>.ValueOf(profileShiftCoefficient);
			set
			{
				// Inverse of the getter. Tip radius = d/2 + (h+x)·m, and the gear root diameter
				// that produces it is 2a - 2·tip radius. The result is stored as a root
				// specification, not as an addendum.
				var rootDiameter = 2 * workingCentreDistance - ((value + OverridableBase<double>.ValueOf(profileShiftCoefficient)) * moduleTransverse * 2 + referenceDiameter);
				var specification = rootSpecificationFor(rootDiameter);
				rootSpecification = new Overridable<double>(specification, true, null, null);
			}
		}

		[CalculatedProperty("Nominal Dedendum Factor", MeasurementType.Unitless)]
		[Description(
			"This is the Dedendum Factor for the reference circle where the circular tooth thickness of the tool equals half the circular pitch. This reference circle is different to the standard reference circle when the cutter addendum modification coefficient is non zero. See e.g. AGMA 908-B89.")]
		public double dedendum
		{
			get
			{
				// The cutter root lies opposite the gear tip across the working centre distance.
				var cutterRootRadius = workingCentreDistance - gearTipDiameter / 2;
				return (referenceDiameter / 2 - cutterRootRadius) / moduleTransverse +
				       OverridableBase<double>.ValueOf(profileShiftCoefficient);
			}
		}

		public Overridable<double> profileShiftCoefficient
		{
			get
			{
				// With a zero tooth sum, the coefficient is fixed to the negated gear coefficient
				// and cannot be overridden. readOnlyProperties reports it as read-only for the
				// same case.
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
				// Skipping an equal value avoids a needless change notification.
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

		public double workingTransversePressureAngle => workingTransversePressureAngleFor(toleranceExtent);

		private double workingTransversePressureAngleFor(ToleranceExtents toleranceExtent)
		{
			return Cache.GetOrCalculate($"workingTransversePressureAngleFor{toleranceExtent}", () =>
			{
				if (sumOfTeeth == 0)
				{
					return transversePressureAngle;
				}

				// inv(αw) = 2(x0+x)·tanα/(z0+z) + inv(α). The gear tooth count is signed, so for
				// internal gears the sum can be zero or negative.
				var involuteOfWorkingAngle = 2 * (profileShiftCoefficientFor(ThicknessType.ProfileShiftCoefficient, toleranceExtent) + OverridableBase<double>.ValueOf(profileShiftCoefficient)) *
				                             Math.Tan(pressureAngle) / sumOfTeeth +
				                             MathFunctions.Involute(transversePressureAngle);
				return MathFunctions.InverseInvolute(involuteOfWorkingAngle);
			});
		}

		public double workingCentreDistance => workingCentreDistanceFor(toleranceExtent);

		private double workingCentreDistanceFor(ToleranceExtents toleranceExtent)
		{
			if (gear == null)
			{
				return double.NaN;
			}

			if (sumOfTeeth == 0)
			{
				return 0;
			}

			// a = (rb0 + rb)/cos(αw). The sign follows the sign of cos(αw) and of the base radii.
			var centreDistance = (baseRadius + gear.baseRadius) / Math.Cos(workingTransversePressureAngleFor(toleranceExtent));
			return centreDistance;
		}

		private int sumOfTeeth
		{
			get
			{
				if (gear == null)
				{
					return 0;
				}

				return numberOfTeeth + (int)gear.signedNumberOfTeeth;
			}
		}

		private double baseDiameter => ToothCountToolCalculations.BaseDiameter(this);
		private double baseRadius => ToothCountToolCalculations.BaseRadius(this);
		private double referenceDiameter => ToothCountToolCalculations.ReferenceDiameter(this);
		private double transverseModule => ToothCountToolCalculations.TransverseModule(this);

		private double effectiveTipDiameter => effectiveTipRadius * 2;
		/// <summary>
		/// Radius reached by going along the tangent from the edge-round centre to the base circle
		/// and then one edge radius further.
		/// </summary>
		private double effectiveTipRadius => Math.Sqrt(KWP.RT(MathFunctions.PythagoreanLeg(tipRadius - edgeRadius, baseRadius) + edgeRadius) + KWP.RT(baseRadius));

		/// <summary>
		/// The tip is limited by two things: the gear root it has to reach across the centre
		/// distance, and the radius at which the tooth comes to a point.
		/// </summary>
		public double tipRadius => Math.Min(workingCentreDistance - 0.5 * gearRootDiameter, maximumTipRadius);

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				foreach (var property in base.readOnlyProperties)
				{
					yield return property;
				}

				if (hasZeroToothSum)
				{
					yield return () => profileShiftCoefficient;
				}

				yield return () => addendum;
			}
		}

		[Browsable(false)]
		public override double residualFilletUndercut
		{
			get => 0;
			set => throw new InvalidOperationException(
				"Residual fillet undercut cannot be specified for pinion type cutters.");
		}

		private bool hasZeroToothSum => (sumOfTeeth == 0 && gear.isInternal);

		protected override double CalculateMaximumCutterTeethThickness()
		{
			var deltaH = tipRadius - baseRadius;
			// Solve for the depth h below the tip at which the tooth half thickness closes to
			// zero, within (1e-8, tip-base]. A failed solve counts as 0, and the result is never
			// below 1e-6.
			IRN nr = new IRN(new CRN(calculateThickness), new DoubleRange(1E-8, tipRadius - baseRadius), 1E-09, 1E-09);
			double maxAngle = nr.FU();
			if (double.IsNaN(maxAngle))
			{
				maxAngle = 0;
			}

			return Math.Max(1E-06, Math.Min(maxAngle, deltaH));
		}

		private double calculateThickness(double h, params object[] arguments)
		{
			// h is measured inward from the tip radius. The pressure angle is the one at radius
			// tip-h.
			var pressureAngle = Math.Acos(baseRadius / (tipRadius - h));
			var tanAngle = Math.Tan(pressureAngle);
			var minusB = baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius;
			var tanDeltaX = tanAngle - pressureAngle - (minusB - h / baseRadius);
			return tanDeltaX;
		}

		public override ExternalInternalCutter getSidewaysCutter(double extraPressureAngle)
		{
			var cutter = ManualObjectConstructor.constructManualObject<ExternalInternalCutter>();
			cutter.numberOfTeeth = numberOfTeeth;
			cutter.moduleTransverse = moduleTransverse;
			cutter.pressureAngle = pressureAngle;
			cutter.helixAngle = gear.helixAngle;
			cutter.hand = gear.isRightHanded ? Hand.Right : Hand.Left;
			cutter.inputTolerances.profileShiftCoefficient.nominal = new Overridable<double>(profileShiftCoefficient.Value, true, null, null);
			cutter.cutterEdgeType = ShaperEdgeTypes.SingleCircle;
			cutter.edgeRadius = isPointedTip ? 1E-06 : edgeRadius;
			cutter.addendumFactor = addendum;
			cutter.dedendumFactor = dedendum;
			if (residualFilletUndercut > 0)
			{
				cutter.hasNegativeFilletBelowRadius = true;
				cutter.negativeFilletBelowRadius = specifiedResidualFilletUndercut;
			}

			return cutter;
		}

		protected override FlankInformation calculateSideWallSharedInformation()
		{
			if (sumOfTeeth == 0)
			{
				if (residualFilletUndercut == 0)
				{
					// Zero tooth sum: the sidewall is built from the tip curve's end point and the
					// gear flank half angle. There is no generating motion in this case.
					return new SidewallInfo(cutterTipCurve.endPoint.Magnitude * -2, cutterTipCurve.getEndAngle(), ToothCountToolCalculations.FlankHalfAngle(gear, thicknessSpecification));
				}

				throw new NotSupportedException();
			}

			return base.calculateSideWallSharedInformation();
		}

		protected override double CalculateCuttingDepth()
		{
			var depth = gear.signFactor * Math.Sqrt(KWP.RT(2 * workingCentreDistance * Math.Sin(workingTransversePressureAngle) - MathFunctions.PythagoreanLeg(effectiveTipDiameter, baseDiameter)) + KWP.RT(gear.cuttingStroke));
			return depth;
		}

		private double baseThicknessHalfAngle => Cache.GetOrCalculate<double>("BaseTransverseThicknessHalfAngle", calculateBaseThicknessHalfAngle);

		private double gearWorkingPitchRadius
		{
			get
			{
				double radius = workingCentreDistance * gear.numberOfTeeth / sumOfTeeth;
				return radius;
			}
		}

		private double cutterWorkingPitchRadius
		{
			get
			{
				double radius = workingCentreDistance * numberOfTeeth / sumOfTeeth;
				return radius;
			}
		}

		private double residualFilletUndercutRollLength => residualFilletUndercut / Math.Cos(gear.helixAngle);

		protected override Curve cutterTipCurve
		{
			get
			{
				Curve tipCurve;
				if (!Cache.TryGetValue("CutterTip", out tipCurve))
				{
					double radius = edgeRadius;
					double edgeCentreRadius = tipRadius - radius;
					double tangentLength = MathFunctions.PythagoreanLeg(edgeCentreRadius, baseRadius);
					double tangentRatio = tangentLength / baseRadius;
					double rollAngle = (tangentLength + radius) / baseRadius;
					double centreAngle = Math.Atan(tangentRatio);
					double halfThicknessAngle = baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius;
					double edgeCentreAngle = centreAngle - rollAngle + halfThicknessAngle;
					// Edge-round centre placed from the y axis, rotated by the involute roll and
					// half thickness angles.
					Point2D edgeCentre = HZP.PT(new Point2D(0, edgeCentreRadius), -edgeCentreAngle);
					double tipX = MathFunctions.Pi / 2 - (rollAngle - halfThicknessAngle);
					IZM retVal;
					if (isZeroTopLand || residualFilletUndercut > 0)
					{
						var sinPressureAngle = cutterWorkingPitchRadius / edgeCentreRadius;
						if (sumOfTeeth == 0)
						{
							// Zero tooth sum: the round is followed by a straight flank in the
							// direction of its end tangent.
							tipX = MathFunctions.Pi / 2 - 1E-09;
							var curveList = new List<GSM>();
							var topCurve = new IZM(edgeCentre, radius, new JNP(MathFunctions.Pi / 2 - edgeCentreAngle, MathFunctions.Pi / 2 - tipX, false));
							curveList.Add(topCurve);
							var prevEndPoint = topCurve.JR;
							var flankLength = addendum + dedendum;
							var flankVector = Point2D.Multiply(flankLength, topCurve.LQ(topCurve.TRange.Max).LUUG());
							curveList.Add(QTE.WA(prevEndPoint, flankVector));
							var returnValue = new HHE(curveList.ToArray());
							Cache["CutterTip"] = returnValue;
							return returnValue;
						}
						else if(sinPressureAngle < 1.0)
						{
							// End the tip round where it reaches the working pitch radius, capped
							// at π/2. The 1e-9 keeps the arc end just short of the cap.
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

					if (sumOfTeeth != 0 &&
					    residualFilletUndercut > 0)
					{
						// Angle from the triangle with sides gear tip radius, cutter tip radius
						// and centre distance. It marks where the gear tip meets the cutter tip
						// circle.
						double contactLimitAngle = MathFunctions.AngleFromSides(gearTipDiameter / 2, tipRadius, Math.Abs(workingCentreDistance));
						if (gear.isInternal)
						{
							// For internal gears a NaN is treated as 0 before the supplement is
							// taken, so the limit becomes π.
							if (double.IsNaN(contactLimitAngle))
							{
								contactLimitAngle = 0;
							}

							contactLimitAngle = Math.PI - contactLimitAngle;
						}

						double spinAngleAtTip = gear.signFactor * calculateSpinAngle(retVal.TRange.Max, 0);
						// A tangent fillet toward the involute is added only when contact
						// continues past the angle at which the round ends.
						if (contactLimitAngle > spinAngleAtTip)
						{
							var topCurvePoint = retVal.endPoint;
							var endTangent = retVal.tangentAt(retVal.TRange.Max);
							var topCurveAngle = calculatePressureAngle(retVal.TRange.Max, 0);
							var yIntercept = (cutterWorkingPitchRadius * Math.Cos(contactLimitAngle) - topCurvePoint.X * Math.Sin(topCurveAngle) +
							                  topCurvePoint.Y * Math.Cos(topCurveAngle)) /
							                 (endTangent.X * Math.Sin(topCurveAngle) -
							                  endTangent.Y * Math.Cos(topCurveAngle));
							tipCurve = TangentFillet.Construct(retVal,
								Point2D.Add(topCurvePoint, Point2D.Multiply(yIntercept, endTangent)),
								new YHE(baseRadius, MathFunctions.Pi / 2 - baseThicknessHalfAngle));
							Cache["CutterTip"] = tipCurve;
						}
					}
				}

				return tipCurve;
			}
		}

		protected override CuttingMotionTransformation cuttingMotionTransformation
		{
			get
			{
				CuttingMotionTransformation retVal;
				if (!Cache.TryGetValue("CuttingMotionTransformation", out retVal))
				{
					if (sumOfTeeth == 0)
					{
						// The generating motion is undefined for a zero tooth sum, where the
						// working pitch radius divides by zero.
						throw new InvalidOperationException();
					}

					retVal = new CuttingMotionTransformation();
					Vector3D spinAxis = Vector3D.UnitZ;
					retVal.toolMovement = new RotationAboutAxis(ref spinAxis, new HGE(calculateSpinAngle));
					retVal.gearMovement = new HGE(gearSpinAngle);
					Point3D cutterCenter;
					if (gear.isInternal)
					{
						cutterCenter = new Point3D(0, Math.Abs(workingCentreDistance), 0);
						retVal.toolPlacement = new FixedTransformation(new TransformationMatrix(ref cutterCenter));
					}
					else
					{
						cutterCenter = new Point3D(0, Math.Abs(workingCentreDistance), 0);
						// The external cutter is reflected in X and Y so that it faces the gear
						// across the centre line.
						retVal.toolPlacement = new FixedTransformation(TransformationMatrix.Multiply(new TransformationMatrix(ref cutterCenter), TransformationMatrix.Reflection(new Axis[] { Axis.X, Axis.Y })));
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
			var returnValue = calculateDeltaEpsilon(s, derivativeNumber) + calculatePressureAngle(s, derivativeNumber);
			if (derivativeNumber == 0)
			{
				// The π/2 offset applies only to the value. Its derivatives are zero.
				returnValue -= Math.PI / 2;
			}
			return returnValue;
		}

		private double calculateCosDeltaEpsilon(double s, int derivativeNumber)
		{
			double returnValue = (DGE.DG(cutterTipCurve.UK, new TGE(new HGE(calculatePressureAngle)).GD()).LT(s, derivativeNumber)
			                      - DGE.DG(cutterTipCurve.JK, new TGE(new HGE(calculatePressureAngle)).DD()).LT(s, derivativeNumber)) / cutterWorkingPitchRadius;
			return returnValue;
		}

		private double calculateDeltaEpsilon(double s, int derivativeNumber)
		{
			if (derivativeNumber == 0)
			{
				// For the first and higher derivatives, d/ds acos(u) = -u'/sin(acos u), evaluated
				// one order lower.
				return Math.Acos(calculateCosDeltaEpsilon(s, derivativeNumber));
			}

			return -DGE.UG(
					new TGE(new HGE(calculateCosDeltaEpsilon)).Derivative,
					new TGE(new HGE(calculateDeltaEpsilon)).GD())
				.LT(s, derivativeNumber - 1);
		}

		protected override double gearSpinAngle(double s, int derivativeNumber)
		{
			// The gear turns by the ratio z0/z of the cutter spin. For external gears, the offset
			// πm/(2r) shifts by half a pitch, so a space rather than a tooth sits on the centre
			// line.
			double returnValue = gear.signFactor * calculateSpinAngle(s, derivativeNumber) * numberOfTeeth / gear.numberOfTeeth;
			if (derivativeNumber == 0 && !gear.isInternal)
			{
				returnValue -= Math.PI * transverseModule / 2 / gear.referenceRadius;
			}

			return returnValue;
		}

		[LHV("ISO 21771:2007", "131", CallemexNote = "Use the standard equation rearranged using equation 17 to get the result in Roll Distance.")]
		protected override double calculateRollDistance()
		{
			double tipTangentLength = Math.Sqrt(KWP.RT(effectiveTipRadius) - KWP.RT(baseRadius));
			// Tip tangent length scaled by the roll ratio, subtracted from the path a·sin(αw).
			double rollDistance = workingCentreDistance * Math.Sin(workingTransversePressureAngle) - ToothCountToolCalculations.RollRatio(this) * tipTangentLength;
			return rollDistance * gear.signFactor;
		}

		private double interferenceProfileShiftLimit
		{
			get
			{
				if (sumOfTeeth == 0)
				{
					// Zero tooth sum: the value is large enough that the upper-limit check does
					// not fire.
					return 10;
				}

				// Shift below which cutter tip interference starts, given the gear's own
				// coefficient. It is corrected for helix angle through cos β.
				double limit = -MathFunctions.Involute(transversePressureAngle) * sumOfTeeth / Math.Tan(transversePressureAngle) / 2 - gearProfileShiftCoefficient * Math.Cos(gear.helixAngle);
				return limit / Math.Cos(gear.helixAngle);
			}
		}

		/// <summary>
		/// Shift below which the cutter tooth thickness at its reference circle is not positive.
		/// </summary>
		private double toothThicknessProfileShiftLimit => (-numberOfTeeth * MathFunctions.Involute(transversePressureAngle) - 0.5 * MathFunctions.Pi) / (2 * Math.Tan(pressureAngle));

		private double maximumTipRadius => Cache.GetOrCalculate<double>("maximumTipRadius", calculateMaximumTipRadius);

		protected override void updateStatus(StatusReport status)
		{
			// Coefficients outside ±5 stop all further checks.
			if (PXL.P(status, this, x => x.gear.inputTolerances.profileShiftCoefficient.nominal).IsOutsideRange(-5, 5))
			{
				return;
			}

			// A positive sum for an internal gear means the cutter has at least as many teeth as
			// the gear.
			if (sumOfTeeth > 0)
			{
				if (gear.isInternal)
				{
					var tooManyTeeth = PXL.ET(status, s_tooManyTeethForInternalGear);
					tooManyTeeth.getSuggestions = suggestNumberOfTeethForInternalGear;
					return;
				}

				double minimum = Math.Max(toothThicknessProfileShiftLimit, interferenceProfileShiftLimit);
				if (PXL.P(status, this, x => x.profileShiftCoefficient).IsBelow(minimum, 1E-08))
				{
					return;
				}
			}
			else
			{
				if (PXL.P(status, this, x => x.profileShiftCoefficient).IsBelow(toothThicknessProfileShiftLimit, 1E-08))
				{
					return;
				}

				if (PXL.P(status, this, x => x.profileShiftCoefficient).IsAbove(interferenceProfileShiftLimit, 1E-08))
				{
					return;
				}

				if (sumOfTeeth != 0 && Math.Abs(workingCentreDistance) < gear.minimumCentreDistance)
				{
					PXL.JT(status, s_cutterInterference);
					return;
				}
			}

			if (isPointedTip)
			{
				if (sumOfTeeth == 0)
				{
					var pointedWithoutTeethSum = PXL.ET(status, s_pointedTip);
					pointedWithoutTeethSum.getSuggestions = suggestRootForPointedTip;
					return;
				}

				var pointed = PXL.ET(status, s_pointedTip);
				if (!hasZeroToothSum)
				{
					pointed.getSuggestions = suggestDefaultProfileShiftCoefficient;
				}

				return;
			}

			// A gap between the cutter tip and the gear root means the cutter cannot reach the
			// specified root.
			if (MathFunctions.IsGreaterThan(workingCentreDistance - tipRadius - gearRootDiameter / 2, 0, 1E-07, 0))
			{
				PXL.ET(status, s_insufficientTeethOnCutter);
			}

			base.updateStatus(status);
		}

		/// <summary>
		/// Reaching the root would need a tip at or beyond the radius where the flanks meet.
		/// </summary>
		private bool isPointedTip => workingCentreDistance - gearRootDiameter / 2 >= maximumTipRadius;

		protected override double FilletThicknessAtHeight(double s)
		{
			return double.NaN;
		}

		protected override double gearThicknessAtIntersectionPoint(double intersectionPoint)
		{
			return double.NaN;
		}

		internal override double FilletThicknessAtTip()
		{
			return double.NaN;
		}

		public String getSymbol(CalculatedPropertyAttribute p_variable)
		{
			if (p_variable.Name == MemberNameProvider.NameOf(this, () => edgeRadius))
				return "&rho;<sub>0</sub>";
			return p_variable.Symbol;
		}

		protected double calculatePressureAngle(double s, int derivativeNumber)
		{
			DGE funcToUse = cutterTipCurve.DU(1);
			return funcToUse.LT(s, derivativeNumber);
		}

		double IToolWithToothCount.numberOfTeeth => m_numberOfTeeth;
		InternalExternalType IToolWithToothCount.internalExternalType => InternalExternalType.External;
		double IToolWithToothCount.helixAngle => gear.helixAngle;
		/// <summary>
		/// For internal gears the cutter has the same hand as the gear. For external gears it has
		/// the opposite hand.
		/// </summary>
		bool IToolWithToothCount.isRightHanded => gear.isRightHanded == gear.isInternal;

		public override double getCenterLineFilletRadiusLimitFor(Gears.GearDesigns.Cylindrical.ToleranceExtents t)
		{
			var retVal = gearRootDiameter;

			if (t == ToleranceExtents.Target)
			{
				return retVal;
			}

			var specified = OverridableBase<double>.ValueOf(gear.inputTolerances.radialRootOffset.specified);
			var calc = OverridableBase<double>.ValueOf(gear.toleranceResults.radialRootOffset[ToleranceTable.ConvertToRowColumn(t)]);
			// The radial offset acts on the radius, so the diameter shifts by twice the
			// difference.
			double adjusted = retVal + 2 * (calc - specified);
			return adjusted;
		}

		private double calculateBaseThicknessHalfAngle()
		{
			return ToothCountToolCalculations.BaseThicknessHalfAngle(this, ToothCountToolCalculations.TransverseThickness(this, OverridableBase<double>.ValueOf(profileShiftCoefficient)));
		}

		private double calculateMaximumTipRadius()
		{
			// rmax = rb·√(tan²α+1) = rb/cosα, where inv α equals the half thickness angle
			// (including undercut) at the base circle.
			return Math.Sqrt(KWP.RT(Math.Tan(MathFunctions.InverseInvolute(baseThicknessHalfAngle + residualFilletUndercutRollLength / baseRadius))) + 1) * baseRadius;
		}

		private IEnumerable<SPV> suggestNumberOfTeethForInternalGear()
		{
			return new XSV[]
			{
				Suggestions.SetValue(this, x => x.numberOfTeeth, Math.Abs(gear.numberOfTeeth))
			};
		}

		private IEnumerable<SPV> suggestRootForPointedTip()
		{
			// The 1e-5 margin keeps the suggested root just inside the pointed-tip limit.
			double rootDiameter = (workingCentreDistance - maximumTipRadius + 1E-05) * 2;
			if (gear.isRootDiameterSpecified)
			{
				return new XSV[]
				{
					Suggestions.SetValue(gear, x => x.rootDiameter, rootDiameter)
				};
			}

			double specification = rootSpecificationFor(rootDiameter);
			return new XSV[]
			{
				Suggestions.SetValue(this, x => x.rootSpecification, new Overridable<double>(specification, true, null, null))
			};
		}

		private IEnumerable<SPV> suggestDefaultProfileShiftCoefficient()
		{
			return new XSV[]
			{
				Suggestions.SetValue(this, x => x.profileShiftCoefficient, new Overridable<double>(defaultProfileShiftCoefficient(), true, null, null))
			};
		}
	}
}
