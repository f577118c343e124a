using System;
using System.Linq.Expressions;
using System.Reflection;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Builds optimisation variables on the properties of a design.
    /// </summary>
    public static class QO
    {
        /// <summary>
        /// The variable that the optimiser moves within <paramref name="range"/>, reading and writing
        /// <paramref name="property"/> of <paramref name="owner"/>; <paramref name="step"/> is its resolution.
        /// </summary>
        public static IUN ML<T>(T owner, Expression<Func<T, double>> property, DoubleRange range, DoubleRange step) =>
            new PropertyVariable<T>(owner, property, range, step);

        private sealed class PropertyVariable<T> : IUN
        {
            private readonly T owner;
            private readonly Func<T, double> getter;
            private readonly PropertyInfo info;

            public PropertyVariable(T owner, Expression<Func<T, double>> property, DoubleRange range, DoubleRange step)
            {
                this.owner = owner;
                getter = property.Compile();
                info = (property.Body as MemberExpression)?.Member as PropertyInfo;
                WT = range;
                Step = step;
            }

            public DoubleRange Step { get; }

            public override string Name => info?.GetCustomAttribute<SFL>(true)?.Name ?? info?.Name;

            public override double Value
            {
                get => getter(owner);
                set
                {
                    if (info == null || !info.CanWrite)
                    {
                        throw new InvalidOperationException("The optimisation variable " + Name + " cannot be set.");
                    }

                    info.SetValue(owner, value);
                }
            }
        }
    }
}
