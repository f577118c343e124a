namespace CALLEMEX
{
    /// <summary>
    /// The display options of a chart path.
    /// </summary>
    public sealed class UGL
    {
        // The values are shown in the current units of their property.
        public bool InCurrentUnits { get; set; } = true;
    }
}
