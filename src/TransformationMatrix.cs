namespace CALLEMEX
{
    public class TransformationMatrix
    {
    }
}
