/*
 * Adds nothing to VDI2736PlasticMetalRateableMesh except a distinct type.
 */
namespace CALLEMEX
{
    public class JYG : VDI2736PlasticMetalRateableMesh
    {
    }
}
