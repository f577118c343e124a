using System.Drawing;

namespace CALLEMEX
{
    public class DrawingOption : LYM
    {
        /// <summary>
        /// Name, default checked state and colour all go to LYM unchanged.
        /// </summary>
        public DrawingOption(string name, bool checkedByDefault, Color colour) : base(name, checkedByDefault, colour) { }
    }
}
