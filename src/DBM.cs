using System;
using System.Drawing;

namespace CALLEMEX
{
    // Drawing helpers: curves, construction arcs, labels and dimensions with their values.
    public static class DBM
    {
        // The curve as a polyline in the pen.
        public static void RT(TBM drawing, CEN curve, PYM pen)
        {
            if (curve == null || curve.Count == 0) return;
            drawing.EM(new NBM(curve) { EU = new BBM { DT = pen } });
        }

        // An arc of the radius about the centre, from the start angle through the sweep.
        public static void QT(TBM drawing, double radius, double startAngle, double sweep, UZP centre, PYM pen) =>
            drawing.EM(new HBM(centre, radius, startAngle, sweep) { EU = new BBM { DT = pen } });

        // Text placed from the first point towards the second, turned by the angle.
        public static void DT(TBM drawing, string text, UZP first, UZP second, double textHeight, GBM.Alignment alignment, double angle)
        {
            var label = new ZBM(text, alignment == GBM.Alignment.Right ? second : first) { LC = textHeight, NC = Align(alignment) };
            label.MU(angle);
            label.JU = alignment == GBM.Alignment.Right ? HZP.PT(second, angle) : HZP.PT(first, angle);
            drawing.EM(label);
        }

        // A linear dimension from one value to the other: horizontal at the height given, or
        // vertical at the x given, labelled with its name and length.
        public static void KT(TBM drawing, double position, GFV unit, double from, double to, string name, double textHeight, bool horizontal)
        {
            UZP a = horizontal ? new UZP(from, position) : new UZP(position, from);
            UZP b = horizontal ? new UZP(to, position) : new UZP(position, to);
            GBM.RT(drawing, unit, a, b, 0.0, false, textHeight);
            UZP middle = UZP.EYDG(UZP.FUCT(a, b), 2.0);
            UZP place = horizontal ? new UZP(middle.QOA, middle.ROA + textHeight) : new UZP(middle.QOA - textHeight, middle.ROA);
            drawing.EM(new ZBM(Text(name, unit.TEQG(Math.Abs(to - from), true)), place) { LC = textHeight, NC = horizontal ? StringAlignment.Center : StringAlignment.Far });
        }

        // An angle dimension at the vertex, from the direction to the point through the angle.
        public static void FT(TBM drawing, UZP point, UZP vertex, double angle, string name, double textHeight)
        {
            UZP arm = UZP.HVIT(point, vertex);
            drawing.EM(new NBM(vertex, point));
            drawing.EM(new NBM(vertex, UZP.FUCT(vertex, HZP.PT(arm, angle))));
            drawing.EM(new HBM(vertex, arm.XEY, arm.PXET, angle));
            UZP place = UZP.FUCT(vertex, HZP.PT(UZP.SOIT(1.0 + textHeight / Math.Max(arm.XEY, 1e-12), arm), angle / 2.0));
            drawing.EM(new ZBM(Text(name, (angle * 180.0 / Math.PI).ToString("0.###") + "°"), place) { LC = textHeight });
        }

        // The distance between two points, labelled at (x, height) with a leader from the middle.
        public static void XT(TBM drawing, UZP first, UZP second, double height, double x, GFV unit, double textHeight, GBM.Alignment alignment) =>
            Leader(drawing, first, second, UZP.EYDG(UZP.FUCT(first, second), 2.0), unit.TEQG(UZP.HVIT(second, first).XEY, true), height, x, textHeight, alignment);

        // The radius from the centre to the point, labelled at (x, height) with a leader from the point.
        public static void AT(TBM drawing, UZP centre, UZP point, double height, double x, GFV unit, double textHeight, GBM.Alignment alignment) =>
            Leader(drawing, centre, point, point, "R " + unit.TEQG(UZP.HVIT(point, centre).XEY, true), height, x, textHeight, alignment);

        private static void Leader(TBM drawing, UZP first, UZP second, UZP from, string text, double height, double x, double textHeight, GBM.Alignment alignment)
        {
            GBM.RT(drawing, null, first, second, 0.0, false, textHeight);
            UZP place = new UZP(x, height);
            drawing.EM(new NBM(from, place));
            drawing.EM(new ZBM(text, place) { LC = textHeight, NC = Align(alignment) });
        }

        private static string Text(string name, string value) => string.IsNullOrEmpty(name) ? value : name + " = " + value;

        private static StringAlignment Align(GBM.Alignment alignment) =>
            alignment == GBM.Alignment.Right ? StringAlignment.Far : alignment == GBM.Alignment.Left ? StringAlignment.Near : StringAlignment.Center;
    }
}
