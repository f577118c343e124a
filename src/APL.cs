/*
 * Records tracked objects in a dictionary keyed by the object, each with a text and the time it
 * was recorded. Every member locks the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Tracks live objects for debugging, each with the stack trace and time of its creation.
    /// </summary>
    public sealed class APL<T> : Dictionary<T, ValueTuple<string, DateTime>>
    {
        public APL(string P, bool TT, bool GT)
        {
        }

        public void FGO(T P, string TT)
        {
            lock (this)
            {
                // Recording the same object again replaces its text and time.
                this[P] = (TT, DateTime.Now);
            }
        }

        public void PWY(T P)
        {
            lock (this)
            {
                Remove(P);
            }
        }

        public void BAL()
        {
            lock (this)
            {
                Clear();
            }
        }

        public IReadOnlyList<KeyValuePair<T, ValueTuple<string, DateTime>>> HTKG()
        {
            lock (this)
            {
                // Returns a copied list, so callers can enumerate it while other threads keep
                // adding and removing entries.
                return this.ToList();
            }
        }
    }
}
