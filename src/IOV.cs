using System.Collections.Generic;

namespace CALLEMEX
{
    // One suggestion made of several changes, performed in order.
    public class IOV : AOV
    {
        public IOV(params AOV[] actions)
        {
            Actions = actions;
        }

        public IReadOnlyList<AOV> Actions { get; }

        public override void Perform()
        {
            foreach (AOV action in Actions)
                action.Perform();
        }
    }
}
