/*
 * Holds the shared conical rating choices, the ISO 10300 version and method, saved as XML data and
 * reached through the current shared settings store; each setter asks for a calculation update
 * only when the value actually changes.
 */
using System.ComponentModel;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    [Description("Conical Gear Rating Settings")]
    public sealed class ConicalRatingSettings : CALLEMEXSharedSettings
    {
        /// <summary>
        /// The version defaults to ISO10300_2014, while the method field keeps its enum default.
        /// </summary>
        [CALLEMEX.Utility.FileIO.XmlData("ISO10300Version")]
        ISO10300Versions iso10300Version = ISO10300Versions.ISO10300_2014;
        [CALLEMEX.Utility.FileIO.XmlData("ISO10300Method")]
        ISO10300Methods iso10300Method;

        public static ConicalRatingSettings Instance => SharedSettingsStore.Current.Get<ConicalRatingSettings>();

        public ISO10300Versions ISO10300Version
        {
            get { return iso10300Version; }
            set
            {
                // Setting the same value again raises no update.
                if (iso10300Version != value)
                {
                    iso10300Version = value;
                    OnPropertyChanged(UpdateRequirements.Calculation);
                }
            }
        }

        public ISO10300Methods ISO10300Method
        {
            get { return iso10300Method; }
            set
            {
                if (iso10300Method != value)
                {
                    iso10300Method = value;
                    OnPropertyChanged(UpdateRequirements.Calculation);
                }
            }
        }
    }
}
