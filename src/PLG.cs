namespace CALLEMEX
{
    using CALLEMEX.Gears.GearDesigns.Cylindrical;
    using CALLEMEX.Gears.Rating.Cylindrical;
    using CALLEMEX.Materials;
    using CALLEMEX.Utility.Property;
    using System.Collections.Generic;

    /// <summary>
    /// The program-wide cylindrical gear rating settings.
    /// </summary>
    public class PLG
    {
        public static PLG LYY { get; } = new PLG();

        public static PLG Instance => LYY;

        // The standard that cylindrical gears are rated to: the rating settings' own (RatingSettings.RatingMethod).
        public CylindricalGearRatingMethods MJUT { get => RatingSettings.Instance.RatingMethod; set => RatingSettings.Instance.RatingMethod = value; }

        public CylindricalGearRatingMethods RatingStandard { get => MJUT; set => MJUT = value; }

        private readonly Overridable<CylindricalGearRatingMethods> scuffingRatingStandard = new Overridable<CylindricalGearRatingMethods>();

        // The standard that scuffing is rated to: the rating standard unless overridden.
        public Overridable<CylindricalGearRatingMethods> OJUT
        {
            get
            {
                scuffingRatingStandard.CalculatedValue = MJUT;
                return scuffingRatingStandard;
            }
        }

        public ScuffingMethods HJUT { get; set; } = ScuffingMethods.AGMA925A03;

        public DynamicFactorMethods LEUT { get; set; } = DynamicFactorMethods.MethodAuto;

        public TipReliefScuffingOptions VEUT { get; set; } = TipReliefScuffingOptions.MicroGeometry;

        public RatingMethod QJUT { get; set; }

        public CylindricalLoadDistributionAndStressCalculationMethods YEUT { get; set; }

        public List<ScuffingCoefficientOfFrictionMethods> AJUT { get; set; } = new List<ScuffingCoefficientOfFrictionMethods>
        {
            ScuffingCoefficientOfFrictionMethods.UserDefinedConstant,
            ScuffingCoefficientOfFrictionMethods.CalculatedConstant,
            ScuffingCoefficientOfFrictionMethods.Variable,
        };

        // Coefficient of friction at incipient scuffing for the flash temperature method (ISO/TR 13989-1:2000, 4.3).
        public double ZJUT { get; set; } = 0.5;

        public string DUC { get; set; } = "Calculated";

        // Numbers of roll angles, load strips and points along the path of contact.
        public int IEUT { get; set; } = 20;

        public int PEUT { get; set; } = 10;

        public int NEUT { get; set; } = 25;

        public int OEUT { get; set; } = 25;

        public bool GJUT { get; set; } = true;

        public bool DJUT { get; set; } = true;

        public bool TJUT { get; set; } = true;

        public bool HQUT { get; set; } = true;

        public bool BEUT { get; set; }

        public bool UJUT { get; set; }

        public bool BJUT { get; set; }

        public bool NJUT { get; set; }

        public bool SEUT { get; set; }

        public bool SJUT { get; set; }

        public bool WEUT { get; set; }

        public bool WJUT { get; set; }

        public bool XJUT { get; set; }

        public bool YJUT { get; set; }

        public bool ZEUT { get; set; }
    }
}
