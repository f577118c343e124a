/*
 * Builds a meshed-gear design whose `UMKT` property returns a tooth profile polygon in the mean
 * section. The polygon is made of nine profile points per flank. `PXJT` places each point in local
 * coordinates. Points 1 to 5 lie on a straight flank that runs from the tangency point `RMKT` to
 * point 5. Points 5 to 9 lie on a rounding arc of radius `RIV.OUL` about `FormPoint`. `MMKT` then
 * rolls each point through `RollAngle` about a circle of radius `OMKT`. `RMKT`, `FormPoint` and
 * `TransverseThickness` store their results in the shared `Cache`, keyed by section (and by flank
 * for `FormPoint`).
 */
using System;
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.UnitsAndMeasurements;

using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// Klingelnberg Cyclo-Palloid Spiral Bevel Gear 
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Spiral Bevel Meshed Gear Design")]
    public sealed class QXU : YXU
    {
        /// <summary>
        /// Hands both inputs to the base class; the narrowing properties below cast them back to
        /// these concrete types.
        /// </summary>
        public QXU(UXU P, JXU TT)
            : base(P, TT)
        {

        }

        /// <summary>
        /// These `new` members cast the base values to the concrete types, so a base holding
        /// another type throws `InvalidCastException` on access.
        /// </summary>
        public new DXU QTGT => (DXU)base.QTGT;

        public new JXU RIV => (JXU)base.RIV;
        public new UXU CMUT => (UXU)base.CMUT;


        public double YDKT => RIV.YDKT;


        /// <summary>
        /// `OMKT(Sections.Mean)` divides this by cos(`GQL`).
        /// </summary>
        public override double VJL => CMUT.WDKT * Math.Sin(GQL);

        private int ProfilePointCount => 5;
        /// <summary>
        /// Gives 9, the highest profile point index used by `PXJT`, `TipProfileAngle` and
        /// `RollDistance`.
        /// </summary>
        protected int DMKT => ProfilePointCount + 4;


        /// <summary>
        /// Get the tooth profile polygon
        /// </summary>
        public TBM UMKT
        {
            get
            {
                // `pt1` and `pt3` collect `GRCT` points as returned by `MMKT`; `pt2` and `pt4`
                // collect `TRCT` points passed through `GJUG`.
                var pt1 = new CEN();
                var pt2 = new CEN();

                var pt3 = new CEN();
                var pt4 = new CEN();

                for (int i = 1; i <= ProfilePointCount; i++)
                {
                    pt1.FGO(MMKT(Sections.Mean, i, RIV.GRCT));
                    pt2.FGO(MMKT(Sections.Mean, i, RIV.TRCT).GJUG());
                }

                // Starts at point 5 again, so each rounding chain begins exactly where its
                // straight chain ends; each chain holds five points.
                for (int i = ProfilePointCount; i <= DMKT; i++)//PT 5 to PT9
                {
                    pt3.FGO(MMKT(Sections.Mean, i, RIV.GRCT));
                    pt4.FGO(MMKT(Sections.Mean, i, RIV.TRCT).GJUG());
                }

                var pg = new TBM();

                var A_B = new WBM(pt2);//PT1 to PT5 (inside)
                var A_B_G = new WBM(pt3);//PT5 to PT9 (inside)



                var B_A = new WBM(pt1);//PT1 to PT5(outside)
                var B_A_G = new WBM(pt4);//PT5 to PT9(outside)


                pg.EM(A_B);
                pg.EM(B_A);
                pg.EM(B_A_G);
                pg.EM(A_B_G);

                //get tip points
                var sintf = TipRadius * Math.Sin(Math.PI / NSGT);
                var costf = TipRadius * Math.Cos(Math.PI / NSGT);

                var Pt5 = new UZP(sintf, costf);
                // Mirrors Pt5 across the y axis. The mirrored TRCT rounding ends there.
                var Pt10 = new UZP(-Pt5.QOA, Pt5.ROA);

                // `l1` joins point 1 of the two flanks. In the rounding lists, index 4 is point 9,
                // so `l2` and `l3` join point 9 of each flank to its tip point.
                var l1 = new NBM(new[] { pt2[0], pt1[0] });

                var l2 = new NBM(new[] { pt3[4], Pt5 });

                var l3 = new NBM(new[] { pt4[4], Pt10 });

                pg.EM(l1);
                pg.EM(l2);
                pg.EM(l3);


                return pg;
            }


        }


        /// <summary>
        /// Position of points listed on the blank tools no. 2 and no.3
        /// </summary>
        public UZP MMKT(Sections P, int TT, ActiveConicalFlank GT)
        {
            // Rolls the local point `base_pt` through the roll angle φ, which is its roll distance
            // divided by `OMKT(P)`.
            var base_pt = PXJT(P, TT, GT);//position in the m-t plane,notes 0.5s-g in local coordiantes

            var rollAngle = RollAngle(P, TT, GT);

            // Rotates the point by φ and adds R·(sin φ − φ cos φ, cos φ + φ sin φ), where R is
            // `OMKT(P)`; with φ = 0 the result is (x, y + R).
            var p11 = base_pt.QOA * Math.Cos(rollAngle) + base_pt.ROA * Math.Sin(rollAngle) + OMKT(P) * (Math.Sin(rollAngle) - rollAngle * Math.Cos(rollAngle));
            var p21 = -base_pt.QOA * Math.Sin(rollAngle) + base_pt.ROA * Math.Cos(rollAngle) + OMKT(P) * (Math.Cos(rollAngle) + rollAngle * Math.Sin(rollAngle));

            return new UZP(p11, p21);
        }


        /// <summary>
        /// Get the position of a profile point
        /// </summary>
        public UZP PXJT(Sections P, int TT, ActiveConicalFlank GT)
        {
            double x = 0, y = 0;


            // Point 1 is the cached tangency point and does not depend on the flank.
            if (TT == 1)
            {
                return RMKT(P);
            }

            // Points 2 to 4 are spaced evenly between point 1 and point 5; for example, `TT` = 3
            // gives the midpoint, since (3−1)/(5−1) = 0.5.
            if (TT >= 2 && TT < ProfilePointCount)
            {
                var first = RMKT(P);
                var last = PXJT(P, ProfilePointCount, GT);


                //linear interpolate.
                x = first.QOA + (last.QOA - first.QOA) / (ProfilePointCount - 1) * (TT - 1);
                y = first.ROA + (last.ROA - first.ROA) / (ProfilePointCount - 1) * (TT - 1);
            }



            // Points 5 to 9 lie on a circle of radius `RIV.OUL(GT)` centred at `FormPoint`; at
            // angle 0 (point 9) the result is straight below the centre.
            if (TT >= ProfilePointCount && TT <= DMKT)
            {
                var formPoint = FormPoint(P, GT);
                x = formPoint.QOA - RIV.OUL(GT) * Math.Sin(TipProfileAngle(TT));
                y = formPoint.ROA - RIV.OUL(GT) * Math.Cos(TipProfileAngle(TT));
            }

            // An index outside 1 to 9 falls through and returns (0, 0).
            return new UZP(x, y);
        }

        /// <summary>
        /// With `DVGT` = 20°, points 5 to 9 get 70°, 60°, 45°, 25° and 0°; any other index throws.
        /// </summary>
        private double TipProfileAngle(int P)
        {
            if (P == ProfilePointCount)
            {
                return 0.5 * Math.PI - QTGT.DVGT;
            }

            if (P == ProfilePointCount + 1)
            {
                return TipProfileAngle(ProfilePointCount) - UnitConversions.ToRadians(10);
            }
            if (P == ProfilePointCount + 2)
            {
                return TipProfileAngle(ProfilePointCount) - UnitConversions.ToRadians(25);
            }

            if (P == ProfilePointCount + 3)
            {
                return TipProfileAngle(ProfilePointCount) - UnitConversions.ToRadians(45);
            }

            if (P == DMKT)
            {
                return 0;
            }

            throw new InvalidOperationException("Index has to be between n and n+4. ");
        }




        private double RollAngle(Sections P, int TT, ActiveConicalFlank GT)
        {
            // `OMKT` throws for any section other than Outer and Mean, and so does this method.
            return RollDistance(P, TT, GT) / OMKT(P);
        }


        private double RollDistance(Sections P, int TT, ActiveConicalFlank GT)
        {
            if (TT >= 1 && TT < ProfilePointCount)
            {
                // Projects the point onto the roll line, using the flank angle for the straight
                // part and the local arc angle for the rounding; each branch computes `PXJT`
                // twice.
                return PXJT(P, TT, GT).QOA - PXJT(P, TT, GT).ROA / Math.Tan(QTGT.DVGT);
            }
            else if (TT >= ProfilePointCount && TT <= DMKT)
            {
                return PXJT(P, TT, GT).QOA - PXJT(P, TT, GT).ROA * Math.Tan(TipProfileAngle(TT));
            }

            throw new InvalidOperationException("Invalid index. Index should be between 1 and " + DMKT + ". ");
        }


        /// <summary>
        /// Get the first point (no.1) ---Point of tangency
        /// </summary>
        protected UZP RMKT(Sections P)
        {
            string key = "TipPoint" + P.ToString();


            // Caching by section alone is enough, because nothing in this calculation depends on
            // the flank.
            if (!Cache.FT(key, out UZP l1))
            {
                double thickness = TransverseThickness(P);

                // When `TangencyAngle` returns NaN, both coordinates become NaN, and that NaN
                // point is cached.
                var x = 0.5 * thickness - (AMKT(P) * Math.Cos(TangencyAngle(P) - QTGT.DVGT) - OMKT(P)) * Math.Tan(QTGT.DVGT);
                var y = AMKT(P) * Math.Cos(TangencyAngle(P) - QTGT.DVGT) - OMKT(P);


                Cache[key] = l1 = new UZP(x, y);
            }

            return l1;
        }


        /// <summary>
        /// Point for the working profile, also the start of the tip rounding
        /// </summary>
        private UZP FormPoint(Sections P, ActiveConicalFlank TT)
        {
            string key = "FormPoint" + P.ToString() + TT.ToString();


            if (!Cache.FT(key, out UZP ll))
            {
                var tg = TransverseThickness(P);
                var y3 = SectionDepth(P);

                // The tan of half the point-5 angle offsets the centre sideways; `y4` places the
                // centre one radius above −`SectionDepth`.
                var x4 = 0.5 * tg + y3 * Math.Tan(QTGT.DVGT) + RIV.OUL(TT) * Math.Tan(0.5 * TipProfileAngle(ProfilePointCount));
                var y4 = -SectionDepth(P) + RIV.OUL(TT);



                Cache[key] = ll = new UZP(x4, y4);
            }

            return ll;
        }


        private double TangencyAngle(Sections P)
        {
            var vc = OMKT(P) * Math.Cos(QTGT.DVGT) / AMKT(P);
            // The ratio lies outside the range of `Acos`, so no tangency exists and NaN is
            // returned instead of an exception.
            if (Math.Abs(vc) > 1)
            {
                return double.NaN;
            }

            return Math.Acos(vc);

        }

        private double TipOffset(Sections P)
        {
            return RIV.SDL;
        }


        private double SectionDepth(Sections P)
        {
            return RIV.HUL;
        }

        public double AMKT(Sections P)
        {
            // The Inner section throws here, so `RMKT(Sections.Inner)` throws once it reaches this
            // call.
            if (P == Sections.Inner)
            {
                throw new InvalidOperationException("Do not know how to calculate. ");
            }
            else
            {
                var k = OMKT(P) + TipOffset(P);
                return k;
            }

        }

        private double TransverseThickness(Sections P)
        {
            string pz = "TransverseThickness" + P.ToString();

            if (!Cache.FT(pz, out double z))
            {
                // Only the Mean and Inner sections are supported; each result is stored under a
                // per-section key.
                if (P == Sections.Mean)
                {
                    Cache[pz] = z = (RIV.HMKT + 2 * RIV.KQKT * QTGT.MML * Math.Tan(QTGT.JBO)) / Math.Cos(RIV.KDL);
                }
                else if (P == Sections.Inner)
                {
                    Cache[pz] = z = RIV.EBGT;
                }
                else
                {
                    throw new InvalidOperationException("Bad. ");
                }
            }

            return z;
        }


        protected double PMKT => RIV.HUL;
        /// <summary>
        /// The tip circle is the mean `OMKT` less the depth `RIV.HUL`.
        /// </summary>
        private double TipRadius => OMKT(Sections.Mean) - PMKT;


        public double NSGT
        {
            get
            {
                var n = NAGT;
                // Since `OMKT(Outer)` = 0.5·`JEL`/cos(`GQL`), this reduces to `SYO`/cos(`GQL`).
                return 2 * OMKT(Sections.Outer) / (RIV.JEL / RIV.SYO);
            }
        }


        public double OMKT(Sections P)
        {
            if (P == Sections.Outer)
            {
                // Mean uses `VJL`/cos(`GQL`) = `WDKT`·tan(`GQL`); any other section throws.
                return 0.5 * RIV.JEL / Math.Cos(GQL);
            }
            else if (P == Sections.Mean)
            {
                var F = VJL / Math.Cos(GQL);
                return F;
            }
            else
            {
                throw JMV.EG(P);
            }
        }
    }

}
