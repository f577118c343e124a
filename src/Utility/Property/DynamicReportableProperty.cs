using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX.Utility.Property
{
    public abstract class DynamicReportableProperty : CALLEMEXObjectBase
    {
        protected virtual IEnumerable<Expression<GXL>> invalidReportableProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<Expression<GXL>> readOnlyProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<Expression<GXL>> hiddenReportableProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<string> invalidReportablePropertyStrings => invalidReportableProperties.Select(NameOf);

        public virtual IEnumerable<string> InvalidReportablePropertyStrings => invalidReportablePropertyStrings;

        protected virtual void onPropertyChanged()
        {
        }

        private static string NameOf(Expression<GXL> property)
        {
            Expression body = property.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
