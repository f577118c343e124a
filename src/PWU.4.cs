using System;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public partial class PWU
    {
        [ExpandableProperty("Scuffing")]
        public LGM QMUT
        {
            get => scuffingProperties;
            set => SSO.P(value, ref scuffingProperties, BEFT);
        }

        [ExpandableProperty("Micropitting")]
        public JSU YEFT
        {
            get => micropittingProperties;
            set => SSO.P(value, ref micropittingProperties, BEFT);
        }

        [ExpandableProperty("Usage")]
        public HHM WLUT
        {
            get => usageProperties;
            set => SSO.P(value, ref usageProperties, BEFT);
        }

        /// <summary>
        /// Hand of the root gear; the hands of the other gears follow from it.
        /// </summary>
        public Hand OWKT
        {
            get => hand;
            set
            {
                hand = value;
                AWRT();
            }
        }

        /// <summary>
        /// The ranges that the design values are held to.
        /// </summary>
        public MHM VMFT
        {
            get => machineHandler;
            set => machineHandler = value;
        }

        // A change inside the scuffing, micropitting, usage or LTCA settings changes the set.
        private void BEFT(object sender, EventArgs e) => AWRT();
    }
}
