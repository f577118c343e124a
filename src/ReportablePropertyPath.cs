using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // A property reached from an owner type through a path of property names.
    public class ReportablePropertyPath : ReportableProperty
    {
        public ReportablePropertyPath(Type ownerType, IEnumerable<string> path)
            : base(ownerType, path)
        {
        }

        // Whether every step of the path still names a property.
        public bool IsValid => OwnerTypes.All(type => type != null) && ValueType != null;
    }
}
