namespace CALLEMEX
{
    /// <summary>
    /// A root finder: FU gives the root, CU the root with the function's value there.
    /// </summary>
    public interface FRN
    {
        double FU();

        UZP CU();
    }
}
