namespace CALLEMEX.Gears
{
    /// <summary>
    /// Where on the flanks a loaded contact result lies: on the path of contact (the profile), or
    /// past it where the tip of the first gear (A) or of the second (B) touches the mate's flank.
    /// </summary>
    public enum ContactResultLocation
    {
        Profile,
        TipGearA,
        TipGearB
    }
}
