// Stand-in for Nevron.HorzAlign of the Nevron chart library: horizontal alignment of a text.
namespace Nevron
{
    public enum HorzAlign
    {
        Left,
        Center
    }
}
