/*
 * Declares an interface whose LHV property returns another ARG.
 */
namespace CALLEMEX
{
    public interface ARG
    {
        ARG LHV { get; }
    }
}
