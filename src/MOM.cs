using System.Collections.Generic;

namespace CALLEMEX
{
    // One drawing object repeated at each placement of LRIT, as the teeth of a gear are.
    public class MOM : COM
    {
        public MOM(COM pattern)
        {
            Pattern = pattern;
        }

        public COM Pattern { get; }

        public List<QLP> LRIT { get; } = new List<QLP>();

        public void WRIT(QLP placement) => LRIT.Add(placement);
    }
}
