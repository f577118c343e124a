using System;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a worst safety factor property of an optimiser with the failure mode it reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MAP : Attribute
    {
        public MAP(FailureModes failureMode)
        {
            FailureMode = failureMode;
        }

        public FailureModes FailureMode { get; }
    }
}
