/*
 * Kinds of transmission application; Wind is another name for WindTurbine and has the same value.
 */
namespace CALLEMEX
{
    public enum TransmissionApplications
    {
        Industrial,
        Automotive,
        Aircraft,
        Marine,
        MainPropulsion,
        WindTurbine,
        Other,
        Wind = WindTurbine,
    }
}
