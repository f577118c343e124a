/*
 * Declares an empty sealed subclass of LKU that adds no members.
 */
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public sealed class KN4000GearGeometry : LKU
    {
    }

}
