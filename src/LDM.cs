using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // The settings that new cylindrical gears are made with: gear fits, materials and cutter creation.
    [Description("Cylindrical Gear Design Creation Settings")]
    public sealed class LDM : QUL
    {
        private AHD isoMaterial;
        private JHD agmaMaterial;
        private GSG plasticMaterial;
        private readonly RWD finishCutterCreation = new RWD();

        // The settings used where none are given.
        public static LDM LYY { get; } = new LDM();

        [BJV("GearFitSystem")]
        public GearFitSystems NMFT { get; set; } = GearFitSystems.DIN3967;

        // The ISO material, by default that of the ISO material database.
        public AHD FYUT
        {
            get => isoMaterial ?? VHD.Instance.AFV;
            set => isoMaterial = value;
        }

        public JHD JIUT
        {
            get => agmaMaterial ?? CHD.Instance.AFV;
            set => agmaMaterial = value;
        }

        public GSG XYUT
        {
            get => plasticMaterial ?? ESG.Instance.AFV;
            set => plasticMaterial = value;
        }

        // The DIN 3967 fit of new gears.
        public XMM VLXT { get; set; } = new XMM();

        // The settings rough cutters are made with.
        public RWD BLXT { get; set; } = new RWD();

        public RWD ZLXT(bool P) => P ? BLXT : finishCutterCreation;

        public GearFitSystems FitSystem { get => NMFT; set => NMFT = value; }

        // The ISO 1328 grade of pitch, profile, helix and runout.
        public int AccuracyGrade { get; set; } = 7;

        public double FlankRoughness { get; set; } = 3e-6;

        public double RootRoughness { get; set; } = 3e-6;

        // The basic rack of new gears.
        public double HelixAngle { get; set; }

        public double NormalPressureAngle { get; set; } = 20.0 * System.Math.PI / 180.0;

        public bool UseFinishStock { get; set; }
    }
}
