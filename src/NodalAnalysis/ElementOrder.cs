namespace CALLEMEX.NodalAnalysis
{
    // Linear is first order, and Quad and Quadratic are second order: the FE classes name each order
    // both ways.
    public enum ElementOrder
    {
        FirstOrder,
        Linear = FirstOrder,
        Quad,
        Quadratic = Quad,
        SecondOrder = Quad,
    }
}
