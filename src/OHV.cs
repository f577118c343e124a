namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs loop bodies in parallel.
    /// </summary>
    public class OHV
    {
        public static OHV GT { get; } = new OHV();

        public static OHV Default => GT;

        public void MT(int P, int TT, Action<int> GT) => Parallel.For(P, TT, GT);

        public void MT(int P, int TT, Action<int, ParallelLoopState> GT) => Parallel.For(P, TT, GT);

        public void For(int P, int TT, Action<int> GT) => MT(P, TT, GT);

        public void For(int P, int TT, Action<int, ParallelLoopState> GT) => MT(P, TT, GT);

        public void ET<T>(IEnumerable<T> P, Action<T, ParallelLoopState> TT) => Parallel.ForEach(P, TT);

        public void ET<T>(IEnumerable<T> P, Action<T, ParallelLoopState, long> TT) => Parallel.ForEach(P, TT);

        // Runs TT for every item, in parallel when GT is set.
        public void ET<T>(IEnumerable<T> P, Action<T> TT, bool GT)
        {
            if (GT)
            {
                Parallel.ForEach(P, TT);
                return;
            }
            foreach (T item in P) TT(item);
        }

        // Runs TT for every item, in parallel when GT is set; TT may stop the loop through its state.
        public void ET<T>(IEnumerable<T> P, Action<T, ParallelLoopState> TT, bool GT)
        {
            if (GT)
            {
                Parallel.ForEach(P, TT);
                return;
            }
            Parallel.ForEach(P, new ParallelOptions { MaxDegreeOfParallelism = 1 }, TT);
        }

        public void ForEach<T>(IEnumerable<T> P, Action<T> TT, bool GT) => ET(P, TT, GT);
    }
}
