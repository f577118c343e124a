namespace CALLEMEX
{
    /// <summary>
    /// Inputs of a gear web model (SfyGearWebGeometry): the gear body, the number of elements
    /// across the face width and how many of them are in the web, and whether the outer forces
    /// are constant over the face width (only then do elements go in front of the web).
    /// </summary>
    public sealed class SfyGearWebParameterRecord
    {
        public GearParameters2020 GearParameters2020 { get; set; } = new GearParameters2020();

        public int NumberOfElements { get; set; }

        public int WebElementCount { get; set; }

        public bool OuterForcesAreConstant { get; set; }
    }
}
