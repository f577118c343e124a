namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    /// <summary>
    /// Cylindrical Tooth Set Configurations
    /// </summary>
    public enum CV
    {
        /// <summary>
        /// CV1_no_undercut
        /// </summary>
        CV1 = 0,
        /// <summary>
        /// CV2_full_undercut
        /// </summary>
        CV2 = 1,
        /// <summary>
        /// CV3_coast_side_undercut
        /// </summary>
        CV3 = 2,
        /// <summary>
        /// CV4_drive_side_undercut
        /// </summary>
        CV4 = 3,
        /// <summary>
        /// CV5_dual_tipreliefs_full_follow
        /// </summary>
        CV5 = 4,
        /// <summary>
        /// CV6_advanced_custom_follow_animation
        /// </summary>
        CV6 = 5,
        /// <summary>
        /// CV7_advanced_custom_one_compromise_animation
        /// </summary>
        CV7 = 6
    }
}
