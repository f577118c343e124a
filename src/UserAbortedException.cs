using System;

namespace CALLEMEX
{
    /// <summary>
    /// The user stopped a running calculation.
    /// </summary>
    public class UserAbortedException : Exception
    {
        public UserAbortedException() : base("The calculation was stopped by the user.")
        {
        }
    }
}
