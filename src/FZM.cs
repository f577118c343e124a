namespace CALLEMEX
{
    // A derivative of a point function: the derivative of order k + 1 when it stands at place k.
    public delegate QZP FZM(double t);
}
