namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// A pen: colour, width, dash style and pattern, and end cap.
    /// </summary>
    public class PYM
    {
        public PYM()
            : this(Color.Black, 1.0)
        {
        }

        public PYM(Color P, double TT)
        {
            QT = P;
            Width = TT;
        }

        public PYM(PYM P)
        {
            QT = P.QT;
            Width = P.Width;
            CT = P.CT;
            FT = P.FT == null ? null : new List<TYM>(P.FT);
            AT = P.AT;
        }

        public Color QT { get; set; }

        public double Width { get; set; }

        public DashStyle CT { get; set; } = DashStyle.Solid;

        // Dash and gap lengths of a custom dash style.
        public List<TYM> FT { get; set; }

        public LineCap AT { get; set; } = LineCap.Flat;

        public double RT { get; set; }

        // The pen as a stroke of the drawing library: its colour and width.
        public Prodige.Drawing.Styles.Stroke NT() => new Prodige.Drawing.Styles.Stroke(QT, (float)Width);
    }
}
