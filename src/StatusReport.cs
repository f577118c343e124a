namespace CALLEMEX
{
    /// <summary>
    /// The status object under the name that the cutter and rating classes use.
    /// </summary>
    public class StatusReport : HAL
    {
        public StatusReport()
        {
        }

        public StatusReport(string caption)
            : base(caption)
        {
        }

        public string Caption
        {
            get => ETQ;
            set => ETQ = value;
        }

        public bool HasMessages => !OPL;

        public void Combine(HAL other) => FZRG(other);

        public void MergeWith(HAL other) => FZRG(other);

        public PRE Summarize(string title, int columns) => QRB(title, columns);
    }
}
