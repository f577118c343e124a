namespace CALLEMEX
{
    // A block of report content, one child after another.
    public class HtmlBlock : YQE
    {
        public void AddChild(object child) => FGO(child);
    }
}
