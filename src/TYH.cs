using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    // A member of a gear design, written against any gear, as a reportable-property expression.
    public static class TYH
    {
        public static Expression<GXL> YPWT<T>(Expression<Func<DZU, T>> member) =>
            Expression.Lambda<GXL>(Expression.Convert(
                new GearParameterReplacer(member.Parameters[0]).Visit(member.Body), typeof(object)));

        public static Expression<GXL> ZPWT<T>(Expression<Func<DZU, T>> member) => YPWT(member);

        // A per-mesh method of the gear, named without its mesh.
        public static Expression<GXL> YPWT(Expression<Func<DZU, Func<QYU, double>>> member) => YPWT<Func<QYU, double>>(member);

        public static Expression<GXL> ZPWT(Expression<Func<DZU, Func<QYU, double>>> member) => YPWT(member);

        private sealed class GearParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression gear;

            public GearParameterReplacer(ParameterExpression gear)
            {
                this.gear = gear;
            }

            protected override Expression VisitParameter(ParameterExpression node) =>
                node == gear ? Expression.Constant(null, typeof(DZU)) : base.VisitParameter(node);
        }
    }
}
