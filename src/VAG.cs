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
        /// The conical gear's modes and, where the set is rated to ISO 10300 (whose flank ratings give the
        /// static safety factors, WPG), static bending and contact.
        /// </summary>
        protected override List<FailureModes> UDV
        {
            get
            {
                var modes = base.UDV;
                if (QTGT.LBDT && modes.Count > 0)
                {
                    modes.Add(FailureModes.StaticBending);
                    modes.Add(FailureModes.StaticContact);
                }
                return modes;
            }
        }
    }
}
