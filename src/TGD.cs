/*
 * Passes an RNU and an EMD to the BRG base, and gives back the base's MFW and QTGT cast to RNU and
 * EMD.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Conical Gear Manufacturing Analysis")]
    public sealed class TGD : BRG
    {
        public TGD(RNU gear, EMD analysis) : base(gear, analysis)
        {
        }

        public new RNU MFW => (RNU)base.MFW;

        public new EMD QTGT => (EMD)base.QTGT;
    }
}
