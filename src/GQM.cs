namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.ComponentModel;

    /// <summary>
    /// Duty-cycle view of cylindrical mesh micro geometry. It exposes the stress points of the
    /// underlying micro geometry.
    /// </summary>
    [Description("Cylindrical Gear Mesh Micro Geometry Duty Cycle")]
    public sealed class GQM : GKG
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GQM"/> class.
        /// </summary>
        /// <param name="mesh">
        /// The mesh.
        /// </param>
        /// <param name="microGeometry">
        /// The cylindrical gear mesh micro geometry.
        /// </param>
        public GQM(QYU mesh, LQM microGeometry) : base(mesh, microGeometry)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CALLEMEX.GQM"/> class, restoring object from an Xml element.
        /// </summary>
        /// <param name="element">
        /// 'Duty_Cycle' Xml element
        /// </param>
        /// <param name="mesh">
        /// The mesh.
        /// </param>
        /// <param name="microGeometry">
        /// The cylindrical gear mesh micro geometry.
        /// </param>
        public GQM(XmlElement element, QYU mesh, LQM microGeometry) : base(element, mesh, microGeometry)
        {
        }

        /// <summary>
        /// Gets the micro geometry, for use by properties.
        /// </summary>
        public LQM QTGT
        {
            get
            {
                return (LQM)base.QTGT;
            }
        }

        /// <summary>
        /// Gets the cylindrical gear mesh micro geometry.
        /// </summary>
        public LQM TUET
        {
            get
            {
                return this.QTGT;
            }
        }

        /// <summary>
        /// Gets the duty cycle stress points.
        /// </summary>
        public IReadOnlyList<RDU> CEAT
        {
            get
            {
                // When YDGT is null the result is an empty list rather than null.
                if (this.TUET.YDGT == null)
                {
                    return new List<RDU>();
                }

                // New stress points are created on every read, so repeated reads do not share
                // instances.
                return this.TUET.YDGT.Select<RKG, RDU>(this.CreateStressPoint).ToList();
            }
        }

        /// <summary>
        /// Each of these re-reads CEAT and so rebuilds every stress point.
        /// </summary>
        public IEnumerable<RDU> FEAT => CEAT.Where(point => point.JDGT);

        public bool XEAT => CEAT.Any(point => point.MDGT);

        public LLG AEAT => TUET.SAGT;

        private RDU CreateStressPoint(RKG stressPoint)
        {
            // PCW is given this duty cycle's mesh and DTGT. The cast fails if the result is not an
            // RDU.
            return (RDU)stressPoint.PCW(MFW, DTGT);
        }
    }
}
