namespace CALLEMEX
{
    // A unit of length that a value is given or shown in.
    public enum PAWU
    {
        Metres,
        Millimetres,
        Inches
    }
}
