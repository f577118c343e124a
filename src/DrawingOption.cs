using System.Drawing;

namespace CALLEMEX
{
    public class DrawingOption : LYM
    {
        public DrawingOption(string name, bool selected, Color colour) : base(name, selected, colour) { }
    }
}
