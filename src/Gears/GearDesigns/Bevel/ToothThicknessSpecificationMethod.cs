namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Tooth Thickness Specification Method
    /// </summary>
    [Description("Tooth Thickness Specification Method")]
    public enum ToothThicknessSpecificationMethod
    {
        /// <summary>
        /// Circular Thickness Factor
        /// </summary>
        [Description("Circular Thickness Factor")]
        CircularThicknessFactor = 0,
        /// <summary>
        /// Wheel Mean Slot Width
        /// </summary>
        [Description("Wheel Mean Slot Width")]
        WheelMeanSlotWidth,
        /// <summary>
        /// Wheel Finish Cutter Point Width
        /// </summary>
        [Description("Wheel Finish Cutter Point Width")]
        WheelFinishCutterPointWidth,
        /// <summary>
        /// Pinion Mean Transverse Circular Thickness
        /// </summary>
        [Description("Pinion Mean Transverse Circular Thickness")]
        PinionMeanTransverseCircularThickness,
        /// <summary>
        /// Pinion Outer Transverse Circular Thickness
        /// </summary>
        [Description("Pinion Outer Transverse Circular Thickness")]
        PinionOuterTransverseCircularThickness,
        /// <summary>
        /// Equal Stress
        /// </summary>
        [Description("Equal Stress")]
        EqualStress,
        /// <summary>
        /// Equal Life
        /// </summary>
        [Description("Equal Life")]
        EqualLife,
        /// <summary>
        /// Strength Factor
        /// </summary>
        [Description("Strength Factor")]
        StrengthFactor
    }
}
