namespace CALLEMEX.Gears.GearDesigns.Conical
{
    /// <summary>
    /// Enumeration specifying sections available for dialogs
    /// </summary>
    public enum Sections
    {
        /// <summary>
        /// Outer Section
        /// </summary>
        Outer = 0,

        /// <summary>
        /// Mean Section
        /// </summary>
        Mean = 1,

        /// <summary>
        /// Inner Section
        /// </summary>
        Inner = 2
    }
}
