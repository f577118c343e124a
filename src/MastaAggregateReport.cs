using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A report made of other reports, one after the other.
    /// </summary>
    public sealed class MastaAggregateReport : MastaReport
    {
        private readonly List<MastaReport> parts;

        public MastaAggregateReport(params MastaReport[] parts)
        {
            this.parts = parts.ToList();
        }

        public override string Content => string.Join("\n", parts.Select(p => p.Content));
    }
}
