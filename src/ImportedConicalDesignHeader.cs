namespace CALLEMEX
{
    /// <summary>
    /// The header of an imported conical set design.
    /// </summary>
    public class ImportedConicalDesignHeader
    {
        // Hand of spiral of the pinion ("left" or "right").
        public string ZG { get; set; }
    }
}
