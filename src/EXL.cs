using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    public sealed class EXL<T>
    {
        public EXL(T owner, Expression<Func<T, double>> property, bool holds)
        {
            Owner = owner;
            Property = property;
            DT = holds;
        }

        public T Owner { get; }

        public Expression<Func<T, double>> Property { get; }

        public bool DT { get; }
    }
}
