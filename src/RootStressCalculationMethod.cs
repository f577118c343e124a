/*
 * Choice of root stress method: ISO 6336 or finite element, with display descriptions.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    public enum RootStressCalculationMethod
    {
        [Description("ISO 6336")]
        ISO6336,
        [Description("Finite Element")]
        FiniteElement
    }
}
