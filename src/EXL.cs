using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    // A check that a property of an owner is greater than a limit (JXL GT: the shaver's pointed radius
    // beyond its tip, its tip roll length beyond a base pitch).
    public sealed class EXL<T>
    {
        public EXL(T owner, Expression<Func<T, double>> property, double value, double limit)
        {
            Owner = owner;
            Property = property;
            Value = value;
            Limit = limit;
        }

        public T Owner { get; }

        public Expression<Func<T, double>> Property { get; }

        public double Value { get; }

        public double Limit { get; }

        // The check fails: the value is not above the limit.
        public bool DT => Value <= Limit;

        // How far the value falls short of the limit, 0 when the check holds.
        public double UT => DT ? Limit - Value : 0;
    }
}
