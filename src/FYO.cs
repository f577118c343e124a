/*
 * Raises the Changed event of a CYO, with that object as sender and empty arguments; with no
 * handlers it does nothing.
 */
using System;

namespace CALLEMEX
{
    public static class FYO
    {
        public static void P(CYO changedObject) => ((EventHandler)changedObject.Changed)?.Invoke(changedObject, EventArgs.Empty);
    }
}
