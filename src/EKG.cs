using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    [Description("Gear Set Design Shadow")]
    public abstract class EKG : YRG
    {
        protected EKG(DCU owner, bool flag) : base(owner, flag)
        {
        }

        protected EKG(XmlElement element, DCU owner) : base(element, owner)
        {
        }

        /// <summary>
        /// Gets the reference to the containing design
        /// </summary>
        public new DCU MFW => base.MFW;

        public BAP YUB => MFW.YUB;

        /// <summary>
        /// Gets the list of gears this gear set contains.
        /// </summary>
        public List<BRG> NTGT => Gears.Cast<BRG>().ToList();
    }
}
