namespace CALLEMEX
{
    public class EYG : VDI2736MetalPlasticRateableMesh
    {
    }
}
