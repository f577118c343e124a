using System.Net;

namespace CALLEMEX
{
    // A report entry: an optional status followed by the action that applies it.
    public class LQE : MRE
    {
        public LQE(FOV action, YQE status = null)
        {
            Action = action;
            Status = status;
        }

        public FOV Action { get; }

        public YQE Status { get; }

        public override string JCPT => (Status == null ? "" : Status.JCPT) + "<a>" + WebUtility.HtmlEncode(Action.Label) + "</a>";
    }
}
