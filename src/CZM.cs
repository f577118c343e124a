namespace CALLEMEX
{
    // A curve's point at a parameter value.
    public delegate QZP CZM(double t);
}
