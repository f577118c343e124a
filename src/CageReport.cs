namespace CALLEMEX
{
    /// <summary>
    /// A report sheet the Gleason CAGE link writes (dimension sheet, stress report), as text.
    /// </summary>
    public sealed class CageReport : MastaReport
    {
        private readonly string sheet;

        public CageReport(string sheet)
        {
            this.sheet = sheet ?? "";
        }

        // Whether the sheet is given as a picture rather than text.
        public bool OutputToJPEG { get; set; }

        public override string Content => sheet;
    }
}
