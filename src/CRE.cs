namespace CALLEMEX
{
    // Marks the pinion finish machine settings (KDD).
    public interface CRE
    {
    }
}
