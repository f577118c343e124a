namespace CALLEMEX
{
    /// <summary>
    /// Stand-in for the Gleason CAGE link's spiral bevel design, an outside calculation engine that
    /// is not here: it holds the inputs the set design hands it and never calculates, so it always
    /// reports failure (HasFailed) and its results are NaN. The set reaches it only through the
    /// CAGE link geometry method, which the licence check keeps closed.
    /// </summary>
    public sealed class GleasonSpiralBevelDesign
    {
        public GleasonSpiralBevelDesign(string template, bool metric, bool newDesign)
        {
            Template = template;
        }

        public string Template { get; }

        public bool HasFailed => true;

        public GleasonSpiralBevelResults Results { get; } = new GleasonSpiralBevelResults();

        public GleasonSpiralBevelMember Pinion { get; } = new GleasonSpiralBevelMember();

        public GleasonSpiralBevelMember Wheel { get; } = new GleasonSpiralBevelMember();

        public string DesignName { get; set; }
        public double SpiralAngle { get; set; }
        public GleasonCALLEMEXLink.ToothTaper ToothTaper { get; set; }
        public GleasonCALLEMEXLink.ToothProportionsSpecificationMethods ToothProportionsMethod { get; set; }
        public GleasonCALLEMEXLink.StrengthProportionsCalculationMethod StrengthCalculationMethod { get; set; }
        public GleasonCALLEMEXLink.CutterMethod CutterMethod { get; set; }
        public GleasonCALLEMEXLink.CutterType CutterType { get; set; }
        public GleasonCALLEMEXLink.GearMemberManufacturingProcess ManufacturingProcess { get; set; }
        public GleasonCALLEMEXLink.RotationalDirection RotationalDirection { get; set; }
        public GleasonCALLEMEXLink.SpiralHand SpiralHand { get; set; }
        public double OuterWorkingDepth { get; set; }
        public double OuterWheelAddendum { get; set; }
        public double OuterWholeDepth { get; set; }
        public double WholeDepth { get; set; }
        public double PinionDedendumAngle { get; set; }
        public double WheelDedendumAngle { get; set; }
        public double PinionDedendumAngleInput { get; set; }
        public double WheelDedendumAngleInput { get; set; }
        public double PinionFaceAngleChange { get; set; }
        public double WheelFaceAngleChange { get; set; }
        public double PinionRootAngleChange { get; set; }
        public double WheelRootAngleChange { get; set; }
        public double WheelCutterPointWidth { get; set; }
        public double WheelMeanSlotWidth { get; set; }
        public double PinionThickness { get; set; }
        public double StrengthFactor { get; set; }
        public double CutterRadius { get; set; }
        public double ShaftAngle { get; set; }
        public double PinionOffset { get; set; }
        public double OuterTransverseModule { get; set; }
        public double NormalBacklash { get; set; }
        public double MeanAddendumFactor { get; set; }
        public double MeanDepthFactor { get; set; }
        public double PinionFaceWidth { get; set; }
        public double WheelFaceWidth { get; set; }
        public double PressureAngle { get; set; }
        public double TotalPressureAngle { get; set; }
        public double PinionCutterDiameter { get; set; }
        public double WheelCutterDiameter { get; set; }

        // The engine's cutter defaults; the stand-in has none to apply.
        public void ApplyCutterDefaults()
        {
        }
    }
}
