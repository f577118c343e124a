using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A search area of two parameters: the range of each.
    /// </summary>
    public interface ZNP
    {
        DoubleRange FirstRange { get; }

        DoubleRange SecondRange { get; }
    }
}
