/*
 * Models one editable profile section in a chain of sections and RYD fillets. The section holds
 * one curve in FCV, whose kind OCJT selects: line, arc, B-spline or undefined. Edits to height,
 * pressure angle, crowning, radius or length rebuild FCV through CreateCurve from new end points,
 * then raise a property change. Height and length edits spread along the chain: SFJT moves the
 * previous section's end to the new height and shifts every earlier section by the resulting
 * offset, and CXJT repeats height moves and fillet joins until a residual function is met. When
 * FCV is null, end points fall back to the neighbouring sections' curves.
 */
namespace CALLEMEX
{
    using CALLEMEX.Geometry.TwoD.Curves;
    using CALLEMEX.Gears.Manufacturing.Cylindrical;
    using CALLEMEX.MathUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Translation;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Sealed section type whose state is FCV plus a nominal pressure angle. Neighbours are reached
    /// through KCJT and CCJT and through the typed lookups SCJT and HFJT.
    /// </summary>
    [Description("Mutatable Curve")]
    public sealed class QYD : TYD, ODL<QYD>, QUL
    {
        /// <summary>
        /// Reference angle that NFJT and OFJT measure against. It keeps its value when NWO changes
        /// through the setter of NWO or NFJT. Only the second constructor, PFJT, BPV's initializer
        /// and ZPV write it.
        /// </summary>
        [BJV("NominalPressureAngle")]
        private double nominalPressureAngle;
        /// <summary>
        /// Caps radius values. It is also the radius reported for every type other than BSpline.
        /// </summary>
        private const double MaximumRadius = 10;
        /// <summary>
        /// Used both as the margin subtracted from ZFJT's upper bound and as the shortest
        /// end-to-end distance that RXJT accepts as having length.
        /// </summary>
        private const double LengthTolerance = 0.000001;
        private UZP storedPoint;
        private double storedValue;
        private CBM storedSetting;

        /// <summary>
        /// Creates a detached section with no neighbours or curve, on the main profile.
        /// </summary>
        public QYD()
            : base(null, null, CutterFlankSections.MainProfile)
        {
        }

        public QYD(RYD P, LZM TT, CutterFlankSections GT)
            : base(P, TT, GT)
        {
            // NWO reads FCV and OCJT as set up by the base constructor. Without a curve the
            // nominal angle stays 0.
            if (TT != null)
            {
                this.nominalPressureAngle = this.NWO;
            }
        }
        /// <summary>
        /// Raised by updateStatus for every kind of join mismatch and for the height check in its
        /// first test.
        /// </summary>
        private static readonly TranslatableString0Parameters NotJoinedMessage = "This curve is not correctly joined to an adjacent curve.";
        private static readonly TranslatableString0Parameters NoLengthMessage = "This curve has no length.";

        /// <summary>
        /// Reflection-only view of CCJT as a RYD. The obsolete attribute with error set blocks
        /// direct compiled use, and the getter yields null when CCJT is not a RYD.
        /// </summary>
        [BJV("NextMutatableFillet"), Obsolete("For use by reflection only", true)]
        private RYD NextMutatableFillet
        {
            get
            {
                return (this.CCJT as RYD);
            }
            set
            {
                this.CCJT = value;
            }
        }

        /// <summary>
        /// Start height, read as the ROA coordinate of MXJT, so it still has a value when FCV is
        /// null.
        /// </summary>
        [SFL("Height", MeasurementType.Distance), Description("This is the start height of this segment, where it intersects the previous curve segment, before the inclusion of fillets.")]
        public double CFJT
        {
            get
            {
                return this.MXJT.ROA;
            }
            set
            {
                if (value != this.CFJT)
                {
                    // SFJT clips or rejects heights outside ZFJT for joined sections and shifts
                    // earlier sections. The change notification follows only after that has
                    // succeeded.
                    this.SFJT(value, true);
                    base.onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// End height, taken from EXJT. It is read-only because ends move only through HXJT, SFJT
        /// of the next section, or curve rebuilds.
        /// </summary>
        [SFL("Height End", MeasurementType.Distance), Description("This is the end height of this segment, where it intersects the next curve segment, before the inclusion of fillets."), ReadOnly(true)]
        public double FFJT
        {
            get
            {
                return this.EXJT.ROA;
            }
        }

        /// <summary>
        /// Actual pressure angle of the curve. It differs from PFJT by NFJT.
        /// </summary>
        [SFL("Pressure Angle", MeasurementType.Angle, new UVL[] { UVL.Degrees })]
        public double NWO
        {
            get
            {
                switch (this.OCJT)
                {
                    case BasicCurveTypes.Line:
                    case BasicCurveTypes.Arc:
                    case BasicCurveTypes.BSpline:
                        // When XBP.NG holds for FCV.UR.BM at 1E-09, the angle cannot be taken from
                        // the end points, so the stored nominal angle is returned instead.
                        if (XBP.NG(this.FCV.UR.BM, 1E-09))
                        {
                            return this.nominalPressureAngle;
                        }
                        // Angle from FCV.ER to FCV.JR, turned back by a quarter turn, so a
                        // direction at Math.PI / 2.0 reads as 0.
                        return (HZP.UT(this.FCV.ER, this.FCV.JR) - (Math.PI / 2.0));

                    case BasicCurveTypes.Undefined:
                        return this.nominalPressureAngle;

                    // Cusp and any unknown type report 0 and are ignored by the setter.
                    case BasicCurveTypes.Cusp:
                    default:
                        return 0.0;
                }
            }
            set
            {
                if (value != this.NWO)
                {
                    switch (this.OCJT)
                    {
                        case BasicCurveTypes.Line:
                        case BasicCurveTypes.Arc:
                        case BasicCurveTypes.BSpline:
                            {
                                // Keeps the rise between FCV.ER and FCV.JR and solves for the run.
                                // For example, value Math.PI / 4 gives angle 3π/4, tan -1, and
                                // with rise 2 the run is -2. A value of 0 gives a run that is
                                // almost 0.
                                double angle = value + (Math.PI / 2.0);
                                double rise = this.FCV.JR.ROA - this.FCV.ER.ROA;
                                double run = rise / Math.Tan(angle);
                                LZM oldCurve = this.FCV;
                                // Only the end moves. The start FCV.ER and the height difference
                                // are kept.
                                UZP newEnd = UZP.FUCT(new UZP(run, rise), this.FCV.ER);
                                this.FCV = this.WFJT(this.FCV.ER, newEnd);
                                // The offset is taken from oldCurve because FCV has already been
                                // replaced.
                                this.VCJT(UZP.HVIT(newEnd, oldCurve.JR));
                                break;
                            }
                    }
                }
                // Raised even when the value was unchanged or the curve type made no change.
                base.onPropertyChanged();
            }
        }

        /// <summary>
        /// Crowning, which depends on type. Lines report 0, arcs report the UP value of their ZHE
        /// curve, and B-splines report FCV.UR.NE(FCV.CR) signed by CurvatureSign.
        /// </summary>
        [Description("The sign of the crowning determines whether the section is treated as convex or concave. A negative sign gives a concave hollow."), SFL("Crowning", MeasurementType.Length)]
        public double XFJT
        {
            get
            {
                switch (this.OCJT)
                {
                    case BasicCurveTypes.Line:
                        return 0.0;

                    case BasicCurveTypes.Arc:
                        return ((ZHE)this.FCV).UP;

                    case BasicCurveTypes.BSpline:
                        return (this.FCV.UR.NE(this.FCV.CR) * this.CurvatureSign());
                }
                return 0.0;
            }
            set
            {
                double crowning = value;
                // Only the upper bound is clamped, to half of FCV.UR.BM. For example, with BM 2 a
                // request of 1.5 becomes 1, and the check below then throws while reporting 1.
                double maximum = this.FCV.UR.BM / 2.0;
                if (crowning > maximum)
                {
                    crowning = maximum;
                }
                // A B-spline is rebuilt from the radius that gives this crowning. Other types pass
                // the current OXV, which CreateCurve uses only for B-splines.
                double radius = (this.OCJT == BasicCurveTypes.BSpline) ? this.RadiusForCrowning(crowning) : this.OXV;
                this.FCV = CreateCurve(this.FCV.ER, this.FCV.JR, this.OCJT, crowning, radius);
                base.onPropertyChanged();
                // The check follows the rebuild and notification, so the clamped curve stays in
                // place when the exception reports the crowning actually reached.
                if (XBP.VG(Math.Abs(this.XFJT), Math.Abs(value), 1E-09, 0.0))
                {
                    throw new InvalidOperationException("The maximum possible crowning is " + SCV.SU.TEQG(Math.Abs(this.XFJT), true));
                }
            }
        }

        /// <summary>
        /// Returns -1 or 1 from the sign of XBP.XU applied to HZP.LT of the start, the JQ value of
        /// FCV viewed as IZM, and the end. Crowning and radius of a B-spline take this sign.
        /// </summary>
        private double CurvatureSign()
        {
            return ((XBP.XU(HZP.LT(this.FCV.ER, ((IZM)(object)this.FCV).JQ, this.FCV.JR)) < 0.0) ? -1 : 1);
        }

        /// <summary>
        /// Radius for a crowning P, from half of UZP.HVIT(JR, ER).XEY.
        /// </summary>
        private double RadiusForCrowning(double P)
        {
            double halfChord = UZP.HVIT(this.FCV.JR, this.FCV.ER).XEY / 2.0;
            // For example, with KWP.RT(halfChord) = 4 and P = 1, the radius is 4 / 2 / 1 + 1 / 2 =
            // 2.5. A zero P gives an infinite or NaN result, which the next test replaces.
            double radius = (KWP.RT(halfChord) / 2.0) / P + P / 2.0;
            // A zero crowning, or any result whose magnitude exceeds MaximumRadius, yields
            // MaximumRadius.
            if ((P == 0.0) || (Math.Abs(radius) > MaximumRadius))
            {
                radius = MaximumRadius;
            }
            return radius;
        }

        [Description("The sign of the radius determines whether the section is treated as convex or concave. A negative sign gives a concave hollow."), SFL("Radius", MeasurementType.Distance)]
        public override double OXV
        {
            get
            {
                // Only a B-spline has its own radius: the UQ value of FCV viewed as IZM, signed by
                // CurvatureSign.
                if (this.OCJT == BasicCurveTypes.BSpline)
                {
                    return (((IZM)(object)this.FCV).UQ * this.CurvatureSign());
                }
                return MaximumRadius;
            }
            set
            {
                // Only the upper bound is clamped. Negative values pass through and select the
                // concave case in CreateCurve.
                double radius = Math.Min(MaximumRadius, value);
                this.FCV = CreateCurve(this.FCV.ER, this.FCV.JR, this.OCJT, this.XFJT, radius);
                base.onPropertyChanged();
                // CreateCurve raises the radius magnitude to at least half the end distance. When
                // that happens, this throws after the rebuild and reports the smallest radius
                // reached.
                if (XBP.VG(Math.Abs(radius), Math.Abs(this.OXV), 1E-09, 0.0))
                {
                    throw new InvalidOperationException("The smallest possible radius is " + SCV.SD.TEQG(Math.Abs(this.OXV), true));
                }
            }
        }

        /// <summary>
        /// Nominal pressure angle. Setting it keeps the modification NFJT and moves the actual
        /// angle by the same amount.
        /// </summary>
        [SFL("Nominal Section Pressure Angle", MeasurementType.Angle)]
        public double PFJT
        {
            get
            {
                return this.nominalPressureAngle;
            }
            set
            {
                if (value != this.PFJT)
                {
                    // The modification must be read before the field changes. For example, with
                    // nominal 0.3 and NWO 0.35 the modification is 0.05, and a new nominal 0.4
                    // sets NWO to 0.45.
                    double modification = this.NFJT;
                    this.nominalPressureAngle = value;
                    this.NWO = value + modification;
                }
            }
        }

        /// <summary>
        /// Difference between the actual and nominal angles. Setting it changes NWO, never the
        /// nominal angle.
        /// </summary>
        [SFL("Pressure Angle Modification", MeasurementType.AngleModification)]
        public double NFJT
        {
            get
            {
                return (this.NWO - this.PFJT);
            }
            set
            {
                this.NWO = value + this.PFJT;
            }
        }

        [SFL("Linear Modification", MeasurementType.Length), Description("Linear modification is measured normal to the Nominal Section Pressure Angle.")]
        public double OFJT
        {
            get
            {
                // Sine of the modification scaled by FCV.UR.BM.
                return (Math.Sin(this.NFJT) * this.FCV.UR.BM);
            }
            set
            {
                if (value != this.OFJT)
                {
                    // Inverts the linear modification over the height span FFJT - CFJT. For
                    // example, with PFJT 0, span 2 and value 0.2, NFJT becomes atan(0.1), about
                    // 0.0997 rad. A zero span gives atan of an infinity.
                    this.NFJT = Math.Atan((value / (Math.Cos(this.PFJT) * (this.FFJT - this.CFJT))) + Math.Tan(this.PFJT)) - this.PFJT;
                }
            }
        }

        /// <summary>
        /// Offers line, arc and B-spline, plus Undefined only where AllowsUndefined permits. The
        /// selected item is the current OCJT.
        /// </summary>
        [SFL("Curve Type")]
        public EnumWithSelectedValue<BasicCurveTypes> VFJT
        {
            get
            {
                List<BasicCurveTypes> list = new List<BasicCurveTypes> { BasicCurveTypes.Line, BasicCurveTypes.Arc, BasicCurveTypes.BSpline };
                if (this.AllowsUndefined)
                {
                    list.Add(BasicCurveTypes.Undefined);
                }
                return new EnumWithSelectedValue<BasicCurveTypes>(this.OCJT, list);
            }
            set
            {
                // A null selection leaves the type unchanged.
                if (value != null)
                {
                    this.OCJT = value.SelectedItem;
                }
            }
        }

        /// <summary>
        /// Splits the curve at FCV.CR into two curves of the same type, with a new RYD between
        /// them.
        /// </summary>
        public override void BPV()
        {
            // An undefined section has no curve to split.
            if (this.OCJT == BasicCurveTypes.Undefined)
            {
                throw new InvalidOperationException("No curve selected, cannot perform division.");
            }
            // Both halves are built with WFJT before FCV is replaced, so they share the current
            // crowning and radius.
            LZM firstCurve = this.WFJT(this.FCV.ER, this.FCV.CR);
            RYD fillet = new RYD(this, null, this.YCJT);
            LZM secondCurve = this.WFJT(this.FCV.CR, this.FCV.JR);
            // The object initializer runs after the constructor, so the nominal angle the
            // constructor derives from the second curve is overwritten with this section's nominal
            // angle.
            QYD secondSection = new QYD(fillet, secondCurve, this.YCJT) {
                YFJT = this.YFJT,
                nominalPressureAngle = this.PFJT,
                BFJT = this.BFJT
            };
            // This section keeps the first half only after the fillet and second section exist.
            this.FCV = firstCurve;
            base.onPropertyChanged();
        }

        /// <summary>
        /// Pairs each property with a condition through nested VUV.AT calls. CFJT goes with !GXJT,
        /// BCJT with !AllowsUndefined, NWO with !JFJT, and QXJT with neither GXJT nor DXJT.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                return VUV.AT<Expression<GXL>>(
                    VUV.AT<Expression<GXL>>(
                        VUV.AT<Expression<GXL>>(
                            VUV.AT<Expression<GXL>>(Enumerable.Empty<Expression<GXL>>(), !this.GXJT, () => this.CFJT),
                            !this.AllowsUndefined, () => this.BCJT),
                        !this.JFJT, () => this.NWO),
                    !this.GXJT && !this.DXJT, () => this.QXJT);
            }
        }

        /// <summary>
        /// Rejoins a joined section to its neighbours by rebuilding FCV to start at the previous
        /// section's end, then to end at the next section's start.
        /// </summary>
        public void LFJT()
        {
            // Sections that are not joined are left as they are.
            if (!this.JFJT)
            {
                return;
            }
            if (this.KCJT is TYD)
            {
                UZP previousEnd = this.SCJT<QYD>(BasicCurveTypes.Undefined).EXJT;
                if (!HZP.XT(previousEnd, this.MXJT))
                {
                    // This reduces to FFJT < previousEnd.ROA. For example, with CFJT 1, FFJT 3 and
                    // previous end height 4, 2 < 3 holds, so the method returns and the next side
                    // is not joined either.
                    if ((this.FFJT - this.CFJT) < (previousEnd.ROA - this.CFJT))
                    {
                        return;
                    }
                    // Keeps EXJT, so only the start moves to the previous end.
                    this.FCV = this.WFJT(previousEnd, this.EXJT);
                }
            }
            if (this.CCJT is TYD)
            {
                UZP nextStart = this.HFJT<QYD>(BasicCurveTypes.Undefined).MXJT;
                if (!HZP.XT(nextStart, this.EXJT))
                {
                    // This reduces to CFJT > nextStart.ROA, in which case joining would reverse
                    // the section.
                    if ((this.CFJT - this.FFJT) > (nextStart.ROA - this.FFJT))
                    {
                        return;
                    }
                    // Uses MXJT after any start change above, so both ends can change in one call.
                    this.FCV = this.WFJT(this.MXJT, nextStart);
                }
            }
        }

        /// <summary>
        /// Rebuilds a curve between two points with the current type, crowning and radius. XFJT and
        /// OXV are read from the current FCV.
        /// </summary>
        public LZM WFJT(UZP P, UZP TT)
        {
            return CreateCurve(P, TT, this.OCJT, this.XFJT, this.OXV);
        }

        /// <summary>
        /// Builds a curve of type GT from P to TT. Only arcs use the crowning DT and only B-splines
        /// use the radius UT. Cusp, Undefined and unknown types give null.
        /// </summary>
        private static LZM CreateCurve(UZP P, UZP TT, BasicCurveTypes GT, double DT, double UT)
        {
            switch (GT)
            {
                case BasicCurveTypes.Line:
                    return QTE.MN(P, TT);

                case BasicCurveTypes.Arc:
                    // The arc gets the start, -1.0, the angle from P to TT, the crowning, and
                    // UZP.HVIT(TT, P).XEY.
                    return new ZHE(P, -1.0, HZP.UT(P, TT), DT, UZP.HVIT(TT, P).XEY);

                case BasicCurveTypes.BSpline:
                    // The radius magnitude is raised to at least half of HZP.DT(P, TT), and its
                    // sign becomes the flag. For example, UT -0.5 with HZP.DT 4 gives 2 and false.
                    return NHE.IA(P, TT, Math.Max(Math.Abs(UT), HZP.DT(P, TT) / 2.0), UT > 0.0);

                case BasicCurveTypes.Cusp:
                    return null;

                case BasicCurveTypes.Undefined:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Builds a curve of type P for this section. When FCV is null the span and nominal angle
        /// are borrowed from a neighbour.
        /// </summary>
        protected override LZM ZPV(BasicCurveTypes P)
        {
            if (this.FCV == null)
            {
                QYD next = this.HFJT<QYD>(BasicCurveTypes.Undefined);
                // A joined next section supplies its span from MXJT to FCV.CR and its nominal
                // angle. Otherwise the previous section supplies its span from FCV.CR to EXJT.
                if (next.JFJT)
                {
                    this.nominalPressureAngle = next.nominalPressureAngle;
                    return CreateCurve(next.MXJT, next.FCV.CR, P, this.XFJT, this.OXV);
                }
                QYD previous = this.SCJT<QYD>(BasicCurveTypes.Undefined);
                this.nominalPressureAngle = previous.nominalPressureAngle;
                return CreateCurve(previous.FCV.CR, previous.EXJT, P, this.XFJT, this.OXV);
            }
            // With a curve present, only the type changes and both end points are kept.
            return CreateCurve(this.MXJT, this.EXJT, P, this.XFJT, this.OXV);
        }

        /// <summary>
        /// Moves the curve by the offset P. A null FCV is left unchanged.
        /// </summary>
        protected override void SPV(UZP P)
        {
            if (this.FCV != null)
            {
                // A section that is not joined moves one end only: its start when a TYD precedes
                // it, otherwise its end.
                if (!this.JFJT)
                {
                    if (this.KCJT is TYD)
                    {
                        this.FCV = this.WFJT(UZP.FUCT(this.FCV.ER, P), this.FCV.JR);
                    }
                    else
                    {
                        this.FCV = this.WFJT(this.FCV.ER, UZP.FUCT(this.FCV.JR, P));
                    }
                }
                else
                {
                    // A joined section moves both ends, keeping its shape.
                    this.FCV = this.WFJT(UZP.FUCT(this.FCV.ER, P), UZP.FUCT(this.FCV.JR, P));
                }
            }
        }

        /// <summary>
        /// Stored point that BPV copies onto the split-off section. It is not read elsewhere in
        /// this class.
        /// </summary>
        public UZP YFJT
        {
            get
            {
                return this.storedPoint;
            }
            set
            {
                this.storedPoint = value;
            }
        }

        /// <summary>
        /// Stored value that BPV copies onto the split-off section, like YFJT.
        /// </summary>
        public double BFJT
        {
            get
            {
                return this.storedValue;
            }
            set
            {
                this.storedValue = value;
            }
        }

        /// <summary>
        /// Allowed start heights: from the previous section's start height to the next section's
        /// start height.
        /// </summary>
        internal CALLEMEX.MathUtility.DoubleRange ZFJT
        {
            get
            {
                double maximum = this.HFJT<QYD>(BasicCurveTypes.Undefined).CFJT;
                // On the main profile the upper bound is lowered by LengthTolerance. For example,
                // 1.0 to 2.0 becomes 1.0 to 1.999999.
                if (this.YCJT == CutterFlankSections.MainProfile)
                {
                    maximum -= QYD.LengthTolerance;
                }
                return CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(this.SCJT<QYD>(BasicCurveTypes.Undefined).CFJT, maximum);
            }
        }

        /// <summary>
        /// Moves the start to height P along the current direction, pulls the previous section's
        /// end to the same height, and shifts all earlier sections to stay attached. TT is not
        /// read.
        /// </summary>
        public void SFJT(double P, bool TT = false)
        {
            if ((P != this.CFJT) && (this.FCV != null))
            {
                EBM direction;
                // Only joined sections are limited to ZFJT.
                if (this.JFJT)
                {
                    DoubleRange range = this.ZFJT;
                    if (!range.ContainsStrictly(P))
                    {
                        // A height outside the range by more than ContainsDistance allows is
                        // rejected. A height within that margin is clipped onto the range.
                        if (!range.ContainsDistance(P))
                        {
                            throw new ArgumentOutOfRangeException("Height", $"The height must lie between the previous ({SCV.SD.TEQG(range.Min, true)}) and next ({SCV.SD.TEQG(range.Max, true)}) points heights.");
                        }
                        P = range.Clip(P);
                    }
                }
                // When XBP.NG holds for FCV.UR.BM, the direction comes from the end point and the
                // angle Math.PI / 2.0 + NWO. Otherwise it comes from FCV.UR.
                if (XBP.NG(this.FCV.UR.BM, 1E-09))
                {
                    direction = EBM.XU(this.FCV.JR, HZP.PT(new UZP(1.0, 0.0), (Math.PI / 2.0) + this.NWO));
                }
                else
                {
                    direction = this.FCV.UR;
                }
                // Only the start moves. The end FCV.JR is kept.
                this.FCV = this.WFJT(direction.KE(P), this.FCV.JR);
                QYD previous = this.SCJT<QYD>(BasicCurveTypes.Undefined);
                if (previous != null)
                {
                    // The previous section's end moves to the same height first, so that the
                    // offset below measures only the remaining gap.
                    previous.HXJT(P);
                    // Difference between this section's new start and the previous section's end.
                    UZP offset = UZP.HVIT(this.FCV.ER, previous.FCV.JR);
                    // Every QYD before this one in XCJT().ACJT is shifted by the offset. If this
                    // is not in that list, all of them are shifted.
                    VUV.QD<QYD>(this.XCJT().ACJT.OfType<QYD>().TakeWhile(curve => !object.ReferenceEquals(curve, this)), curve => curve.SPV(offset));
                }
            }
        }

        /// <summary>
        /// Moves the end to height P along the same direction that SFJT uses, keeping the start.
        /// </summary>
        public void HXJT(double P)
        {
            // At a pressure angle of Math.PI / 2.0, the direction never reaches height P, so the
            // end is left unchanged.
            if ((this.FCV != null) && !XBP.BG(this.NWO, Math.PI / 2.0, 1E-08))
            {
                EBM direction;
                if (XBP.NG(this.FCV.UR.BM, 1E-09))
                {
                    direction = EBM.XU(this.FCV.JR, HZP.PT(new UZP(1.0, 0.0), (Math.PI / 2.0) + this.NWO));
                }
                else
                {
                    direction = this.FCV.UR;
                }
                this.FCV = this.WFJT(this.FCV.ER, direction.KE(P));
            }
        }

        /// <summary>
        /// Curve to display. When P is true, arcs and B-splines are exaggerated; otherwise FCV is
        /// returned, and Undefined gives null.
        /// </summary>
        public override LZM HNV(bool P)
        {
            switch (this.OCJT)
            {
                case BasicCurveTypes.Arc:
                case BasicCurveTypes.BSpline:
                    if (!P)
                    {
                        return this.FCV;
                    }
                    // Crowning is multiplied by 25. The radius becomes 1/25 of its magnitude plus
                    // 24/25 of half the end gap, with its sign kept. For example, OXV 10 and XEY 2
                    // give 0.4 + 0.96 = 1.36.
                    return CreateCurve(this.FCV.ER, this.FCV.JR, this.OCJT, this.XFJT * 25.0, Math.Sign(this.OXV) * (((Math.Abs(this.OXV) / 25.0) + ((UZP.HVIT(this.FCV.JR, this.FCV.ER).XEY / 2.0) * 24.0 / 25.0))));

                case BasicCurveTypes.Undefined:
                    return null;
            }
            return this.FCV;
        }

        /// <summary>
        /// Yields twelve property names through YFL.MT. readOnlyPropertyStrings marks them all
        /// read-only for sections that are not joined.
        /// </summary>
        public static IEnumerable<string> TXJT()
        {
            yield return YFL.MT<TYD>(i => i.BCJT);
            yield return YFL.MT<QYD>(i => i.VFJT);
            yield return YFL.MT<QYD>(i => i.CFJT);
            yield return YFL.MT<QYD>(i => i.PFJT);
            yield return YFL.MT<QYD>(i => i.NFJT);
            yield return YFL.MT<QYD>(i => i.OFJT);
            yield return YFL.MT<QYD>(i => i.XFJT);
            yield return YFL.MT<QYD>(i => i.OXV);
            yield return YFL.MT<QYD>(i => i.QXJT);
            yield return YFL.MT<QYD>(i => i.OPV);
            yield return YFL.MT<QYD>(i => i.PCJT);
            yield return YFL.MT<QYD>(i => i.NCJT);
        }

        /// <summary>
        /// True only for a joined section of defined type whose previous section is also joined.
        /// </summary>
        internal bool GXJT
        {
            get
            {
                return (this.JFJT && (this.OCJT != BasicCurveTypes.Undefined)) && this.SCJT<QYD>(BasicCurveTypes.Undefined).JFJT;
            }
        }

        /// <summary>
        /// Same test as GXJT, but against the next section.
        /// </summary>
        internal bool DXJT
        {
            get
            {
                return (this.JFJT && (this.OCJT != BasicCurveTypes.Undefined)) && this.HFJT<QYD>(BasicCurveTypes.Undefined).JFJT;
            }
        }

        /// <summary>
        /// Adds TXJT's names to the base list under the condition !JFJT.
        /// </summary>
        protected override IEnumerable<string> readOnlyPropertyStrings
        {
            get
            {
                return VUV.AT<string>(base.readOnlyPropertyStrings, !this.JFJT, TXJT());
            }
        }

        /// <summary>
        /// Pairs property sets with conditions: OXV unless BSpline, XFJT unless Arc or BSpline,
        /// NCJT unless AllowsUndefined, eight properties when Undefined, and PCJT when Status.EHGT.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                return VUV.AT<Expression<GXL>>(
                    VUV.AT<Expression<GXL>>(
                        VUV.AT<Expression<GXL>>(
                            VUV.AT<Expression<GXL>>(
                                VUV.AT<Expression<GXL>>(base.invalidReportableProperties, this.OCJT != BasicCurveTypes.BSpline, () => this.OXV),
                                (this.OCJT != BasicCurveTypes.Arc) && (this.OCJT != BasicCurveTypes.BSpline), () => this.XFJT),
                            !this.AllowsUndefined, () => this.NCJT),
                        this.OCJT == BasicCurveTypes.Undefined,
                        () => this.CFJT,
                        () => this.PFJT,
                        () => this.NWO,
                        () => this.NFJT,
                        () => this.OFJT,
                        () => this.XFJT,
                        () => this.QXJT,
                        () => this.PCJT),
                    base.Status.EHGT, () => this.PCJT);
            }
        }

        /// <summary>
        /// Whether Undefined may be chosen. It is allowed when FCV is null or off the main profile.
        /// Otherwise it is allowed only when the section two steps back or two steps forward is a
        /// QYD on the main profile.
        /// </summary>
        private bool AllowsUndefined
        {
            get
            {
                if (this.FCV == null)
                {
                    return true;
                }
                return ((this.YCJT != CutterFlankSections.MainProfile) || (((this.KCJT.KCJT is QYD) && (((QYD)(object)this.KCJT.KCJT).YCJT == CutterFlankSections.MainProfile)) || ((this.CCJT.CCJT is QYD) && (((QYD)(object)this.CCJT.CCJT).YCJT == CutterFlankSections.MainProfile))));
            }
        }

        public UZP MXJT
        {
            get
            {
                if (this.FCV != null)
                {
                    return this.FCV.ER;
                }
                // Without a curve, the start is the previous section's curve end.
                return this.SCJT<QYD>(BasicCurveTypes.Undefined).FCV.JR;
            }
        }

        public UZP EXJT
        {
            get
            {
                if (this.FCV != null)
                {
                    return this.FCV.JR;
                }
                // Without a curve, the end is the next section's curve start.
                return this.HFJT<QYD>(BasicCurveTypes.Undefined).FCV.ER;
            }
        }

        /// <summary>
        /// Parameter range of FCV left between the fillets. It starts from TRange and is narrowed
        /// by the previous fillet's AXJT and the next fillet's XXJT when they are not NaN.
        /// </summary>
        public DoubleRange JXJT
        {
            get
            {
                // A missing curve gives a zero-width range.
                if (this.FCV == null)
                {
                    return new DoubleRange(0.0);
                }
                double min = this.FCV.TRange.Min;
                RYD previousFillet = this.SCJT<TYD>(BasicCurveTypes.Undefined) as RYD;
                if ((previousFillet != null) && !double.IsNaN(previousFillet.AXJT))
                {
                    min = previousFillet.AXJT;
                }
                double max = this.FCV.TRange.Max;
                RYD nextFillet = this.HFJT<TYD>(BasicCurveTypes.Undefined) as RYD;
                if ((nextFillet != null) && !double.IsNaN(nextFillet.XXJT))
                {
                    max = nextFillet.XXJT;
                }
                return DoubleRange.CreateRangeExplicit(min, max);
            }
        }

        /// <summary>
        /// Length, measured as a straight-line distance between the curve points at the ends of
        /// JXJT.
        /// </summary>
        [Description("This is the straight line distance between the end of the preceding fillet and the start of the next fillet."), SFL("Length", MeasurementType.Distance)]
        public double QXJT
        {
            get
            {
                // NaN marks an undefined section, and a missing curve reads as 0.
                if (this.OCJT == BasicCurveTypes.Undefined)
                {
                    return double.NaN;
                }
                if (this.FCV == null)
                {
                    return 0.0;
                }
                // A reversed range, where Min is greater than Max, gives a negative length.
                double sign = (this.JXJT.Max < this.JXJT.Min) ? -1.0 : 1.0;
                return (sign * UZP.HVIT(this.FCV.VQ(this.JXJT.Max), this.FCV.VQ(this.JXJT.Min)).XEY);
            }
            set
            {
                if (this.OCJT == BasicCurveTypes.Undefined)
                {
                    throw new InvalidOperationException("Cannot set Length without first setting the curve type.");
                }
                // The setter rejects negative lengths, while the getter can report them for
                // reversed ranges.
                if (value < 0.0)
                {
                    throw new InvalidOperationException("Length must be greater than or equal to zero.");
                }
                if (value != this.QXJT)
                {
                    bool satisfied;
                    // When the pressure angle is within 1E-08 of Math.PI / 2.0, changing a height
                    // cannot change the length. The start is then shifted along the first
                    // coordinate instead.
                    if (!XBP.BG(this.NWO, Math.PI / 2.0, 1E-08))
                    {
                        // A section joined to its previous section changes its own start height.
                        // Otherwise the next section's start height is changed.
                        QYD section = this.GXJT ? this : this.HFJT<QYD>(BasicCurveTypes.Undefined);
                        // Converts the length error into a height step. For example, with NWO 0
                        // and the section being this, going from length 4 to 5 gives a step of -1,
                        // lowering the start by 1.
                        double factor = (object.ReferenceEquals(this, section) ? -1 : 1) * Math.Cos(section.NWO);
                        // The lambda reads QXJT afresh on each call, so CXJT sees the remaining
                        // error after every move.
                        satisfied = section.CXJT(() => factor * (value - this.QXJT));
                    }
                    else
                    {
                        UZP shift = new UZP(value - this.QXJT, 0.0);
                        this.FCV = this.WFJT(UZP.FUCT(this.FCV.ER, shift), this.FCV.JR);
                        VUV.QD<QYD>(this.XCJT().ACJT.OfType<QYD>().TakeWhile(curve => !object.ReferenceEquals(curve, this)), curve => curve.SPV(shift));
                        satisfied = true;
                    }
                    // Notification is raised before the failure is thrown, so partial moves are
                    // still reported.
                    base.onPropertyChanged();
                    if (!satisfied)
                    {
                        throw new InvalidOperationException("Cannot satisfy length specified.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns FCV trimmed to JXJT. A reversed range is tried after reversing it, and null is
        /// returned when neither direction has non-zero width at 1E-10.
        /// </summary>
        public override GSM YPV()
        {
            if (this.OCJT == BasicCurveTypes.Undefined)
            {
                return null;
            }
            DoubleRange range = this.JXJT;
            if (range.IsValidAndNonZero(1E-10))
            {
                return this.FCV.VJ(range, false);
            }
            range.Reverse();
            if (range.IsValidAndNonZero(1E-10))
            {
                return this.FCV.VJ(range, false);
            }
            return null;
        }

        /// <summary>
        /// Adds this section's messages after the base status.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // NotJoinedMessage is added when XBP.VG holds for the start and end heights at 1E-09
            // and 0.0.
            if ((this.OCJT != BasicCurveTypes.Undefined) && XBP.VG(this.FFJT, this.CFJT, 1E-09, 0.0))
            {
                status.ET(NotJoinedMessage);
            }
            // A reversed JXJT means the fillets overlap on this curve, reported with RYD.OFU.
            if (this.JXJT.Min > this.JXJT.Max)
            {
                status.ET(RYD.OFU);
            }
            if (this.OCJT != BasicCurveTypes.Undefined)
            {
                if (this.KCJT is TYD)
                {
                    UZP previousEnd = this.SCJT<QYD>(BasicCurveTypes.Undefined).EXJT;
                    // Same test that makes LFJT give up on the previous side.
                    if (!HZP.XT(previousEnd, this.MXJT) && ((this.FFJT - this.CFJT) < (previousEnd.ROA - this.CFJT)))
                    {
                        status.ET(NotJoinedMessage);
                        // After this message the next-side and no-length checks are skipped.
                        return;
                    }
                }
                if (this.CCJT is TYD)
                {
                    UZP nextStart = this.HFJT<QYD>(BasicCurveTypes.Undefined).MXJT;
                    // Same test that makes LFJT give up on the next side.
                    if (!HZP.XT(nextStart, this.EXJT) && ((this.CFJT - this.FFJT) > (nextStart.ROA - this.FFJT)))
                    {
                        status.ET(NotJoinedMessage);
                    }
                }
                if (this.RXJT)
                {
                    status.ET(NoLengthMessage);
                }
            }
        }

        /// <summary>
        /// True when the type is undefined or the end points are closer than LengthTolerance by
        /// HZP.DT.
        /// </summary>
        public bool RXJT
        {
            get
            {
                if (this.OCJT == BasicCurveTypes.Undefined)
                {
                    return true;
                }
                return (HZP.DT(this.FCV.JR, this.FCV.ER) < QYD.LengthTolerance);
            }
        }

        public CBM ZKJT
        {
            get
            {
                // The setting is the chain's: the getter and the setter both use the field of the
                // XCJT() object, the chain's last curve.
                return ((QYD) this.XCJT()).storedSetting;
            }
            set
            {
                // Change notification is raised on this section even though the field written
                // belongs to the last curve.
                QYD last = (QYD) this.XCJT();
                if (last.storedSetting != value)
                {
                    last.storedSetting = value;
                    base.onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Divides TT, less an offset taken from P and DFJT, by the sine of the angle between
        /// DFJT.EA.PXET and the curve direction.
        /// </summary>
        internal double KXJT(HRN P, double TT)
        {
            double offset = -P.CT(this.DFJT.LQ(P.MT));
            double angle = this.DFJT.EA.PXET - ((Math.PI / 2.0) + this.NWO);
            // For example, with TT 3, offset 1 and angle π/6, the result is 2 / 0.5 = 4. At angle
            // 0 the division is by zero.
            double result = (TT - offset) / Math.Sin(angle);
            return result;
        }

        /// <summary>
        /// Repeats height moves until the residual P() falls within 1E-09. It returns false after a
        /// second clip or after 100 rounds.
        /// </summary>
        public bool CXJT(Func<double> P)
        {
            // The previous section's KCJT and this section's CCJT must both be RYD, or the casts
            // throw.
            RYD start = (RYD)(object)this.SCJT<QYD>(BasicCurveTypes.Undefined).KCJT;
            RYD next = (RYD)(object)this.CCJT;
            // The fillets from the previous section's fillet up to next, then next itself. The
            // query is deferred, so it is re-read on every round.
            IEnumerable<RYD> fillets = VUV.XT<RYD>(start.ACJT.OfType<RYD>().TakeWhile(fillet => !object.ReferenceEquals(fillet, next)), new RYD[] { next });
            double step = P();
            bool clippedBefore = false;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                double height = this.CFJT + step;
                bool clipped;
                // Each step is limited to ZFJT. The first clip is allowed, since the residual may
                // still be met at the bound, but a second clip stops the search.
                height = this.ZFJT.Clip(height, out clipped);
                if (clipped)
                {
                    if (clippedBefore)
                    {
                        break;
                    }
                    clippedBefore = true;
                }
                // Moves the start, with SFJT adjusting the previous section. WCJT and the fillet
                // joins then run before the residual is read again.
                this.SFJT(height, true);
                this.WCJT();
                foreach (RYD fillet in fillets)
                {
                    fillet.LFJT();
                }
                // The residual becomes the next step. For example, when a target of 5 is
                // approached from 4, a step of -1 that reaches 4.8 gives a residual of -0.2 for
                // the next round.
                double remaining = P();
                if (XBP.NG(remaining, 1E-09))
                {
                    return true;
                }
                step = remaining;
            }
            return false;
        }
    }
}
