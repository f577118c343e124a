namespace CALLEMEX
{
    /// <summary>
    /// A line break in a report.
    /// </summary>
    public class FRE : MRE
    {
        public override string JCPT => "<br />";

        public override string ToString() => "\n";
    }
}
