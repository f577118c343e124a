using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    internal sealed class OZD : HSD
    {
        public OZD(ABD P, ZZU TT, SBD GT) : base(P, TT, GT) { }

        public ABD OT => (ABD)GU;
        /// <summary>
        /// Rebuilt on every read of QT, with nothing cached. Throws when the search line misses the
        /// wheel profile or meets it more than once, or when the limit angle matches other than one
        /// parameter.
        /// </summary>
        private Proflare BuildWheelProfile()
        {
            double pitchParameter = CGM.RG(HU, CGM.RT(HU), HU.XNV);
            UZP pitchPoint = CGM.JU(HU, CGM.RT(HU), pitchParameter);
            double toothAngle = (Math.PI / HU.RBO);

            QTE cuttingLine = QTE.WA(UZP.KOA, new UZP(0, 1));
            QTE limitLine = cuttingLine;
            // When CGM.PG(HU) is false the cutting line is turned by -toothAngle and the limit
            // line stays vertical. Otherwise the limit line is turned and the cutting line stays
            // vertical.
            if (!CGM.PG(HU))
            {
                cuttingLine = cuttingLine.EN(-toothAngle, default(UZP));
            }
            else
            {
                limitLine = limitLine.EN(-toothAngle, default(UZP));
            }

            UZP footPoint = UZP.HVIT(pitchPoint, cuttingLine.VQ(cuttingLine.AQ(pitchPoint)));
            QTE searchLine = QTE.MN(footPoint, UZP.FUCT(cuttingLine.KN(Math.Abs(CGM.RT(HU) / 2 * 10)), footPoint));

            // SingleOrDefault throws InvalidOperationException if the search line meets the wheel
            // profile more than once. No intersection gives null, which is handled below.
            GRN intersection = searchLine.SQ(OT.TWJT).SingleOrDefault();
            if (intersection is null)
            {
                throw new InvalidOperationException("Unable to find intersection for grinding wheel profile shape");
            }

            UZP offset = UZP.HVIT(pitchPoint, intersection.QT);
            Proflare profile;
            // Offsets shorter than 1e-9 reuse OT.TWJT untranslated.
            if (XBP.NG(offset.XEY, 1E-9))
            {
                profile = OT.TWJT;
            }
            else
            {
                WTE translation = new WTE(new OOP(offset.WOIT()));
                profile = (Proflare)OT.TWJT.ED(new Func<GSM, WTE>(shape => translation));
            }

            UZP limitPoint = limitLine.XN;
            // Single throws unless exactly one profile parameter matches the limit point's PXET.
            double limitParameter = profile.RD(limitPoint.PXET, 0).Single();
            return profile.Segment(new CALLEMEX.MathUtility.DoubleRange(limitParameter, profile.TRange.Max));
        }

        protected override CRD QT
        {
            get
            {
                Proflare st = BuildWheelProfile();

                CRD retr = new CRD();
                retr.MT = new Proflare(st);

                // The wheel has no cutter motion here, so CT and FT both get WTE.IT() and RT stays
                // null.
                retr.CT = WTE.IT();
                retr.RT = null;
                retr.FT = WTE.IT();
                return retr;
            }
        }

        /// <inheritdoc/>
        public override double RT => double.MaxValue;

        protected override double KT(double P, int TT, ETE GT)
        {
            return 0;
        }

        /// <inheritdoc/>
        public override CALLEMEX.MathUtility.DoubleRange CT => CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(double.MinValue, double.MaxValue);

        /// <inheritdoc/>
        protected override double FT(double P, ETE TT)
        {
            return double.NaN;
        }

        /// <inheritdoc/>
        public override bool XT => false;

        /// <inheritdoc/>
        public override double AT => double.NaN;
    }

    internal sealed class BZD : HSD
    {
        public BZD(YBD P, ZZU TT, SBD GT) : base(P, TT, GT) { }

        public YBD ST => (YBD)GU;

        /// <inheritdoc/>
        public override double RT => TG - ST.TSJT;

        /// <summary>
        /// This is the working pressure angle
        /// </summary>
        public double HG
        {
            get
            {
                // Cached in ET under "WorkingPressureAngle". After the first read the stored value
                // is returned without recomputation, so TG, RG and UG see the same angle.
                if (!ET.FT("WorkingPressureAngle", out double aa_phiWP))
                {
                    if (DG != 0)
                    {
                        // The cutter and gear terms are summed, scaled by 2·tan(HU.JBO) and
                        // divided by DG, which is nonzero in this branch. The result is added to
                        // XBP.NU of the reference angle.
                        double sineRes = XBP.NU(CGM.UT(HU)) + 2 * Math.Tan(HU.JBO) * (OverridableBase<double>.TGUG(ST.BNL.AEJT.WNJT.ROXT) + CGM.VT(HU, HU.XNV)) / DG;
                        aa_phiWP = XBP.LU(sineRes);
                    }
                    else
                    {
                        // With DG zero the correction term cannot be formed, so the reference
                        // angle is used unchanged.
                        aa_phiWP = CGM.UT(HU);
                    }
                    ET["WorkingPressureAngle"] = aa_phiWP;
                }
                return aa_phiWP;
            }
        }

        /// <summary>
        /// R_CC_Corr
        /// </summary>
        public double TG
        {
            get
            {
                double abc = CGM.CT(HU) * DG;
                abc *= Math.Cos(CGM.UT(HU));
                // Example: CGM.CT = 2, DG = 40 and HG equal to CGM.UT(HU) cancel the cosines,
                // giving 2·40·0.5 = 40. When DG is 0 the result is 0.
                abc = abc * 0.5 / Math.Cos(HG);
                return abc;
            }
        }

        /// <summary>
        /// Gamma_b_corr
        /// </summary>
        public double DG => ST.BNL.SYO + CGM.LG(HU);

        /// <summary>
        /// D_pt = 2 * R_CC_corr * m_corr / Gamma_b_corr
        /// </summary>
        public double UG
        {
            get
            {
                if (DG == 0)
                {
                    return Math.Abs(CGM.RT(HU));
                }
                // Example: TG = 40, SYO = 20, DG = 60 gives 2·40·20/60 ≈ 26.67.
                return 2 * TG * ST.BNL.SYO / DG;
            }
        }

        public double EG => UG / 2;

        /// <inheritdoc/>
        public override bool XT => JG;

        /// <summary>
        /// Check if by setting the working gear diameter I am decreasing the smallest dimension
        /// </summary>
        public bool JG
        {
            get
            {
                // External gears always report false. Only internal gears compare RG with
                // LimitingRadialHeight.
                if (HU.QBO == InternalExternalType.External)
                {
                    return false;
                }
                //take what was the defined and compare it against the minimum of gear performance
                double radialMargin = RG - LimitingRadialHeight;
                return radialMargin < 0;
            }
        }

        /// <summary>
        /// This is the max radial height possible
        /// </summary>
        public double QG(double P)
        {
            // Math.Acos returns NaN when the ratio leaves [-1, 1], for example when P is positive
            // and below ST.DGTT + CGM.GT(HU).
            double maxHeightAngle = Math.Acos((ST.DGTT + CGM.GT(HU)) / P);
            return maxHeightAngle;
        }

        /// <summary>
        /// This is the radial height of the result that you selected
        /// </summary>
        public double RG => TG * Math.Sin(HG);

        /// <summary>
        /// This is the bore diameter with a pressure angle from the current cutter.
        /// </summary>
        private double LimitingRadialHeight
        {
            get
            {
                // Reading this evaluates PT. The bore is the main profile's inner end; its roll length on
                // the gear's base circle is signed as RG is (negative for an internal gear).
                double boreRadius = Math.Min(this.PT.MainProfile.ER.XEY, this.PT.MainProfile.JR.XEY);
                // NaN when the gear's base radius exceeds the bore radius. Example: radius 50 and base
                // radius 30 give -40 for an internal gear.
                double radialHeight = CGM.IG(HU) * Math.Sqrt(boreRadius * boreRadius - CGM.GT(HU) * CGM.GT(HU));
                return radialHeight;
            }
        }


        protected override CRD QT
        {
            get
            {
                CRD retr = new CRD();
                Proflare newkkm = new Proflare(GU.MOV);

                if (HU.QBO == InternalExternalType.External)
                {
                    newkkm.IsInternal = true;
                }

                retr.MT = newkkm;
                // With DG zero, one WTE instance built from OOP.AT() is shared by CT, KT and FT.
                if (DG == 0)
                {
                    retr.CT = new WTE(OOP.AT());

                    retr.KT = retr.CT;
                    retr.FT = retr.CT;
                }
                else
                {
                    // An external gear's cutter rotation is composed with a further fixed rotation of
                    // Math.PI about the same axis, which turns the cutter's tooth to the gear centre (the
                    // gear is set back by the matching half pitch in GearRotation); an internal gear's
                    // cutter, inside it, keeps its tooth turned out to the gear's space at pi/2.
                    KGE cutterTransform = KGE.XT(new KGE(EZP.ZVOT, CutterRotationFunction), new WTE(new OOP(EZP.ZVOT, HU.QBO == InternalExternalType.Internal ? 0 : Math.PI)));
                    retr.CT = cutterTransform;
                    retr.RT = new HGE(GearRotation);
                    // The abs keeps the frame offset positive even if TG is negative.
                    QZP centreOffset = new QZP(0, Math.Abs(TG), 0);
                    retr.FT = new WTE(new OOP(centreOffset));
                }
                return retr;
            }
        }

        protected static DGE RotationFunction(ETE flank)
        {
            return new TGE(new HGE((double prm, int cn) => RotationComponent(prm, cn, flank)));
        }

        private static double RotationComponent(double parameter, int order, ETE flank)
        {
            double res = flank.KD(1).LT(parameter, order);
            if (order == 0)
            {
                //restrict to +/- pi instead of wrapping from 0 to 2pi
                res = XBP.XU(Math.PI + res);
            }
            return res;
        }

        protected override double KT(double P, int TT, ETE GT)
        {
            if (DG == 0)
            {
                return 0;
            }
            double angle = AngleFromCutterCenter(P, TT, GT);
            double rotation = RotationFunction(GT).LT(P, TT);

            // An external gear's pitch point lies between the centres, at -π/2 from the cutter centre,
            // which after the half turn of QT is the turn -angle - rotation - π; an internal gear's lies
            // beyond the cutter centre, at +π/2, the same turn without the half turn. Of the two crossings
            // of the normal with the pitch circle, the one nearer the point is taken: the other where
            // the point's normal points away from the cutter centre (p · n < 0), whichever way the
            // piece runs.
            double tangentAngle = GT.KD(1).LT(P, 0);
            double across = GT.JK.LT(P, 0) * Math.Cos(tangentAngle) - GT.UK.LT(P, 0) * Math.Sin(tangentAngle);
            double res = across < 0 ? angle - rotation : -angle - rotation;
            return TT == 0 ? XBP.XU(res - (across < 0 ? 0 : Math.PI)) : res;
        }

        private double ContactFunction(double parameter, int order, ETE flank) => ContactFunction(flank).LT(parameter, order);

        private DGE ContactFunction(ETE flank)
        {
            DGE rotation = RotationFunction(flank);

            DGE firstTerm = DGE.DG(flank.JK, rotation.GD());
            DGE secondTerm = DGE.DG(flank.UK, rotation.DD());
            DGE contact = DGE.UG(DGE.ST(firstTerm, secondTerm), EG);
            return contact;
        }

        /// <summary>
        /// Zero where the contact function's magnitude is 1, and negative beyond that.
        /// </summary>
        protected override double FT(double P, ETE TT) => 1 - Math.Abs(ContactFunction(P, 0, TT));

        public override double AT
        {
            get
            {
                if (DG == 0)
                {
                    return Math.Abs(CGM.RT(HU));
                }

                // Same form as UG with CGM.LG(HU) in the numerator. Since DG is the sum of the
                // two, UG + AT = 2·TG whenever DG is nonzero.
                return 2 * TG * CGM.LG(HU) / DG;
            }
        }

        protected override CALLEMEX.MathUtility.DoubleRange IT(ETE P)
        {
            //limit this for cases where the rotation becomes infinite
            if (DG == 0)
            {
                // With DG zero the whole parameter range of P is used instead of base.IT.
                return P.TRange;
            }
            return base.IT(P);
        }

        /// <summary>
        /// Gets the angle from the cutter center
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="order"></param>
        /// <param name="flank"></param>
        /// <returns></returns>
        private double AngleFromCutterCenter(double parameter, int order, ETE flank)
        {
            DGE angleFunction = ContactFunction(flank).ED();
            double angle = angleFunction.LT(parameter, order);
            // A cut that starts or ends at a shoulder (FT's root, found to 1e-9) starts where the normal
            // touches the pitch circle: there |contact| is 1 within that tolerance, and the asin is +-pi/2.
            if (order == 0 && double.IsNaN(angle))
            {
                double contact = ContactFunction(parameter, 0, flank);
                if (Math.Abs(contact) - 1 <= 1e-9)
                    return Math.Sign(contact) * Math.PI / 2;
            }
            return angle;
        }

        protected double GearRotation(double parameter, int order)
        {
            //if gear radius is smaller than cutter radius, then it flips
            double drehwinkel = CutterRotationFunction.LT(parameter, order) * ST.BNL.SYO / CGM.LG(HU);
            if (order == 0 && HU.QBO == InternalExternalType.External)
            {
                // An external gear is set back by half a pitch, for the cutter's half turn in QT, so that a cutter tooth
                // stands in a space; an internal gear's space stands at the cutter's unturned tooth.
                drehwinkel -= Math.PI / Math.Abs(CGM.LG(HU));
            }
            return drehwinkel;
        }

        private DGE CutterRotationFunction => ET.LT("cutterRotationFunction", CreateCutterRotationFunction);


        /// <inheritdoc/>
        public override CALLEMEX.MathUtility.DoubleRange CT => ET.LT("CutterTransformationLimitingRange", CreateTransformationLimitingRange);

        /// <summary>
        /// adding limitations to the cutter transformation to a rotation limiting that goes to infinity
        /// </summary>
        /// <returns></returns>
        private DGE CreateCutterRotationFunction()
        {
            if (DG == 0)
            {
                //then there is no helix angle, and there is always a dependance on the tilt to the cutter. 
                return LTE.BT;
            }

            return new TGE(new HGE(MU));
        }

        private CALLEMEX.MathUtility.DoubleRange CreateTransformationLimitingRange()
        {
            if (HU.QBO == InternalExternalType.External)
            {
                // External gears use the full ±π span without scaling.
                return CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(-Math.PI, Math.PI);
            }

            CALLEMEX.MathUtility.DoubleRange angleRange = CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(-Math.PI / 2, Math.PI / 2);
            // Example: HU.RBO = 60 and SYO = 20 give 3, so DU = [-0.5, 0.5] scales to [-1.5, 1.5]
            // before intersecting with ±Math.PI/2.
            double gearsize = Math.Abs(HU.RBO / ST.BNL.SYO); //we need to know how wide the gear is to know how far we can rotate it

            CALLEMEX.MathUtility.DoubleRange scaledRange = CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(DU.Min * gearsize, DU.Max * gearsize);

            return angleRange.IntersectionExact(scaledRange);
        }
    }


    internal sealed class ZZD : HSD
    {
        private const double Tolerance = 1e-10;

        public ZZD(BBD P, ZZU TT, SBD GT) : base(P, TT, GT) { }

        /// <summary>
        /// This is my type for the cutter info for the shaving operation. I store mechanical properties for both cutter and gear in the same place to make accessing them easier
        /// </summary>
        public BBD VG => (BBD)GU;

        private double HelixSineRatio => Math.Sin(CGM.WG(HU)) / Math.Sin(CGM.WG(VG));

        /// <summary>
        /// This is like from image 2b in original shaving paper
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double WG(double P)
        {
            // When HU.MBO is within 1e-5 of zero, the result comes from YG instead.
            if (XBP.NG(HU.MBO, 1e-5))
            {
                return YG(P);
            }
            double B0d = Math.Sin(CGM.WG(HU)) / Math.Sin(P);

            // Spur cutters skip the ratio correction and keep sin(CGM.WG(HU))/sin(P).
            if (!YZU.MT(VG))
            {
                //helical
                double ratio = HelixSineRatio;
                // Example: ratio 1 and P = 60° give 1 + 1 + 1 = 3.
                double temp = 1 + 2 * ratio * Math.Cos(P) + ratio * ratio;
                if (temp < 0)
                {
                    //Complex number, this case causes failure
                    return double.NaN;
                }
                B0d = B0d * Math.Sqrt(temp) / ratio;
            }

            double ans = Math.Abs(B0d);
            // Math.Acos returns NaN when |B0d| exceeds 1.
            return Math.Acos(ans);
        }

        /// <summary>
        /// This is like from image 2c in original shaving paper
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double YG(double P)
        {
            //if workpiece is cylindrical
            if (XBP.NG(CGM.YG(HU), 1e-5))
            {
                double P0d = Math.Cos(HU.JBO) * Math.Sin(CGM.YG(VG)) / Math.Sin(P);
                return Math.Acos(P0d);
            }

            double l = 0;
            if (YZU.MT(VG))
            {
                //spur
                l = Math.Tan(CGM.WG(HU)) / Math.Tan(P);
            }
            else
            {
                //helical
                l = Math.Tan(CGM.WG(HU)) * (1 + HelixSineRatio * Math.Cos(P)) / (HelixSineRatio * Math.Sin(P));
            }
            // NaN when |l| exceeds 1. P at a multiple of π divides by zero.
            return Math.Acos(l);
        }

        public double BG(double P)
        {
            double c = 0;
            if (YZU.MT(VG))
            {
                //Spur
                c = Math.Sin(CGM.YG(HU)) * Math.Cos(CGM.UT(VG)) / Math.Sin(P);
            }
            else
            {
                //Helical
                c = Math.Tan(CGM.WG(VG)) * (HelixSineRatio + Math.Cos(P)) / Math.Sin(P);
            }
            return Math.Acos(c);
        }

        /// <inheritdoc/>
        public override double RT
        {
            get
            {
                // Example: FD = 100 and a VG.TOV length of 20 give 100 − 0.7·10 = 93.
                double cutterAllowance = 0.7 * VG.TOV.XEY / 2;
                return FD - cutterAllowance;
            }
        }


        /// <inheritdoc/>
        public override bool XT => HD;

        /// <summary>
        /// All three angles are taken at RD, so the first read runs the cross-angle search.
        /// </summary>
        public double RG => (FD - CGM.GT(HU) * Math.Cos(YG(RD)) - CGM.DT(VG) * 0.5 * Math.Cos(BG(RD))) / Math.Sin(WG(RD));

        public double ZG => YZU.RT(VG, VG.HWO / 2);

        /// <summary>
        /// Check if by setting the working gear diameter I am decreasing the smallest dimension
        /// </summary>
        public bool HD
        {
            get
            {
                if (HU.QBO == InternalExternalType.External)
                {
                    return false;
                }
                //take what was the defined and compare it against the minimum of gear performance
                double radialMargin = RG - ZG;
                return radialMargin < 0;
            }
        }


        /// <inheritdoc/>
        protected override CRD QT => throw new InvalidOperationException("Not required for shaving");

        public override Proflare PT
        {
            get
            {
                if (!ET.FT("TransverseRightFlankShapeJustThisProcess", out Proflare retr))
                {
                    retr = new Proflare(HU.RBO);
                    retr.IsInternal = HU.QBO == InternalExternalType.Internal;

                    double initialrolloutdistance = JD.FI(Math.PI / 2);

                    CALLEMEX.MathUtility.DoubleRange rolloutvaluerange = new CALLEMEX.MathUtility.DoubleRange(ED, JD.VQ(initialrolloutdistance).XEY);

                    retr.MainProfile = JD.VJ(new CALLEMEX.MathUtility.DoubleRange(rolloutvaluerange), false).KK();

                    UZP rolloutStart = JD.VQ(rolloutvaluerange.Min);
                    UZP tipPoint = UD(PD.Min);

                    // The straight segment is added only when its ends are more than 1e-10 apart,
                    // so no zero-length line is stored.
                    if (HZP.DT(rolloutStart, tipPoint) > Tolerance)
                    {
                        retr.TransitionLine = QTE.MN(rolloutStart, tipPoint);
                    }

                    GSM flankShape = new XZM(CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(PD.Min, OD), new CZM(FlankPoint), Array.Empty<FZM>());
                    double middleParameter = flankShape.AD(flankShape.TRange);

                    // Splits only when the middle parameter is a number strictly inside (PD.Min,
                    // OD). Lower and upper pieces compute the same point as FlankPoint, so the
                    // split changes only segment boundaries.
                    if (!double.IsNaN(middleParameter) && PD.Min < middleParameter && middleParameter < OD)
                    {
                        flankShape = new HHE(new GSM[] { new XZM(CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(PD.Min, middleParameter), new CZM(LowerFlankPoint), Array.Empty<FZM>()), new XZM(CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(middleParameter, OD), new CZM(UpperFlankPoint), Array.Empty<FZM>()) });
                    }

                    retr.FilletProfile = flankShape;

                    if (NBO.P)
                    {
                        GSM.IC(retr.TransitionLine, null);
                    }

                    UZP beststartpoint = retr.FilletProfile.JR;

                    // External shapes run from the start point's angle to Math.PI/2. Internal ones
                    // run from Math.PI/2 − Math.PI/retr.VU to the start point's angle.
                    double l = retr.IsInternal ? beststartpoint.PXET : (Math.PI / 2 - Math.PI / retr.MaxY);
                    double x = retr.IsInternal ? (Math.PI / 2) : beststartpoint.PXET;
                    double deltax = x - l;
                    double excludeshortsegments = beststartpoint.XEY;

                    // GM stays unset when the span is within 1e-8 of zero.
                    if (!XBP.ZG(0, deltax, 1e-8))
                    {
                        retr.RootCircle = new IZM(UZP.KOA, excludeshortsegments, new JNP(l, deltax));
                    }


                    ET["TransverseRightFlankShapeJustThisProcess"] = retr;
                }
                return retr;
            }
        }

        /// <summary>
        /// This is the amount that the cutter can shift before its direction flips
        /// </summary>
        private DoubleRange CutterShiftRange
        {
            get
            {
                double shiftRatio = RG / CGM.BT(VG);
                // Example: RG = 30, CGM.BT(VG) = 60 and Math.PI/VG.RBO = 0.1 give a limit of 0.05.
                double limit = shiftRatio * Math.PI / VG.RBO;

                return new DoubleRange(-limit, limit);
            }
        }

        private QZP CutterPoint3D(double cutterRotation)
        {
            double delta2 = CutterShift(cutterRotation);
            QZP point = GearFramePoint(delta2, cutterRotation);

            return point;
        }
        private double CutterShift(double cutterRotation)
        {
            double delta2 = 0;
            // Spur cutters use zero shift. Helical ones solve for it within CutterShiftRange,
            // passing the rotation as the extra argument read by AxialOffset.
            if (!YZU.MT(VG))
            {
                FRN solver = new IRN(new CRN(AxialOffset), CutterShiftRange, Tolerance, Tolerance, cutterRotation);
                delta2 = solver.FU();
            }

            return delta2;
        }

        /// <summary>
        /// This is what the cutter point function is
        /// </summary>
        public UZP UD(double P)
        {
            double delta2 = CutterShift(P);
            QZP point = GearFramePoint(delta2, P);
            // z is dropped, leaving the x-y projection of the gear-frame point.
            UZP F = new UZP(point.QOA, point.ROA);
            return F;
        }

        /// <summary>
        /// This as a function of phi_0
        /// </summary>
        /// <param name="helixParameter"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        private double AxialOffset(double helixParameter, params object[] arguments)
        {
            // arguments[0] must be the boxed double given as the solver's extra argument. The
            // value handed back is the point's z in the gear frame.
            double cutterRotation = (double)arguments[0];
            return GearFramePoint(helixParameter, cutterRotation).IOA;
        }

        /// <summary>
        /// This gives the cutter circle radius, which is the distance from where the rollouts cross
        /// </summary>
        public double ED
        {
            get
            {
                // When HD is true the radial-depth term is left out.
                if (HD)
                {
                    return CGM.GT(HU);
                }

                double radialDepth = RG - ZG;
                double cosPressure = Math.Cos(CGM.WG(HU));
                double baseRadiusSquared = KWP.RT(CGM.GT(HU));
                double radsqm = Math.Sqrt(baseRadiusSquared + radialDepth * radialDepth * cosPressure * cosPressure);
                return radsqm * CGM.IG(HU);
            }
        }

        /// <summary>
        /// This should be similar to the rollout function, except you places points on it with a length to then transform to the prepped output cutter
        /// </summary>
        public YHE JD
        {
            get
            {
                if (!ET.FT("FinishedInvolute", out YHE involute))
                {
                    involute = new YHE(CGM.GT(HU), Math.PI / 2 - CGM.NT(HU, HU.XNV));
                    ET["FinishedInvolute"] = involute;
                }
                return involute;
            }
        }

        /// <summary>
        /// A new empty list on every read, so additions by a caller are not seen later.
        /// </summary>
        public override List<GSM> NT
        {
            get
            {
                List<GSM> circleRingRing = new List<GSM>();
                return circleRingRing;
            }
        }

        /// <inheritdoc/>
        public override double AT
        {
            get
            {
                return 2 * JD.LI(YG(RD));
            }
        }

        protected override double KT(double P, int TT, ETE GT)
        {
            double CB_1 = 0;
            return CB_1;
        }

        /// <inheritdoc/>
        public override CALLEMEX.MathUtility.DoubleRange CT => CALLEMEX.MathUtility.DoubleRange.CreateRangeExplicit(double.MinValue, double.MaxValue);

        /// <inheritdoc/>
        protected override double FT(double P, ETE TT)
        {
            //Not required for shaving
            return double.NaN;
        }

        /// <summary>
        /// Helix angle difference? Or just the twist angle required to align the matching frusta when helically meshed
        /// </summary>
        private double HelixAngleSum => CGM.YG(VG) + CGM.YG(HU);

        /// <summary>
        /// This is the cross angle at the least centre distance. I had to define it that way
        /// </summary>
        public double RD
        {
            get
            {
                if (!ET.FT("LeastCentreDistanceCrossAngle", out double crossAngle))
                {
                    // The bracket spans Math.PI/3 each side of HelixAngleSum. The result is cached
                    // under "LeastCentreDistanceCrossAngle".
                    double a = HelixAngleSum - Math.PI / 3.0;
                    double b = HelixAngleSum + Math.PI / 3.0;
                    DoubleRange betweenarange = new DoubleRange(Math.Min(a, b), Math.Max(a, b));
                    //both branches protect from the case that the helix angle sum were 0 (the cutter and gear are mechanically interpenetrating the same point which is illegal)

                    if (HelixAngleSum > 0)
                    {
                        // Pushes the bracket end past 1.01·(CGM.WG(VG) + CGM.WG(HU)) on the side
                        // given by the sign of HelixAngleSum.
                        betweenarange.Min = Math.Max(betweenarange.Min, (CGM.WG(VG) + CGM.WG(HU)) * 1.01);
                    }
                    else
                    {
                        betweenarange.Max = Math.Min(betweenarange.Max, (CGM.WG(VG) + CGM.WG(HU)) * 1.01);
                    }

                    FRN solver = new YRN(new CRN(CentreDistanceFunction), betweenarange, Tolerance, Tolerance);
                    ET["LeastCentreDistanceCrossAngle"] = crossAngle = solver.FU();
                }
                return crossAngle;
            }
        }

        private double CentreDistanceFunction(double crossAngle, params object[] arguments)
        {
            return CentreDistance(crossAngle);
        }

        private double CentreDistance(double crossAngle)
        {
            // Infinite when sin(WG(crossAngle)) is zero, and NaN when WG returns NaN.
            double centreDistance = 0.5 * VG.UBO * Math.Cos(VG.JBO) / Math.Sin(WG(crossAngle));
            double wfbtemp = 2 * (CGM.VT(HU, HU.XNV) + CGM.VT(VG, VG.XNV)) * Math.Tan(VG.JBO);
            wfbtemp += CGM.LG(HU) * (XBP.NU(CGM.UT(HU)) + YG(crossAngle));
            wfbtemp += VG.RBO * (XBP.NU(CGM.UT(VG)) + BG(crossAngle));
            centreDistance *= wfbtemp;
            return centreDistance;
        }

        /// <summary>
        /// This is the value of F_d
        /// </summary>
        public double FD => CentreDistance(RD);

        public double XD(double P, DoubleRange TT)
        {
            IRN solver = new IRN(new CRN(RadiusDifference), TT, Tolerance, Tolerance, P);
            solver.CM = false;
            double X = solver.FU();
            return X;
        }
        private double RadiusDifference(double cutterRotation, params object[] arguments)
        {
            double targetRadius = (double)arguments[0];
            // Zero when the projected cutter point lies on the target radius.
            return UD(cutterRotation).XEY - targetRadius;
        }

        public DoubleRange PD
        {
            get
            {
                if (!ET.FT("Phi0Range", out DoubleRange phiRange))
                {
                    double ED2 = ED * CGM.IG(HU);
                    // Searches between OD and 4·Math.PI/VG.RBO for the rotation whose cutter point
                    // reaches radius ED2.
                    double l1 = XD(ED2, new DoubleRange(OD, 4 * Math.PI / VG.RBO));
                    // Mirrors l1 about OD, so the range is symmetric around OD. Example: OD = 0.2
                    // and l1 = 0.5 give l3 = −0.1, the range's Min, where the tip path starts.
                    double l3 = -l1 + 2 * OD;
                    ET["Phi0Range"] = phiRange = new DoubleRange(l3, l1);
                }
                return phiRange;
            }
        }

        /// <summary>
        /// Where the pinion is stationary and the gear rolls against it. this phi_0 variable. We are getting the range of the pinion's rotation while holding the gear still and looking at only the frame rotation. Because the pinion is originally aimed right along the +r axis
        /// </summary>
        public double OD
        {
            get
            {
                //We have to make this limit with the cutter's roll angle using the ratio of cutter base teeth rolls to gear teeth rolls.
                return CGM.NT(VG, VG.XNV) - XBP.NU(Math.Acos(CGM.DT(VG) / VG.HWO)); //this is the radius of the tip of the cutter, minus the pressure angle of the pitch circle.
            }
        }

        private QZP CrossedAxesPoint(double helixParameter, double cutterRotation)
        {
            QZP cutterPoint = CutterSurfacePoint(helixParameter, cutterRotation);
            double sinCross = Math.Sin(RD);
            double cosCross = Math.Cos(RD);
            double centreDistance = FD;

            double x = cutterPoint.QOA;
            double y = cutterPoint.ROA;
            double z = cutterPoint.IOA;

            if (YZU.MT(VG))
            {
                //This is only required for spur gears, it adds 3d non-uniformity of the 3 dimensions involved
                z = x * Math.Tan(RD);
            }

            double crossedX = x * cosCross + z * sinCross;
            // Reflects y about the centre distance, so y = 0 maps to FD.
            double crossedY = centreDistance - y;
            double crossedZ = x * sinCross - z * cosCross;

            return new QZP(crossedX, crossedY, crossedZ);
        }

        private QZP GearFramePoint(double helixParameter, double cutterRotation)
        {
            // Example: VG.RBO = 50, HU.RBO = 25 and a cutter rotation of 0.1 give 0.2 rad.
            double gearRotation = VG.RBO / HU.RBO * cutterRotation;
            QZP crossed = CrossedAxesPoint(helixParameter, cutterRotation);

            double sinRotation = Math.Sin(gearRotation);
            double cosRotation = Math.Cos(gearRotation);

            double rotatedX = crossed.QOA * cosRotation + crossed.ROA * sinRotation;
            double rotatedY = -crossed.QOA * sinRotation + crossed.ROA * cosRotation;
            double rotatedZ = crossed.IOA;

            QZP rotated = new QZP(rotatedX, rotatedY, rotatedZ);
            // Turns by π/HU.RBO, half of 2π/HU.RBO.
            QZP turned = rotated.JT(Math.PI / HU.RBO);
            return turned.VT(Axis.X);
        }

        private QZP CutterSurfacePoint(double helixParameter, double cutterRotation)
        {
            UZP profilePoint = GU.GOV;
            double angle = helixParameter + cutterRotation;
            double sinAngle = Math.Sin(angle);
            double cosAngle = Math.Cos(angle);
            double x = profilePoint.QOA * cosAngle - profilePoint.ROA * sinAngle;
            double y = profilePoint.QOA * sinAngle + profilePoint.ROA * cosAngle;
            // Infinite when CGM.YG(VG) is zero; z then grows by lead per radian of helixParameter.
            double lead = CGM.RT(VG) / 2 / Math.Tan(CGM.YG(VG));
            double z = lead * helixParameter;
            return new QZP(x, y, z);
        }

        private QZP FlankPoint(double cutterRotation) => CutterPoint3D(cutterRotation);

        private QZP LowerFlankPoint(double cutterRotation) => CutterPoint3D(cutterRotation);

        private QZP UpperFlankPoint(double cutterRotation) => CutterPoint3D(cutterRotation);
    }
}
