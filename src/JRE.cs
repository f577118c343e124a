using System.Drawing;

namespace CALLEMEX
{
    // A piece of report text, which may hold HTML markup such as symbols, shown in a colour when one is given.
    public class JRE : MRE
    {
        public JRE(string text) : this(text, Color.Empty)
        {
        }

        public JRE(string text, Color colour)
        {
            Text = text;
            Colour = colour;
        }

        public JRE(string text, bool bold) : this(text, Color.Empty, bold)
        {
        }

        public JRE(string text, Color colour, bool bold) : this(text, colour)
        {
            Bold = bold;
        }

        public string Text { get; }

        public bool Bold { get; }

        public Color Colour { get; }

        protected virtual string Html => Bold ? $"<b>{Text}</b>" : Text;

        public override string JCPT => Colour.IsEmpty ? Html : $"<span style=\"color:{ColorTranslator.ToHtml(Colour)}\">{Html}</span>";

        public override string ToString() => Text;
    }
}
