/*
 * Requires one read-only IKL property of type JQM.
 */
namespace CALLEMEX
{
    public interface JLU
    {
        JQM IKL { get; }
    }
}
