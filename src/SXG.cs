/*
 * Rates a straight bevel differential gear mesh by wrapping its mesh design and a parent rating
 * (GAG). It exposes the two gear ratings as DAG objects and combines their BIGT flags into a
 * pass/fail result. Detailed rating is refused: UUV throws, and MUV and RUV report that it is not
 * available. Most properties cast base members to the differential-specific types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [Description("Straight Bevel Diff Gear Mesh Rating")]
    public sealed class SXG : FOG
    {

        #region Constructors

        /// <summary>
        /// Builds one DAG per gear of the design, for EIGT and QIGT, passing this mesh rating to
        /// each.
        /// </summary>
        public SXG(StraightBevelDiffGearMeshDesign P, GAG TT) : base((WIU)P, (XOG)TT)
        {
            EIGT = new DAG(P.EIGT, this);
            QIGT = new DAG(P.QIGT, this);
        }

        /// <summary>
        /// Passes the XML element to the base constructor and creates no gear ratings itself.
        /// </summary>
        public SXG(System.Xml.XmlElement P, StraightBevelDiffGearMeshDesign TT, GAG GT) : base(P, (WIU)TT, (XOG)GT)
        {
        }

        #endregion

        #region Properties

        public GAG QTGT
        {
            get { return (GAG)base.QTGT; }
        }

        /// <summary>
        /// Keeps the base status and also calls PXL.JT when MFW.FYGT is below 1: 0.5 triggers it,
        /// while 1 or more does not.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (MFW.FYGT < 1)
            {
                PXL.JT(status, IOU.DT);
            }
        }

        /// <summary>
        /// Hides the base member. The getter casts, so it throws InvalidCastException if the base
        /// holds a non-DAG value.
        /// </summary>
        public new DAG EIGT
        {
            get { return (DAG)base.EIGT; }
            set
            {
                base.EIGT = value;
            }
        }

        [NamedObjectList("Gears in Mesh")]
        public IReadOnlyList<DAG> JIGT { get { return base.JIGT.Cast<DAG>().ToList(); } }

        public new DAG QIGT
        {
            get { return (DAG)base.QIGT; }
            set
            {
                base.QIGT = value;
            }
        }

        /// <summary>
        /// Gleason recommends K_m = 1.1 for diff analysis
        /// </summary>
        [SFL("Load Distribution Factor", "K<sub>m</sub>", MeasurementType.Number)]
        [Description("Set to 1.1 for differential gears as stated in 'Passenger Car Drive Axle Gear Design', Gleason 1972")]

        public double ZUTT { get { return MFW.ZUTT; } }

        [Description("Gleason recommends either 0.75 or 1 when diff has more than two planets")]
        [SFL("Derating Factor", "k<sub>n</sub>", MeasurementType.Number)]
        public double RIGT { get { return MFW.QTGT.RIGT; } }

        [SFL("Inertia Factor (Bending)", "K<sub>i</sub>", MeasurementType.Number)]
        public double KIGT { get { return MFW.KIGT; } }

        [SFL("Rating Result", MeasurementType.Number)]
        public string CIGT
        {
            get
            {
                // Passes only when both gears report BIGT as true: true with false gives "Fail".
                var pass = EIGT.BIGT && QIGT.BIGT;

                return !pass ? "Fail" : "Pass";

            }
        }


        /// <summary>
        /// Detailed ratings not supported
        /// </summary>
        /// <param name="P"></param>
        /// <exception cref="NotSupportedException"></exception>
        public override JFG UUV(YFG P)
        {
            // Throws on every call, whatever P is.
            throw new NotSupportedException(
                "Straight Bevel Differentials do not support detailed ratings. Only Static Bending safety is calculated.");
        }

        /// <summary>
        /// Only static bending supported, so this returns false
        /// </summary>
        public override bool MUV => false;

        public override bool RUV(out string P)
        {
            // Always returns false, with a message from JXG.LIG formatted with NHW.EG of the
            // design's runtime type.
            P = JXG.LIG.Format(NHW.EG(MFW.GetType()));

            return false;
        }
        #endregion

        #region Sub-Classed Properties

        [ExpandableProperty("Straight Bevel Diff Gear Mesh")]
        [Browsable(false)]
        public new StraightBevelDiffGearMeshDesign MFW
        {
            get { return (StraightBevelDiffGearMeshDesign)base.MFW; }
        }

        [Browsable(false)]
        [NamedObjectList("Straight Bevel Diff Gear Ratings")]
        public new IReadOnlyList<TAG> NTGT { get { return base.NTGT.Cast<TAG>().ToList(); } }
        #endregion
    }
}
