using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.Utility.Property;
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

        public new AGMAGleasonConicalGearSetDesign QTGT => (AGMAGleasonConicalGearSetDesign)base.QTGT;

        public new XVU ITGT => (XVU)base.ITGT;

        public new XVU PTGT => (XVU)base.PTGT;

        public new XVU DAGT => (XVU)base.DAGT;

        public new XVU GAGT => (XVU)base.GAGT;

        /// <summary>
        /// The tooth contact calculation of the mesh from its gears' cutters, with the toplands of
        /// both members along the face; kept until the cache is cleared.
        /// </summary>
        public BMD VCKT
        {
            get
            {
                if (!Cache.FT("ToothContact", out BMD toothContact))
                {
                    Cache["ToothContact"] = toothContact = new BMD(this);
                }
                return toothContact;
            }
        }


        private readonly Overridable<double> lengthwiseCurvatureFactor = new Overridable<double>();

        /// <summary>
        /// Dynamic factor and temperature factor of the rating: the user's values, the rating
        /// working out the others.
        /// </summary>
        public Overridable<double> PUV { get; set; } = new Overridable<double>();

        public Overridable<double> UBGT { get; set; } = new Overridable<double>();

        /// <summary>
        /// Hardness ratio factor; 1 for gears of equal hardness.
        /// </summary>
        public double JMV { get; set; } = 1.0;

        /// <summary>
        /// Elastic coefficient C_p of the pair's materials (AGMA 2003-C10, Z_E):
        /// sqrt(1 / (pi ((1 - nu_1^2) / E_1 + (1 - nu_2^2) / E_2))), 190 sqrt(N/mm^2) for steel on steel.
        /// </summary>
        public double PTFT => Math.Sqrt(1 / (Math.PI * ((1 - GAGT.SDV.DWHT * GAGT.SDV.DWHT) / GAGT.SDV.ELO
            + (1 - DAGT.SDV.DWHT * DAGT.SDV.DWHT) / DAGT.SDV.ELO)));

        /// <summary>
        /// Surface condition factor C_f of the contact stress (AGMA 2003): 1 for gears of good
        /// surface finish, above 1 where finish or residual stress is known to be detrimental.
        /// </summary>
        public double MBDT { get; set; } = 1.0;

        /// <summary>
        /// Lengthwise curvature factor for bending (AGMA 2003): 1 for straight and zerol teeth, for
        /// spiral teeth 0.211 (rc / Am)^q + 0.789 with q = 0.279 / log10(sin βm), from the cutter
        /// radius and the wheel's mean cone distance and mean spiral angle.
        /// </summary>
        public Overridable<double> ZBDT
        {
            get
            {
                if (!lengthwiseCurvatureFactor.Overridden)
                {
                    lengthwiseCurvatureFactor.SetCalculatedValue(LengthwiseCurvatureFactor());
                }
                return lengthwiseCurvatureFactor;
            }
        }

        private double LengthwiseCurvatureFactor()
        {
            double spiralAngle = Math.Abs(DAGT.KDL);
            if (spiralAngle < 1e-9)
            {
                return 1.0;
            }
            double exponent = 0.279 / Math.Log10(Math.Sin(spiralAngle));
            return 0.211 * Math.Pow(QTGT.VQL / DAGT.KVKT, exponent) + 0.789;
        }

        public double ATFT { get; set; }
        private LoadDistributionFactorMethods loadDistributionFactorMethod;

        /// <summary>
        /// Load distribution factor method: from misalignment only under the AGMA rating (the only
        /// one that offers it); otherwise the table method, as the AGMA Gleason mesh design falls
        /// back to it. The method set is kept, so it comes back when the rating is AGMA again.
        /// </summary>
        public LoadDistributionFactorMethods DZDT
        {
            get => loadDistributionFactorMethod == LoadDistributionFactorMethods.FromMisalignment && !QTGT.ZQL ? LoadDistributionFactorMethods.FromTable : loadDistributionFactorMethod;
            set => loadDistributionFactorMethod = value;
        }

        public double STFT { get; set; }
        public MountingConditionsOfPinionAndWheel HGFT { get; set; }
        public int QBGT { get; set; }
        public VerificationOfContactPattern TGFT { get; set; }
        public ProfileCrowningSetting YTFT { get; set; }
        public Iso10300FinishingMethods GGFT { get; set; }
        public bool LTFT { get; set; }

        /// <summary>
        /// Effective face width factor of the wheel, b<sub>2eff</sub> / b<sub>2</sub>, that the ISO
        /// 10300 method B1 virtual cylindrical gears take; 0.85 where the contact pattern is not
        /// known (ISO 10300-1).
        /// </summary>
        public double WTFT { get; set; } = 0.85;
    }
}
