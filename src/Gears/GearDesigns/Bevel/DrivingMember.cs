namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    /// <summary>
    /// Driving Member
    /// </summary>
    public enum DrivingMember
    {
        /// <summary>
        /// Pinion is the driving member
        /// </summary>
        Pinion,

        /// <summary>
        /// Wheel is the driving member 
        /// </summary>
        Wheel
    }
}
