namespace CALLEMEX
{
    // A unit of angle that a value is shown in.
    public enum SEXT
    {
        Radian,
        Degree
    }
}
