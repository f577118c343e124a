namespace CALLEMEX.GleasonCALLEMEXLink
{
    /// <summary>
    /// How the tooth proportions of a Gleason design are given.
    /// </summary>
    public enum ToothProportionsSpecificationMethods
    {
        Factors,
        Dimensions,
        Specify_Tip_Angle_and_Root_Angle,
    }
}
