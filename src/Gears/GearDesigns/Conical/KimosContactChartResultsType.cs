namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Contact chart results type
    /// </summary>
    public enum KimosContactChartResultsType
    {
        /// <summary>
        /// The contact pressure
        /// </summary>
        [Description("Contact Pressure")]
        ContactPressure = 2,

        /// <summary>
        /// The pinion root stress
        /// </summary>
        [Description("Pinion Tooth Root Stress")]
        PinionRootStress = 3,

        /// <summary>
        /// The wheel root stress
        /// </summary>
        [Description("Wheel Tooth Root Stress")]
        WheelRootStress = 4,

        /// <summary>
        /// The sliding velocity
        /// </summary>
        [Description("Sliding Velocity")]
        SlidingVelocity = 5,

        /// <summary>
        /// The sliding vector angle
        /// </summary>
        [Description("Sliding Vector Angle")]
        SlidingVectorAngle = 6,

        /// <summary>
        /// The flash temperature
        /// </summary>
        [Description("Flash Temperature")]
        FlashTemperature = 7,

        /// <summary>
        /// The instantaneous coefficient of friction
        /// </summary>
        [Description("Friction Coefficient")]
        FrictionCoefficient = 8,

        /// <summary>
        /// The pressure velocity
        /// </summary>
        [Description("Pressure Velocity (PV)")]
        PressureVelocity = 9
    }
}
