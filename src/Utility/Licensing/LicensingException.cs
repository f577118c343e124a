/*
 * P throws a LicensingException naming the feature when WOL.CT returns false for it, and otherwise
 * returns without effect.
 */
using System;

namespace CALLEMEX.Utility.Licensing
{
    public class LicensingException : Exception
    {
        public LicensingException(Enum feature)
            : base(feature + " is not licensed.")
        {
        }

        public static void P(Enum feature)
        {
            if (!WOL.CT(feature))
            {
                throw new LicensingException(feature);
            }
        }
    }
}
