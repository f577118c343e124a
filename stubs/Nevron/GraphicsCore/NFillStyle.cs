// Stand-in for Nevron.GraphicsCore.NFillStyle of the Nevron chart library: the base of the fill styles.
namespace Nevron.GraphicsCore
{
    public abstract class NFillStyle
    {
    }
}
