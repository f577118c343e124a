namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Create New Suitable Cutter Option
    /// </summary>
    [Description("Create New Suitable Cutter Option")]
    public enum CreateNewSuitableCutterOption
    {
        /// <summary>
        /// Yes - both gears
        /// </summary>
        [Description("Yes")]
        Yes,

        /// <summary>
        /// No - neither gear
        /// </summary>
        [Description("No")]
        No,

        /// <summary>
        /// Specify in gear properties
        /// </summary>
        [Description("Specify for each Gear")]
        SpecifyForEachGear
    }
}
