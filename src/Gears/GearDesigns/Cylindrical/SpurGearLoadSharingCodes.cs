namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Spur Gear Load Sharing Codes
    /// </summary>
    [Description("Spur Gear Load Sharing Codes")]
    public enum SpurGearLoadSharingCodes
    {
        /// <summary>
        /// Load at Highest Point of Single Tooth Contact
        /// </summary>
        [Description("Load At HPSTC")]
        LoadAtHPSTC = 0,

        /// <summary>
        /// Load at Tip Diamater max(ltcaPinInputs.ToothTipDiameter, ltcaCalGearInputs.ToothTipDiameter)
        /// </summary>
        [Description("Load At Tip")]
        LoadAtTip
    }
}
