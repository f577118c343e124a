using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Materials;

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
        /// The database starts with the detail that has the lubrication detail's own defaults, and the
        /// VDI 2736 lubrication of plastic gears: dry running, grease and oil (the VDI 2736 lubricant
        /// kinds the plastic rating tells apart, named 'VDI 2736 Dry Running', 'VDI 2736 Grease' and 'VDI 2736
        /// Oil'; the default oil's properties otherwise).
        /// </summary>
        protected override IEnumerable<BAP> XRO()
        {
            yield return EGO(new YGW(DefaultItemName));
            foreach (var kind in new[] { VDI2736LubricantType.Dry_Running, VDI2736LubricantType.Grease, VDI2736LubricantType.Oil })
            {
                BAP detail = EGO(new YGW("VDI 2736 " + kind.ToString().Replace('_', ' ')));
                detail.FXDG = LubricantDefinition.VDI2736;
                detail.ZXDG = kind;
                yield return detail;
            }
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
