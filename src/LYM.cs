using System.Drawing;

namespace CALLEMEX
{
    // A drawing option: its name, whether it is on by default, and its colour.
    public class LYM
    {
        public LYM(string name, bool checkedByDefault, Color colour)
        {
            UT = name;
            Selected = checkedByDefault;
            MT = colour;
        }

        public string UT { get; }
        public bool Selected { get; set; }
        public Color MT { get; set; }
    }
}
