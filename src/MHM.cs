using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The ranges that the values of a cylindrical gear design are held to (the design constraints
    /// of CylindricalDesignConstraintsDatabaseEntry): each for a member of a set, gear or mesh,
    /// in SI units. A value without a constraint is unbounded.
    /// </summary>
    public class MHM
    {
        private sealed class Constraint
        {
            public Type Owner;
            public string Member;
            public DoubleRange Range;
            public IntRange WholeNumberRange;
        }

        private readonly List<Constraint> constraints = new List<Constraint>();

        /// <summary>
        /// The smallest tip thickness, in normal modules.
        /// </summary>
        public double TipThicknessFactor { get; set; } = 0.3;

        public MHM()
        {
            // The defaults of the constraints database entry: normal pressure angle 0 to 35°,
            // helix angle 10 to 30°, normal module 0.5 to 30 mm, 8 to 120 teeth, sum of profile
            // shift coefficients -1.5 to 2.
            Add<PWU>(x => x.JBO, 0.0, 35.0 * Math.PI / 180.0);
            Add<PWU>(x => x.MBO, 10.0 * Math.PI / 180.0, 30.0 * Math.PI / 180.0);
            Add<PWU>(x => x.UBO, 5E-4, 0.03);
            Add<DZU>(x => x.SYO, 8, 120);
            Add<QYU>(x => x.MFFT, -1.5, 2.0);
        }

        private void Add<P>(Expression<Func<P, double>> P1, double min, double max)
        {
            constraints.Add(new Constraint { Owner = typeof(P), Member = MemberName(P1), Range = new DoubleRange(min, max) });
        }

        private void Add<P>(Expression<Func<P, int>> P1, int min, int max)
        {
            constraints.Add(new Constraint { Owner = typeof(P), Member = MemberName(P1), WholeNumberRange = new IntRange(min, max) });
        }

        private static string MemberName(LambdaExpression P)
        {
            Expression body = P.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return (body as MemberExpression)?.Member.Name;
        }

        // The constraint on the member, if any; a constraint on a base or derived type
        // counts for the type asked about.
        private Constraint Find(Type P, LambdaExpression TT)
        {
            string name = MemberName(TT);
            return constraints.FirstOrDefault(c => c.Member == name
                && (c.Owner.IsAssignableFrom(P) || P.IsAssignableFrom(c.Owner)));
        }

        /// <summary>
        /// The range of a value; unbounded when it has no constraint.
        /// </summary>
        public DoubleRange BEXT<P>(Expression<Func<P, double>> P1)
        {
            Constraint c = Find(typeof(P), P1);
            return c?.Range == null
                ? new DoubleRange(double.NegativeInfinity, double.PositiveInfinity)
                : new DoubleRange(c.Range.Min, c.Range.Max);
        }

        /// <summary>
        /// The range of a whole-number value; the full int range when it has no constraint.
        /// </summary>
        public IntRange BEXT<P>(Expression<Func<P, int>> P1)
        {
            Constraint c = Find(typeof(P), P1);
            return c?.WholeNumberRange == null
                ? new IntRange(int.MinValue, int.MaxValue)
                : new IntRange(c.WholeNumberRange.Min, c.WholeNumberRange.Max);
        }

        /// <summary>
        /// The upper bound of a value, positive infinity when there is none.
        /// </summary>
        public double YEXT<P>(Expression<Func<P, double>> P1) => BEXT(P1).Max;

        /// <summary>
        /// The lower bound of a value, negative infinity when there is none.
        /// </summary>
        public double WEXT<P>(Expression<Func<P, double>> P1) => BEXT(P1).Min;

        /// <summary>
        /// The smallest tip thickness for a normal module.
        /// </summary>
        public double TJXT(double P) => TipThicknessFactor * P;

        /// <summary>
        /// The smallest clearance between a gear's start of active profile and its root form
        /// diameter for a normal module: the lower bound of that clearance in modules (DZU.DWFT);
        /// negative infinity when it has no constraint.
        /// </summary>
        public double HJXT(double P) => WEXT<DZU>(x => x.DWFT) * P;
    }
}
