/*
 * Hypoid gear pair design that narrows base WVU members to hypoid types (OAU mesh, UAU micro
 * geometry) and answers PQL and VJL from the mesh's KDL and YDKT. IWKT takes the last points of
 * either LOKT/VOKT or IOKT/POKT, chosen by NAGT, and scales their HVIT result by GBO. LUL extends
 * base validation with an FVKT check.
 */
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    ///  Create a pair of hypoid gears.
    /// </summary>
    [Description("Hypoid Meshed Gear Design")]
    public sealed class WAU : WVU
    {
        /// <summary>
        ///  Create a pair of hypoid gears with the assigned geometry.
        /// </summary>
        public WAU(QAU P,OAU TT) : base(P,TT)
        {
            
        }
        
        public OAU RIV   //the derived mesh associated with this GearPair
        {
            get
            {
                return (OAU)base.RIV;
            }
         
        } 

        public WAU EPGT    //GearPair view
        {
            get
            {
                return (WAU)base.EPGT;
            }
        }

        public UAU QTGT      //gear pair micro geometry 
        {
            get
            {
                return (UAU)base.QTGT;
            }
        }

        public override double PQL 
        {
            get
            {
                return RIV.KDL;
            }
        }

        public override double VJL
        {
            get
            {
                return RIV.YDKT;
            }
        }

        public double IWKT
        {
            get
            {
                // NAGT chooses which pair of point lists is used, and only the final entry of each
                // counts. Last() throws on an empty list.
                if (NAGT)
                {
                    UZP DP1 = QTGT.LOKT.Last();
                    UZP DP0 = QTGT.VOKT.Last();

                    // The XEY part of the HVIT result is scaled by GBO; for example, an XEY of 0.5
                    // with a GBO of 10 gives 5.
                    return UZP.HVIT(DP1, DP0).XEY * GBO;
                }
                else
                {
                    UZP DP1 = QTGT.IOKT.Last();
                    UZP DP0 = QTGT.POKT.Last();

                    return UZP.HVIT(DP1, DP0).XEY * GBO;
                }
            }
        }

        protected override bool LUL(FXL P)
        {
            // Base checks run first, so any base failure ends validation before FVKT is examined.
            if (!base.LUL(P))
            { return false; }

            // A true result from NT on PXL.P fails validation; the threshold scales with GBO, so a
            // GBO of 20 gives 0.2.
            if (PXL.P(P, this, x => x.FVKT).NT( 0.01* GBO  , 0))
            {
                return false;
            }

            // The result of this IGFT check is discarded, so it never changes the returned value.
            PXL.TT(P, this, x => x.FVKT).NT(IGFT, 0);

            return true;
        }
    }
}
