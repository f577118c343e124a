namespace CALLEMEX
{
    using CALLEMEX.MathUtility;

    /// <summary>
    /// A vector function of a vector, for the multidimensional solvers.
    /// </summary>
    public delegate VectorND DRN(VectorND P);
}
