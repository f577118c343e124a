/*
 * Models a gear mesh rated under AGMA 2101, as its Description attribute states, holding two FWG
 * members and the mesh-level values. The constructor creates both members with a back reference to
 * this mesh, so WAGT and YAGT are not null right after construction. The typed WAGT and YAGT
 * properties hide the base ones but read and write the same base storage. The remaining properties
 * store whatever is assigned, with no range checks or derived values.
 */
using System.ComponentModel;


namespace CALLEMEX
{
    /// <summary>
    /// Description comes from System.ComponentModel and supplies the display text that
    /// component-model tools such as property grids show for this type.
    /// </summary>
    [Description("AGMA 2101 Rateable Mesh")]

    public sealed class XWG : BLG
    {
        public XWG() : base()
        {
            WAGT = new FWG(this);
            YAGT = new FWG(this);
        }
        /// <summary>
        /// Reads the base slot and casts it to FWG. Null passes through, but an object of another
        /// type stored through the base property makes this read throw InvalidCastException.
        /// </summary>
        public new FWG WAGT
        {
            get
            {
                return (FWG)(object)base.WAGT;
            }
            set
            {
                base.WAGT = value;
            }
        }

        /// <summary>
        /// Uses the same cast as WAGT, over the base YAGT slot.
        /// </summary>
        public new FWG YAGT
        {
            get
            {
                return (FWG)(object)base.YAGT;
            }
            set
            {
                base.YAGT = value;
            }
        }
        private double ybdt;
        public double YBDT
        {
            get
            {
                return ybdt;
            }
            set
            {
                ybdt = value;
            }
        }
        private double swgt;
        public double SWGT
        {
            get
            {
                return swgt;
            }
            set
            {
                swgt = value;
            }
        }
        private double lnut;
        public double LNUT
        {
            get
            {
                return lnut;
            }
            set
            {
                lnut = value;
            }
        }
        private double wnut;
        public double WNUT
        {
            get
            {
                return wnut;
            }
            set
            {
                wnut = value;
            }
        }
        private HHM wlut;
        public HHM WLUT
        {
            get
            {
                return wlut;
            }
            set
            {
                wlut = value;
            }
        }
        private CALLEMEX.Gears.GearDesigns.Cylindrical.CylindricalGearProfileModifications profileModifications;
        public CALLEMEX.Gears.GearDesigns.Cylindrical.CylindricalGearProfileModifications BNUT
        {
            get
            {
                return profileModifications;
            }
            set
            {
                profileModifications = value;
            }
        }
        /// <summary>
        /// Stays at its type's default until assigned, since the constructor sets only WAGT and
        /// YAGT.
        /// </summary>
        private CALLEMEX.Materials.GearingTypes gearingType;
        public CALLEMEX.Materials.GearingTypes ZNUT
        {
            get
            {
                return gearingType;
            }
            set
            {
                gearingType = value;
            }
        }
        private double dout;
        public double DOUT
        {
            get
            {
                return dout;
            }
            set
            {
                dout = value;
            }
        }
        private double gout;
        public double GOUT
        {
            get
            {
                return gout;
            }
            set
            {
                gout = value;
            }
        }
        private double ylut;
        public double YLUT
        {
            get
            {
                return ylut;
            }
            set
            {
                ylut = value;
            }
        }
    }

}
