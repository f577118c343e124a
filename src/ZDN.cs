using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Design space search strategy: the design variables that a search varies and the targets
    /// that it aims for.
    /// </summary>
    public class ZDN : XTW<YGW>
    {
        private readonly List<HDN> variables = new List<HDN>();

        private readonly List<DDN> targets = new List<DDN>();

        public ZDN()
        {
        }

        public ZDN(ZDN source) : base(source)
        {
            variables.AddRange(source.variables);
            targets.AddRange(source.targets);
        }

        public void DAUG(HDN variable)
        {
            variables.Add(variable);
            OnChanged();
        }

        public void MAUG(DDN target)
        {
            targets.Add(target);
            OnChanged();
        }
    }
}
