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

        public bool HZRT() => HasWarnings();

        // The searches below try values through these setters and skip when nothing is wrong.
        private bool CJFT(bool P) => !RQFT(P);

        private void WRFT(double P) => UBO = P;

        private void BRFT(double P) => JBO = P;

        private void SRFT(double P) => MBO = P;

        private void HKFT(double P) => YYTT.JSFT.WNJT.JOXT = new Overridable<double>(P);

        // Suggestions to give another set the module, pressure angle or helix angle found here.
        private XSV LRFT(PWU P) => XSV.LERG(P, x => x.UBO, UBO);

        private XSV YRFT(PWU P) => XSV.LERG(P, x => x.JBO, JBO);

        private XSV ZRFT(PWU P) => XSV.LERG(P, x => x.MBO, MBO);

        // Creates a manufacturing configuration and makes it the active one.
        private void DKFT() => SQFT = HRFT();

        // A change inside the scuffing, micropitting, usage or LTCA settings changes the set.
        private void BEFT(object sender, EventArgs e) => AWRT();
    }
}
