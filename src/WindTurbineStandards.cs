/*
 * Wind turbine standard choices. ISO and ISO81400_4 share the value of ISO81400Part4, so all three
 * compare equal.
 */
namespace CALLEMEX
{
    public enum WindTurbineStandards
    {
        NotWindTurbine,
        GL2003,
        ISO81400Part4,
        Germanischer_Lloyd_Guidelines_ISO__TS_38992_2014,
        ISO = ISO81400Part4,
        ISO81400_4 = ISO81400Part4,
    }
}
