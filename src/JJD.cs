using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    // A point of the generated wheel flank at axial distance and distance from the apex, solved
    // through the wheel's synthesis.
    public class JJD : IED, KNM
    {
        public JJD(BMD P, ActiveConicalFlank TT, double GT, double DT) : base(P, P.UG, TT, GT, DT)
        {
        }

        // P holds the axial distance and the distance from the apex.
        public JJD(BMD P, ActiveConicalFlank TT, UZP GT) : this(P, TT, GT.QOA, GT.ROA)
        {
        }

        // The axial distance of the point.
        public double CX => UM.QOA;

        // The cutter parameters of the point once solved: the first (YQ) and the radial one (RR).
        public double LU { get { PM(); return QK.YQ; } }

        public double WU { get { PM(); return QK.RR; } }
    }
}
