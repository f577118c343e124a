namespace CALLEMEX
{
    /// <summary>
    /// Gear body inputs of a gear web model: the face width, the web's thickness and its offset
    /// towards the back from the middle of the face width, and the gear's mass.
    /// </summary>
    public sealed class GearParameters2020
    {
        public double FaceWidth { get; set; }

        public double WebThickness { get; set; }

        public double WebOffset { get; set; }

        public double Mass { get; set; }
    }
}
