/*
 * Base for a conical mesh rating that wraps each of the mesh's two gears in a COG pointing back at
 * this rating, so per-gear loads can read the shared load case. Several inherited members are
 * re-exposed under new with casts to the conical types, and these casts throw if the base holds
 * another type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{

    [System.ComponentModel.Description("Conical Gear Mesh Rating")]
    public abstract class FOG : JXG
    {


        protected FOG(WIU mesh, XOG setRating) : base(mesh, setRating)
        {
            // Both constructors create the same two wrappers; passing this is fine here because
            // COG only stores the reference and reads it later.
            EIGT = new COG(mesh.EIGT, this);
            QIGT = new COG(mesh.QIGT, this);
        }
        protected FOG(XmlElement element, WIU mesh, XOG setRating) : base(element, mesh, setRating)
        {
            EIGT = new COG(mesh.EIGT, this);
            QIGT = new COG(mesh.QIGT, this);
        }

        #region Calculation Method

        [ExpandableProperty("Conical Mesh Load Case", DoNotInspectDerivedPropertyReturnTypes = true)]
        [System.ComponentModel.Browsable(false)]
        public new DUU DDGT => (DUU)base.DDGT;

        #endregion


        public new KOG GAGT => (KOG)base.GAGT;

        public new KOG DAGT => (KOG)base.DAGT;

        public new XOG QTGT => (XOG)base.QTGT;

        #region "GEARS"

        [NamedObjectList("Meshed Gears", DoNotInspectDerivedPropertyReturnTypes = true)]
        [System.ComponentModel.Browsable(false)]
        public IReadOnlyList<COG> JIGT => new List<COG> { EIGT, QIGT };

        public COG EIGT { get => firstGear; set => firstGear = value; }
        public COG QIGT { get => secondGear; set => secondGear = value; }

        private COG firstGear;
        private COG secondGear;

        #endregion

        public bool OBDT => DDGT.ZIGT;

        public override bool IDV(CALLEMEX.Gears.GearFlanks flank) => DDGT.AYV == flank;
        public new WIU MFW => (WIU)base.MFW;


        /// <summary>
        /// Copies into a new list on each call; Cast throws if any element is not a KOG.
        /// </summary>
        public new IReadOnlyList<KOG> NTGT => base.NTGT.Cast<KOG>().ToList();
    }

}
