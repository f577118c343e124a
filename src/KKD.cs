using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    // A manufacturing configuration of a cylindrical gear set: one configuration for each gear and mesh.
    [Description("Cylindrical Set Manufacturing Config")]
    public sealed class KKD : CKG
    {
        [BJV("IsTemporary")]
        private bool isTemporary;

        // Named by the set that makes it (PWU.KSV, PWU.HRFT), once it is in the set's list: naming
        // it here checked the name against that list, which made another configuration.
        public KKD(PWU P) : base(P)
        {
        }

        public KKD(XmlElement P, DCU TT) : base(P, TT)
        {
        }

        // A copy of P for the gear set TT, made through the configuration's saved form.
        public KKD(KKD P, DCU TT) : this(Saved(P), TT)
        {
        }

        private static XmlElement Saved(KKD P)
        {
            var document = new XmlDocument();
            P.ZHV(document);
            return document["GearSetImplementationDetail"];
        }

        public new PWU MFW => (PWU)base.MFW;

        public new IReadOnlyList<JKD> NTGT => base.NTGT.Cast<JKD>().ToList();

        // True for a configuration that is not kept when a design is opened.
        public bool FKET
        {
            get => isTemporary;
            set => isTemporary = value;
        }

        // The set's configurations that the name must differ from; reading KSV of a set that has
        // none would make its default one, named as the first configuration is.
        public override IEnumerable<CKG> ITV => MFW.CXCT ? MFW.KSV : Enumerable.Empty<CKG>();

        public override NRG HTV(JCU P) => new JKD((DZU)P, this);

        public override ORG HTV(CCU P) => new RKD((QYU)P, this);

        protected override NRG TTV(XmlElement P, JCU TT) => new JKD(P, (DZU)TT, this);

        protected override ORG GTV(XmlElement P, CCU TT) => new RKD(P, (QYU)TT, this);

        protected override RKG PTV(LDU P, GearSetModes TT) =>
            throw new InvalidOperationException("A manufacturing configuration has no load case analysis of its own.");

        protected override KKG NTV(string P) =>
            throw new InvalidOperationException("A manufacturing configuration has no duty cycles of its own.");

        public override CKG OTV() => new KKD(this, MFW);

        public override CKG VTV()
        {
            var copy = new KKD(this, MFW);
            copy.Name = LJV.CU(copy.Name, MFW.KSV, ' ', StringComparison.CurrentCulture);
            MFW.KSV.Add(copy);
            return copy;
        }
    }
}
