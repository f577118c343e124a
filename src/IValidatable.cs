namespace CALLEMEX
{
    /// <summary>
    /// An object that checks other objects and reports what it finds.
    /// </summary>
    public interface IValidatable
    {
        bool PropertyIsValid(object item, IReporter report);
    }
}
