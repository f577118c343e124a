using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// The database of lubrication details that gear sets take their lubricant from.
    /// </summary>
    [Description("Lubrication Detail Database")]
    public sealed class PXP : OGW<BAP>
    {
        public PXP()
        {
        }

        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        private PXP(PXP database) : base(database)
        {
        }

        public static PXP Instance => XGW.OT.GT<PXP>();

        public override string NewItemName => "New Lubrication Detail";

        /// <summary>
        /// The database starts with one detail, which has the lubrication detail's own defaults.
        /// </summary>
        protected override IEnumerable<BAP> XRO()
        {
            yield return EGO(new YGW(DefaultItemName));
        }

        /// <summary>
        /// The default lubrication detail.
        /// </summary>
        public BAP IRDG => AFV;

        /// <summary>
        /// A lubrication detail held in a file element of its own (older files): the database's
        /// detail of that name when there is one, else the detail read from the element, added
        /// under its name.
        /// </summary>
        public BAP PRDG(XmlElement P)
        {
            string name = P.GetAttribute("Name");
            if (string.IsNullOrEmpty(name))
            {
                name = NewItemName;
            }
            if (MAV(name))
            {
                return FCV(name);
            }
            BAP detail = new BAP();
            HRV.UG(P, detail);
            JGO(new YGW(name), detail);
            return detail;
        }
    }
}
