namespace CALLEMEX.GleasonCALLEMEXLink
{
    // How the Gleason CAGE link balances the tooth thicknesses of pinion and wheel.
    public enum StrengthProportionsCalculationMethod
    {
        WheelFinishCutterPointWidth,
        WheelMeanSlotWidth,
        EqualLife,
        EqualStress,
        PinionThickness,
        StrengthFactor,
    }
}
