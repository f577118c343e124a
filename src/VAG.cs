using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    [Description("Bevel Gear Rating")]
    public abstract class VAG : BOG
    {
        protected VAG(YOU P, LAG TT) : base(P, TT) { }

        protected VAG(XmlElement P, YOU TT, LAG GT) : base(P, TT, GT) { }

        public new YOU MFW => (YOU)base.MFW;

        public new LAG QTGT => (LAG)base.QTGT;

        /// <summary>
        /// The conical gear's modes and static bending and contact, whose safety factors the flank ratings give
        /// (ISO 10300: WPG; AGMA 2003 and Gleason: EIG, on the material's static limits).
        /// </summary>
        protected override List<FailureModes> UDV
        {
            get
            {
                var modes = base.UDV;
                if (modes.Count > 0)
                {
                    modes.Add(FailureModes.StaticBending);
                    modes.Add(FailureModes.StaticContact);
                }
                return modes;
            }
        }
    }
}
