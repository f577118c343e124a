/*
 * Implementers expose a settable Changed value of type BSO.
 */
namespace CALLEMEX
{
    public interface CYO
    {
        BSO Changed { get; set; }
    }
}
