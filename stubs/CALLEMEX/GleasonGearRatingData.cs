namespace CALLEMEX
{
    /// <summary>
    /// A member's data for the Gleason rating of special (automatic) tooth profiles: whether all
    /// the conditions it needs are present, and the member's sliding velocity factor SLIDDL. The
    /// program holds none of that data, so the special-profile rating is not offered.
    /// </summary>
    public sealed class GleasonGearRatingData
    {
        public bool AllConditionsForAutomaticSpecialProfilesRatingPresent_ { get; set; }

        public double SLIDDL { get; set; } = double.NaN;
    }
}
