using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    // A point of the generated wheel flank at a distance from the pitch apex along the pitch cone
    // (GT) and a height above the pitch cone (DT), solved through the wheel's synthesis at the
    // axial position and radius that the wheel's MCCT gives them.
    public class JJD : IED, KNM
    {
        public JJD(BMD P, ActiveConicalFlank TT, double GT, double DT) : this(P, TT, P.DG.MCCT(new UZP(GT, DT)), true)
        {
        }

        // GT holds the distance from the pitch apex and the height above the pitch cone.
        public JJD(BMD P, ActiveConicalFlank TT, UZP GT) : this(P, TT, GT.QOA, GT.ROA)
        {
        }

        private JJD(BMD P, ActiveConicalFlank TT, UZP axialSection, bool _) : base(P, P.UG, TT, axialSection.QOA, axialSection.ROA)
        {
        }

        // A wheel flank point that its own kind solves (no target position).
        protected JJD(BMD P, ActiveConicalFlank TT) : base(P, P.UG, TT, double.NaN, double.NaN)
        {
        }

        // The wheel's own flank point, as its machine settings cut it (the cutter point in the
        // wheel's coordinates), not the pinion point conjugate to it.
        protected override void VU()
        {
            QK.JA();
            AM(QK.UM, QK.EM);
        }

        // Its direction and curvatures are the cutter point's too, as the wheel's settings work them out.
        protected override void CU()
        {
            PM();
            EZP direction = QK.JM;
            IM(ref direction, QK.IE, QK.PE, QK.NE);
        }

        // The point in the wheel's flank chart (H, V).
        public UZP KX
        {
            get
            {
                QZP point = UM;
                return NJ.DG.RCCT(ref point);
            }
        }

        // The axial distance of the point.
        public double CX => UM.QOA;

        // The cutter parameters of the point once solved: the first (YQ) and the radial one (RR).
        public double LU { get { PM(); return QK.YQ; } }

        public double WU { get { PM(); return QK.RR; } }
    }
}
