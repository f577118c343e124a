namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// An object that is listed and reported under its name.
    /// </summary>
    public abstract class NamedObject : HDV
    {
    }
}
