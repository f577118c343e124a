// Stand-in for Nevron.GraphicsCore.LinePattern of the Nevron chart library: the dash pattern of a line.
namespace Nevron.GraphicsCore
{
    public enum LinePattern
    {
        Solid,
        Dash
    }
}
