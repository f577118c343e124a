using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A component describing the geometry of an involute hob.
    /// </summary>
    [Description("Involute Axial Geometry")]
    public sealed class XCD : GCD
    {
        /// <summary>
        /// Used to scale the involute function in MT.
        /// </summary>
        private readonly double m_toothThickness;
        private readonly double m_minorDiameter;
        /// <summary>
        /// Initialize the involute axial geometry. 
        /// </summary>
        /// <param name="toothThickness">Tooth thickness at 0 from the rotation axis.</param>
        /// <param name="minorDiameter">Minor diameter</param>
        /// <param name="pressureAngle">Pressure angle.</param>
        /// <param name="tipRadius">Radius of the tip.</param>
        public XCD(double toothThickness, double minorDiameter, double pressureAngle, double tipRadius) : base(pressureAngle, tipRadius)
        {
            m_toothThickness = toothThickness;
            m_minorDiameter = minorDiameter;
        }
        /// <summary>
        /// Tooth thickness at 0 degrees from the rotation axis.
        /// </summary>
        public double AT => m_toothThickness;
        /// <summary>
        /// Minor diameter.
        /// </summary>
        public double IT => m_minorDiameter;
        /// <summary>
        /// Compute the rack alpha for tooth results.
        /// </summary>
        /// <param name="position">Point along the range.</param>
        /// <returns>The profile offset.</returns>
        protected override double MT(double position)
        {
            // Acos needs IT/position to be within [-1, 1]. Positions below IT give NaN. Example:
            // at position == IT, Acos(1) = 0, so the result is AT/(2π) times the involute function
            // at zero.
            return AT / 2 / Math.PI * XBP.NU(Math.Acos(IT / position));
        }
    }
}
