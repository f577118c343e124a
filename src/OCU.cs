/*
 * Derives from SOU, passes its constructor arguments straight to the base, and re-exposes three
 * base properties cast to narrower types.
 */
using System.Windows.Forms;


namespace CALLEMEX
{
  [System.ComponentModel.Description("Zerol Bevel Meshed Gear Design")]
  public sealed class OCU : SOU
  {
   //------------Construction 

    public OCU(ICU P, NCU TT) : base(P,TT) { }

    public new ACU QTGT
    {
      get
      {
        // The cast throws InvalidCastException if the base value is of another type; a null value
        // passes through unchanged.
        return (ACU)base.QTGT;
      }
    }
    public new ICU CMUT {
      get
      {
        return (ICU)base.CMUT;
      }
    }
    public new NCU RIV
    {
      get
      {
        return (NCU)base.RIV;
      }
    }
  }
}
