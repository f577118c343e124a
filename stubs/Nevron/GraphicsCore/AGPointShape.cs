// Stand-in for Nevron.GraphicsCore.AGPointShape of the Nevron chart library: the shape of an advanced gradient point.
namespace Nevron.GraphicsCore
{
    public enum AGPointShape
    {
        Circle
    }
}
