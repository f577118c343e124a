using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALLEMEX
{
    public sealed class ParallelExecution
    {
        public static ParallelExecution Instance { get; } = new ParallelExecution();

        // Runs body for each item, on several threads when inParallel is set.
        public void ForEach<T>(IEnumerable<T> items, Action<T, ParallelLoopState> body, bool inParallel)
        {
            if (inParallel)
            {
                Parallel.ForEach(items, body);
                return;
            }
            foreach (T item in items)
                body(item, null);
        }
    }
}
