using System.Drawing;

namespace CALLEMEX
{
    /// <summary>
    /// How a drawing is drawn: a colour that, when set, replaces the colours of its objects.
    /// </summary>
    public class GOM
    {
        [BJV("Colour")]
        private Color colour = Color.Empty;

        public Color ORIT
        {
            get => colour;
            set => colour = value;
        }
    }
}
