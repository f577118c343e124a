using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Bounded pattern search: moves each active variable of CQ within its range, keeping every
    /// move that makes the objective XQ smaller, and halving the steps when none does.
    /// </summary>
    public class VUN
    {
        private readonly List<NUN> messages = new List<NUN>();
        private int iterations;
        private IComparable bestObjective;

        public VUN(UUN P, IEnumerable<IUN> TT)
        {
            XQ = P;
            CQ.AddRange(TT);
        }

        protected VUN()
        {
        }

        // The objective: smaller is better.
        public UUN XQ { get; set; }

        // The variables.
        public List<IUN> CQ { get; } = new List<IUN>();

        // The quantities reported with the result.
        public List<DUN> FQ { get; } = new List<DUN>();

        // State that goes with the variables (kept for the best point and put back with it).
        public OQ KQ { get; set; }

        // Maximum number of iterations.
        public int RQ { get; set; } = 100;

        // Tolerance on each variable, as a fraction of its range.
        public double AQ { get; set; } = 1e-3;

        // Set to stop the search.
        public bool JQ { get; set; }

        // Raised after each iteration.
        public event EventHandler HD;

        public IUN LQ(string P) => CQ.FirstOrDefault(v => v.Name == P);

        public void WQ(NUN P) => messages.Add(P);

        public virtual IComparable CD(out bool P, out string TT) => XQ(out P, out TT);

        // Called after the best point has been put back.
        protected virtual void OD()
        {
        }

        // Called when an evaluation fails, with its message.
        protected virtual void VD(string P) => WQ(new NUN(new BRE(P), ROP.Info));

        public void NQ() => NQ(null);

        public void NQ(TaskProgress P)
        {
            JQ = false;
            iterations = 0;
            var active = CQ.Where(v => v.LT && v.WT != null && !double.IsNaN(v.WT.Spread) && v.WT.Spread > 0.0).ToList();
            var best = active.Select(v => v.WT.Clip(v.Value)).ToArray();
            Set(active, best);
            object bestState = KQ?.Save();
            bestObjective = Evaluate();
            var steps = active.Select(v => 0.25 * v.WT.Spread).ToArray();
            while (iterations < RQ && !JQ && active.Count > 0)
            {
                iterations++;
                bool improved = false;
                for (int i = 0; i < active.Count && !JQ; i++)
                {
                    foreach (int direction in new[] { 1, -1 })
                    {
                        double trial = Snap(active[i], best[i] + direction * steps[i]);
                        if (trial == best[i])
                        {
                            continue;
                        }
                        active[i].Value = trial;
                        IComparable value = Evaluate();
                        if (IsBetter(value, bestObjective))
                        {
                            best[i] = trial;
                            bestObjective = value;
                            bestState = KQ?.Save();
                            improved = true;
                            break;
                        }
                        active[i].Value = best[i];
                        KQ?.Restore(bestState);
                    }
                }
                HD?.Invoke(this, EventArgs.Empty);
                if (!improved)
                {
                    bool converged = true;
                    for (int i = 0; i < active.Count; i++)
                    {
                        steps[i] *= 0.5;
                        converged &= steps[i] < Math.Max(AQ * active[i].WT.Spread, (active[i] as DUN)?.NT ?? 0.0);
                    }
                    if (converged)
                    {
                        break;
                    }
                }
            }
            Set(active, best);
            KQ?.Restore(bestState);
            bestObjective = Evaluate();
            OD();
            P?.IncrementProgress();
        }

        // The result of the last search.
        public XUN SQ() => new XUN(bestObjective, iterations, CQ.Select(v => new KeyValuePair<string, double>(v.Name, v.Value)), FQ.Select(q => new KeyValuePair<string, double>(q.Name, q.Value)), messages);

        private IComparable Evaluate()
        {
            IComparable value = CD(out bool succeeded, out string message);
            if (!succeeded)
            {
                VD(message);
                value = CD(out succeeded, out message);
            }
            return succeeded ? value : null;
        }

        // A failed evaluation (null) is worse than any other.
        private static bool IsBetter(IComparable value, IComparable best) => value != null && (best == null || value.CompareTo(best) < 0);

        private static void Set(List<IUN> variables, double[] values)
        {
            for (int i = 0; i < variables.Count; i++)
            {
                variables[i].Value = values[i];
            }
        }

        private static double Snap(IUN variable, double value)
        {
            double? step = (variable as DUN)?.NT;
            if (step.HasValue && step.Value > 0.0)
            {
                value = variable.WT.Min + Math.Round((value - variable.WT.Min) / step.Value) * step.Value;
            }
            return variable.WT.Clip(value);
        }

        /// <summary>
        /// State of the owner that goes with the variables, read and written through one property.
        /// </summary>
        public abstract class OQ
        {
            public abstract object Save();

            public abstract void Restore(object P);

            public static OQ KR<T, TState>(T P, Expression<Func<T, TState>> TT) => new PropertyState<T, TState>(P, TT);

            private sealed class PropertyState<T, TState> : OQ
            {
                private readonly T owner;
                private readonly PropertyInfo property;

                public PropertyState(T owner, Expression<Func<T, TState>> property)
                {
                    this.owner = owner;
                    Expression body = property.Body is UnaryExpression convert ? convert.Operand : property.Body;
                    this.property = (PropertyInfo)((MemberExpression)body).Member;
                }

                public override object Save() => property.GetValue(owner);

                public override void Restore(object P)
                {
                    if (P != null)
                    {
                        property.SetValue(owner, P);
                    }
                }
            }
        }
    }
}
