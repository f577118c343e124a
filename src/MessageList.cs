using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Messages gathered for the user.
    /// </summary>
    public sealed class MessageList : List<string>
    {
        public bool HasMessages => Count > 0;
    }
}
