namespace CALLEMEX
{
    /// <summary>
    /// A reporter that gathers the messages into the status of an object.
    /// </summary>
    public interface IStatusReporter : IReporter
    {
    }
}
