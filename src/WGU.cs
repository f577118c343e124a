/*
 * Specialises RHU for cylindrical gear bending stiffness: it narrows the result pair to WRU,
 * builds an ODU for each index and a YGU at a default origin, and reports which removal method for
 * local displacements the settings select. TVV and GVV read the same setting through RIV.QTGT cast
 * to PWU and match different values, so at most one is true.
 */
using System.ComponentModel;
using System.Xml;

using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gear bending stiffness model.
    /// </summary>
    [DescriptionAttribute("Cylindrical Gear Bending Stiffness")]
    public sealed class WGU : RHU
    {
        /// <summary>
        /// The pair holding the raw results for this model.
        /// </summary>
        public new WRU LVQT
        {
            get { return (WRU)base.LVQT; }
            set { base.LVQT = value; }
        }

        /// <summary>
        /// Both constructors pass the pair to the base as PQU; this one takes two KFV inputs and
        /// progress, the other reads an XmlElement.
        /// </summary>
        public WGU
        (
            WRU pair,
            KFV first,
            KFV second,
            TaskProgress progress
        )
            : 
            base((PQU)pair, first, second, progress)
        {
        }

        public WGU
        (
            WRU pair,
            XmlElement element
        )
            :
            base((PQU)pair, element)
        { 
        }

        /// <summary>
        /// Each call builds a new ODU bound to this model and the given index.
        /// </summary>
        public override VTU HVV(int index) 
        {
            return new ODU(this, index); 
        }

        /// <summary>
        /// True for either of the two projection-to-centre-line methods.
        /// </summary>
        public override bool TVV
        {
            get
            {
                return
                    ((PWU)RIV.QTGT).YQFT.IKXT 
                    == 
                    CALLEMEX.Gears.RemovalOfLocalDisplacementsFromBendingStiffnessMethod.OtherFlankWithProjectionToCentreLine
                    ||
                    ((PWU)RIV.QTGT).YQFT.IKXT
                    ==
                    CALLEMEX.Gears.RemovalOfLocalDisplacementsFromBendingStiffnessMethod.FirstFlankWithProjectionToCentreLine;
            }
        }

        public override bool GVV
        {
            get
            {
                return
                    ((PWU)RIV.QTGT).YQFT.IKXT
                    == 
                    CALLEMEX.Gears.RemovalOfLocalDisplacementsFromBendingStiffnessMethod.ComplianceMinusComplianceWithGroundedCentreLine;
            }
        }

        public override string ToString()
        {
            return "Ready";
        }

        public int YYQT
        {
            // Reads AG of the item at index 0; the cast throws if UFQT(0) is not an ODU.
            get { return ((ODU)UFQT(0)).AG; }
        }

        protected override JPN EYV
        (
            MPN source
        )
        {
            // The source is ignored; the YGU always starts at a default-valued QZP.
            QZP origin = default(QZP);
            return new YGU(this, ref origin); 
        }

        public YGU DLQT(int index) { return (YGU)base.DLQT(index); }
    }
}
