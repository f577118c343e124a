/*
 * Gives the "Wheel" description view of a YDD design. It captures the design's IWMT finish cutter
 * and ZWMT machine settings once, at construction.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace CALLEMEX
{
    [Description("Wheel")]
    public sealed class HGD
    {
        readonly NJD m_finishCutter;
        readonly ZJD m_machineSettings;
        /// <summary>
        /// The fields are readonly, so if the design later replaces IWMT or ZWMT, this object keeps
        /// the earlier references.
        /// </summary>
        public HGD(YDD design)
        {
            this.m_finishCutter = design.IWMT;
            m_machineSettings = design.ZWMT;
        }

        [Utility.Property.ExpandableProperty("Wheel Finish Cutter")]
        public NJD GT
        {
            get { return m_finishCutter; }
        }

        [Utility.Property.ExpandableProperty("Basic Conical Gear Machine Settings")]
        public ZJD DT
        {
            get { return m_machineSettings; }
        }


    }
}
