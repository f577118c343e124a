using System.ComponentModel;

namespace CALLEMEX
{
   /// <summary>
   /// Worm Tooth
   /// </summary>
   [Description("Worm Grinder Tooth")]
   public sealed class WormTooth : RackTooth
   {
      #region Fields

      private readonly Worm worm;
      #endregion

      #region Constructor

      public WormTooth(Worm worm)
         : base(worm)
      {
         this.worm = worm;
         base.Geo = this.BuildGeometry();
      }
      /// <summary>
      /// Settings act as the cutter whose flank allowances change the thickness.
      /// </summary>
      public WormTooth(Worm worm, WormGeometryIterationSet settings)
         : base(worm, settings)
      {
         this.worm = worm;
         base.Geo = this.BuildGeometry();
      }
      #endregion

      #region Self

      public Worm Worm
      {
         get
         {
            return this.worm;
         }
      }
      #endregion

      #region Abstract Implementation

      /// <summary>
      /// Non-nominal flanks use a copy of the worm with the flank's allowance added to thickness,
      /// leaving the given worm unchanged.
      /// </summary>
      private LinearCutter FlankCutter(bool first)
      {
         LinearCutter cutter = new LinearCutter();
         if (base.IsNominal)
         {
            cutter = this.Worm.Generator.Cutter;
         }
         else
         {
            Worm modified = new Worm(this.Worm);
            modified.Thickness += first ? this.Cutter.FirstFlankAllowance : this.Cutter.SecondFlankAllowance;
            cutter = modified.Generator.Cutter;
         }
         return cutter;
      }
      protected override LinearCutter FirstFlankCutter
      {
         get
         {
            return FlankCutter( true );
         }
      }
      protected override LinearCutter SecondFlankCutter
      {
         get
         {
            return FlankCutter( false );
         }
      }
      #endregion

   }
}
