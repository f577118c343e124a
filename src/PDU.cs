/*
 * PDU models one loaded contact line of a cylindrical gear mesh. It builds a line of contact
 * points and a parallel line of strip end points, turns each strip's gap and a given transmission
 * error into an approach, and from the approach derives a strip force and stiffness. The
 * constructor builds both lines and sizes the per-strip arrays through FWV; when UseGapSolver
 * holds, it also fills the micro-geometry gap cache for every point. RWV calls Approach and TYV
 * for each strip and stores the results in MOQT, DOQT and stripStiffnesses, which FHRT, GYV and
 * TTRT read afterwards. Derived arrays are cached by name in YLU, the total gaps in BLU and the
 * vector gaps in a field, so the geometry must be settled before the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;

using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// The contact line holds RVV contact points, while the strip end line holds RVV + 1 points
    /// bounding those strips; BHRT, QWV and WWV rely on that one-point difference.
    /// </summary>
    [Description("Cylindrical Gear Mesh Loaded Contact Line")]
    public sealed class PDU : ATU
    {
        /// <summary>
        /// Built by LFFT with the flag false; KT and CT give gear A and gear B contact points, and
        /// DT gives per-point data such as XT, CT, FT, QT and RT.
        /// </summary>
        private readonly QYU.OWU contactLine;
        /// <summary>
        /// Same LFFT call with the flag true; its KT and CT hold the RVV + 1 strip end points of
        /// each gear.
        /// </summary>
        private readonly QYU.OWU stripEndLine;
        /// <summary>
        /// Sum of strip forces, built up by RWV during its loop and rebuilt from DOQT by GYV.
        /// </summary>
        private double totalForce;
        /// <summary>
        /// Filled on the first read of NHRT and reused afterwards; nothing in this class resets it.
        /// </summary>
        private double[] cachedVectorGaps;
        private readonly FDU mesh;
        /// <summary>
        /// Passed to LFFT for both lines and reused by HHRT to rebuild its NKQT segment.
        /// </summary>
        private double contactLinePosition;
        /// <summary>
        /// One entry per contact strip, allocated in FWV and written by RWV; TTRT reads it, so it
        /// depends on RWV having run. Entries are NaN when TYV takes its flagged branch.
        /// </summary>
        private double[] stripStiffnesses;
        /// <summary>
        /// Set by SWV already scaled by the helix-angle cosine; HYV returns it for any index.
        /// </summary>
        private double transmissionError;

        public PDU (FDU P, RDU TT, double GT, int DT) : base(TT, DT)
        {
            contactLinePosition = GT;
            mesh = P;

            // Both lines use the same position GT and point count RVV; only the boolean differs,
            // and true selects the strip end line.
            contactLine = EUGT.MFW.LFFT(GT, VOQT, EUGT.DDGT.XVV, RVV, false, EUGT.AXQT, EUGT.QTGT.MFW.UUGT);
            stripEndLine = EUGT.MFW.LFFT(GT, VOQT, EUGT.DDGT.XVV, RVV, true, EUGT.AXQT, EUGT.QTGT.MFW.UUGT);

            // FWV allocates stripStiffnesses after base.FWV, so it must run before any RWV call.
            FWV();

            // Solving here stores every gap in YLU so Approach and IWV read stored values; the
            // solver also moves the QT and RT of each point it visits.
            if (UseGapSolver)
            {
                PrecomputeGaps(false);
                PrecomputeGaps(true);
            }
        }


        /// <summary>
        /// Builds a new list on every read by casting base.EOQT entries, which WWV creates as NGU
        /// objects.
        /// </summary>
        [Browsable(false)]
        [NamedObjectList("Loaded Contact Strip End Points", new UVL[] { })]
        public IReadOnlyList<NGU> EOQT => base.EOQT.Cast<NGU>().ToList();

        public override bool HWV
        {
            // Exact comparison: only a value of exactly zero from AHRT.UT counts.
            get { return JWV == 0.0; }
        }
        public FDU BSQT
        {
            get { return mesh; }
        }

        public override int LWV
        {
            get { return BSQT.CPQT; }
        }

        /// <summary>
        /// Returns false outside the ET range of the strip end line; otherwise QT gives a strip
        /// index, and contact is reported if the force per unit length at that index or the next is
        /// positive.
        /// </summary>
        public bool ZSQT (double P)
        {   
            if (!IHRT.ET.ContainsDistance(P)) return false;

            double[] passingContactByPinion = KVQT(ContactResultType.ForcePerUnitLength);
            int index = IHRT.QT(P);
            return passingContactByPinion[index] > 0 || passingContactByPinion[index + 1] > 0;
        }
        public bool SSQT(double P)
        {
            if (!IHRT.JT.ContainsDistance(P)) return false;
            // A JT range of zero spread yields false even when the distance lies within it, before
            // any indexing.
            if (IHRT.JT.Spread == 0)
            {
                return false;
            }
            double[] passingContactByPinion = KVQT(ContactResultType.ForcePerUnitLength);
            int index = IHRT.RT(P);
            return passingContactByPinion[index] > 0 || passingContactByPinion[index + 1] > 0;
        }

        public override int EWV
        {
            get
            {
                // Example: SFQT 20, VOQT 4 and ISQT 2 give 20 - 1 - 4 - 2 = 13.
                int num = BSQT.SFQT - 1 - VOQT;
                num += -BSQT.ISQT;
                return num;
            }
        }

        public RDU EUGT
        {
            get { return (RDU)base.EUGT; }
        }

        public UZP HHRT
        {
            get
            {
                // Intersects the NKQT segment at contactLinePosition with a segment across the
                // face width, from 0 to UVGT, whose ends sit at gear A's VBFT and LBFT radii.
                EBM segmentRZ = EUGT.MFW.NKQT(contactLinePosition, VOQT, EUGT.MFW.ITGT, EUGT.DDGT.XVV, EUGT.AXQT);
                EBM segmentRZ2;
                // When EBO and the flank side match in this way, the VBFT radius sits at 0;
                // otherwise the ends swap so VBFT sits at UVGT.
                if ((EUGT.MFW.ITGT.EBO && EUGT.OBQT == CylindricalFlanks.Right) ||
                    (!EUGT.MFW.ITGT.EBO && EUGT.OBQT == CylindricalFlanks.Left))
                {
                    segmentRZ2 = new EBM(new UZP(0, EUGT.MFW.ITGT.VBFT(EUGT.MFW).CNXT), new UZP(EUGT.MFW.UVGT, EUGT.MFW.ITGT.LBFT(EUGT.MFW).CNXT));
                }
                else
                {
                    segmentRZ2 = new EBM(new UZP(EUGT.MFW.UVGT, EUGT.MFW.ITGT.VBFT(EUGT.MFW).CNXT), new UZP(0, EUGT.MFW.ITGT.LBFT(EUGT.MFW).CNXT));
                }
                var intersection = segmentRZ.RJ(segmentRZ2);
                return intersection;
            }
        }
        /// <summary>
        /// Offsets the RT of the YSQT result by ZBV times a signed count: VOQT - PSQT for gear A
        /// and EWV for gear B, with a left flank flipping the sign. Example: RT 3, ZBV 1, right
        /// flank, VOQT 5, PSQT 2 gives 3 + 3 = 6.
        /// </summary>
        public override int MWV(PHU P)
        {
            BEM emUsedNotWorkingLine = BSQT.YSQT((GDU)P);
            int value = VOQT;
            value -= BSQT.PSQT;
            int useValue = (P == EUGT.ITGT) ? value : EWV;
            int dir = EUGT.OBQT == CylindricalFlanks.Left ? -1 : 1;
            int num = emUsedNotWorkingLine.RT + P.MFW.ZBV * dir * useValue;
            return num;
        }
        public double[] THRT
        {
            get
            {
                // Cached in BLU rather than YLU; each entry is WZQT at the point's QOA minus the
                // NHRT vector gap.
                string propertyName = "TotalGaps";
                double[] tmpGaps;
                if (this.BLU.FT(propertyName, out tmpGaps))
                {
                    return tmpGaps;
                }
                double[] vectorGaps = NHRT;
                UZP[] contactPointsUVNoTWL = OHRT;
                var tmpGaps2 = new double[RVV];
                for (int i = 0; i < RVV; ++i)
                {
                    tmpGaps2[i] = -vectorGaps[i] + EUGT.WZQT(contactPointsUVNoTWL[i].QOA);
                }
                this.BLU[propertyName] = tmpGaps2;
                return tmpGaps2;
            }
        }
        public double[] GHRT
        {
            get
            {
               // Not cached: reads the XT of every AHRT contact point on each access.
               double[] returnGaps = new double[RVV];
               for (int i = 0; i != returnGaps.Length; ++i)
                  returnGaps[i] = AHRT.DT[i].XT;
               return returnGaps;
            }
        }
        /// <summary>
        /// Calls GapIncludingMicroGeometry for every point of one line so that each result lands in
        /// YLU; P true selects the strip end line with its RVV + 1 points.
        /// </summary>
        private void PrecomputeGaps(bool P)
        {
            int num = P ? RVV + 1 : RVV;
            var numArray = new double[num];
            for (int i = 0; i < num; ++i)
            {
                double num3 = GapIncludingMicroGeometry(i, P);
                numArray[i] = num3;
            }
        }

        /// <summary>
        /// Finds the smallest gap at one point: P indexes the point and TT picks the strip end line
        /// over the contact line. The result is cached under a key built from both.
        /// </summary>
        private double SolveGapIncludingMicroGeometry(int P, bool TT)
        {
            string propertyName = $"gapAtIncludingMicroGeometryUsingSolver{P}{TT.ToString()}";
            double r;
            if (this.YLU.FT(propertyName, out r))
            {
                return r;
            }
            QYU.NWU emContactPointUV = TT ? IHRT.DT[P] : AHRT.DT[P];
            double num = double.PositiveInfinity;


            IReadOnlyList<DZU> flankExtensionsToUse;
            // CT limits the search to gear A's flank extension and FT to gear B's; otherwise every
            // extension in NTGT is tried.
            if (emContactPointUV.CT)
            {
                flankExtensionsToUse = new DZU[] { EUGT.ITGT.MFW };
            }
            else if (emContactPointUV.FT)
            {
                flankExtensionsToUse = new DZU[] { EUGT.PTGT.MFW };
            }
            else
            {
                flankExtensionsToUse = EUGT.MFW.NTGT.Cast<DZU>().ToList();
            }
            double bestContactOnI = emContactPointUV.QT;
            double bestContactOnP = emContactPointUV.RT;
            foreach (DZU flankExtensionToUse in flankExtensionsToUse)
            {
                // m1 bounds the search using the JBFT of the OTGT flank; the range starts at the
                // point's own parameter on that extension and reaches 20 percent of the distance
                // toward HelixZ, clipped at m1.
                double m1 = CGM.RD(flankExtensionToUse, flankExtensionToUse.XZFT(EUGT.MFW.OTGT(flankExtensionToUse).JBFT, EUGT.MFW));
                double HelixZ = flankExtensionToUse.QBFT;

                double m2 = (flankExtensionToUse == EUGT.MFW.ITGT) ? emContactPointUV.QT : emContactPointUV.RT;
                double mOnOpposingGear = CGM.RD(flankExtensionToUse, m2);
                double p1 = (flankExtensionToUse == EUGT.MFW.ITGT) ? emContactPointUV.AT : emContactPointUV.IT;
                double pOnOpposingGear = CGM.RD(flankExtensionToUse, p1);
                double overMeasure = 0.2;

                double distanceFromEndOfOpposingFlank = flankExtensionToUse.ZBV * (HelixZ - m1);
                DoubleRange rangeINeeded;
                // AGY decides on which side of mOnOpposingGear the range lies. Example with AGY
                // true: mOnOpposingGear 2, distanceFromEndOfOpposingFlank 5 and m1 4 give min(4, 2
                // + 1) = 3, so the range is [2, 3].
                if (flankExtensionToUse.AGY)
                {
                    double topOfPRange = Math.Min(m1, mOnOpposingGear + overMeasure * distanceFromEndOfOpposingFlank);
                    rangeINeeded = new DoubleRange(mOnOpposingGear, topOfPRange);
                }
                else
                {
                    double minOfPRange = Math.Max(m1, mOnOpposingGear - overMeasure * distanceFromEndOfOpposingFlank);
                    rangeINeeded = new DoubleRange(minOfPRange, mOnOpposingGear);
                }

                // YRN evaluates GapAtPosition over rangeINeeded with the two tolerances and the
                // packed arguments; FU() gives the position used and BG.ROA the gap found there.
                var rootFinder = new YRN(new CRN(GapAtPosition),
                                         rangeINeeded,
                                         0.0001,
                                         1e-09,
                                         new object[] { emContactPointUV, flankExtensionToUse, pOnOpposingGear });
                double m2UseThisOne = rootFinder.FU();
                double gap = rootFinder.BG.ROA;

                QYU.NWU newguess = EUGT.MFW.OFFT(emContactPointUV.KT, flankExtensionToUse == EUGT.MFW.ITGT, m2UseThisOne, pOnOpposingGear);

                // Keeps the smallest gap over all extensions. A NaN gap never passes this test,
                // and a NaN QT keeps the earlier best parameters. With no extensions the result
                // stays positive infinity.
                if (gap < num)
                {
                    num = gap;
                    if (!Double.IsNaN(newguess.QT))
                    {
                        bestContactOnI = newguess.QT;
                        bestContactOnP = newguess.RT;
                    }
                 }
            }
            // Writes the best parameters back into the shared AHRT or IHRT point object, so
            // solving changes line data as well as the cache.
            emContactPointUV.QT = bestContactOnI;
            emContactPointUV.RT = bestContactOnP;
            YLU[propertyName] = r = num;

            return r;
        }
        /// <summary>
        /// Arguments arrive in the order packed by the solver call. The gap is the magnitude of the
        /// trial point's XT minus the SBQT and HZQT terms at its QT and RT; a NaN passes through
        /// unchanged.
        /// </summary>
        private double GapAtPosition(double P, object[] TT)
        {
            QYU.NWU emContactPointUV = (QYU.NWU)TT[0];
            DZU stvflankExtensionToUse = (DZU)TT[1];
            double pOnOpposingGear = (double)TT[2];

            QYU.NWU newguess = EUGT.MFW.OFFT(emContactPointUV.KT, stvflankExtensionToUse == EUGT.MFW.ITGT, P, pOnOpposingGear);
            double num = Math.Abs(newguess.XT);
            if (!double.IsNaN(num))
            {
                num = num - EUGT.SBQT(emContactPointUV.KT, newguess.QT)
                       - EUGT.HZQT(emContactPointUV.KT, newguess.RT);
            }
            return num;
        }

        /// <summary>
        /// Second cache layer under its own key; on a miss it calls SolveGapIncludingMicroGeometry,
        /// which caches under a separate key too.
        /// </summary>
        private double GapIncludingMicroGeometry(int P, bool TT)
        {
            string propertyName = $"gapAtIncludingMicroGeometry{P}{TT.ToString()}";
            double r;
            if (this.YLU.FT(propertyName, out r))
            {
                return r;
            }
          
            YLU[propertyName] = r = SolveGapIncludingMicroGeometry(P, TT);

            return r;
        }

        /// <summary>
        /// Turns transmission error TT into the approach of strip P, which is zero where ZBFT holds
        /// for gear A's or gear B's contact radius. The gap is subtracted and the result scaled by
        /// the helix cosine; the UOQT deflection (when flag holds) and KOQT are then removed. GT
        /// true clamps negatives to zero, and PWV passes false.
        /// </summary>
        private double Approach(int P, double TT, bool GT = true)
        {
            UZP[] contactPointsUVNoTWL = OHRT;
            UZP[] tWLContactPointsUV = VHRT;
            GDU itGT = EUGT.ITGT;
            GDU ptGT = EUGT.PTGT;
            double[] vectorGaps = THRT;
            bool flag = EUGT.AXQT && BSQT.DNQT > 0;
            double num2 = CosHelixAngle;
            double num4 = 0.0;
            if (!itGT.MFW.ZBFT(this.EUGT.MFW, contactPointsUVNoTWL[P].ROA) && !ptGT.MFW.ZBFT(this.EUGT.MFW, tWLContactPointsUV[P].ROA))
            {
                double num = 0.0;
                num = TT;
                if (UseGapSolver)
                {
                    num -= EUGT.WZQT(OHRT[P].QOA);
                    num -= GapIncludingMicroGeometry(P, false);
                }
                else
                {
                    // THRT already includes WZQT, which is why the solver branch subtracts WZQT on
                    // its own.
                    num -= vectorGaps[P];
                    num -= AHRT.DT[P].XT;
                }

                // Division by the cosine needs both flag and PKXT here, while IWV and SWV divide
                // whenever PKXT holds.
                if (flag && EUGT.MFW.QTGT.YQFT.PKXT)
                {
                    num4 = (num / num2);
                }
                else
                {
                    num4 = (num * num2);
                }
                if (flag)
                    num4 -= AdditionalDeflection(P);

                num4 -= KOQT[P];
                // Example: TT 0.010, gap 0.004, cosine 0.9, no extra deflection and KOQT 0.001
                // give 0.006 * 0.9 - 0.001 = 0.0044.
                if (num4 < 0.0 & GT)
                {
                    num4 = 0.0;
                }
            }

            return num4;
        }

        private double AdditionalDeflection(int P)
        {
            return UOQT[P];
        }
        /// <summary>
        /// The grounding factor scales the bending curvature. It stays 1.0 unless the removal
        /// method is ComplianceMinusComplianceWithGroundedCentreLine, and a grounding location not
        /// listed also leaves 1.0.
        /// </summary>
        public override double AWV(int P, bool TT)
        {
            double num = 1.0;
            if (EUGT.QTGT.MFW.YQFT.IKXT == RemovalOfLocalDisplacementsFromBendingStiffnessMethod.ComplianceMinusComplianceWithGroundedCentreLine)
            {
                switch (EUGT.ITGT.UUGT.XXRT)
                {
                    case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.CentreLine:
                        num = 1.0;
                        break;
                    case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.OppositeFlank:
                        num = 2.0;
                        break;
                    case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.HalfwayFromCentreLineToActiveFlank:
                        num = 0.5;
                        break;
                    case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.HalfwayFromCentreLineToOppositeFlank:
                        num = 1.5;
                        break;
                }
            }
            // TT picks gear A's contact radius and flank, else gear B's; the curvature is then
            // kept, multiplied by the helix cosine, or multiplied by the cosine of CGM.NG at z.
            double roa = TT ? OHRT[P].ROA : VHRT[P].ROA;
            DZU emGear = TT ? EUGT.MFW.ITGT : EUGT.MFW.PTGT;
            double z = CGM.DD(emGear, roa);
            double bendingCurvature = YZU.KT(emGear, emGear.JWFT, z);

            double passingCurvature = num * bendingCurvature;
            switch (EUGT.DDGT.QDRT.YOXT)
            {
                case CurvatureOrShearLengthDirection.Transverse:
                    return passingCurvature;
                case CurvatureOrShearLengthDirection.Normal:
                    return passingCurvature * CosHelixAngle;
                case CurvatureOrShearLengthDirection.ReplicateLdp:
                    return passingCurvature * Math.Cos(CGM.NG(emGear, z));
                default:
                    throw JMV.EG(EUGT.DDGT.QDRT.YOXT);
            }

        }

        private bool UseGapSolver
        {
            get
            {
                // Evaluated on every read; the constructor fills the gap cache only if it holds at
                // construction time.
                return EUGT.DDGT.QDRT.VOXT && EUGT.AXQT;
            }
        }

        /// <summary>
        /// Returns the strip's total gap scaled by the helix cosine: num2 holds the negated gap and
        /// the final negation restores it. Example: gap 0.002 and cosine 0.9 give 0.0018. The
        /// result is zero where ZBFT holds for either gear.
        /// </summary>
        public override double IWV(int P)
        {
            double num = 0.0;
            if (!EUGT.ITGT.MFW.ZBFT(this.EUGT.MFW, this.OHRT[P].ROA) && !this.EUGT.PTGT.MFW.ZBFT(this.EUGT.MFW, VHRT[P].ROA))
            {
                double num2 = 0.0;
                num2 -= this.EUGT.WZQT(OHRT[P].QOA);
                if (UseGapSolver)
                {
                    num2 -= GapIncludingMicroGeometry(P, false);
                }
                else
                {
                    num2 -= AHRT.DT[P].XT;
                    num2 += NHRT[P];
                }

                if (EUGT.MFW.QTGT.YQFT.PKXT)
                {
                    num = (num2 / CosHelixAngle);
                }
                else
                {
                    num = (num2 * CosHelixAngle);
                }
            }            
            
            return -num;
        }
        public override double PWV(int P)
        {
            // Unclamped approach at transmission error FPQT, negated and divided by the cosine, so
            // a negative approach gives a positive result.
            return -Approach(P, EUGT.DDGT.FPQT, false) / CosHelixAngle;
        }
        protected override HertzianContactDeflectionCalculationMethod BWV
        {
            get { return EUGT.DDGT.QDRT.MCGT; }
        }
        protected override double ZWV
        {
            get { return EUGT.DDGT.QDRT.NOXT; }
        }
        /// <summary>
        /// Only linear transmission error is accepted, and TT true throws. A positive approach at P
        /// gives the strip's MOQT, its DOQT force and its stiffness from TYV; otherwise all three
        /// are zeroed. XPQT grows by QFFT of each force, and totalForce by the force itself.
        /// </summary>
        public override void RWV(double P, bool TT)
        {
            if (TT) throw new InvalidOperationException(
                 "transmission Error is Angular currently only used for conical gears");
            OAV();
            totalForce = 0.0;
            int lCur = 0;
            double muCoefficient = EUGT.FZQT;
            for (int i = 0; i < RVV; ++i)
            {
                double num = Approach(i, P);
                if (num > 0.0)
                {
                    MOQT[lCur] = num;
                    double strip;
                    DOQT[lCur] = TYV(num, lCur, muCoefficient,out strip);
                    stripStiffnesses[lCur] = strip;
                }
                else
                {
                    MOQT[lCur] = 0.0;
                    DOQT[lCur] = 0.0;
                    stripStiffnesses[lCur] = 0.0;
                }

                XPQT += EUGT.MFW.QFFT(DOQT[lCur]);
                totalForce += DOQT[lCur];
                ++lCur;

            }
            // Runs once after every strip is updated; BLU is also where THRT keeps its cached
            // total gaps.
            BLU.AT();
        }
        public override double HYV(int P)
        {
            return transmissionError;
        }
        public override void SWV(double P, bool TT)
        {
            if (TT) throw new InvalidOperationException(
                 "Angular transmission error definition currently only used for conical gears");
            // P is divided by the helix cosine when PKXT holds and multiplied otherwise; HYV
            // returns the stored value.
            if (EUGT.MFW.QTGT.YQFT.PKXT)
            {
                transmissionError = P / CosHelixAngle;
            }
            else
            {
                transmissionError = P * CosHelixAngle;
            }
        }
        /// <summary>
        /// Without flag, strip stiffness is PHRT, GT times strip length over the helix cosine, and
        /// force is stiffness times approach P. Example: GT 15000, length 0.5 and cosine 0.94 give
        /// about 7979, so P 0.001 gives about 7.98. With flag, force comes from HVQT(TT).NT(P) over
        /// ZWV and strip is NaN.
        /// </summary>
        public double TYV(double P, int TT, double GT, out double strip)
        {
            bool flag = EUGT.AXQT && BSQT.DNQT > 0;
            if (!flag)
            {
                strip = PHRT(TT, GT);
                return strip * P;
            }
            double k = HVQT(TT).NT(P) / ZWV;
            strip = Double.NaN;
            // CWV returns 1.0 in this class, so the force equals k.
            return k / CWV(k, TT);
        }
        public override double TYV(double P, int TT)
        {

            double strip;
            // Passes EUGT.FZQT as GT, the same value RWV uses.
            return TYV(P,TT, EUGT.FZQT,out strip);
        }
         
        protected override double CWV(double P, int TT)
        {
            return 1.0;
        }
        /// <summary>
        /// Rebuilds totalForce from DOQT and sets XPQT from that total in one step, instead of
        /// adding per strip as RWV does.
        /// </summary>
        public override void GYV()
        {
            totalForce = DOQT.Sum();
            XPQT = EUGT.MFW.QFFT(totalForce);
        }
        /// <summary>
        /// Both Houpert variants take the strip length, both radii of curvature and each gear's ELO
        /// and DWHT; other methods use the base result.
        /// </summary>
        protected override HQN KWV(int P)
        {
            switch (BWV)
            {
                case HertzianContactDeflectionCalculationMethod.HoupertVersion1:
                    return new ZJN(BHRT[P], RadiusOfCurvature(P, true), RadiusOfCurvature(P, false), EUGT.ITGT.SDV.ELO, EUGT.ITGT.SDV.DWHT, EUGT.PTGT.SDV.ELO, EUGT.PTGT.SDV.DWHT);
                case HertzianContactDeflectionCalculationMethod.HoupertVersion2:
                    return new SJN(BHRT[P], RadiusOfCurvature(P, true), RadiusOfCurvature(P, false), EUGT.ITGT.SDV.ELO, EUGT.ITGT.SDV.DWHT, EUGT.PTGT.SDV.ELO, EUGT.PTGT.SDV.DWHT);
                default:
                    return base.KWV(P);
            }
        }
        /// <summary>
        /// For a CT point on gear A or an FT point on gear B whose parameter lies within 1e-6 of
        /// that flank's JBFT, TGUG of ESFT replaces the contact radius. The radius is then
        /// multiplied by ZBV and divided by the helix cosine.
        /// </summary>
        private double RadiusOfCurvature(int P, bool TT)
        {
            double num = TT ? EUGT.MFW.ITGT.ZBV : EUGT.MFW.PTGT.ZBV;
            double num2;
            if (AHRT.DT[P].CT && TT && Math.Abs(AHRT.DT[P].QT - EUGT.ITGT.MFW.JBFT) <= 1E-06)
            {
                num2 = OverridableBase<double>.TGUG(EUGT.ITGT.MFW.ESFT);
            }
            else if (AHRT.DT[P].FT && !TT && Math.Abs(AHRT.DT[P].RT - EUGT.PTGT.MFW.JBFT) <= 1E-06)
            {
                num2 = OverridableBase<double>.TGUG(EUGT.PTGT.MFW.ESFT);
            }
            else
            {
                num2 = TT ? OHRT[P].ROA : VHRT[P].ROA;
            }

            return num * num2 / CosHelixAngle;
        }
        private double CosHelixAngle
        {
            // Recomputed from XSGT on every read.
            get { return Math.Cos(EUGT.MFW.QTGT.XSGT); }
        }
        public double KYV
        {
            get { return totalForce; }
        }
        /// <summary>
        /// Sums strip forces over face-width range P and returns the total, while GT receives a
        /// moment about P.Middle at MiddleRadius(TT). Each strip spans half the spacing of the
        /// first two contact points on either side of its QOA, so at least two points are needed.
        /// </summary>
        public double FHRT(DoubleRange P, DZU TT, out double GT)
        {
            UZP[] contactUV = (TT == EUGT.ITGT.MFW) ? OHRT : VHRT;
            double diffOuter = Math.Abs(contactUV[1].QOA - contactUV[0].QOA);
            UZP contactMiddle = new UZP(P.Middle, MiddleRadius(TT));
            double helixAngle = EUGT.MFW.QTGT.XSGT;
            int dir = EUGT.OBQT == CylindricalFlanks.Left ? 1 : -1;
            int ROATDir = TT.EBO ? 1 : -1;
            double num4 = 0.0;
            GT = 0.0;
            for (int i = 0; i < RVV; i++)
            {
                double q = contactUV[i].QOA;
                DoubleRange other2 = new DoubleRange(q - 0.5 * diffOuter, q + 0.5 * diffOuter);
                double num8 = 0.0;
                DoubleRange range4 = other2.IntersectionExact(P);
                if (!range4.IsInvalidDueToNaN)
                {
                    // Example: spacing 2 puts a strip at q 5 over [4, 6]; with P [0, 5] the
                    // overlap is 1, so half of DOQT[i] counts.
                    num8 = (this.DOQT[i] * range4.Spread) / diffOuter;
                }

                // Axial offset times the cosine and radial offset times the sine of the helix
                // angle, signed by flank side and by the gear's EBO.
                GT -= (dir *num8 * Math.Cos(helixAngle) * (contactUV[i].QOA - contactMiddle.QOA)
                    +ROATDir*num8*Math.Sin(helixAngle) * (contactUV[i].ROA - contactMiddle.ROA)
                    );                

                num4 += num8;
            }
            return num4;
        }

        public override EZP VWV(PHU P, int TT)
        {
            EZP[] PSU = (P == EUGT.ITGT) ? COQT : OOQT;
            return PSU[TT];
        }
        public override double XWV(int P)
        {
            // Sums ZBV over radius for both gears at strip end point P, using the ESFT override
            // within 1e-6 of JBFT, then keeps the sum, multiplies it by the cosine or divides it
            // by the cosine, according to WOXT.
            double num = (this.IHRT.DT[P].CT && Math.Abs(this.IHRT.DT[P].QT - this.EUGT.ITGT.MFW.JBFT) <= 1E-06) ?
                OverridableBase<double>.TGUG(EUGT.ITGT.MFW.ESFT) : YHRT[P].ROA;
            double num2 = (this.IHRT.DT[P].FT && Math.Abs(this.IHRT.DT[P].RT - this.EUGT.PTGT.MFW.JBFT) <= 1E-06) ?
                OverridableBase<double>.TGUG(EUGT.PTGT.MFW.ESFT) : ZHRT[P].ROA;
            double num3 = this.EUGT.MFW.ITGT.ZBV / num;
            num3 += this.EUGT.MFW.PTGT.ZBV / num2;
            switch (EUGT.DDGT.QDRT.WOXT)
            {
                case CurvatureOrShearLengthDirection.Transverse:
                    return num3;
                case CurvatureOrShearLengthDirection.Normal:
                    return num3 * CosHelixAngle;
                case CurvatureOrShearLengthDirection.ReplicateLdp:
                    return num3 / CosHelixAngle;
                default:
                    throw JMV.EG(EUGT.DDGT.QDRT.WOXT);
            }
        }
        /// <summary>
        /// CGM.MD at half of DFFT for gear A, or at half of UFFT for gear B.
        /// </summary>
        private double MiddleRadius(DZU P)
        {
            if (P == EUGT.ITGT.MFW)
            {
                return CGM.MD(this.EUGT.ITGT.MFW, this.EUGT.MFW.DFFT/ 2.0);
            }
            return CGM.MD(this.EUGT.PTGT.MFW, this.EUGT.MFW.UFFT/ 2.0);
        }

        public override double YWV(JCU P)
        {
            double num;
            // Moment over the whole face width, 0 to UVGT; the force total is discarded.
            double num2 = this.FHRT(new DoubleRange(0.0, this.EUGT.MFW.UVGT), (DZU)P, out num);
            return num;
        }

        public QYU.OWU AHRT
        {
            get
            {
                return contactLine;
            }
        }

        public QYU.OWU IHRT
        {
            get
            {
                return stripEndLine;
            }
        }

        public override double JWV
        {
            get { return AHRT.UT;  }
        }
        public override double KLV
        {
            get { return BSQT.KLV; }
        }

        public double PHRT(int P, double TT)
        {
            double num = (TT * QWV(P)) / CosHelixAngle;
            return num;
        }


        public override double QWV(int P)
        {
            // Index RVV is allowed because strip end points number RVV + 1; it reuses the last
            // strip length.
            if (P == RVV)
            {
                return BHRT[P - 1];
            }
            return BHRT[P];
        }

        public double[] NHRT
        {
            get
            {
                if (cachedVectorGaps == null)
                {
                    UZP[] contactPointsOnA = OHRT;
                    UZP[] tWLContactPointsUV = VHRT;
                    var vectorGaps = new double[RVV];
                    for (int i = 0; i != RVV; ++i)
                    {
                        // TZQT takes gear A's axial and radial position and gear B's radial
                        // position of the same contact point.
                        vectorGaps[i] = EUGT.TZQT(contactPointsOnA[i].QOA, contactPointsOnA[i].ROA, tWLContactPointsUV[i].ROA);
                    }
                    cachedVectorGaps = vectorGaps;
                }
                return cachedVectorGaps;
            }
        }

        public override UZP[] TWV
        {
            get
            {
                // Cached in YLU under this key; OHRT is an alias used across the class.
                string propertyName = "GearAContactPointsInXY";
                UZP[] r;
                if (this.YLU.FT(propertyName, out r))
                {
                    return r;
                }

                r = AHRT.KT.ToArray();
                this.YLU[propertyName] = r;

                return r;
            }
        }
        public UZP[] OHRT
        {
            get
            {
                return TWV;
            }
        }

        public override UZP[] DWV
        {
            get
            {
                // Cached in YLU; VHRT is its alias, holding gear B's contact points.
                string propertyName = "GearBContactPointsInXY";
                UZP[] r;
                if (this.YLU.FT(propertyName, out r))
                {
                    return r;
                }

                r = AHRT.CT.ToArray();
                this.YLU[propertyName] = r;

                return r;
            }
        }

        public UZP[] VHRT
        {
            get
            {
                return DWV;
            }
        }

        public IEnumerable<QZP> LHRT()
        {
            // Lazy: each enumeration maps gear A's contact points through AZFT with the flank
            // side.
            UZP[] contactPointsUVNoTWL = OHRT;
            for (int i = 0; i < RVV; i++)
            {
                UZP P = contactPointsUVNoTWL[i];
                yield return this.EUGT.ITGT.MFW.AZFT(this.EUGT.MFW, P, this.EUGT.OBQT);
            }
            yield break;
        }
        public IEnumerable<QZP> WHRT()
        {
            // Same mapping as LHRT for gear B's contact points.
            UZP[] tWLContactPointsUV = VHRT;
            for (int i = 0; i < RVV; i++)
            {
                UZP P = tWLContactPointsUV[i];
                yield return this.EUGT.PTGT.MFW.AZFT(this.EUGT.MFW, P, this.EUGT.OBQT);
            }
            yield break;
        }

        public override UZP[] GWV
        {
                
            get
            {
                // Cached in YLU; these RVV + 1 points come from the strip end line, not the
                // contact line.
                string propertyName = "GearAStripEndPointsInXY";
                UZP[] r;
                if (this.YLU.FT(propertyName, out r))
                {
                    return r;
                }

                r = this.stripEndLine.KT.ToArray();
                this.YLU[propertyName] = r;

                return r;
            }
        }

        public UZP[] YHRT
        {
            get
            {
                return GWV;
            }
        }
        /// <summary>
        /// Each strip length averages the neighbouring strip end distances on gear A and on gear B.
        /// Example: 1.0 on A and 1.2 on B give 1.1.
        /// </summary>
        public double[] BHRT
        {
            get
            {
                string propertyName = "StripLengths";
                double[] r;
                if (this.YLU.FT(propertyName, out r))
                {
                    return r;
                }
                UZP[] stripEndPointsGearA = this.YHRT;
                UZP[] vStripEndPointsGearB = this.ZHRT;
                double[] stripLengths = new double[RVV];
                for (int i = 0; i != RVV; ++i)
                {
                   
                    stripLengths[i] = 0.5 * (HZP.DT(stripEndPointsGearA[i + 1], stripEndPointsGearA[i]) +
                        HZP.DT(vStripEndPointsGearB[i + 1], vStripEndPointsGearB[i]));
                }
                this.YLU[propertyName] = r = stripLengths;

                return r;
            }
        }

        public override UZP[] UWV
        {
            get
            {
                // Cached in YLU like GWV, with gear B's strip end points.
                string propertyName = "GearBStripEndPointsInXY";
                UZP[] r;
                if (this.YLU.FT(propertyName, out r))
                {
                    return r;
                }

                r = this.stripEndLine.CT.ToArray();
                this.YLU[propertyName] = r;

                return r;
            }
        }

        public UZP[] ZHRT
        {
            get
            {
                return UWV;
            }
        }

        /// <summary>
        /// Copies one gear's contact points and replaces each radius with CGM.PD of it; the cached
        /// arrays are left unchanged.
        /// </summary>
        public List<UZP> SHRT(DZU P)
        {
            List<UZP> cylindricalCoordinatesOnA = P == EUGT.MFW.ITGT ? new List<UZP>(OHRT) : new List<UZP>(VHRT);
            for (int i = 0; i != cylindricalCoordinatesOnA.Count; ++i)
            {
                cylindricalCoordinatesOnA[i] = new UZP(
                                                ( cylindricalCoordinatesOnA[i]).QOA,
                                                CGM.PD(P, (cylindricalCoordinatesOnA[i]).ROA));
            }
            return cylindricalCoordinatesOnA;
        }
        /// <summary>
        /// EKFT false uses gear B's strip end radius, and true uses gear A's.
        /// </summary>
        private double StripRadius(int P)
        {
            if (!EUGT.MFW.EKFT)
            {
                return UWV[P].ROA;
            }
            return GWV[P].ROA;
        }
        protected override void WWV()
        {
            // One NGU per strip end point, RVV + 1 in all, indexed from 0.
            ZLU = new List<VSD>();
            for (int i = 0; i != RVV + 1; ++i)
            {

                ZLU.Add(new NGU(i, this));
            }
        }

        private double StripValue(int P)
        {
            // Passes StripRadius(P) and JVQT[P] to VBQT.ORUT.
            return this.EUGT.VBQT.ORUT(StripRadius(P), JVQT[P]);
        }

        public override void FWV()
        {
            base.FWV();

            stripStiffnesses = new double[RVV];
        }


        //A.3.2 Determination of the deflection function of the spur gear pair (no twist condition)
        public double[] TTRT(out MatrixMxN P)
        {

            int num = RVV;
            
            MatrixMxN matrixMxN;
            MatrixMxN matrixMxN2;

            VectorND numArray3;

            if (EUGT.DDGT.MDRT)
            {
                matrixMxN = new MatrixMxN(2, num);
                matrixMxN2 = new MatrixMxN(num, 2);
                for (int i = 0; i < num; ++i)
                {
                    double offsetFromHelixMiddle = OHRT[i].QOA;
                    double diameter = 0.5 * EUGT.MFW.UVGT - offsetFromHelixMiddle;

                    matrixMxN[0, i] = 1;
                    matrixMxN2[i, 0] = stripStiffnesses[i];
                    matrixMxN[1, i] = diameter;
                    matrixMxN2[i, 1] = stripStiffnesses[i] * diameter;
                }
            }
            else
            {
                double[] helixPositions = EUGT.DDGT.BGRT.ZTUG.ToArray();
                int numOfHelixPositions = helixPositions.Length;
                matrixMxN = new MatrixMxN(numOfHelixPositions, num);
                matrixMxN2 = new MatrixMxN(num, numOfHelixPositions);
                for (int i = 0; i < num; ++i)
                {
                    double helixPosition = OHRT[i].QOA;
                    int indexBelow;
                    int indexAbove;
                    // Points below helixPositions[1] or above the second last use the end
                    // intervals, so weights there can fall outside 0 to 1. At least two positions
                    // are needed.
                    if (helixPosition <= helixPositions[1])
                    {
                        indexBelow = 0;
                        indexAbove = 1;
                    }
                    else if (helixPosition >= helixPositions[numOfHelixPositions - 2])
                    {
                        indexBelow = numOfHelixPositions - 2;
                        indexAbove = numOfHelixPositions - 1;
                    }
                    else
                    {
                        indexAbove = 2;
                        while (helixPosition > helixPositions[indexAbove])
                        {
                            ++indexAbove;
                        }

                        indexBelow = indexAbove - 1;
                    }

                    // Example: positions 0, 10, 20 and 30 with q 14 give indexAbove 2, indexBelow
                    // 1 and weights 0.6 and 0.4; q -5 gives 1.5 and -0.5.
                    double weightBelow = (helixPositions[indexAbove] - helixPosition) /
                               (helixPositions[indexAbove] - helixPositions[indexBelow]);
                    double weightAbove = (helixPosition - helixPositions[indexBelow]) /
                               (helixPositions[indexAbove] - helixPositions[indexBelow]);

                    matrixMxN[indexBelow, i] = weightBelow;
                    matrixMxN[indexAbove, i] = weightAbove;
                    matrixMxN2[i, indexBelow] = stripStiffnesses[i] * weightBelow;
                    matrixMxN2[i, indexAbove] = stripStiffnesses[i] * weightAbove;



                }
            }

            numArray3 = VectorND.SOIT(matrixMxN, new VectorND(DOQT, false));

            P = GenericMatrix<double, MatrixMxN>.SOIT(matrixMxN, matrixMxN2);
            return numArray3.Data;
        }

        public override IEnumerable<EZP> OWV(PHU P)
        {
            UZP[] times = (P == EUGT.ITGT) ? OHRT : VHRT;

            DZU sTVGearAorB = (DZU)P.MFW;
            // Offset built from the gear's JRV, UVGT and PXFT; each QOA is shifted by it before
            // CGM.TU, giving one result per contact strip.
            double num = -P.MFW.JRV / 2.0 + EUGT.MFW.UVGT / 2.0 -
                                     EUGT.MFW.PXFT(sTVGearAorB);
            for (int i = 0; i < RVV; i++)
            {
                yield return CGM.TU(sTVGearAorB, times[i].ROA, times[i].QOA - num, EUGT.DDGT.XVV);
            }
            yield break;
        }

        public override IEnumerable<QZP> NWV(PHU P)
        {
            // Gear A gets LHRT and any other gear gets WHRT.
            if (P == EUGT.ITGT)
            {
                return LHRT();
            }
            return WHRT();
        }

    }
}
