using System;

namespace CALLEMEX
{
    /// <summary>
    /// Raises a change notification, once for a whole batch of changes when they are batched.
    /// </summary>
    public sealed class EQV
    {
        private readonly Action notify;

        private int depth;

        public EQV(Action P)
        {
            notify = P;
        }

        // Starts a batch; batches nest.
        public void DT() => depth++;

        // Ends a batch; the outermost end notifies unless P suppresses it.
        public void UT(bool P = false)
        {
            if (depth > 0 && --depth > 0)
            {
                return;
            }
            if (!P)
            {
                notify();
            }
        }

        // A change: notifies at once outside a batch, else at the batch's end.
        public void MT()
        {
            if (depth == 0)
            {
                notify();
            }
        }
    }
}
