namespace CALLEMEX.Gears.FEModel.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Tell where the flank data for the finite element model should come from
    /// </summary>
    [Description("Flank Data Source")]
    public enum FlankDataSource
    {
        /// <summary>
        /// Use the data from the design
        /// </summary>
        [UXL("Advanced")]
        [Description("Macro-Design")]
        MacroDesign = 0,

        /// <summary>
        /// Use the data from the manufacturing needle measurements
        /// </summary>
        [Description("Manufacturing")]
        Manufacturing = 1
    }
}
