/*
 * A hob tooth whose cutting position drops back by a relief offset for each radian of rotation.
 * The constructors derive that offset. OT shifts the profile range and a position by it, and
 * Positioning adds cosine and sine components of the offset to the inherited screw motion.
 */
using CALLEMEX.MathUtility;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
   [Description("Relieved Hob Tooth")]
   public sealed class RelievedHobTooth : FCD
   {
      #region Fields

      private readonly double offset;
      #endregion

      #region Constructors 
      public RelievedHobTooth(GCD specification, bool leftHand, double lead, double diameter, double clearanceAngle, double radius, double flankAngle, int starts, DoubleRange profileRange)
         : base(specification, leftHand, lead, diameter, starts, profileRange)
      {
         double complement = Constants.Pi / 2.0 - flankAngle;
         // The cosine of the complement equals sin(flankAngle), so offset reduces to
         // radius·tan(clearanceAngle)·sin(flankAngle). For example, radius 40, clearance 0.1 rad
         // and flank π/6 give about 2.007.
         double relief = Constants.Pi * radius * 2.0 / lead * System.Math.Tan(clearanceAngle) * System.Math.Cos(complement);
         this.offset = lead * relief / (Constants.Pi * 2.0);
      }
      public RelievedHobTooth(VYD hob)
         : base(hob)
      {
         // Spreads the secondary blade relief over one lead per turn: NG 10 and relief 3 give
         // 30/2π ≈ 4.775.
         this.offset = this.NG * hob.SecondaryBladeRelief / (Constants.Pi * 2.0);
      }

      #endregion

      #region Properties

      public double Offset
      {
         get
         {
            return this.offset;
         }
      }
      #endregion

      #region Private
      protected override List<UZP> OT(double angle, DoubleRange range)
      {
         // The shift grows linearly with angle and runs opposite to it: angle 0.5 and Offset 2
         // give −1.
         double shift = -angle * Offset;
         DoubleRange shifted = range.Shift(shift);
         double position = HG.JT + System.Math.Tan(HG.ET) * shift;
         NCD modifier = new NCD(HG.ET, position);
         return modifier.XT(shifted);
      }

      protected override KGE MachiningTransform()
      {
         // Evaluated at angle 0, where the cosine term is 1 and the sine term is 0.
         KGE positioning = Positioning(0.0);
         return KGE.XT(positioning, this.Orientation());
      }

      public override KGE Positioning(double angle)
      {
         DGE relief = DGE.DG(DGE.Identity, -Offset);
         bool XAxis = true;
         // XAxis is fixed to true, so direction is −1 and both offset terms are negated.
         double direction = XAxis ? -1 : 1;
         double hand = IsLeftHand ? -1 : 1;
         KGE offsetting = new KGE(new DGE[]{ 
            DGE.DG(DGE.DG(direction, relief), System.Math.Cos(angle)), 
            DGE.DG(DGE.DG(direction * hand, relief), System.Math.Sin(angle)),
            null,
            null,
         });
         return KGE.XT(this.ScrewMotion(), offsetting);
      }
      #endregion
   }
}
