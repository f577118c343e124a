using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX.Utility.Property
{
    public abstract class DynamicReportableProperty : CALLEMEXObjectBase
    {
        public virtual IEnumerable<string> InvalidReportablePropertyStrings =>
            invalidReportableProperties.Select(NameOf).Concat(invalidReportablePropertyStrings).Distinct();

        private static string NameOf(Expression<GXL> property)
        {
            Expression body = property.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
