/*
 * Narrows base-class properties to concrete types by casting, and lazily builds one NKG from UUGT,
 * MFW and the RDU results of JTGT items whose JDGT is true; every JTGT item must be an HCG.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Cylindrical Gear TIFF Analysis")]
    public sealed class GCG : BRG
    {
        private NKG cachedAnalysis;

        public GCG(JCU P, TCG TT) :
            base(P, TT)
        {
        }

        public WRU UUGT => (WRU)MFW.MXQT;

        public DZU MFW => (DZU)base.MFW;

        public TCG QTGT => (TCG)base.QTGT;

        public IEnumerable<RDU> MUGT => JTGT.Select(P => ((HCG)P).DUGT).Where(P => P.JDGT);

        public NKG EUGT
        {
            get
            {
                // Built once on first read, then reused, so later changes to JTGT are not
                // reflected.
                if (cachedAnalysis == null)
                {
                    cachedAnalysis = new NKG(UUGT, MUGT, MFW)
                    {
                        NoContactResultsReason = string.Join(" ", JTGT.Select(P => ((HCG)P).DUGT).Where(P => !P.JDGT).Select(P => P.RJC).Where(P => !string.IsNullOrEmpty(P)))
                    };
                }
                return cachedAnalysis;
            }
        }
    }
}
