using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason Conical Gear Mesh Design.
    /// </summary>
    public abstract class OVU : WIU
    {
        [ParameterDescription("gear name", "limit")]
        public static readonly TranslatableString2Parameters JNM = (TranslatableString2Parameters)"The first limited value of {0} is greater than its limit ({1}).";

        [ParameterDescription("gear name", "limit")]
        public static readonly TranslatableString2Parameters QNM = (TranslatableString2Parameters)"The second limited value of {0} is greater than its limit ({1}).";

        protected OVU(DCU P) : base(P)
        {
        }

        protected OVU(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        public new XVU ITGT => (XVU)base.ITGT;

        public new XVU PTGT => (XVU)base.PTGT;

        public new XVU DAGT => (XVU)base.DAGT;

        public new XVU GAGT => (XVU)base.GAGT;

        public double ATFT { get; set; }
        public LoadDistributionFactorMethods DZDT { get; set; }
        public double STFT { get; set; }
        public MountingConditionsOfPinionAndWheel HGFT { get; set; }
        public int QBGT { get; set; }
        public VerificationOfContactPattern TGFT { get; set; }
        public ProfileCrowningSetting YTFT { get; set; }
        public Iso10300FinishingMethods GGFT { get; set; }
        public bool LTFT { get; set; }
    }
}
