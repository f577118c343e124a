using System;

namespace CALLEMEX
{
    /// <summary>
    /// The design file being read, for the FE files kept beside it.
    /// </summary>
    public sealed class ZEV : IDisposable
    {
        public ZEV(string P)
        {
            FilePath = P;
        }

        public string FilePath { get; private set; }

        public void Dispose() => FilePath = null;
    }
}
