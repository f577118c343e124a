/*
 * Computes gear tolerances to AGMA 2015-1-A01 for a gear whose grades are a KMM. Most base values
 * come from ZD, SD, HU and the term BD and are multiplied by 1E-06. They are then scaled by CMM.OU
 * of the matching grade and passed through KG. KT can return the stored single pitch deviation
 * instead, and JU and QU turn measured values back into grades.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description( "AGMA 20151 Accuracy Grader" )]
    public sealed class QMM : HMM
    {
        public QMM(JMM P) : base(P)
        {
        }

        private KMM Grades
        {
            // Throws InvalidCastException if NU is not a KMM, so this grader needs the gear's
            // grades to be of that type.
            get { return (KMM)NU; }
        }

        public double YD
        {
            // Clamps |CGM.LG(FU)| to at least 5 and at most the smaller of 1000 and 10000 / XU;
            // with XU = 20 the cap is 500. If the cap falls below 5, the cap wins.
            get { return Math.Min( Math.Max( 5, Math.Abs( CGM.LG( FU ) ) ), Math.Min( 1000, 10000 / XU ) ); }
        }

        public double BD
        {
            // SD takes the square root of this value, so a negative BD makes SD, and every value
            // using it, NaN.
            get { return Math.Abs( FU.HWO ) * 1000 - 2 * XU; }
        }

        public double ZD
        {
            get { return Math.Sqrt( XU ); }
        }

        public double SD
        {
            get { return Math.Sqrt( BD ); }
        }

        public double HU
        {
            get { return Math.Sqrt( PU ); }
        }

        public override double DG
        {
            get
            {
                double microns = 2.5 * ZD + 0.17 * SD + 0.5;
                return microns * 0.000001;
            }
        }

        public override double UG
        {
            get
            {
                double microns = 2 * ZD + 0.14 * SD + 0.5;
                return microns * 0.000001;
            }
        }

        public override double BT
        {
            get
            {
                double microns = 3.2 * ZD + 0.22 * SD + 0.7;
                return microns * 0.000001;
            }
        }

        public override double EG
        {
            get
            {
                double microns = 0.07 * SD + 0.45 * HU + 3;
                return microns * 0.000001;
            }
        }

        public override double JG
        {
            get
            {
                // Helix slope shares the form base, so OT and VT always match.
                return EG;
            }
        }

        public override double ZT
        {
            get
            {
                double microns = 0.1 * SD + 0.63 * HU + 4.2;
                return microns * 0.000001;
            }
        }

        public override double ST
        {
            get
            {
                double microns = 0;
                // The formula depends on whether BD lies in 5..400 inclusive. With XU = 4 and BD =
                // 100: 1.2 + 0.3 + 5.2 = 6.7. With BD = 900 the other branch gives 1.2 + 3.6 + 4 =
                // 8.8.
                if (5 <= BD && BD <= 400)
                {
                    microns = 0.3 * XU + 0.003 * BD + 5.2;
                }
                else
                {
                    microns = 0.3 * XU + 0.12 * SD + 4;
                }

                return microns * 0.000001;
            }
        }

        public override double HG
        {
            get
            {
                double microns = 0;
                // With XU = 4 and BD = 100: 1.2 + 3 + 20 = 24.2, so HG = 24.2E-06 and TG is half
                // of that.
                if (5 <= BD && BD <= 400)
                {
                    microns = 0.3 * XU + 0.03 * BD + 20;
                }
                else
                {
                    microns = 0.3 * XU + 1.25 * SD + 7;
                }

                return microns * 0.000001;
            }
        }

        public override double TG
        {
            get
            {
                return 0.5 * HG;
            }
        }

        public double TU
        {
            get
            {
                double microns = 0.03 * XU + 0.003 * BD + 2;
                return microns * 0.000001;
            }
        }

        public double GU
        {
            get
            {
                double microns = 0.33 * XU + 0.033 * BD + 22;
                return microns * 0.000001;
            }
        }

        private double RunoutBase
        {
            // Shared by UU, MU and EU, which scale it by 0.2, 1.08 and 0.8 before the 1E-06
            // conversion. XU = 4 and BD = 100 give 2.5 + 1.2 + 19 = 22.7.
            get { return 0.025 * BD + 0.3 * XU + 19; }
        }

        public double UU
        {
            get
            {
                double microns = 0.2 * RunoutBase;
                return microns * 0.000001;
            }
        }

        public double MU
        {
            get
            {
                double microns = 1.08 * RunoutBase;
                return microns * 0.000001;
            }
        }

        public double EU
        {
            get
            {
                double microns = 0.8 * RunoutBase;
                return microns * 0.000001;
            }
        }

        public int JU(double P)
        {
            // Grade for a measured value P against the base TU: the lowest grade g with TU × OU(g)
            // ≥ P, clamped to 3..12. P = 2 × TU gives 7.
            return CMM.VU( P, TU );
        }

        public int QU(double P)
        {
            return CMM.VU( P, GU );
        }

        public override double PT
        {
            get
            {
                double deviation = DG * CMM.OU( NU.EXL );
                return KG( deviation );
            }
        }

        public override double NT
        {
            get
            {
                double deviation = UG * CMM.OU( NU.EXL );
                return KG( deviation );
            }
        }

        public override double LT
        {
            get
            {
                // Uses BT directly rather than combining the scaled form and slope values.
                double deviation = BT * CMM.OU( NU.EXL );
                return KG( deviation );
            }
        }

        public override double VT
        {
            get
            {
                double deviation = EG * CMM.OU( NU.JXL );
                return KG( deviation );
            }
        }

        public override double OT
        {
            get
            {
                double deviation = JG * CMM.OU( NU.JXL );
                return KG( deviation );
            }
        }

        public override double WT
        {
            get
            {
                double deviation = ZT * CMM.OU( NU.JXL );
                return KG( deviation );
            }
        }

        public double RU
        {
            get
            {
                double deviation = ST * CMM.OU( NU.QXL );
                return KG( deviation );
            }
        }

        public override double KT
        {
            // When RSXT is set, the stored VCDT is returned unchanged, without OU or KG.
            get { return (Grades.RSXT) ? Grades.VCDT : RU; }
        }

        [Description( "Calculated according to equation (E.2) of AGMA 2015-1-A01" )]
        public override double YT
        {
            get
            {
                double deviation = TG * CMM.OU( NU.QXL );
                return KG( deviation );
            }
        }

        public override double IT
        {
            get
            {
                double deviation = HG * CMM.OU( NU.QXL );
                return KG( deviation );
            }
        }

        public double KU
        {
            get
            {
                // KU and CU scale TU and GU by the pitch grade, the same bases that JU and QU
                // grade against.
                double deviation = TU * CMM.OU( NU.QXL );
                return KG( deviation );
            }
        }

        public double CU
        {
            get
            {
                double deviation = GU * CMM.OU( NU.QXL );
                return KG( deviation );
            }
        }

        public override double XT
        {
            get
            {
                // Radial values scale the RunoutBase-derived bases by the radial grade RXL.
                double deviation = EU * CMM.OU( NU.RXL );
                return KG( deviation );
            }
        }

        public override double FT
        {
            get
            {
                double deviation = UU * CMM.OU( NU.RXL );
                return KG( deviation );
            }
        }

        public override double CT
        {
            get
            {
                double deviation = MU * CMM.OU( NU.RXL );
                return KG( deviation );
            }
        }

        protected override string AT
        {
            get { return "AGMA 2015-1-A01"; }
        }
    }
}
