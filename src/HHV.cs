/*
 * Exposes an HAL status and the other HHV instances whose status is related.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    public interface HHV
    {
        HAL Status { get; }

        IEnumerable<HHV> RelatedStatusOwners { get; }
    }
}
