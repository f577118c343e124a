namespace CALLEMEX
{
    /// <summary>
    /// One member's inputs to the Gleason CAGE link stand-in (GleasonSpiralBevelDesign).
    /// </summary>
    public sealed class GleasonSpiralBevelMember
    {
        public bool IsActive { get; set; }
        public int NumberOfTeeth { get; set; }
        public GleasonPressureAngles PressureAngles { get; } = new GleasonPressureAngles();
    }
}
