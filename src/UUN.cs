using System;

namespace CALLEMEX
{
    /// <summary>
    /// An optimiser's objective: its value for the current design, whether it could be evaluated, and why not.
    /// </summary>
    public delegate IComparable UUN(out bool succeeded, out string message);
}
