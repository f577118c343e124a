namespace CALLEMEX
{
    using System.Drawing;

    /// <summary>
    /// A text label at JU: its height LC, horizontal and vertical alignments NC and OC, colour WC.
    /// </summary>
    public class ZBM : WYM
    {
        public ZBM(string P)
        {
            Text = P;
        }

        public ZBM(string P, UZP TT)
            : this(P)
        {
            JU = TT;
        }

        public string Text { get; set; }

        public double LC { get; set; } = 1.0;

        public StringAlignment NC { get; set; } = StringAlignment.Near;

        public StringAlignment OC { get; set; } = StringAlignment.Near;

        public Color WC { get; set; } = Color.Black;

        public override string ToString() => Text;
    }
}
