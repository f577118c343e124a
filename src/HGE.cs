namespace CALLEMEX
{
    // A function of a parameter that returns its derivative of the given order (0 for the value).
    public delegate double HGE(double t, int order);
}
