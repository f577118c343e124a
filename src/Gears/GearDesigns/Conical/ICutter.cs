namespace CALLEMEX.Gears.GearDesigns.Conical
{
    /// <summary>
    /// A conical gear cutter, as the cutters of the finish and rough cuts are taken.
    /// </summary>
    public interface ICutter
    {
    }
}
