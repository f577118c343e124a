/*
 * An enumeration of three cylindrical gear rating features, valued from zero.
 */
namespace CALLEMEX
{
    public enum ProductFeature
    {
        AGMACylindricalLTCARating,
        ISO6336_2019,
        ISOAndDINCylindricalLTCARating
    }
}
