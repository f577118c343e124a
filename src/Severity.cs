/*
 * Three levels in order Error, Warning, Note, valued 0, 1, 2.
 */
namespace CALLEMEX
{
    public enum Severity
    {
        Error,
        Warning,
        Note
    }
}
