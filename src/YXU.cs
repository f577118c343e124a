/*
 * Abstract BNU subclass that forwards both constructor arguments to its base and reports PQL as
 * RIV.KDL.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Klingelnberg Conical Meshed Gear Design")]
    public abstract class YXU : BNU
    {
        protected YXU(PXU P, WXU TT) : base(P, TT) { }
        public override double PQL { get { return RIV.KDL; } }
    }
}
