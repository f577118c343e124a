/*
 * Pairs an owner with a double-valued property expression so that it can be set against a limit,
 * either a number or another property of the same owner; either way the result is an EXL.
 */
using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    public static class JXL
    {
        public static Operand<T> P<T>(T owner, Expression<Func<T, double>> property) => new Operand<T>(owner, property);

        public sealed class Operand<T>
        {
            private readonly T owner;
            private readonly Expression<Func<T, double>> property;

            internal Operand(T owner, Expression<Func<T, double>> property)
            {
                this.owner = owner;
                this.property = property;
            }

            /// <summary>
            /// Compiles the expression anew on every read; GT takes the value at the moment it is
            /// called.
            /// </summary>
            public double Value => property.Compile()(owner);

            public EXL<T> GT(double limit) => new EXL<T>(owner, property, Value, limit);

            public EXL<T> GT(Expression<Func<T, double>> limit) => new EXL<T>(owner, property, Value, limit.Compile()(owner));
        }
    }
}
