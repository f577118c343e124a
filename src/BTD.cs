/*
 * Pairs a KDD cutter with an HQD configuration under the "Pinion Concave" description, with both
 * exposed as expandable properties. The constructor takes the configuration from the cutter's
 * SPMT.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace CALLEMEX
{
    [Description("Pinion Concave")]
    public sealed class BTD
    {
        #region Constructor

        public BTD(KDD cutter)
        {
            GT = cutter;
            // DT is read from cutter.SPMT only here, so assigning a new GT later leaves DT
            // unchanged.
            DT = cutter.SPMT;
        }
        #endregion

        #region Variables

        KDD m_cutter;
        HQD m_configuration;
        #endregion

        #region Properties
        [Utility.Property.ExpandableProperty("Pinion Cutter Parameters Concave")]
        public KDD GT
        {
            get { return m_cutter; }
            set { m_cutter = value; }
        }
        [Utility.Property.ExpandableProperty("Pinion Concave (OB) Configuration")]
        public HQD DT
        {
            get { return m_configuration; }
            set { m_configuration = value; }
        }
        #endregion
    }
}
