using System;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public static class HLV
    {
        // The type a report on an object of the given type is written for: the nearest of the
        // type and its bases that is marked reportable, else the type itself.
        public static Type UT(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsDefined(typeof(ReportableTypeAttribute), false) || t.IsDefined(typeof(TUL), false))
                    return t;
            return type;
        }
    }
}
