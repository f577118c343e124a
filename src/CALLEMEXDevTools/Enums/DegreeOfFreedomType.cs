/*
 * Lists the six degrees of freedom: three translations and three rotations.
 */
namespace CALLEMEX.CALLEMEXDevTools.Enums
{
    public enum DegreeOfFreedomType
    {
        Tx,
        Ty,
        Tz,
        Rx,
        Ry,
        Rz
    }
}
