namespace CALLEMEX
{
    /// <summary>
    /// A report made of sections shown one after another.
    /// </summary>
    public class ReportInfo : YQE
    {
        public void AddContent(MRE section) => FGO(section);
    }
}
