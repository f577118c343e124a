/*
 * Provides an abstract gear set rating that reports a fixed method name and narrows inherited
 * accessors to the design and rating types its meshes and gears use. Derived ratings call the
 * protected table builders to lay out report sections. Each builder takes the gear list plus
 * per-mesh and per-gear collections and passes one property selector per BAY call to CustomTable,
 * with titles and blank rows placed between the calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns;

namespace CALLEMEX
{
    [Description("Klingelnberg Cyclo-Palloid Conical Gear Set Rating")]
    public abstract class QAG : XOG
    {
        /// <summary>
        /// The returned text is constant, so every derived rating reports the same method name
        /// whatever design it rates.
        /// </summary>
        [SFL("Rating", new UVL[] { })]
        public override string DUC
        {
            get
            {
                return "Klingelnberg KN3030";
            }
        }

        /// <summary>
        /// Builds a fresh rating for a design item under an owner; the XML constructor below
        /// instead restores one from a saved element together with its item.
        /// </summary>
        protected QAG(SXU item, UUU owner)
            : base(item, owner)
        {
        }

        protected QAG(System.Xml.XmlElement element, SXU item)
            : base(element, item)
        {
        }

        /// <summary>
        /// Hides the base property with a cast, so reading it throws InvalidCastException if the
        /// base holds a design that is not an SXU.
        /// </summary>
        public new SXU MFW => (SXU)base.MFW;

        /// <summary>
        /// Cast plus ToList builds a new list on every read, and an element that is not a RAG makes
        /// the cast throw while that list is built; cache the result instead of reading it
        /// repeatedly in a loop.
        /// </summary>
        public new IReadOnlyList<RAG> JTGT
        {
            get
            {
                return ((System.Collections.IEnumerable)base.JTGT).Cast<RAG>().ToList();
            }
        }

        /// <summary>
        /// Same pattern as JTGT, narrowing each element to JAG and copying into a new list per
        /// read.
        /// </summary>
        public new IReadOnlyList<JAG> NTGT
        {
            get
            {
                return ((System.Collections.IEnumerable)base.NTGT).Cast<JAG>().ToList();
            }
        }

        /// <summary>
        /// Static so the translatable titles are created once and shared by every instance.
        /// </summary>
        private static readonly TranslatableString0Parameters TransverseSectionTitle = "Transverse Section";
        private static readonly TranslatableString0Parameters NormalSectionTitle = "Normal Section";

        /// <summary>
        /// Writes the transverse block, then the normal block. The text titles and blank rows sit
        /// between BAY calls, so moving a call also moves its row under a different title. Mesh and
        /// gear values are mixed within each block, and the last normal-section row comes from mesh
        /// values again.
        /// </summary>
        protected void HPGT(CustomTable table, GGL<WXU> gears, GGL<RPG> meshValues, GGL<QPG> gearValues)
        {
            table.AddTextRow(TransverseSectionTitle);
            table.AddBlankRow();
            table.BAY(gears, x => x.Name);
            table.BAY(meshValues, x => x.MVGT);
            table.BAY(meshValues, x => x.EVGT);
            table.BAY(meshValues, x => x.FYGT);
            table.BAY(meshValues, x => x.JDDT);
            table.BAY(gearValues, x => x.NSGT);
            table.BAY(gearValues, x => x.DVGT);
            table.BAY(gearValues, x => x.YDL);
            table.BAY(gearValues, x => x.UYO);
            table.BAY(gearValues, x => x.MDDT);
            table.BAY(gearValues, x => x.YOGT);
            table.BAY(gearValues, x => x.RSGT);
            table.BAY(gearValues, x => x.ZOGT);
            table.BAY(gearValues, x => x.ZHDT);
            table.BAY(gearValues, x => x.UVGT);
            table.AddBlankRow();
            table.AddTextRow(NormalSectionTitle);
            table.AddBlankRow();
            table.BAY(gearValues, x => x.XSGT);
            table.BAY(gearValues, x => x.EDDT);
            table.BAY(gearValues, x => x.SOGT);
            table.BAY(gearValues, x => x.HVGT);
            table.BAY(gearValues, x => x.TVGT);
            table.BAY(meshValues, x => x.HTDT);
        }

        /// <summary>
        /// The generic parameters let callers pass collections of concrete rating types while the
        /// selectors only touch members declared on KAG and CAG; here the gear rows come before the
        /// single mesh row.
        /// </summary>
        protected void TPGT<TGearRating, TMeshRating>(CustomTable table, GGL<WXU> gears, GGL<TGearRating> gearRatings, GGL<TMeshRating> meshRatings) where TGearRating : KAG where TMeshRating : CAG
        {
            table.BAY(gears, x => x.Name);
            table.BAY(gearRatings, x => x.NKGT);
            table.BAY(gearRatings, x => x.TTO);
            table.BAY(gearRatings, x => x.IUV);
            table.BAY(gearRatings, x => x.JPGT);
            table.BAY(gearRatings, x => x.QPGT);
            table.BAY(meshRatings, x => x.LRV);
        }

        /// <summary>
        /// Writes a name row followed only by mesh rating rows; gear ratings are not needed, so
        /// none are taken.
        /// </summary>
        protected void GPGT<TMeshRating>(CustomTable table, GGL<WXU> gears, GGL<TMeshRating> meshRatings) where TMeshRating : CAG
        {
            table.BAY(gears, x => x.Name);
            table.BAY(meshRatings, x => x.VXTT);
            table.BAY(meshRatings, x => x.PUV);
            table.BAY(meshRatings, x => x.SPGT);
            table.BAY(meshRatings, x => x.NUV);
            table.BAY(meshRatings, x => x.GNGT);
            table.BAY(meshRatings, x => x.TNGT);
        }

        /// <summary>
        /// Same layout as GPGT, with a different and longer set of mesh rating properties.
        /// </summary>
        protected void DPGT<TMeshRating>(CustomTable table, GGL<WXU> gears, GGL<TMeshRating> meshRatings) where TMeshRating : CAG
        {
            table.BAY(gears, x => x.Name);
            table.BAY(meshRatings, x => x.DNGT);
            table.BAY(meshRatings, x => x.UNGT);
            table.BAY(meshRatings, x => x.MNGT);
            table.BAY(meshRatings, x => x.ENGT);
            table.BAY(meshRatings, x => x.JNGT);
            table.BAY(meshRatings, x => x.QNGT);
            table.BAY(meshRatings, x => x.RNGT);
            table.BAY(meshRatings, x => x.KNGT);
            table.BAY(meshRatings, x => x.FNGT);
            table.BAY(meshRatings, x => x.KPGT);
            table.BAY(meshRatings, x => x.CNGT);
            table.BAY(meshRatings, x => x.ZNGT);
            table.BAY(meshRatings, x => x.XNGT);
        }

        /// <summary>
        /// Mesh rows come first here, then gear rows, the reverse of TPGT's order.
        /// </summary>
        protected void UPGT<TGearRating, TMeshRating>(CustomTable table, GGL<WXU> gears, GGL<TGearRating> gearRatings, GGL<TMeshRating> meshRatings) where TGearRating : KAG where TMeshRating : CAG
        {
            table.BAY(gears, x => x.Name);
            table.BAY(meshRatings, x => x.INGT);
            table.BAY(meshRatings, x => x.PNGT);
            table.BAY(meshRatings, x => x.NNGT);
            table.BAY(meshRatings, x => x.ONGT);
            table.BAY(meshRatings, x => x.ANGT);
            table.BAY(gearRatings, x => x.FPGT);
            table.BAY(gearRatings, x => x.XPGT);
            table.BAY(gearRatings, x => x.APGT);
            table.BAY(gearRatings, x => x.CPGT);
            table.BAY(gearRatings, x => x.VPGT);
            table.BAY(gearRatings, x => x.OPGT);
            table.BAY(gearRatings, x => x.LPGT);
        }
    }
}
