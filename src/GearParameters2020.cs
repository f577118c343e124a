namespace CALLEMEX
{
    /// <summary>
    /// Gear body inputs of a gear web model: the face width, the web's thickness and its offset
    /// (web front face from the middle of the gap the web leaves), and the gear's mass.
    /// </summary>
    public sealed class GearParameters2020
    {
        public double FaceWidth { get; set; }

        public double WebThickness { get; set; }

        public double WebOffset { get; set; }

        public double Mass { get; set; }
    }
}
