/*
 * Rates one face gear mesh by narrowing the shared base-class properties to face gear types and
 * building the single flank rating once, then caching it. Each of the mesh's two gear ratings gets
 * its own part of that result. The load case supplies the active flank. Gear ratings are matched
 * by reference, so one not held by this mesh raises an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Face gear mesh rating
    /// </summary>
    [Description("Face Gear Mesh Rating")]
    public sealed class BNG : JXG
    {
        #region Constructors

        /// <summary>
        /// Create and calculate rating
        /// </summary>
        public BNG(CCU P, CXG TT) : base(P, TT)
        {
        }

        public BNG(XmlElement P, CCU TT, CXG GT) : base(P, TT, GT)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Get rater for gear
        /// </summary>
        public override JFG UUV(YFG P) => ReferenceEquals(P, GAGT) ? FUV.ZKGT : ReferenceEquals(P, DAGT) ? (JFG) FUV.SKGT : throw new InvalidOperationException("Couldn't find rater for " + P.Name);

        /// <summary>
        /// Only the flank named by the load case's AYV counts as active.
        /// </summary>
        public override bool IDV(GearFlanks P) => DDGT.AYV == P;
        
        public override bool RUV (out string P)
		{
			// Always returns false, with the out message built from the mesh's runtime type.
			P = LIG.Format(NHW.EG(MFW.GetType()));
			return (false);
		}

        #endregion

        #region Shadowed Properties

        [ExpandableProperty("Mesh Load Case")]
        public new IUU DDGT => (IUU)base.DDGT;

        [ExpandableProperty("Gear Set Rating")]
        public new TOG QTGT => (TOG)base.QTGT;

        public new SNG GAGT => (SNG)base.GAGT;

        public new SNG DAGT => (SNG)base.DAGT;

        #endregion

        [ExpandableProperty("Mesh Single Flank Rating")]
        public LBG FUV
        {
            get
            {
                // Built on first read and kept under a fixed cache key, so later reads reuse the
                // same object; First throws if that JTGT list is empty.
                if (!Cache.FT<LBG>("ISORatingLib2006", out var rating))
                    Cache["ISORatingLib2006"] = rating = new QVG(QTGT.MFW.VWKT.JTGT.First(), DDGT, QTGT.NFGT, false)
                        .WT();
                return rating;
            }
        }

        [SFL("Active Flank")]
        public Gears.GearFlanks XVV => DDGT.AYV;

        [ExpandableProperty("Face Gear Mesh"), Browsable(false)]
        public new GIU MFW => (GIU)base.MFW;

        [NamedObjectList("Face Gear Ratings"), Browsable(false)]
        public new IReadOnlyList<SNG> NTGT => base.NTGT.Cast<SNG>().ToList();
    }
}
