using System.Drawing;

namespace CALLEMEX
{
    // The options of the meshing drawing of a cylindrical gear mesh.
    public static class CKM
    {
        // The line of action between the base circle tangent points.
        public static LYM MNE => new LYM("Line of Action", true, Color.Red);

        // The operating pitch circles, which roll on each other.
        public static LYM ENE => new LYM("Operating Pitch Circles", false, Color.Gray);
    }
}
