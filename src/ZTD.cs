/*
 * Mirror of the concave pinion holder, labelled "Pinion Convex". It pairs a KDD cutter with an HQD
 * configuration taken from that cutter's SPMT, and both are settable expandable properties.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace CALLEMEX
{
    [Description("Pinion Convex")]
    public sealed class ZTD
    {
        #region Constructor

        public ZTD(KDD cutter)
        {
            GT = cutter;
            // The configuration is captured once from cutter.SPMT, so a later GT assignment does
            // not refresh DT.
            DT = cutter.SPMT;
        }
        #endregion

        #region Variables

        KDD m_cutter;
        HQD m_configuration;
        #endregion

        #region Properties
        [Utility.Property.ExpandableProperty("Pinion Cutter Parameters Convex")]
        public KDD GT
        {
            get { return m_cutter; }
            set { m_cutter = value; }
        }
        [Utility.Property.ExpandableProperty("Pinion Convex (IB) Configuration")]
        public HQD DT
        {
            get { return m_configuration; }
            set { m_configuration = value; }
        }
        #endregion
    }
}
