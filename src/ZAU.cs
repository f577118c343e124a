/*
 * Represents one micro geometry of a face gear set: it belongs to a TIU, creates BAU details per
 * gear and YAU details per mesh, and holds a VQM counterpart from the design's rating set. A new
 * instance takes that counterpart from VWKT.ZWKT(); an XML-loaded one finds it by name through
 * CMFT. Reading PWKT copies this Name onto the counterpart. Copies round-trip through XML and also
 * copy the counterpart, and VTV adds the copy to the design under a unique name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    #region Class Definition

    [System.ComponentModel.Description("Face Gear Set Micro Geometry")]
    public sealed class ZAU : CKG, CLV
    {
        #region Private Variables

        /// <summary>
        /// Counterpart in the design's rating gear set, reached through PWKT.
        /// </summary>
        private VQM ratingMicroGeometry;

        #endregion

        #region Constructor

        /// <summary>Constructs a default MicroGeometry</summary>
        /// <param name="P">Gear set design</param>
        /// <param name="TT"></param>
        public ZAU(TIU P, bool TT = false)
            : base(P, TT)
        {
            // Reading VWKT refreshes the rating set first, so the counterpart reflects the current
            // gear data.
            PWKT = P.VWKT.ZWKT();
            Name = LJV.CU("Micro Geometry", ITV, ' ');
        }

        /// <summary>Constructs a default MicroGeometry</summary>
        /// <param name="P">Xml element</param>
        /// <param name="TT"></param>
        public ZAU(XmlElement P, TIU TT)
            : base(P, TT)
            {
            // Looked up by the Name this instance holds once the base constructor has run.
            PWKT = TT.VWKT.CMFT(Name);
        }

        #endregion

        #region Properties

        /// <summary>Returns an empty mesh implementation detail</summary>
        /// <param name="P">Face gear mesh as cylindrical gear set</param>
        public override ORG HTV(CCU P)
        {
            // The cast throws InvalidCastException for meshes that are not GIU; the gear overload
            // below does the same for non-EIU gears.
            return new YAU((GIU)P, this);
        }

        /// <summary>Returns an empty gear implementation detail</summary>
        /// <param name="P">Face gear</param>
        public override NRG HTV(JCU P)
        {
            return new BAU((EIU)P, this);
        }

        protected override NRG TTV(XmlElement P, JCU TT)
        {
            return new BAU(P, (EIU)TT, this);
        }

        protected override ORG GTV(XmlElement P, CCU TT)
        {
            return new YAU(P, (GIU)TT, this);
        }
        /// <summary>Containing gear set</summary>
        [System.ComponentModel.Browsable(false)]
        [ExpandableProperty("Face Gear Set Design")]
        public new TIU MFW => (TIU)base.MFW;


        /// <summary>Face gear micro geometries</summary>
        [NamedObjectList("Face Gear Micro Geometries")]
        public new IReadOnlyList<BAU> NTGT => base.NTGT.Cast<BAU>().ToList();


        /// <summary>Gear mesh micro geometries</summary>
        [NamedObjectList("Face Mesh Micro Geometries", PropertyRestrictions.ReadOnly)]
        [System.ComponentModel.Browsable(false)]
        public new IReadOnlyList<YAU> JTGT => base.JTGT.Cast<YAU>().ToList();

        /// <summary>
        /// Uses BWKT(false), so naming checks against existing entries without creating a default.
        /// </summary>
        public override IEnumerable<CKG> ITV => MFW.BWKT(false);

        public VQM PWKT
        {
            get
            {
                // The name is copied on each read, so a rename reaches the counterpart the next
                // time PWKT is read.
                if (ratingMicroGeometry != null)
                {
                    ratingMicroGeometry.Name = Name;
                }
                return ratingMicroGeometry;
            }
            private set
            {
                ratingMicroGeometry = value;
            }
        }

        #endregion
        #region Private Methods
        protected override RKG PTV(LDU P, GearSetModes TT)
        {
            // P must be a PUU, or the cast throws.
            FaceGearSetLoad_mTE analysis = FaceGearSetLoad_mTE.Create(this, (PUU)P, false);
            return analysis;
        }

        protected override KKG NTV(string P) =>
            throw new System.InvalidOperationException("A face gear micro geometry has no duty cycles of its own.");

        #endregion

        #region Copy Functions

        public override CKG OTV()
        {
            // Copies into the same design without adding the copy to its list; VTV does the
            // adding.
            return this.OTV(MFW);
        }
        /// <summary>Copies this micro geometry into the given gear set design</summary>
        public CKG OTV(TIU P)
        {
            using (RQV buffer = new RQV())
            {
                System.Xml.XmlDocument xmlDocument = buffer.UD;
                ZHV(xmlDocument);
                // Rebuilds from the serialised "GearSetImplementationDetail" element, then
                // replaces the counterpart found by name with a copy of this one's.
                ZAU copy = new ZAU(xmlDocument["GearSetImplementationDetail"], P);
                CKG ratingCopy = this.PWKT.VTV();
                copy.PWKT = (VQM)ratingCopy;
                return copy;
            }
        }
        /// <summary>Creates a uniquely named copy and adds it to the same design</summary>
        /// <returns></returns>
        public override CKG VTV()
        {
            ZAU copy = (ZAU)this.OTV();
            // The name is made unique against the design's list before SWKT appends it; the copy
            // is not made active.
            copy.Name = LJV.CU(copy.Name, this.MFW.BWKT(false), ' ');
            MFW.SWKT(copy);
            return copy;
        }
        #endregion
    }
    #endregion
}
