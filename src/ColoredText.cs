/*
 * Text with a colour, both handed unchanged to the JRE base.
 */
using System.Drawing;

namespace CALLEMEX
{
    public class ColoredText : JRE
    {
        public ColoredText(string text, Color colour)
            : base(text, colour)
        {
        }
    }
}
