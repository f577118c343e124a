/*
 * Builds the tooth profile of a rack-type cutter from two flank cutters that derived classes
 * supply. Each flank's curves are placed at an x offset of ±UBO·π/2 on the pitch radius, turned by
 * half turns, and then stretched according to worm type. Flank results are built once and cached,
 * so a derived constructor can assemble OG from AllTeeth after its own fields are ready. Each
 * public UNM accessor pairs one set of curves (the whole tooth, either flank, or either reference
 * line) with the same machining transform: a screw about Z signed by hand, combined with a fixed
 * orientation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;

namespace CALLEMEX
{
   [Description("Rack Geometry")]
   public abstract class RackTooth
   {
      #region Fields

      /// <summary>
      /// Hand sign: -1 for left hand and 1 otherwise. It signs the screw pitch in ScrewMotion and
      /// is passed to DGE in LeadFunction.
      /// </summary>
      protected double ET;
      /// <summary>
      /// True only when the object is built from the rack alone. WormTooth reads it to choose
      /// between the nominal flank cutter and one widened by allowances. The first constructor
      /// leaves it false.
      /// </summary>
      protected bool JT;
      /// <summary>
      /// Cutter settings from the two-argument rack constructor; null for the other constructors.
      /// </summary>
      protected EXD QT;
      /// <summary>
      /// Filled on the first request by SecondFlankTeeth and FirstFlankTeeth and never reset, so
      /// later changes to the rack or cutters do not reach them.
      /// </summary>
      private List<GSM> secondFlankTeeth;
      private List<GSM> firstFlankTeeth;
      private readonly NWD rack;
      private readonly int toothCount;
      private readonly bool isLeftHand;
      private readonly double face;
      /// <summary>
      /// Whole-tooth geometry exposed as OG. Nothing in this class sets it, so TD pairs the
      /// transform with whatever a derived class assigned, or null if it assigned nothing.
      /// </summary>
      private HHE geo;

      #endregion

      /// <summary>
      /// Cutters for the first and second flank. They are read on every call to the curve builders,
      /// so a derived getter may return a new object each time.
      /// </summary>
      protected abstract Proflare VT { get; }
      protected abstract Proflare LT { get; }

      #region Constructors

      /// <summary>
      /// Sets only hand, lead and tooth count. The rack stays null and JT stays false, while the
      /// curve builders and Shape read rack fields.
      /// </summary>
      protected RackTooth(bool leftHand, double face, int toothCount)
      {
         this.isLeftHand = leftHand;
         this.ET = leftHand ? -1 : 1;
         this.face = face;
         this.toothCount = toothCount;
      }
      protected RackTooth(NWD rack)
      {
         this.rack = rack;
         this.isLeftHand = rack.VKJT == Hand.Left;
         this.ET = this.IsLeftHand ? -1 : 1;
         this.toothCount = rack.TCJT;
         // Stored as an absolute value, so NG is never negative and the hand enters only through
         // ET.
         this.face = System.Math.Abs( rack.ECJT );
         this.JT = true;
      }
      protected RackTooth(NWD rack, EXD cutter)
      {
         this.rack = rack;
         this.isLeftHand = rack.VKJT == Hand.Left;
         this.ET = this.IsLeftHand ? -1 : 1;
         this.toothCount = rack.TCJT;
         this.face = System.Math.Abs( rack.ECJT );
         this.JT = false;
         this.QT = cutter;
      }

      #endregion

      #region Self

      /// <summary>
      /// Wraps the cached teeth of both flanks. A derived constructor calls this only once its own
      /// fields are set, because the flank cutters may depend on them.
      /// </summary>
      protected HHE QG()
      {
         return new HHE(this.AllTeeth().ToArray());
      }
      /// <summary>
      /// Returns a new list on each call, with first-flank curves before second-flank ones; the
      /// curves themselves come from the caches.
      /// </summary>
      public List<GSM> AllTeeth()
      {
         List<GSM> teeth = new List<GSM>();
         teeth.AddRange(this.FirstFlankTeeth());
         teeth.AddRange(this.SecondFlankTeeth());
         return teeth;
      }
      protected List<GSM> SecondFlankTeeth()
      {
         // The null-coalescing assignment builds each flank once. It takes no lock, so two threads
         // arriving at the same time may both build it.
         return this.secondFlankTeeth
                    ?? ( this.secondFlankTeeth = this.Shape( this.SecondFlankCurves(), false ) );
      }
      protected List<GSM> FirstFlankTeeth()
      {
         return this.firstFlankTeeth
                    ?? ( this.firstFlankTeeth = this.Shape( this.FirstFlankCurves(), true ) );
      }

      /// <summary>
      /// Walks the second cutter's curves in reverse, so the last input curve becomes the first
      /// output. Each curve is turned a half turn about BVOT and about X, then shifted by +UBO·π/2
      /// in x and by the pitch radius in y.
      /// </summary>
      private List<GSM> SecondFlankCurves()
      {
         List<GSM> curves = new List<GSM>();
         Proflare cutter = this.LT;
         int count = cutter.HX.Count<GSM>();
         // HWO less twice SDL, halved: HWO 40 and SDL 2.5 give (40 − 5) / 2 = 17.5.
         double pitchRadius = (this.rack.HWO - this.rack.SDL * 2.0) / 2.0;
         WTE shift;
         QZP offset = new QZP( this.rack.UBO * Constants.Pi / 2.0, pitchRadius, 0.0 );
         shift = new WTE( new OOP( ref offset ) );
         for (int i = 0; i < count; i++)
         {
            GSM tooth = cutter.HX.ElementAt<GSM>( count - i - 1 );
            WTE turnX, turnY;
            GSM placed;
            EZP axis = new EZP(1.0, 0.0, 0.0);
            turnX = new WTE( new OOP( ref axis, System.Math.PI ) );
            axis = EZP.BVOT;
            turnY = new WTE( new OOP( ref axis, System.Math.PI ) );
            // The three transforms use the same nesting of KGE.XT as ReferenceCurves uses for the
            // second line, so a flank and its reference line stay aligned.
            placed = Moved( tooth, KGE.XT( KGE.XT( shift, turnY ), turnX ) );
            curves.Add( placed );
         }
         return curves;
      }

      /// <summary>
      /// Mirrors SecondFlankCurves, but keeps the curves in input order, applies only the half turn
      /// about X, and negates the x shift. For example, UBO 2 gives x = −3.1416 here against
      /// +3.1416 on the second flank.
      /// </summary>
      private List<GSM> FirstFlankCurves()
      {
         List<GSM> curves = new List<GSM>();
         Proflare cutter = this.VT;
         int count = cutter.HX.Count<GSM>();
         double pitchRadius = (this.rack.HWO - this.rack.SDL * 2.0) / 2.0;
         WTE shift;
         QZP offset = new QZP( -this.rack.UBO * Constants.Pi / 2.0, pitchRadius, 0.0 );
         shift = new WTE( new OOP( ref offset ) );
         for (int i = 0; i < count; i++)
         {
            GSM tooth = cutter.HX.ElementAt<GSM>( i );
            WTE turnX;
            GSM placed;
            EZP axis = new EZP(1.0, 0.0, 0.0);
            turnX = new WTE( new OOP( ref axis, System.Math.PI ) );
            placed = Moved( tooth, KGE.XT( shift, turnX ) );
            curves.Add( placed );
         }
         return curves;
      }

      #endregion

      #region Properties

      public int ToothCount
      {
         get
         {
            return this.toothCount;
         }
      }
      public bool IsLeftHand
      {
         get
         {
            return this.isLeftHand;
         }
      }
      public double NG
      {
         get
         {
            return this.face;
         }
      }
      public HHE OG
      {
         get
         {
            return this.geo;
         }
         set
         {
            this.geo = value;
         }
      }

      public double VG
      {
         get
         {
            return this.NG / this.ToothCount;
         }
      }

      /// <summary>
      /// Stretches every curve by worm type, with ZA and ZI using the same factor. An empty list
      /// comes back empty without the type being read; any other type throws from
      /// Errors.UnexpectedValue on the first curve.
      /// </summary>
      private List<GSM> Shape( List<GSM> curves, bool first )
      {
         List<GSM> shaped = new List<GSM>();
         for (int i = 0; i < curves.Count; i++)
         {
            switch (this.rack.GCJT)
            {
            case WormType.ZA:
            {
               GSM curve;
               OOP scaling;
               WTE stretch;
               GSM result;
               curve = curves[i];
               // Only the first of the twelve entries departs from the fixed pattern of 1s and 0s:
               // it is 1/cos(MCJT). For example, MCJT 0.1 rad gives 1/0.99500 ≈ 1.00502.
               scaling = new OOP( 1.0 / System.Math.Cos( this.rack.MCJT ), 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0 );
               stretch = new WTE( scaling );
               result = Moved( curve, stretch );
               shaped.Add( result );
               break;
            }
            case WormType.ZI:
            {
               GSM curve;
               OOP scaling;
               WTE stretch;
               GSM result;
               curve = curves[i];
               scaling = new OOP( 1.0 / System.Math.Cos( this.rack.MCJT ), 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0 );
               stretch = new WTE( scaling );
               result = Moved( curve, stretch );
               shaped.Add( result );
               break;
            }
            default:
               throw Errors.UnexpectedValue<WormType>( this.rack.GCJT );
            }
         }
         return shaped;
      }

      /// <summary>
      /// Applies the same stretch as the flanks, but to the cutter's single MainProfile curve, so
      /// the returned list always holds exactly one curve.
      /// </summary>
      public List<GSM> ReferenceLines( bool first )
      {
         return this.Shape( this.ReferenceCurves( first ), first );
      }

      /// <summary>
      /// The chosen branch repeats the matching flank builder's placement for a single curve, so
      /// the line lands where that flank's curves do.
      /// </summary>
      private List<GSM> ReferenceCurves( bool first )
      {
         List<GSM> curves = new List<GSM>();
         GSM line = first ? this.VT.MainProfile : this.LT.MainProfile;
         double pitchRadius = (this.rack.HWO - this.rack.SDL * 2.0) / 2.0;
         WTE firstShift, secondShift;
         QZP offset = new QZP( -this.rack.UBO * Constants.Pi / 2.0, pitchRadius, 0.0 );
         firstShift = new WTE( new OOP( ref offset ) );
         offset = new QZP( this.rack.UBO * Constants.Pi / 2.0, pitchRadius, 0.0 );
         secondShift = new WTE( new OOP( ref offset ) );
         EZP axis;
         if (first)
         {
            GSM curve = line;
            axis = new EZP(1.0, 0.0, 0.0);
            WTE turnX = new WTE( new OOP( ref axis, System.Math.PI ) );
            GSM placed = Moved( curve, KGE.XT( firstShift, turnX ) );
            curves.Add( placed );
         } else
         {
            GSM curve = line;
            axis = new EZP(1.0, 0.0, 0.0);
            WTE turnX = new WTE( new OOP( ref axis, System.Math.PI ) );
            axis = EZP.BVOT;
            WTE turnY = new WTE( new OOP( ref axis, System.Math.PI ) );
            GSM placed = Moved( curve, KGE.XT( KGE.XT( secondShift, turnY ), turnX ) );
            curves.Add( placed );
         }
         return curves;
      }

      /// <summary>
      /// RelievedHobTooth overrides this, replacing ScrewMotion with its relieved Positioning(0).
      /// </summary>
      protected virtual KGE MachiningTransform()
      {
         return KGE.XT( this.ScrewMotion(), this.Orientation() );
      }
      /// <summary>
      /// A fixed orientation built from two −π/2 turns, one about BVOT and one about the X axis; it
      /// does not depend on the rack.
      /// </summary>
      protected KGE Orientation()
      {
         WTE first, second;
         KGE result;
         EZP axis = EZP.BVOT;
         first = new WTE( new OOP( ref axis, -Constants.Pi / 2.0 ) );
         axis = new EZP(1.0, 0.0, 0.0);
         second = new WTE( new OOP( ref axis, -Constants.Pi / 2.0 ) );
         result = KGE.XT( first, second );
         return result;
      }
      /// <summary>
      /// Screw about Z with pitch |NG|/2π per radian, signed by hand; e.g. lead 10 gives about
      /// 1.5915 per radian.
      /// </summary>
      protected KGE ScrewMotion()
      {
         KGE screw;
         EZP axis = EZP.ZVOT;
         screw = new KGE( in axis, new HGE( this.LeadFunction ), this.ET * System.Math.Abs( this.NG ) / 2.0 / Constants.Pi );
         return screw;
      }
      /// <summary>
      /// The base version ignores angle and returns the screw motion; RelievedHobTooth adds an
      /// angle-dependent offset.
      /// </summary>
      public virtual KGE Positioning( double angle )
      {
         return this.ScrewMotion();
      }
      /// <summary>
      /// TD uses OG, GD and DD use the cached flanks, and UD and MD use the reference lines. All
      /// five share MachiningTransform, so an override changes all of them together.
      /// </summary>
      public UNM TD()
      {
         UNM machining = new UNM( this.OG, this.MachiningTransform() );
         return machining;
      }
      public UNM GD()
      {
         UNM machining = new UNM( new HHE( this.FirstFlankTeeth() ), this.MachiningTransform() );
         return machining;
      }
      public UNM DD()
      {
         UNM machining = new UNM( new HHE( this.SecondFlankTeeth() ), this.MachiningTransform() );
         return machining;
      }
      public UNM UD()
      {
         HHE lines = new HHE( this.ReferenceLines( true ) );
         UNM machining = new UNM( lines, this.MachiningTransform() );
         return machining;
      }
      public UNM MD()
      {
         HHE lines = new HHE( this.ReferenceLines( false ) );
         UNM machining = new UNM( lines, this.MachiningTransform() );
         return machining;
      }

      /// <summary>
      /// Passed to the screw as an HGE delegate. It takes an angle and an order and hands both,
      /// together with ET, to DGE.
      /// </summary>
      private double LeadFunction( double angle, int order )
      {
         return DGE.DG( this.ET, DGE.Identity ).LT( angle, order );
      }

      /// <summary>
      /// The curve with each of its basic pieces moved by the transform.
      /// </summary>
      private static GSM Moved( GSM curve, KGE transform )
      {
         return ESM.P( curve.UU.Select( piece => (GSM)piece.MP( transform ) ) );
      }

      #endregion
   }
}
