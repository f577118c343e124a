/*
 * Holds fixed warning texts about bevel gear design limits and about contact ratios below 1, each
 * kept as a static readonly translatable string.
 */
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public static class IOU
    {
        /// <summary>
        /// Each string literal becomes the field type through an implicit conversion, so every
        /// message is fixed once, when the type is initialized.
        /// </summary>
        public static readonly TranslatableString0Parameters P = "Gleason Recommendation: When designing ratios with fewer than 12 teeth in the pinion, the number of teeth in the pair should not be less than 40, (n + N >= 40).";

        public static readonly TranslatableString0Parameters TT = "Gleason Recommendation: Ratios higher than 7 to 1 are seldom practical, since the pinion shank diameter becomes too small to carry the torque. If higher ratios are required, hypoid gears should be considered.";

        public static readonly TranslatableString0Parameters GT = "Gleason Recommendation: The System has been designed for 35-degree spiral angle. If smaller angles are used, undercut may occur and the contact ratio may be less.";

        /// <summary>
        /// Only the message text lives here; nothing in this class checks the contact ratio value
        /// or decides when the warning is shown.
        /// </summary>
        public static readonly TranslatableString0Parameters DT = "Transverse Contact Ratio is less than 1 the rating is outside the scope of the standard.";

        public static readonly TranslatableString0Parameters UT = "Modified Contact Ratio is less than 1 the rating is outside the scope of the standard.";
    }
}
