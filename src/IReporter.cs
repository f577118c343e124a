using CALLEMEX.Utility.ModelValidation;

namespace CALLEMEX
{
    /// <summary>
    /// Takes messages of a severity, each a format with its arguments.
    /// </summary>
    public interface IReporter
    {
        void Report(StatusItemSeverity severity, string format, params string[] arguments);
    }
}
