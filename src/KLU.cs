/*
 * Supplies a KRM flank profile rebuilt from a rack and a stress sample. Each element of the base
 * OT sequence is merged by UZP.FUCT with a point built from two things: the stress sample's polar
 * angle and a right-flank rack point, both for the rack angle that matches that element.
 */
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public sealed class KLU : KRM
    {
        private readonly KGM rack; 
        private readonly OQM stressSample;

        public KLU(KGM rack, Proflare sm, OQM stressSample, int nBladesGroups) 
            : base(sm, nBladesGroups, 5, 5, 80) 
        { 
            this.rack = rack; 
            this.stressSample = stressSample; 
        }            

        public override CEN OT
        {
            get
            {
                // ToList copies the base sequence, so replacing elements leaves the base result
                // untouched; the whole rebuild runs again on every read of OT.
                var origFlankProfileSegment = base.OT.ToList();                
                for (var i = 0; i < origFlankProfileSegment.Count; ++i)
                {
                    var rackAlpha = CGM.MD(rack, origFlankProfileSegment[i].XEY);
                    var tipRoundingStartPolarAngle = stressSample.NQAT(rackAlpha);
                    var clp = CGM.SD(rack, rackAlpha, CylindricalFlanks.Right);
                    var preMPoint = JZP.EG(clp);                    
                    origFlankProfileSegment[i] = UZP.FUCT(origFlankProfileSegment[i], UZP.SOIT(tipRoundingStartPolarAngle, preMPoint));
                }
                return new CEN(origFlankProfileSegment);
            }
        }
    }
}
