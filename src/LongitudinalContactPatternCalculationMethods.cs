/*
 * Enum of the two ways of calculating the longitudinal contact pattern.
 */
namespace CALLEMEX
{
    public enum LongitudinalContactPatternCalculationMethods
    {
        ByFaceLoadFactorForContact,
        ByTransverseLoadFactorForContact
    }
}
