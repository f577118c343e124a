using System;
using System.Linq;
using System.Xml;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A basic curve of a cutter section: line, arc, spline and so on.
    public abstract class LZM : ETE
    {
        public abstract BasicCurveTypes QD { get; }

        // Writes the curve, tagged with its type, as the child element of the given name.
        public XmlElement XQ(XmlNode parent, string name, bool forComparison)
        {
            XmlElement element = KUL.MT(this, parent, name, null, forComparison);
            element.SetAttribute("Type", GetType().FullName);
            return element;
        }

        // The curve that XQ wrote into the element, or null when its type is unknown.
        public static LZM IQ(XmlElement element)
        {
            Type type = typeof(LZM).Assembly.GetType(element.GetAttribute("Type"));
            if (type == null || !typeof(LZM).IsAssignableFrom(type) || type.IsAbstract) return null;
            var curve = (LZM)Activator.CreateInstance(type, true);
            KUL.JT(curve, element, null);
            return curve;
        }

        // The parameter of the point of the curve nearest to the point.
        public double AQ(UZP point)
        {
            var grid = TRange.GriddedValues(200).ToList();
            double best = grid.OrderBy(t => UZP.HVIT(VQ(t), point).XEY).First();
            double step = TRange.Spread / 200.0;
            for (int i = 0; i < 60; i++)
            {
                step /= 2.0;
                foreach (double t in new[] { best - step, best + step })
                    if (TRange.ContainsApproximately(t, 0.0) && UZP.HVIT(VQ(t), point).XEY < UZP.HVIT(VQ(best), point).XEY)
                        best = t;
            }
            return best;
        }
    }
}
