namespace CALLEMEX
{
    /// <summary>
    /// Settings stored in the file of the object that holds them, whose worked-out values are
    /// kept in CMG until a setting changes.
    /// </summary>
    public abstract class DYO<T> : EHV<T> where T : DYO<T>, new()
    {
        protected HGV CMG => Cache;
    }
}
