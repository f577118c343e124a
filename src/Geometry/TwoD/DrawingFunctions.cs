using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// Lines, arcs, construction lines and dimension tags drawn into a drawing group.
    /// </summary>
    public static class DrawingFunctions
    {
        /// <summary>
        /// A straight line between two points, drawn with the pen (the default pen when null).
        /// </summary>
        public static void Line(DrawingGroup group, UZP start, UZP end, DrawingPen pen)
        {
            group.RT(new[] { start, end }, pen);
        }

        /// <summary>
        /// An arc of the radius about the centre, from the start angle through the sweep.
        /// </summary>
        public static void Arc(DrawingGroup group, double radius, double startAngle, double sweep, UZP centre, DrawingPen pen)
        {
            var arc = new HBM(centre, radius, startAngle, sweep);
            arc.EU.DT = pen;
            group.Add(arc);
        }

        /// <summary>
        /// A dashed construction line between the two points moved by the offset, labelled at its
        /// middle.
        /// </summary>
        public static void AuxiliaryLine(DrawingGroup group, UZP start, UZP end, UZP offset, string text, double textHeight)
        {
            UZP a = UZP.FUCT(start, offset);
            UZP b = UZP.FUCT(end, offset);
            Line(group, a, b, ConstructionPen);
            group.Add(new Annotation(text, UZP.EYDG(UZP.FUCT(a, b), 2.0), textHeight, Annotation.Alignment.Centre));
        }

        /// <summary>
        /// The angle at the vertex from the direction to the first point, drawn as an arc through
        /// the angle and labelled with the text and the angle.
        /// </summary>
        public static void DrawAngleTag(DrawingGroup group, UZP first, UZP vertex, double angle, string text, double textHeight)
        {
            UZP arm = UZP.HVIT(first, vertex);
            if (arm.XEY == 0.0)
            {
                return;
            }
            Arc(group, arm.XEY, arm.PXET, angle, vertex, ConstructionPen);
            UZP label = UZP.FUCT(vertex, UZP.YEUG(arm.XEY + textHeight, arm.PXET + 0.5 * angle));
            group.Add(new Annotation(text.TrimEnd() + " " + UnitSystem.Angle.ToDisplayString(Math.Abs(angle), true), label, textHeight, Annotation.Alignment.Centre));
        }

        /// <summary>
        /// A text tag in the box between the two corners: at its left edge, middle or right edge
        /// as aligned, turned by the angle about its place.
        /// </summary>
        public static void DrawAngularDimensionTag(DrawingGroup group, string text, UZP start, UZP end, double textHeight, Annotation.Alignment alignment, double rotation)
        {
            UZP middle = UZP.EYDG(UZP.FUCT(start, end), 2.0);
            double x = alignment == Annotation.Alignment.Left ? Math.Min(start.QOA, end.QOA)
                : alignment == Annotation.Alignment.Right ? Math.Max(start.QOA, end.QOA)
                : middle.QOA;
            group.Add(Placed(new Annotation(text, UZP.KOA, textHeight, alignment), new UZP(x, middle.ROA), rotation));
        }

        /// <summary>
        /// The dimension between two points: extension lines out to the dimension line, which is set
        /// off from the points by the offset and carries arrow heads, and the text at its middle,
        /// turned by the angle about its place.
        /// </summary>
        public static void DrawLinearDimensionTag(DrawingGroup group, UZP first, UZP second, UZP offset, string text, double textHeight, Annotation.Alignment alignment, double rotation)
        {
            UZP along = UZP.HVIT(second, first);
            if (along.XEY == 0.0)
            {
                return;
            }
            UZP normal = new UZP(-along.ROA, along.QOA).LUUG();
            double distance = Math.Abs(normal.MYDG(offset));
            UZP middle = UZP.EYDG(UZP.FUCT(first, second), 2.0);
            var dimension = new TBM();
            GBM.FT(dimension, first, second, UZP.HVIT(middle, offset), distance, textHeight);
            foreach (WYM element in dimension.Elements)
            {
                element.EU.DT = ConstructionPen;
                group.Add(element);
            }
            group.Add(Placed(new Annotation(text, UZP.KOA, textHeight, alignment), UZP.FUCT(middle, offset), rotation));
        }

        private static WYM Placed(WYM element, UZP position, double rotation)
        {
            element.MU(rotation);
            element.JU = position;
            return element;
        }

        private static DrawingPen ConstructionPen => new DrawingPen(Color.Gray, 1) { PenStyle = DashStyle.Dash };
    }
}
