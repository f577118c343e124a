namespace CALLEMEX
{
    public struct Point2D
    {
    }
}
