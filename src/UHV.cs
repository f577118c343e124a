namespace CALLEMEX
{
    /// <summary>
    /// Base of the gears as a rating reads them (QXG); the rateable gears add what they hold.
    /// </summary>
    public abstract class UHV
    {
    }
}
