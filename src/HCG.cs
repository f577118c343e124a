/*
 * Exposes this mesh's RDU by having the TCG's DUGT, cast to YRG, compute it through PCW.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Mesh TIFF Analysis")]
    public sealed class HCG : GKG
    {
        public HCG(CCU P, TCG TT) :
            base(P, (EKG)TT)
        {
        }

        public TCG QTGT => (TCG)base.QTGT;

        public RDU DUGT => (RDU)((YRG)QTGT.DUGT).PCW(this);
    }
}
