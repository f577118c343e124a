/*
 * Re-exposes the inherited QTGT, RIV and CMUT properties under narrower types by casting the base
 * values, and overrides VJL to read from RIV.
 */
namespace CALLEMEX
{
    //***** Class Declaration *****
    [System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Hypoid Meshed Gear Design")]
    public sealed class IXU : YXU
    {
        public IXU(CXU gearDesign, AXU meshDesign) : base(gearDesign, meshDesign)
        { }
        new public KXU QTGT
        {
            // The cast throws InvalidCastException if the base value has another type; a null base
            // value passes through.
            get { return (KXU)base.QTGT; }
        }
        new public AXU RIV
        {
            get { return (AXU)base.RIV; }
        }
        new public CXU CMUT
        {
            get
            {
                return (CXU)base.CMUT;
            }
        }

        /// <summary>
        /// Read from RIV on every access; nothing is cached.
        /// </summary>
        public override double VJL => RIV.YDKT;
    }
}
