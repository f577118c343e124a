using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    // A report part that writes itself as HTML for an item.
    public interface IReportItem
    {
        object DocumentManager { get; }

        HtmlNode HtmlFor(object item, IHtmlNode parentNode, TaskProgress token);
    }
}
