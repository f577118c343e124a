/*
 * Computes gear tolerances to the ISO equations named in the attributes. Most deviations start as
 * a base value built from XU, AU and PU and multiplied by 1E-06. That value is scaled by CMM.OU of
 * the matching grade in NU (pitch QXL, profile EXL, helix JXL, radial RXL) and then passed through
 * KG. Combined tolerances join two unrounded parts through KWP.RT and a square root before KG is
 * applied once. AT supplies the standards text exposed through LU.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description( "ISO 13282013 Accuracy Grader" )]
    public class DMM : HMM
    {
        public DMM(JMM P) : base(P)
        {
        }

        public override double UG
        {
            get
            {
                // Base values hold for grade 5, where OU is 1. Example with AU = 100 and XU = 2:
                // 0.1 + 0.8 + 4 = 4.9, giving 4.9E-06.
                double microns = 0.001 * AU + 0.4 * XU + 4;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        public override double DG
        {
            get
            {
                double microns = 0.55 * XU + 5;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        public override double BT
        {
            get
            {
                // BT and ZT join two base values through KWP.RT and a square root. The
                // grade-scaled totals LT and WT use the same pattern on unrounded values.
                double total = Math.Sqrt(KWP.RT(DG) + KWP.RT(UG));
                return total;
            }
        }

        public override double EG
        {
            get
            {
                // Helix bases depend on PU, the face width times 1000. Setting IU on the grader
                // therefore changes EG, JG and every value derived from them.
                double microns = 0.07 * Math.Sqrt(AU) + 0.45 * Math.Sqrt(PU) + 4;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        public override double JG
        {
            get
            {
                double microns = 0.05 * Math.Sqrt(AU) + 0.35 * Math.Sqrt(PU) + 4;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        public override double ZT
        {
            get
            {
                double total = Math.Sqrt(KWP.RT(JG) + KWP.RT(EG));
                return total;
            }
        }

        public override double ST
        {
            get
            {
                // With AU = 100 and XU = 2 this is 0.1 + 0.8 + 5 = 5.9, so ST = 5.9E-06. At pitch
                // grade 7, KT doubles it to 11.8E-06 before KG.
                double microns = 0.001 * AU + 0.4 * XU + 5;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        public override double HG
        {
            get
            {
                // With the same inputs: 0.2 + 5.5 + 1.4 + 12 = 19.1, so HG = 19.1E-06.
                double microns = 0.002 * AU + 0.55 * Math.Sqrt(AU) + 0.7 * XU + 12;
                double metres = 1E-06 * microns;
                return metres;
            }
        }

        // Sector pitch base: YT averages the cumulative and single pitch values at the pitch grade.
        public override double TG
        {
            get { return (HG + ST) / 2; }
        }

        /// <summary>
        /// Unrounded values are kept separate so that combined results (LT, WT, XT, YT) are built
        /// from them before KG. This way KG is applied once to the result rather than to each part.
        /// </summary>
        private double UnroundedSinglePitch
        {
            get
            {
                double deviation = ST * CMM.OU( NU.QXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (5) of ISO 1328-1:2013(E)" )]
        public override double KT
        {
            get
            {
                double unrounded = UnroundedSinglePitch;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        private double UnroundedCumulativePitch
        {
            get
            {
                double deviation = HG * CMM.OU( NU.QXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (6) of ISO 1328-1:2013(E)" )]
        public override double IT
        {
            get
            {
                double unrounded = UnroundedCumulativePitch;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        /// <summary>
        /// Profile slope and form both scale by the profile grade EXL; the helix values further
        /// down use JXL instead.
        /// </summary>
        private double UnroundedProfileSlope
        {
            get
            {
                double deviation = UG * CMM.OU( NU.EXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (7) of ISO 1328-1:2013(E)" )]
        public override double NT
        {
            get
            {
                double unrounded = UnroundedProfileSlope;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        private double UnroundedProfileForm
        {
            get
            {
                double deviation = DG * CMM.OU( NU.EXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (8) of ISO 1328-1:2013(E)" )]
        public override double PT
        {
            get
            {
                double unrounded = UnroundedProfileForm;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        [Description( "Calculated according to equation (9) of ISO 1328-1:2013(E)" )]
        public override double LT
        {
            get
            {
                // Only the combined figure passes through KG; the form and slope parts enter
                // unrounded.
                double unrounded = Math.Sqrt( KWP.RT( UnroundedProfileForm ) + KWP.RT( UnroundedProfileSlope ) );
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        private double UnroundedHelixSlope
        {
            get
            {
                double deviation = JG * CMM.OU( NU.JXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (10) of ISO 1328-1:2013(E)" )]
        public override double OT
        {
            get
            {
                double unrounded = UnroundedHelixSlope;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        private double UnroundedHelixForm
        {
            get
            {
                double deviation = EG * CMM.OU( NU.JXL );
                return deviation;
            }
        }

        [Description( "Calculated according to equation (11) of ISO 1328-1:2013(E)" )]
        public override double VT
        {
            get
            {
                double unrounded = UnroundedHelixForm;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        [Description( "Calculated according to equation (12) of ISO 1328-1:2013(E)" )]
        public override double WT
        {
            get
            {
                double unrounded = Math.Sqrt( KWP.RT( UnroundedHelixForm ) + KWP.RT( UnroundedHelixSlope ) );
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        [Description( "Calculated according to Section 7 of ISO 1328-2:1997(E). As stated in the standard actual values are used for the module and reference diameters in the formulae." )]
        public override double CT
        {
            get
            {
                // The radial formula works on the micron scale, so the grade factor multiplies
                // before the 1E-06 conversion. With XU = 2, AU = 100 and RXL = 5: 6.4 + 10.1 + 6.4
                // = 22.9, giving 22.9E-06 before KG.
                double microns = (3.2 * XU + 1.01 * Math.Sqrt( AU ) + 6.4) * CMM.OU( NU.RXL );
                double rounded = KG( microns * 1E-06 );
                return rounded;
            }
        }

        [Description( "Calculated according to Section 7 of ISO 1328-2:1997(E). As stated in the standard actual values are used for the module and reference diameters in the formulae." )]
        public override double FT
        {
            get
            {
                // With the same inputs: 5.92 + 0.1 + 0.8 = 6.82, giving 6.82E-06 before KG.
                double microns = (2.96 * XU + 0.01 * Math.Sqrt( AU ) + 0.8) * CMM.OU( NU.RXL );
                double rounded = KG( microns * 1E-06 );
                return rounded;
            }
        }

        [Description( "Calculated according to equation (E.1) of ISO 1328-1:2013(E)" )]
        public override double XT
        {
            get
            {
                // The 0.9 factor acts on the unrounded cumulative value, not on IT after KG.
                double unrounded = 0.9 * UnroundedCumulativePitch;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        [Description( "Calculated according to equation (D.3) of ISO 1328-1:2013(E)" )]
        public override double YT
        {
            get
            {
                // This equals TG × OU(QXL) before KG, because both parts carry the same grade
                // factor.
                double unrounded = (UnroundedCumulativePitch + UnroundedSinglePitch) / 2;
                double rounded = KG( unrounded );
                return rounded;
            }
        }

        protected override string AT
        {
            get { return "ISO 1328-1:2013(E)/ISO 1328-2:1997(E)"; }
        }

        [Description( "Calculated according to equation (G.2) of ISO 1328-1:2013(E) Annex G." )]
        public double VD
        {
            get
            {
                // KT has already passed through KG and is passed through KG again here. If KT were
                // 11.8E-06, the value before the second KG would be about 16.7E-06.
                double unrounded = Math.Sqrt( 2 ) * KT;
                double rounded = KG( unrounded );
                return rounded;
            }
        }
    }
}
