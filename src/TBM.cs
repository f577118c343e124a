using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using Prodige.Drawing;

namespace CALLEMEX
{
    // A group of drawing elements, placed, turned and mirrored as one.
    public class TBM : WYM
    {
        private double scaleX = 1.0, scaleY = 1.0;

        public List<WYM> Elements { get; private set; } = new List<WYM>();
        public bool KU { get; set; } = true;

        public void EM(WYM element) => Elements.Add(element);

        // Adds the points as a polyline drawn with the pen.
        public void RT(IEnumerable<UZP> points, PYM pen)
        {
            var line = new NBM(points);
            line.EU.DT = pen;
            EM(line);
        }

        // The elements' points mirrored and placed as the group is.
        public override IEnumerable<UZP> Outline =>
            Elements.SelectMany(e => e.Outline).Select(p => Place(new UZP(p.QOA * scaleX, p.ROA * scaleY)));

        // The extent of the group in the drawing.
        public DrawingExtent AG => new DrawingExtent(Outline);

        // A copy that can be placed on its own; the elements themselves are shared.
        public WYM GU()
        {
            var copy = (TBM)MemberwiseClone();
            copy.Elements = new List<WYM>(Elements);
            return copy;
        }

        // Mirrors the group in the axis: Axis.Y turns x into -x, Axis.X turns y into -y.
        public void DU(Axis axis)
        {
            if (axis == Axis.Y) scaleX = -scaleX;
            else if (axis == Axis.X) scaleY = -scaleY;
        }

        public override Element CU
        {
            get
            {
                var group = (Group)base.CU;
                group.Scale(new Scaling(scaleX, scaleY));
                group.Elements.AddRange(Elements.Select(e => e.CU));
                return group;
            }
        }
    }
}
