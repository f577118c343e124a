/*
 * Defines the abstract mesh rating that sits under a QAG set rating and links two JAG gear
 * ratings. It narrows inherited accessors to these types by casting, builds an OAG report record
 * from design and rating values, and maps each gear of the pair to the matching rater on the
 * derived class's FUV rating. Its RUV check always reports that it cannot apply, with a reason
 * built from the design's type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Klingelnberg Cyclo-Palloid Conical Gear Mesh Rating")]
    public abstract class RAG : FOG
    {
        /// <summary>
        /// The cast throws if the base holds a gear rating of another type; GAGT and DAGT are the
        /// two gears this mesh reports on and matches in UUV.
        /// </summary>
        public JAG GAGT
        {
            get
            {
                return (JAG)base.GAGT;
            }
        }

        public JAG DAGT
        {
            get
            {
                return (JAG)base.DAGT;
            }
        }

        public QAG QTGT
        {
            get
            {
                return (QAG)base.QTGT;
            }
        }

        public new PXU MFW => (PXU)base.MFW;

        public new IReadOnlyList<JAG> NTGT
        {
            get
            {
                return ((System.Collections.IEnumerable)base.NTGT).Cast<JAG>().ToList();
            }
        }

        protected RAG(PXU item, QAG setRating)
            : base(item, setRating)
        {
        }

        protected RAG(System.Xml.XmlElement element, PXU item, QAG setRating)
            : base(element, item, setRating)
        {
        }

        /// <summary>
        /// Picks mesh data from the design's QTGT for the active flank: true is passed only when
        /// DDGT.XVV is Drive, so any other flank value takes the false branch.
        /// </summary>
        protected OAG MPGT()
        {
            return MPGT(MFW.QTGT.ACKT(DDGT.XVV == ActiveConicalFlank.Drive));
        }

        /// <summary>
        /// Fills the record's header fields from the design and set rating, resolves the two
        /// overridable values through TGUG, then lets each gear rating write its own section,
        /// passing this mesh rating along.
        /// </summary>
        protected OAG MPGT(RPG meshData)
        {
            OAG result = new OAG(meshData);
            result.YIY = Name;
            result.WAGT.Name = GAGT.Name;
            result.YAGT.Name = DAGT.Name;
            result.UBO = MFW.QTGT.MML;
            result.GVGT = MFW.LBZ;
            result.YUB = QTGT.YUB;
            result.XVGT = MFW.QTGT.XVGT;
            result.AVGT = MFW.QTGT.AVGT;
            result.VXTT = OverridableBase<double>.TGUG(MFW.HQL);
            result.SPGT = OverridableBase<double>.TGUG(MFW.SPGT);
            GAGT.SIGT(result.WAGT, this);
            DAGT.SIGT(result.YAGT, this);
            return result;
        }

        /// <summary>
        /// Derived classes supply the two mesh rating variants; UUV takes its raters only from FUV.
        /// </summary>
        public abstract CAG FUV { get; }

        public abstract CAG XUV { get; }

        /// <summary>
        /// Casting to object forces a reference comparison, so only the exact instances held in
        /// GAGT and DAGT match; any other gear, even one with the same name, throws.
        /// </summary>
        public override JFG UUV(YFG gear)
        {
            if ((object)gear == GAGT) return FUV.ZKGT;
            if ((object)gear == DAGT) return FUV.SKGT;
            throw new InvalidOperationException("Couldn't find rater for " + gear.Name);
        }

        /// <summary>
        /// Always returns false; the reason is JXG.LIG formatted with what NHW.EG returns for the
        /// runtime type of the design.
        /// </summary>
        public override bool RUV(out string reason)
        {
            reason = JXG.LIG.Format(NHW.EG(MFW.GetType()));
            return false;
        }
    }
}
