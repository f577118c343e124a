using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    // The manufacturing configuration of one mesh of a cylindrical gear set.
    [Description("Cylindrical Mesh Manufacturing Config")]
    public sealed class RKD : MKG
    {
        public RKD(QYU P, KKD TT) : base(P, TT)
        {
        }

        public RKD(XmlElement P, QYU TT, KKD GT) : base(P, TT, GT)
        {
        }

        public QYU BNL => (QYU)MFW;

        public new KKD QTGT => (KKD)base.QTGT;

        public new JKD ITGT => (JKD)base.ITGT;

        public new JKD PTGT => (JKD)base.PTGT;

        // The configuration of the other gear of the mesh.
        public JKD OTGT(JKD P) => ReferenceEquals(P, ITGT) ? PTGT : ITGT;

        // The simulations of the mesh at minimum, average and maximum thickness, seen from the first gear.
        public IReadOnlyList<IZD> MKET => Cache.LT("FirstGearMeshSimulations", () => Simulations(ITGT, PTGT));

        // The same, seen from the second gear.
        public IReadOnlyList<IZD> EKET => Cache.LT("SecondGearMeshSimulations", () => Simulations(PTGT, ITGT));

        private IReadOnlyList<IZD> Simulations(JKD gear, JKD mate)
        {
            NSD first = gear.BJET, second = mate.BJET;
            return Enumerable.Range(0, 3)
                .Select(i => new IZD(first.PRQT[i], second.PRQT[i], BNL, first.IRQT[i], second.IRQT[i]))
                .ToList();
        }

        // The face width in mesh: where it starts and ends on the first gear, where it starts on the second.
        public double SRET => ITGT.BNL.WBFT(BNL);
        public double TKET => PTGT.BNL.WBFT(BNL);
        public double HKET => ITGT.BNL.BBFT(BNL);

        public double JDDT => BNL.JDDT;
    }
}
