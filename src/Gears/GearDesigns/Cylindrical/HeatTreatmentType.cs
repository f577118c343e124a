namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Heat Treatment Type
    /// </summary>
    [Description("Heat Treatment Type")]
    public enum HeatTreatmentType
    {
        /// <summary>
        /// Carburizing
        /// </summary>
        [Description("Carburizing")]
        Carburizing,

        /// <summary>
        /// Nitriding
        /// </summary>
        [Description("Nitriding")]
        Nitriding,

        /// <summary>
        /// Induction or Flame
        /// </summary>
        [Description("Induction or Flame")]
        InductionOrFlame
    }
}
