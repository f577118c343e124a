/*
 * Gathers the relief rows that a report shows for one flank micro geometry (YJM) against one gear
 * geometry (TQM). Two tables get their rows from the owner's stored GGAT or NDAT collections, plus
 * start and end of active profile rows at the WBFT and BBFT roll distances of the flank. A third,
 * non-browsable list builds the points that graphics are drawn from. The owner's GUAT or OUGT.XMGT
 * flags mark all three lists invalid for reporting.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// A class for assisting writing of reports on meshed flank micro geometry
    /// </summary>
    [Description("Meshed Cylindrical Gear Flank Micro Geometry")]
    public sealed class MeshedMicroGeometryFlankReportHelper : HDV
    {

        /// <summary>
        /// Every row built here gets this object as its owner, so each row's depth and deviations
        /// are computed from its modifications.
        /// </summary>
        private readonly YJM flankMicroGeometry;
        /// <summary>
        /// Only its MFW member is used, to look up the active profile limits of this flank through
        /// RIV.MFW.
        /// </summary>
        private readonly TQM flank;

        public MeshedMicroGeometryFlankReportHelper(YJM flankMicroGeometry, TQM flank)
        {
            this.flankMicroGeometry = flankMicroGeometry;
            this.flank = flank;
        }

        /// <summary>
        /// ToList gives a new list on every read, so the SAP and EAP rows added below never end up
        /// in the owner's GGAT collection.
        /// </summary>
        public IReadOnlyList<TotalProfileReliefWithDeviation> LeadControlParameters
        {
            get
            {
                List<TotalProfileReliefWithDeviation> retVal = flankMicroGeometry.GGAT.ToList();
                retVal.Add(new TotalProfileReliefWithDeviation("Start Of Active Profile (SAP)", flankMicroGeometry.RIV.MFW.WBFT(flank.MFW), flankMicroGeometry));
                retVal.Add(new TotalProfileReliefWithDeviation("End Of Active Profile (EAP)", flankMicroGeometry.RIV.MFW.BBFT(flank.MFW), flankMicroGeometry));
                // Sorts by roll distance through ReliefWithDeviation.CompareTo; List.Sort is not
                // stable, so rows with equal roll distances may come out in either order.
                retVal.Sort();
                return retVal;
            }
        }

        /// <summary>
        /// Same pattern as the total profile rows, but seeded from NDAT and built as profile form
        /// rows, so their deviations use the AHMT tolerance.
        /// </summary>
        public IReadOnlyList<ProfileFormReliefWithDeviation> ProfileControlParameters
        {
            get
            {
                List<ProfileFormReliefWithDeviation> retVal = flankMicroGeometry.NDAT.ToList();
                retVal.Add(new ProfileFormReliefWithDeviation("Start Of Active Profile (SAP)", flankMicroGeometry.RIV.MFW.WBFT(flank.MFW), flankMicroGeometry));
                retVal.Add(new ProfileFormReliefWithDeviation("End Of Active Profile (EAP)", flankMicroGeometry.RIV.MFW.BBFT(flank.MFW), flankMicroGeometry));
                retVal.Sort();
                return retVal;
            }
        }

        /// <summary>
        /// Unlike the two tables above, this list is not sorted. Order is EAP, then each enabled
        /// tip relief group, then SAP, then the optional involute check.
        /// </summary>
        [Browsable(false)]
        public IReadOnlyList<TotalProfileReliefWithDeviation> GraphicsSourceParameters
        {
            get
            {
                List<TotalProfileReliefWithDeviation> retVal = new List<TotalProfileReliefWithDeviation>
                {
                    new TotalProfileReliefWithDeviation("End Of Active Profile (EAP)", flankMicroGeometry.RIV.MFW.BBFT(flank.MFW), flankMicroGeometry)
                };
                // Each group of three points is added only when its EJGT or JJGT value is
                // positive. Zero or negative leaves the group out.
                if (flankMicroGeometry.OUGT.EJGT > 0)
                {
                    // Reference points are midpoints. For example, YQAT 6 with BBFT 10 puts the
                    // tip reference at 8, and with WBFT 2 the mid reference at 4.
                    retVal.Add(new TotalProfileReliefWithDeviation("Linear Tip Reference Point", (flankMicroGeometry.OUGT.YQAT + flankMicroGeometry.RIV.MFW.BBFT(flank.MFW)) / 2.0, flankMicroGeometry));
                    retVal.Add(new TotalProfileReliefWithDeviation("Linear Tip Relief Start", flankMicroGeometry.OUGT.YQAT, flankMicroGeometry));
                    retVal.Add(new TotalProfileReliefWithDeviation("Linear Mid Reference Point", (flankMicroGeometry.OUGT.YQAT + flankMicroGeometry.RIV.MFW.WBFT(flank.MFW)) / 2.0, flankMicroGeometry));
                }
                if (flankMicroGeometry.OUGT.JJGT > 0)
                {
                    retVal.Add(new TotalProfileReliefWithDeviation("Parabolic Tip Reference Point", (flankMicroGeometry.OUGT.HRAT + flankMicroGeometry.RIV.MFW.BBFT(flank.MFW)) / 2.0, flankMicroGeometry));
                    retVal.Add(new TotalProfileReliefWithDeviation("Parabolic Tip Relief Start", flankMicroGeometry.OUGT.HRAT, flankMicroGeometry));
                    retVal.Add(new TotalProfileReliefWithDeviation("Parabolic Mid Reference Point", (flankMicroGeometry.OUGT.HRAT + flankMicroGeometry.RIV.MFW.WBFT(flank.MFW)) / 2.0, flankMicroGeometry));
                }
                retVal.Add(new TotalProfileReliefWithDeviation("Start Of Active Profile (SAP)", flankMicroGeometry.RIV.MFW.WBFT(flank.MFW), flankMicroGeometry));
                // This row is added only when WOL.CT returns true for
                // ReferenceLineStartPointInRoot; its roll distance is the CNXT of the YBFT value.
                if (WOL.CT(UVL.ReferenceLineStartPointInRoot))
                {
                    retVal.Add(new TotalProfileReliefWithDeviation("Start Of Involute Check", flankMicroGeometry.RIV.MFW.YBFT(flank.MFW).CNXT, flankMicroGeometry));
                }
                return retVal;
            }
        }

        [SFL("Name", new UVL[] { })]
        public override string Name => flankMicroGeometry.CGV;

        /// <summary>
        /// Lazy iterator that passes through the base entries first, so reading the owner's flags
        /// happens at enumeration, not when the property is read.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                if (flankMicroGeometry.GUAT || flankMicroGeometry.OUGT.XMGT)
                {
                    yield return () => GraphicsSourceParameters;
                    yield return () => ProfileControlParameters;
                    yield return () => LeadControlParameters;
                }
            }
        }
    }

}
