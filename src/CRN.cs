namespace CALLEMEX
{
    /// <summary>
    /// A scalar function of one variable for the root finders; TT carries extra arguments.
    /// </summary>
    public delegate double CRN(double P, params object[] TT);
}
