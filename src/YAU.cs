/*
 * Micro geometry for one face gear mesh (GIU) inside a ZAU set, built from either an XML element
 * or the mesh and set, with MKG doing the work in both cases. Its members recast base values to
 * face-gear types, so callers get BAU gears and the set's JTGT entry for this mesh without
 * casting.
 */
using CALLEMEX.Utility.Property;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Face gear mesh micro geometry modifications.
    /// </summary>
    [Description("Face Gear Mesh Micro Geometry")]
    public sealed class YAU : MKG
    {
      
        /// <summary>
        /// Load a face gear Mesh Micro Geometry.
        /// </summary>
        public YAU(System.Xml.XmlElement P, GIU TT, ZAU GT) : base(P, TT, GT)
        {

        }
        /// <summary>
        /// Create a new face gear Mesh Micro Geometry.
        /// </summary>
        public YAU(GIU P, ZAU TT) : base(P, TT)
        {
        }

        [ExpandableProperty("Face Mesh")]
        public new GIU MFW
        {
            get
            {
                return (GIU)base.MFW;
            }
        } 

        [ExpandableProperty("Face Gear Set Micro Geometry")]
        public new ZAU QTGT
        {
            get
            {
                return (ZAU)base.QTGT;
            }
        }

        public new BAU ITGT
        {
            get
            {
                return (BAU)base.ITGT;
            }
        }

        public new BAU PTGT
        {
            get
            {
                return (BAU)base.PTGT;
            }
        }

        [NamedObjectList("Face Gear Micro Geometries")]
        public new IReadOnlyList<BAU> NTGT
        {
            get
            {
                // Builds a new list on every read, so changes to the returned list never reach the
                // base collection. Cast throws if any entry is not a BAU.
                return base.NTGT.Cast<BAU>().ToList();
            }
        }

        public new BAU OTGT(BRG P)
        {
            // Returns whatever the base finds for P, cast to BAU; a null from the base stays null.
            return (BAU)base.OTGT(P);
        }

        public TQM PWKT
        {
            get
            {
                // Looks up this mesh's entry in the set's PWKT.JTGT, keyed by VTGT.
                return QTGT.PWKT.JTGT[VTGT];
            }
        }
    }
}
