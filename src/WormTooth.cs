/*
 * A rack tooth for a worm grinder whose two flank cutters come from the worm itself. Each
 * constructor stores the worm before calling QG, because QG builds the flanks through VT and LT,
 * which read Worm; the result becomes OG.
 */
using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
   /// <summary>
   /// Worm Tooth
   /// </summary>
   [Description("Worm Grinder Tooth")]
   public sealed class WormTooth : RackTooth
   {
      #region Fields

      private readonly JBD worm;
      #endregion

      #region Constructor

      public WormTooth(JBD worm)
         : base(worm)
      {
         this.worm = worm;
         base.OG = this.QG();
      }
      public WormTooth(JBD worm, JXD settings)
         : base(worm, settings)
      {
         this.worm = worm;
         base.OG = this.QG();
      }
      #endregion

      #region Self

      public JBD Worm
      {
         get
         {
            return this.worm;
         }
      }
      #endregion

      #region Abstract Implementation

      /// <summary>
      /// Nominal builds use the worm's own cutter. Otherwise a copy of the worm gets the flank's
      /// allowance added to XNV, and the cutter comes from that copy. The initial empty Proflare is
      /// replaced in both branches.
      /// </summary>
      private Proflare FlankCutter(bool first)
      {
         Proflare cutter = new Proflare();
         if (base.JT)
         {
            cutter = this.Worm.FPV.MOV;
         }
         else
         {
            JBD modified = new JBD(this.Worm);
            modified.XNV = OverridableBase<double>.TGUG(modified.XNV) + (first ? this.QT.FirstFlankAllowance : this.QT.SecondFlankAllowance);
            cutter = modified.FPV.MOV;
         }
         return cutter;
      }
      /// <summary>
      /// Recomputed on every read, so in the allowance case each access builds a new copy of the
      /// worm.
      /// </summary>
      protected override Proflare VT
      {
         get
         {
            return FlankCutter( true );
         }
      }
      protected override Proflare LT
      {
         get
         {
            return FlankCutter( false );
         }
      }
      #endregion

   }
}
