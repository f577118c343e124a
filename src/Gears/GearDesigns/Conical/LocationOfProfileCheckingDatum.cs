namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Where the profile of a hypoid pinion is checked from: the theoretical crown point, on the
    /// root line projected back to the front crown, or a given distance down the face from the
    /// front tip edge.
    /// </summary>
    [Description("Location of Profile Checking Datum")]
    public enum LocationOfProfileCheckingDatum
    {
        [Description("Theoretical Crown Point")]
        Theoretical_Crown_Point,

        [Description("Distance from Front Tip Edge")]
        Distance_From_Front_Tip_Edge
    }
}
