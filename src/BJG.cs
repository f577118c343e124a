using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The loaded stages of a gear set.
    /// </summary>
    public interface BJG : IEnumerable<ZQG>
    {
    }
}
