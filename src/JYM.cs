/*
 * Extends EYM with two read-only doubles, LOV and QWO.
 */
namespace CALLEMEX
{
    public interface JYM : EYM
    {
        double LOV { get; }

        double QWO { get; }
    }
}
