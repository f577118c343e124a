namespace CALLEMEX
{
    /// <summary>
    /// The kind of quantity a number is, which sets the unit it is shown in.
    /// </summary>
    public enum NumberType
    {
        UnitLess,
        Length,
        Pressure,
        ForcePerUnitLength,
        Speed,
        PressureTimesSlidingSpeed,
        Power,
        Probability,
        Temperature
    }
}
