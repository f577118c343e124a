using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.GleasonCALLEMEXLink;

namespace CALLEMEX
{
    [Description("AGMA Gleason Conical Gear Set Design")]
    public abstract class GLU : ConicalGearSetDesign
    {
        protected GLU(int P, params int[] TT) : base(P, TT)
        {
        }

        protected GLU(XmlElement P) : base(P)
        {
        }

        protected GLU(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public new XVU DAGT => (XVU)base.DAGT;

        // How the cutters are chosen.
        public CutterMethod XUFT { get; set; }

        // The pressure angles of the coast (ERL) and the drive (JRL) flank, as the rating takes them.
        public double ERL => DRL;

        public double JRL => MRL;

        // The pinion of the set: the gear marked as pinion.
        private XVU Pinion => (XVU)NTGT.First(gear => ((RNU)gear).NAGT);

        // Offset angle in the pitch plane, zeta_mp (ISO 23509): the pinion's mean spiral angle less
        // the wheel's, zero for bevel gears.
        public double RRL => Pinion.KDL - DAGT.KDL;

        // Limit pressure angle, alpha_lim (ISO 23509), from the pitch angles, mean cone distances and
        // mean spiral angles of pinion and wheel; zero for bevel gears, whose cone distances and
        // spiral angles are equal.
        public double KRL
        {
            get
            {
                XVU pinion = Pinion;
                XVU wheel = DAGT;
                double tanPinion = Math.Tan(pinion.GQL);
                double tanWheel = Math.Tan(wheel.GQL);
                return -Math.Atan(tanPinion * tanWheel / Math.Cos(RRL)
                    * (pinion.XQL * Math.Sin(pinion.KDL) - wheel.XQL * Math.Sin(wheel.KDL))
                    / (pinion.XQL * tanPinion + wheel.XQL * tanWheel));
            }
        }
    }
}
