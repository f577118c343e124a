/*
 * Turns measured gear deviations into integer quality grades using the graders on DZU.HQMT. All
 * grading happens in the constructors. The double[] form fills the three pitch grades. The YKD[]
 * form fills the three deviation grades, using a profile set or another set of graders chosen by
 * JG. ST reports the largest grade of the pitch trio when JG is Pitch, and of the deviation trio
 * otherwise.
 */
using System;

namespace CALLEMEX
{
    public sealed class NKD : PKD
    {
        private int firstQuality;

        private int secondQuality;

        private int thirdQuality;

        private int firstPitchQuality;

        private int secondPitchQuality;

        private int thirdPitchQuality;

        /// <summary>
        /// The double[] form grades only pitch, so the three deviation grades stay zero and YT, BT
        /// and ZT return 0. Magnitudes are graded: a pitch 8 um short grades as one 8 um long.
        /// </summary>
        public NKD(DZU P, double[] TT) : base(P, TT)
        {
            firstPitchQuality = P.HQMT.VG(Math.Abs(WG));
            secondPitchQuality = P.HQMT.LG(Math.Abs(YG));
            thirdPitchQuality = P.HQMT.WG(BG);
        }

        /// <summary>
        /// JG is read after base(P, TT, GT) has run. Profile selects the OG, ZG and BG graders on
        /// EG.HQMT, and any other type selects YG, TD and HD. This form leaves the pitch grades at
        /// zero, so HG, TG and ZG return 0.
        /// </summary>
        public NKD(DZU P, YKD[] TT, CALLEMEX.Gears.Manufacturing.Cylindrical.ToleranceTypes GT) : base(P, TT, GT)
        {
            if (JG == CALLEMEX.Gears.Manufacturing.Cylindrical.ToleranceTypes.Profile)
            {
                firstQuality = EG.HQMT.OG(Math.Abs(IG));
                secondQuality = EG.HQMT.ZG(Math.Abs(PG));
                thirdQuality = EG.HQMT.BG(Math.Abs(NG));
                return;
            }
            firstQuality = EG.HQMT.YG(Math.Abs(IG));
            secondQuality = EG.HQMT.TD(Math.Abs(PG));
            thirdQuality = EG.HQMT.HD(Math.Abs(NG));
        }

        public override int YT
        {
            get
            {
                return firstQuality;
            }
        }

        public override int BT
        {
            get
            {
                return secondQuality;
            }
        }

        public override int ZT
        {
            get
            {
                return thirdQuality;
            }
        }

        public int ST
        {
            get
            {
                // Example: pitch grades 5, 7 and 6 give 7; any other JG compares YT, BT and ZT
                // instead.
                if (JG == CALLEMEX.Gears.Manufacturing.Cylindrical.ToleranceTypes.Pitch)
                {
                    return Math.Max(HG, Math.Max(TG, ZG));
                }
                return Math.Max(YT, Math.Max(BT, ZT));
            }
        }

        public int HG
        {
            get
            {
                return firstPitchQuality;
            }
        }

        public int TG
        {
            get
            {
                return secondPitchQuality;
            }
        }

        public int ZG
        {
            get
            {
                return thirdPitchQuality;
            }
        }
    }
}
