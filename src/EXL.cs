using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    // A check that a property of an owner stays at or below a limit.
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

        // The check fails: the value lies above the limit.
        public bool DT => Value > Limit;

        // How far the value lies above the limit, 0 when the check holds.
        public double UT => DT ? Value - Limit : 0;
    }
}
