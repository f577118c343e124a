/*
 * Defines a flank bounded by four corner points that subclasses supply, and samples point grids on
 * it. Edge rows come from NWTT between two corners or from VWTT along IZO's edges. OWTT fills the
 * rows between them column by column, and every sampled position goes through BZO. WWTT turns a
 * grid into its border, YWTT caches that border in CMG, and BWTT writes positions and normals
 * through P.ONB. Boundary tests compare a point with the corners within TSO.
 */
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.Exceptions;
using CALLEMEX.Utility;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;

namespace CALLEMEX
{
    [Description("Conical Gear Tooth Surface")]
    public abstract class UJG : CALLEMEX.Utility.Property.DynamicReportableProperty, LOM
    {
        /// <summary>
        /// A new list on every call, always these four corners in this order, which AWTT keeps.
        /// </summary>
        public List<KNM> XWTT
        {
            get
            {
                return new List<KNM>
                           {
                               PZO,
                               NZO,
                               VZO,
                               OZO
                           };
            }
        }

        /// <summary>
        /// Each corner's UM goes through JZP.RG, and the CBM is built from the four results in XWTT
        /// order.
        /// </summary>
        public CBM AWTT
        {
            get
            {
                List<KNM> corners = XWTT;

                List<UZP> points = corners.Select(corner => JZP.RG(corner.UM)).ToList();

                return new CBM(points);
            }
        }

        public CBM IWTT
        {
            get
            {
                return LZO.CQ(0.95);
            }
        }
        
        /// <summary>
        /// Check to see if a point lies on the toe side of the flank
        /// </summary>
        public bool DSO(double P, double TT)
        {
            // Distance to the OZO–PZO and VZO–NZO edges; Math.Abs ignores whatever sign NE gives,
            // and being within TSO of either edge counts.
            EBM firstEdge = new EBM(CNM.P(OZO), CNM.P(PZO));
            EBM secondEdge = new EBM(CNM.P(VZO), CNM.P(NZO));

            UZP point = new UZP(P, TT);

            double firstDistance = firstEdge.NE(point);
            double secondDistance = secondEdge.NE(point);

            bool onEdge = Math.Abs(firstDistance) < TSO || Math.Abs(secondDistance) < TSO;

            return onEdge;
        }

        /// <summary>
        /// Check to see if a point lies on the heel side of the flank
        /// </summary>
        public bool USO(double P, double TT)
        {
            // Same test against the other pair of edges, OZO–VZO and PZO–NZO.
            EBM firstEdge = new EBM(CNM.P(OZO), CNM.P(VZO));
            EBM secondEdge = new EBM(CNM.P(PZO), CNM.P(NZO));

            UZP point = new UZP(P, TT);

            double firstDistance = firstEdge.NE(point);
            double secondDistance = secondEdge.NE(point);

            bool onEdge = Math.Abs(firstDistance) < TSO || Math.Abs(secondDistance) < TSO;

            return onEdge;
        }

        public KNM[] PWTT(int P)
        {
            return NWTT(OZO, VZO, P);
        }

        /// <summary>
        /// Break the flank down into 'N' sections equally spaced between points A & B
        /// </summary>
        public KNM[] NWTT(KNM P, KNM TT, int GT)
        {
            // Steps evenly in QOA and in JZP.BT between the two ends, so the first sample sits at
            // P's position and the last at TT's. Example: GT 3 from axial 10 to 20 gives 10, 15,
            // 20. With GT 1 the steps divide by zero, giving a NaN point; GT 0 returns an empty
            // array.
            KNM[] points = new KNM[GT];
            double axialStep = (TT.UM.QOA - P.UM.QOA) / (GT - 1);
            double radialStep = (JZP.BT(TT.UM) - JZP.BT(P.UM)) / (GT - 1);

            for (int index = 0; index < GT; index++)
            {
                double axial = P.UM.QOA + index * axialStep;
                double radial = JZP.BT(P.UM) + index * radialStep;

                points[index] = BZO(new QZP(axial, radial, 0), true);
            }

            return points;
        }

        public KNM[,] OWTT(KNM[] P, KNM[] TT, int GT)
        {
            // GT rows, one column per TT entry; row 0 holds TT and the last row starts as P, so P
            // needs at least TT.Length entries.
            int columnCount = TT.Length;
            KNM[,] grid = new KNM[GT, columnCount];

            for (int column = 0; column < columnCount; column++)
            {
                grid[grid.GetLength(0) - 1, column] = P[column];
                grid[0, column] = TT[column];
            }

            // Each column, run through OHV.GT.MT, fills rows 1 to GT−1 from the line between its
            // last-row and first-row points. The parameter is (GT−1−row)/(GT−1), then BZO; GT 5
            // gives 3/4, 1/2, 1/4, 0. The last row is thus recomputed, while row 0 keeps TT.
            OHV.GT.MT(0, columnCount, column =>
                    {
                        double firstRadial = JZP.BT(grid[0, column].UM),
                               firstAxial = grid[0, column].UM.QOA,
                               lastRadial = JZP.BT(grid[grid.GetLength(0) - 1, column].UM),
                               lastAxial = grid[grid.GetLength(0) - 1, column].UM.QOA;

                        EBM line = new EBM(new UZP(lastRadial, lastAxial), new UZP(firstRadial, firstAxial));

                        for (int row = 1; row < GT; row++)
                        {
                            UZP point = line.AE((double)(GT - 1 - row) / (GT - 1));

                            grid[row, column] = BZO(new QZP(point.ROA, point.QOA, 0), true);
                        }
                    });

            return grid;
        }

        /// <summary>
        /// P rows by TT columns, with the OZO–VZO samples as last row and GSO's as first row.
        /// </summary>
        public virtual KNM[,] MSO(int P, int TT)
        {
            KNM[] firstEdge = PWTT(TT);
            KNM[] secondEdge = GSO(TT);

            return OWTT(firstEdge, secondEdge, P);
        }

        public KNM[] VWTT(bool P, int TT, TDD GT)
        {
            KNM[] points = new KNM[TT];

            // P picks which pair of IZO ends is used for GT. Each of the TT points is offset from
            // the second end by SOIT(index, step) through FUCT, mapped by IZO.UCCT and passed to
            // BZO.
            UZP first = P ? IZO.FKCT(GT) : IZO.CKCT(GT);
            UZP second = P ? IZO.XKCT(GT) : IZO.KKCT(GT);
            UZP step = UZP.EYDG(UZP.HVIT(first, second), (double)(TT - 1));

            for (int index = 0; index != TT; ++index)
            {
                UZP local = UZP.FUCT(second, UZP.SOIT(index, step));
                UZP mapped = IZO.UCCT(local);

                points[index] = BZO(new QZP(mapped.QOA, mapped.ROA, 0), true);
            }

            return points;
        }

        /// <summary>
        /// The edge for P true becomes the last row, the other the first.
        /// </summary>
        public KNM[,] LWTT(int P, int TT, TDD GT)
        {
            KNM[] firstEdge = VWTT(true, TT, GT);
            KNM[] secondEdge = VWTT(false, TT, GT);

            return OWTT(firstEdge, secondEdge, P);
        }

        /// <summary>
        /// Walks the border once: row 0 left to right, the last column down without corners, the
        /// last row right to left, column 0 up without corners. A 3 by 4 grid gives 4 + 1 + 4 + 1 =
        /// 10 points. A one-row grid lists its points twice.
        /// </summary>
        public List<KNM> WWTT(KNM[,] P)
        {
            List<KNM> outline = new List<KNM>();
            for (int column = 0; column < P.GetLength(1); column++)
            {
                outline.Add(P[0, column]);
            }
            for (int row = 1; row < P.GetLength(0) - 1; row++)
            {
                outline.Add(P[row, P.GetLength(1) - 1]);
            }
            for (int column = P.GetLength(1) - 1; column >= 0; column--)
            {
                outline.Add(P[P.GetLength(0) - 1, column]);
            }
            for (int row = P.GetLength(0) - 2; row > 0; row--)
            {
                outline.Add(P[row, 0]);
            }
            return outline;
        }

        public List<KNM> YWTT(int P, int TT)
        {
            // Cached in CMG per (P, TT) pair; only the first call for a pair builds the grid.
            string key = string.Format("FlankOutlineToFilletFlankBoundaryWith {0} {1}", P, TT);
            List<KNM> outline;
            if (!CMG.FT<List<KNM>>(key, out outline))
            {
                CMG[key] = outline = WWTT(MSO(P, TT));
            }
            return outline;
        }

        public static void BWTT(PRE P, KNM[,] TT, bool GT)
        {
            // GT negates every normal component written; positions are unaffected.
            int sign = GT ? -1 : 1;
            // The first two header cells get TAPT 2; the coordinate heading carries SCV.SD's
            // bracketed symbol, and the next row labels x, y, z for position and normal.
            BRE header = new BRE(new object[] { "Row", "Col", "Coordinate " + SCV.SD.QMQG.HTMLSymbolWithBrackets, null, null, "Normal", null, null });
            header[0].TAPT = 2;
            header[1].TAPT = 2;
            P.ONB(header);
            P.ONB(new object[] { "x", "y", "z", "x", "y", "z" });

            // Rows and columns appear in the table numbered from 1.
            for (int row = 0; row < TT.GetLength(0); ++row)
            {
                for (int column = 0; column < TT.GetLength(1); ++column)
                {
                    KNM point = TT[row, column];
                    P.ONB(new object[]{
                        row + 1,
                        column + 1,
                        SCV.SD.CXY(point.UM.QOA, true),
                        SCV.SD.CXY(point.UM.ROA, true),
                        SCV.SD.CXY(point.UM.IOA, true),
                        SCV.VU.CXY(sign * point.EM.QOA, true),
                        SCV.VU.CXY(sign * point.EM.ROA, true),
                        SCV.VU.CXY(sign * point.EM.IOA, true)
                    });
                }
            }
        }

        /// <summary>
        /// The flank point nearest a point (the contact line through it), as BZO.
        /// </summary>
        public KNM FindContactLine(QZP P, bool TT)
        {
            return BZO(P, TT);
        }

        /// <summary>
        /// The point of the flank at a distance from the root (perpendicular to the root cone, at
        /// the mean of the toe and heel root ends), turned by a rotation about the gear axis.
        /// </summary>
        public KNM GetContactLine(double P, double TT)
        {
            // TT only feeds IZO's CCCT and FCCT. The midpoint of their QOA and ROA, with z 0, is
            // combined with BBP.SMUG(P) through QZP.SOIT and passed to BZO. Example: toe (10, 40)
            // and heel (20, 50) give (15, 45, 0).
            QZP toe = IZO.CCCT(TT);
            QZP heel = IZO.FCCT(TT);
            QZP root = new QZP(0.5 * (toe.QOA + heel.QOA), 0.5 * (toe.ROA + heel.ROA), 0.0);

            return BZO(QZP.SOIT(BBP.SMUG(P), root), true);
        }

        /// <summary>
        /// Whether u lies at either end of the flank's u range (its corners), within TSO.
        /// </summary>
        public bool IsOnConvexBoundary(double P, double TT)
        {
            // Only P is compared, against the corners' LU values; TT is unused.
            return IsAtRangeEnd(P, XWTT.Select(corner => corner.LU));
        }

        /// <summary>
        /// Whether v lies at either end of the flank's v range (its corners), within TSO.
        /// </summary>
        public bool IsOnConcaveBoundary(double P, double TT)
        {
            // Only TT is compared, against the corners' WU values; P is unused.
            return IsAtRangeEnd(TT, XWTT.Select(corner => corner.WU));
        }

        private bool IsAtRangeEnd(double value, IEnumerable<double> ends)
        {
            // The range runs from the smallest to the largest given value; a value counts when
            // strictly within TSO of either end. Ends 0, 0, 1, 1 with TSO 0.001 accept 0.9995 but
            // not 0.5.
            List<double> values = ends.ToList();

            return Math.Abs(value - values.Min()) < TSO || Math.Abs(value - values.Max()) < TSO;
        }

        public abstract RNU IZO
        {
            get;
        }

        public abstract KNM PZO
        {
            get;
        }

        public abstract KNM NZO
        {
            get;
        }

        public abstract KNM OZO
        {
            get;
        }

        public abstract KNM VZO
        {
            get;
        }

        public abstract CBM LZO
        {
            get;
        }

        public abstract CBM WZO(int P, int TT);

        public abstract KNM YZO(double P, double TT);

        public abstract KNM BZO(in QZP P, bool TT);

        public abstract UZP ZZO(UZP P);

        public abstract GFV SZO
        {
            get;
        }

        public abstract GFV HSO
        {
            get;
        }

        /// <summary>
        /// Tolerance used by DSO, USO and the range-end checks.
        /// </summary>
        public abstract double TSO
        {
            get;
        }

        public abstract KNM[] GSO(int P);

        /// <summary>
        /// Holds YWTT's outlines under string keys; being protected, subclasses reach the same
        /// store.
        /// </summary>
        protected HGV CMG = new HGV();
    }
}
