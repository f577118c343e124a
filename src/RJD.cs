using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A point of the tool surface, at tool angle YQ and blade parameter RR, taken to the
    // workpiece by the member's machine setting.
    public abstract class RJD : KED
    {
        private DoubleRange workingRange;

        protected RJD() : base(null, default(ActiveConicalFlank)) { }

        protected RJD(BMD setting, ActiveConicalFlank flank) : base(setting, flank) { }

        public override HNU FU => PJ.RD;

        public double YQ { get; set; } = double.NaN;
        public double RR { get; set; } = double.NaN;
        public double UA { get; set; }
        public double GA => Math.Sin(YQ);
        public double DA => Math.Cos(YQ);

        // The distance of the blade point from the tool axis.
        public double DM => FU.VECT(0.0, RR, RM == ActiveConicalFlank.Drive).YT();

        // The range searched for RR: the cutter's blade range unless set.
        public DoubleRange KR
        {
            get => workingRange ?? FU.MJCT;
            set => workingRange = value;
        }

        // The first step of a search for RR from its starting guess: a fiftieth of its range.
        public double TA => KR.Spread / 50.0;

        // Marks the point and its fillet values for recalculation.
        public void JA()
        {
            CM = false;
            FM = false;
        }

        protected override void KU() => PJ.GU(this);
    }
}
