using System;

namespace CALLEMEX
{
    // Dimension lines drawn into a drawing: extension lines, the dimension line and its arrow heads.
    public static class GBM
    {
        public enum Alignment
        {
            Left,
            Right,
            LU
        }

        // An arc of the radius about the centre, from the start angle through the sweep.
        public static HBM KT(double radius, double startAngle, double sweep, UZP centre) => new HBM(centre, radius, startAngle, sweep);

        // The dimension between two points, drawn with both turned by the angle about the origin;
        // with extension set, arcs about the origin carry each point to its turned place.
        public static void RT(TBM drawing, GFV unit, UZP first, UZP second, double angle, bool extension, double textHeight)
        {
            UZP a = HZP.PT(first, angle);
            UZP b = HZP.PT(second, angle);
            if (extension)
            {
                drawing.EM(KT(first.XEY, first.PXET, angle, UZP.KOA));
                drawing.EM(KT(second.XEY, second.PXET, angle, UZP.KOA));
            }
            DimensionLine(drawing, a, b, textHeight);
        }

        // The dimension between two points, its line set off by the offset from them on the side
        // away from the centre, and extension lines from the points to it.
        public static void FT(TBM drawing, UZP first, UZP second, UZP centre, double offset, double textHeight)
        {
            UZP along = UZP.HVIT(second, first);
            if (along.XEY == 0.0) return;
            UZP normal = new UZP(-along.ROA, along.QOA).LUUG();
            UZP middle = UZP.EYDG(UZP.FUCT(first, second), 2.0);
            if (normal.MYDG(UZP.HVIT(middle, centre)) < 0.0) normal = normal.GEY();
            UZP shift = UZP.SOIT(offset, normal);
            UZP a = UZP.FUCT(first, shift), b = UZP.FUCT(second, shift);
            drawing.EM(new NBM(first, a));
            drawing.EM(new NBM(second, b));
            DimensionLine(drawing, a, b, textHeight);
        }

        private static void DimensionLine(TBM drawing, UZP a, UZP b, double textHeight)
        {
            drawing.EM(new NBM(a, b));
            double size = 0.5 * textHeight;
            UZP direction = UZP.HVIT(b, a);
            if (direction.XEY == 0.0 || size <= 0.0) return;
            direction = direction.LUUG();
            drawing.EM(ArrowHead(a, direction, size));
            drawing.EM(ArrowHead(b, direction.GEY(), size));
        }

        // An arrow head with its point at the tip, pointing against the direction.
        private static NBM ArrowHead(UZP tip, UZP direction, double size)
        {
            UZP back = UZP.FUCT(tip, UZP.SOIT(size, direction));
            UZP side = UZP.SOIT(size / 3.0, new UZP(-direction.ROA, direction.QOA));
            return new NBM(UZP.FUCT(back, side), tip, UZP.HVIT(back, side));
        }
    }
}
