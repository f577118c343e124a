using System.Collections.Generic;
using System.Drawing;

namespace CALLEMEX
{
    /// <summary>
    /// Geometry made of parts; its line colour is the colour of every part.
    /// </summary>
    public sealed class CompositeGeometry : IGeometricModel
    {
        private readonly List<IGeometricModel> parts = new List<IGeometricModel>();

        private Color lineColor;

        public IReadOnlyList<IGeometricModel> Parts => parts;

        public void Add(IGeometricModel part) => parts.Add(part);

        Color IGeometricModel.LineColor
        {
            get => lineColor;
            set
            {
                lineColor = value;
                foreach (IGeometricModel part in parts)
                {
                    part.LineColor = value;
                }
            }
        }
    }
}
