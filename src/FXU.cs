/*
 * Sealed LKU subclass whose only member is an empty public constructor.
 */
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using WW.Cad.Model;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public sealed class FXU : LKU
    {
        public FXU()
        {
        }
    }
}
