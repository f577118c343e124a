/*
 * A report row that renders as an HTML line break.
 */
namespace CALLEMEX
{
    public class BlankRow : MRE
    {
        public override string JCPT => "<br/>";
    }
}
