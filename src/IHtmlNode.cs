/*
 * Declares no members; HtmlNode implements it, so it serves as a tag.
 */
namespace CALLEMEX
{
    public interface IHtmlNode
    {
    }
}
