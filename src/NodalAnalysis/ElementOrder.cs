namespace CALLEMEX.NodalAnalysis
{
    public enum ElementOrder
    {
        FirstOrder,
        Linear,
        Quad,
        Quadratic,
        SecondOrder,
    }
}
