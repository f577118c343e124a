using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// A pinion type (shaper) cutter that generates the gear: an involute tool of SYO teeth with
    /// the gear's module, pressure angle and helix, whose tip is rounded by the edge radius. It
    /// meshes with the gear at the working centre distance of the profile shift sum (ISO 21771).
    /// </summary>
    [Description("Cylindrical Gear Pinion Type Cutter")]
    public sealed class AUM : WSU
    {
        [BJV("NumberOfTeeth")]
        private int numberOfTeeth = 20;

        [BJV("ProfileShiftCoefficient")]
        private Overridable<double> profileShiftCoefficient = new Overridable<double>();

        public AUM(XmlElement P, DZU TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// A cutter for the rack's gear, with the rack's edge radius factor, dedendum and
        /// addendum. An external gear gets 10000 teeth, which cut almost as the rack does; an
        /// internal gear gets 5 fewer teeth than it has, kept within 10 to 39, and more while
        /// the tip is too narrow for the edge radius.
        /// </summary>
        public AUM(PDM P)
            : base(P.RIV)
        {
            numberOfTeeth = RIV.AGY ? Math.Min(Math.Max(10, RIV.SYO - 5), 39) : 10000;
            double edgeRadiusFactor = P.ADXT.Value;
            ADXT = new Overridable<double>(edgeRadiusFactor);
            HBHT = new Overridable<double>(P.HBHT.Value, true);
            ZYHT = P.ZYHT;
            if (RIV.AGY)
            {
                while (WDXT < edgeRadiusFactor * UBO && SYO < RIV.SYO - 1)
                {
                    SYO++;
                }
            }
        }

        [Description("The number of teeth of the pinion type cutter. For internal gears this value must be less than the number of teeth of the gear.")]
        public int SYO
        {
            get => numberOfTeeth;
            set
            {
                if (value <= 0)
                {
                    throw new InvalidOperationException("Number of teeth must be greater than 0.");
                }

                // An equal count is allowed: it gives a zero tooth sum.
                if (RIV.AGY && RIV.SYO < value)
                {
                    throw new InvalidOperationException("For an internal gear the Pinion Type Cutter must have fewer teeth than the gear.");
                }

                numberOfTeeth = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Profile shift coefficient x0 of the cutter; by default the gear's, negated. With a zero
        /// tooth sum it is always that default.
        /// </summary>
        public Overridable<double> WNJT
        {
            get
            {
                if (HasZeroToothSum)
                {
                    return new Overridable<double>(-GearProfileShift, true) { AllowOverrideStateToBeUserSpecified = false };
                }

                profileShiftCoefficient.SetCalculatedValue(-GearProfileShift, "Default");
                return profileShiftCoefficient;
            }
            set
            {
                if (value.IsEqualTo(profileShiftCoefficient))
                {
                    return;
                }

                profileShiftCoefficient = value;
                onPropertyChanged();
            }
        }

        [Description("This is the Addendum Factor for the reference circle where the circular tooth thickness of the tool equals half the circular pitch. This reference circle is different to the standard reference circle when the cutter addendum modification coefficient is non zero. See e.g. AGMA 908-B89.")]
        public double MZXT => (ASGT - ReferenceDiameter / 2) / TransverseModule - WNJT.Value;

        /// <summary>
        /// The cutter root lies opposite the gear tip across the working centre distance.
        /// </summary>
        private double DedendumFactor => (ReferenceDiameter / 2 - (WorkingCentreDistance - NUQT / 2)) / TransverseModule + WNJT.Value;

        /// <summary>
        /// Tip radius: as far as the gear root across the centre distance, but not past the
        /// radius where the tooth comes to a point.
        /// </summary>
        public double ASGT => Math.Min(WorkingCentreDistance - 0.5 * OUQT, MaximumTipRadius);

        [Browsable(false)]
        public override double JCL
        {
            get => 0;
            set => throw new InvalidOperationException("Residual fillet undercut cannot be specified for pinion type cutters.");
        }

        private double GearProfileShift => OverridableBase<double>.TGUG(RIV.JSFT.WNJT[QQG.TT(VCL)]);

        /// <summary>
        /// z0 + z with the gear's count signed (negative for an internal gear).
        /// </summary>
        private int ToothSum => RIV == null ? 0 : SYO + (int)RIV.QHTT;

        private bool HasZeroToothSum => ToothSum == 0 && RIV.AGY;

        private double TransverseModule => CGM.CT(UBO, RIV.MBO);

        private double ReferenceDiameter => SYO * TransverseModule;

        private double BaseRadius => CGM.GT(ReferenceDiameter, DVGT);

        /// <summary>
        /// Half the tooth's angle at the base circle: s_t0 / d0 + inv α_t, s_t0 = m_t (π/2 + 2 x0 tan α_n).
        /// </summary>
        private double BaseHalfAngle => Cache.LT<double>("BaseTransverseThicknessHalfAngle",
            () => TransverseModule * (XBP.FT / 2 + 2 * WNJT.Value * Math.Tan(JBO)) / ReferenceDiameter + XBP.NU(DVGT));

        /// <summary>
        /// inv α_w = 2 (x + x0) tan α_n / (z + z0) + inv α_t.
        /// </summary>
        private double WorkingPressureAngle => Cache.LT<double>("WorkingTransversePressureAngle", () =>
            ToothSum == 0 ? DVGT : XBP.LU(2 * (PMXT(ThicknessType.ProfileShiftCoefficient, VCL) + WNJT.Value) * Math.Tan(JBO) / ToothSum + XBP.NU(DVGT)));

        /// <summary>
        /// a = (r_b0 + r_b) / cos α_w, signed as the base radii are.
        /// </summary>
        private double WorkingCentreDistance
        {
            get
            {
                if (RIV == null)
                {
                    return double.NaN;
                }

                return ToothSum == 0 ? 0 : (BaseRadius + RIV.DGTT) / Math.Cos(WorkingPressureAngle);
            }
        }

        private double CutterPitchRadius => WorkingCentreDistance * SYO / ToothSum;

        /// <summary>
        /// Radius of the involute point where the edge round meets the flank.
        /// </summary>
        private double EffectiveTipRadius => XBP.YT(Math.Sqrt(KWP.RT(ASGT - KPV) - KWP.RT(BaseRadius)) + KPV, BaseRadius);

        /// <summary>
        /// r_b0 / cos α where inv α is the base half angle: where the flanks meet.
        /// </summary>
        private double MaximumTipRadius => Cache.LT<double>("maximumTipRadius", () => BaseRadius / Math.Cos(XBP.LU(BaseHalfAngle)));

        private bool IsPointedTip => WorkingCentreDistance - OUQT / 2 >= MaximumTipRadius;

        /// <summary>
        /// The largest edge radius: the depth below the tip at which the half thickness angle,
        /// times the base radius, equals that depth.
        /// </summary>
        protected override double GFL()
        {
            double tipRadius = ASGT;
            double depth = tipRadius - BaseRadius;
            CRN function = (h, arguments) =>
            {
                double angle = Math.Acos(BaseRadius / (tipRadius - h));
                return XBP.NU(angle) - (BaseHalfAngle - h / BaseRadius);
            };
            double limit = new IRN(function, new DoubleRange(1e-8, depth), 1e-9, 1e-9).FU();
            if (double.IsNaN(limit))
            {
                limit = 0;
            }

            return Math.Max(1e-6, Math.Min(limit, depth));
        }

        protected override GSM DFL => Cache.LT<GSM>("CutterTip", CalculateCutterTip);

        /// <summary>
        /// The round of the right tip corner of the tooth on the y axis, from the tip circle to
        /// where it meets the involute; with a zero tooth sum, the round and a straight flank along
        /// its end tangent.
        /// </summary>
        private GSM CalculateCutterTip()
        {
            double radius = KPV;
            double centreRadius = ASGT - radius;
            double tangentLength = Math.Sqrt(KWP.RT(centreRadius) - KWP.RT(BaseRadius));
            double rollAngle = (tangentLength + radius) / BaseRadius;
            double centreTurn = Math.Atan(tangentLength / BaseRadius) - rollAngle + BaseHalfAngle;
            UZP centre = HZP.PT(new UZP(0, centreRadius), -centreTurn);
            if (ToothSum == 0)
            {
                var round = new IZM(centre, radius, new JNP(XBP.FT / 2 - centreTurn, 1e-9, false));
                UZP flank = UZP.SOIT((MZXT + DedendumFactor) * TransverseModule, round.LQ(round.TRange.Max).LUUG());
                return new HHE(round, QTE.WA(round.JR, flank));
            }

            return new IZM(centre, radius, new JNP(XBP.FT / 2 - centreTurn, rollAngle - BaseHalfAngle, false));
        }

        /// <summary>
        /// The cutter turns about its axis by the spin angle while the gear turns through MFL;
        /// the cutter stands at the working centre distance on the y axis, turned half a
        /// revolution to face an external gear.
        /// </summary>
        protected override FRD UFL => Cache.LT<FRD>("CuttingMotionTransformation", () =>
        {
            if (ToothSum == 0)
            {
                // The working pitch radius divides by the tooth sum.
                throw new InvalidOperationException("The generating motion is undefined for a zero tooth sum.");
            }

            double[,] turn = RIV.AGY
                ? new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }
                : new double[,] { { -1, 0, 0 }, { 0, -1, 0 }, { 0, 0, 1 } };
            return new FRD
            {
                CT = new KGE(EZP.ZVOT, new HGE(SpinAngle)),
                FT = new WTE(new BBP(turn, new QZP(0, Math.Abs(WorkingCentreDistance), 0))),
                RT = MFL,
            };
        });

        /// <summary>
        /// The cutter's turn when the tip point at the parameter is in contact: its normal there
        /// passes through the pitch point, which after the turn σ stands at (0, r_w0) in the
        /// cutter's frame. With θ the tangent angle, sin(σ + θ) = (p · t) / r_w0, and cos(σ + θ)
        /// takes the sign of p · n, the crossing of the pitch circle nearer the point.
        /// </summary>
        private double SpinAngle(double P, int TT)
        {
            if (ToothSum == 0)
            {
                return 0;
            }

            GSM tip = DFL;
            DGE tangentAngle = tip.DU(1);
            DGE along = DGE.UG(DGE.ST(DGE.DG(tip.UK, tangentAngle.DD()), DGE.DG(tip.JK, tangentAngle.GD())), CutterPitchRadius);
            double theta = tangentAngle.LT(P, 0);
            double across = tip.JK.LT(P, 0) * Math.Cos(theta) - tip.UK.LT(P, 0) * Math.Sin(theta);
            double angle = along.ED().LT(P, TT);
            if (across < 0)
            {
                angle = (TT == 0 ? Math.PI : 0) - angle;
            }

            return angle - tangentAngle.LT(P, TT);
        }

        /// <summary>
        /// The gear turns z0 / z times the cutter; an external gear is set back half a pitch, so
        /// that the cutter tooth on the centre line stands in a space.
        /// </summary>
        protected override double MFL(double P, int TT)
        {
            double angle = RIV.ZBV * SpinAngle(P, TT) * SYO / RIV.SYO;
            if (TT == 0 && !RIV.AGY)
            {
                angle -= XBP.FT * TransverseModule / 2 / RIV.ZNJT;
            }

            return angle;
        }

        /// <summary>
        /// The gear's roll distance where the cutter's effective tip meets the line of action:
        /// a sin α_w less the cutter's roll length there.
        /// </summary>
        [LHV("ISO 21771:2007", "131", CallemexNote = "Use the standard equation rearranged using equation 17 to get the result in Roll Distance.")]
        protected override double CFL()
        {
            double tipRollLength = Math.Sqrt(KWP.RT(EffectiveTipRadius) - KWP.RT(BaseRadius));
            return RIV.ZBV * (WorkingCentreDistance * Math.Sin(WorkingPressureAngle) - tipRollLength);
        }

        /// <summary>
        /// The diameter at that roll distance, d = 2 √(L² + r_b²).
        /// </summary>
        protected override double FFL()
        {
            return RIV.ZBV * 2 * XBP.YT(TMXT, RIV.DGTT);
        }

        protected override double EFL(double P)
        {
            return double.NaN;
        }

        protected override double JFL(double P)
        {
            return double.NaN;
        }

        internal override double XFL()
        {
            return double.NaN;
        }

        /// <summary>
        /// The root diameter; other extents shift it by twice the gap between that extent's root
        /// offset and the nominal one.
        /// </summary>
        public override double ACL(ToleranceExtents P)
        {
            double rootDiameter = OUQT;
            if (P == ToleranceExtents.Nominal)
            {
                return rootDiameter;
            }

            double nominal = OverridableBase<double>.TGUG(RIV.JSFT.RCXT.JOXT);
            double extent = OverridableBase<double>.TGUG(RIV.HRET.RCXT[QQG.TT(P)]);
            return rootDiameter + 2 * (extent - nominal);
        }

        private static readonly TranslatableString0Parameters tooManyTeethForInternalGear = "Pinion Type Cutter has too many teeth for internal gear.";

        private static readonly TranslatableString0Parameters insufficientTeethOnCutter = "Insufficient Teeth on Pinion Type Cutter.";

        private static readonly TranslatableString0Parameters pointedTip = "Pinion Type Cutter has a pointed tip.";

        /// <summary>
        /// The cutter's checks come before the rack checks, and each failure stops the rest: the
        /// gear's profile shift within ±5; no more cutter teeth than an internal gear has; the
        /// cutter's profile shift above the limit of a positive tooth thickness (and, for an
        /// external gear, of tip interference, below it for an internal one); a tip that does
        /// not come to a point; and a tip that reaches the gear root.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            if (PXL.P(status, this, x => x.RIV.JSFT.WNJT.ROXT).BT(-5, 5))
            {
                return;
            }

            // inv α_t z0 + π/2 + 2 x0 tan α_n > 0 keeps the cutter's reference thickness positive.
            double thicknessLimit = (-SYO * XBP.NU(DVGT) - 0.5 * XBP.FT) / (2 * Math.Tan(JBO));
            // Below this shift the cutter tip interferes (corrected for the helix through cos β).
            double interferenceLimit = ToothSum == 0
                ? 10
                : (-XBP.NU(DVGT) * ToothSum / Math.Tan(DVGT) / 2 - GearProfileShift * Math.Cos(RIV.MBO)) / Math.Cos(RIV.MBO);
            if (ToothSum > 0)
            {
                if (RIV.AGY)
                {
                    PXL.ET(status, tooManyTeethForInternalGear).YBRG = () => new[] { PropertyFixes.Create(this, x => x.SYO, RIV.SYO) };
                    return;
                }

                if (PXL.P(status, this, x => x.WNJT).IsBelow(Math.Max(thicknessLimit, interferenceLimit), 1e-8))
                {
                    return;
                }
            }
            else if (PXL.P(status, this, x => x.WNJT).IsBelow(thicknessLimit, 1e-8) || PXL.P(status, this, x => x.WNJT).IsAbove(interferenceLimit, 1e-8))
            {
                return;
            }

            if (IsPointedTip)
            {
                WXL message = PXL.ET(status, pointedTip);
                if (ToothSum == 0)
                {
                    // The root that a tip just short of the point reaches.
                    double rootDiameter = (WorkingCentreDistance - MaximumTipRadius + 1e-5) * 2;
                    message.YBRG = RIV.UVFT
                        ? (Func<IEnumerable<SPV>>)(() => new[] { PropertyFixes.Create(RIV, x => x.CWHT, new Overridable<double>(rootDiameter)) })
                        : () => new[] { PropertyFixes.Create(this, x => x.HBHT, new Overridable<double>(FMXT(rootDiameter))) };
                }
                else if (!HasZeroToothSum)
                {
                    message.YBRG = () => new[] { PropertyFixes.Create(this, x => x.WNJT, new Overridable<double>(-GearProfileShift, true)) };
                }

                return;
            }

            // A gap between the cutter tip and the gear root: the cutter cannot reach the root.
            if (WorkingCentreDistance - ASGT - OUQT / 2 > 1e-7)
            {
                PXL.ET(status, insufficientTeethOnCutter);
            }

            base.updateStatus(status);
        }

        /// <summary>
        /// The shaper that cuts as this cutter does: its teeth, profile shift, addendum and
        /// dedendum, with a single edge circle (a pointed tip gets a vanishing radius).
        /// </summary>
        public override YYD KFL(double P)
        {
            YYD shaper = XYD.WXJT<YYD>();
            shaper.SYO = SYO;
            shaper.UBO = UBO;
            shaper.JBO = JBO;
            shaper.MBO = RIV.MBO;
            shaper.VKJT = RIV.EBO ? Hand.Left : Hand.Right;
            shaper.AEJT.WNJT.ROXT = new Overridable<double>(WNJT.Value, true, null, null);
            shaper.IPJT = ShaperEdgeTypes.SingleCircle;
            shaper.KPV = IsPointedTip ? 1e-6 : KPV;
            shaper.EPJT = MZXT;
            shaper.JPJT = DedendumFactor;
            return shaper;
        }
    }
}
