using System;

namespace CALLEMEX
{
    /// <summary>
    /// A scope in which the work on the current thread runs on at most the given number of
    /// threads (GT), as a loop body that is itself run in parallel asks of the work it calls;
    /// the limit before the scope comes back when it is disposed.
    /// </summary>
    public sealed class NLP : IDisposable
    {
        [ThreadStatic]
        private static int limit;

        private readonly int previous;
        private bool disposed;

        public NLP(int P)
        {
            previous = limit;
            limit = Math.Max(1, P);
        }

        /// <summary>The most threads the current thread's work may use; 0 when no scope limits it.</summary>
        public static int GT => limit;

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            limit = previous;
        }
    }
}
