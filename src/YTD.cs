/*
 * Holds two QMD designs, a list of IUN items, a default-flank flag and a chosen flank. Its
 * properties pick which surface of each design to use. Every surface is read from the first PTET
 * entry. The flank choice selects XIMT for Concave and AIMT otherwise. The flag makes the KNM
 * grids ignore that choice.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;

#endregion

namespace CALLEMEX
{
    public sealed class YTD
    {
        private readonly QMD m_firstDesign;
        private readonly QMD m_secondDesign;
        private readonly bool m_useDefaultFlank;
        private readonly ConicalFlanks m_flank;
        private readonly List<IUN> m_items = new List<IUN>();
        public YTD(IEnumerable<IUN> items, QMD firstDesign, QMD secondDesign, bool useDefaultFlank, ConicalFlanks flank)
        {
            this.m_firstDesign = firstDesign;
            this.m_secondDesign = secondDesign;
            // ToList copies the sequence, replacing the initializer list, so later changes to the
            // caller's collection do not reach MT. A null items argument throws
            // ArgumentNullException.
            m_items = items.ToList();
            this.m_useDefaultFlank = useDefaultFlank;
            this.m_flank = flank;
        }
        public List<IUN> MT
        {
            get { return m_items; }
        }
        /// <summary>
        /// Only the first design's MFW is switched. The second design is never touched here.
        /// </summary>
        public void ET(bool enable)
        {
            if (enable)
                m_firstDesign.MFW.RWRT(true);
            else
                m_firstDesign.MFW.KWRT();
        }
        public QMD JT
        {
            get { return m_firstDesign; }
        }
        public QMD QT
        {
            get { return m_secondDesign; }
        }
        public bool RT
        {
            get { return m_useDefaultFlank; }
        }
        public TMD KT
        {
            // Any flank value other than Concave falls back to the AIMT surface.
            get { return m_flank == ConicalFlanks.Concave ? CT : FT; }
        }
        public TMD CT
        {
            get { return QT.PTET[0].XIMT; }
        }
        public TMD FT
        {
            get { return QT.PTET[0].AIMT; }
        }
        public TMD XT
        {
            // XT ignores the flank and always returns the first design's AIMT, unlike AT.
            get { return JT.PTET[0].AIMT; }
        }
        public TMD AT
        {
            get { return m_flank == ConicalFlanks.Concave ? JT.PTET[0].XIMT : JT.PTET[0].AIMT; }
        }
        public KNM[,] IT
        {
            // When RT is true the flank choice is bypassed. For example, with Concave selected,
            // the grid still comes from AIMT rather than XIMT.
            get { return RT ? QT.PTET[0].AIMT.OZMT : KT.OZMT; }
        }
        public KNM[,] PT
        {
            get { return RT ? JT.PTET[0].AIMT.OZMT : AT.OZMT; }
        }
    }
}
