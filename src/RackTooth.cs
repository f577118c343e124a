using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;

namespace CALLEMEX
{
   /// <summary>
   /// Base for tooth shapes built from two linear cutter flanks; flank lists are built lazily and
   /// cached, so they reflect the cutter and rack state at first access only.
   /// </summary>
   [Description("Rack Geometry")]
   public abstract class RackTooth
   {
      #region Fields

      /// <summary>
      /// Plus one for right hand, minus one for left; flips the screw pitch and the lead function's
      /// angle.
      /// </summary>
      protected double HandSign;
      protected bool IsNominal;
      protected RackCutter Cutter;
      /// <summary>
      /// Null until first requested; later rack or cutter changes are not picked up once filled.
      /// </summary>
      private List<IGeometryString> secondFlankTeeth;
      private List<IGeometryString> firstFlankTeeth;
      private readonly Rack rack;
      private readonly int toothCount;
      private readonly bool isLeftHand;
      private readonly double face;
      private HomogeneousCoordinate geo;

      #endregion

      protected abstract LinearCutter FirstFlankCutter { get; }
      protected abstract LinearCutter SecondFlankCutter { get; }

      #region Constructors

      /// <summary>
      /// Sets no rack, so any member that reads the rack fails for instances built this way.
      /// </summary>
      protected RackTooth(bool leftHand, double face, int toothCount)
      {
         this.isLeftHand = leftHand;
         this.HandSign = leftHand ? -1 : 1;
         this.face = face;
         this.toothCount = toothCount;
      }
      /// <summary>
      /// Nominal form: flanks come from the unmodified cutter, with no allowances applied.
      /// </summary>
      protected RackTooth(Rack rack)
      {
         this.rack = rack;
         this.isLeftHand = rack.Hand == Hand.Left;
         this.HandSign = this.IsLeftHand ? -1 : 1;
         this.toothCount = rack.ToothCount;
         this.face = rack.Lead;
         this.IsNominal = true;
      }
      /// <summary>
      /// Non-nominal form: the cutter supplies per-flank allowances that derived classes add to the
      /// thickness.
      /// </summary>
      protected RackTooth(Rack rack, RackCutter cutter)
      {
         this.rack = rack;
         this.isLeftHand = rack.Hand == Hand.Left;
         this.HandSign = this.IsLeftHand ? -1 : 1;
         this.toothCount = rack.ToothCount;
         this.face = rack.Lead;
         this.IsNominal = false;
         this.Cutter = cutter;
      }

      #endregion

      #region Self

      /// <summary>
      /// Combines first-flank teeth followed by second-flank teeth into one coordinate set.
      /// </summary>
      protected HomogeneousCoordinate BuildGeometry()
      {
         return new HomogeneousCoordinate(this.AllTeeth().ToArray());
      }
      /// <summary>
      /// Order matters: all first-flank teeth come before all second-flank teeth.
      /// </summary>
      public List<IGeometryString> AllTeeth()
      {
         List<IGeometryString> teeth = new List<IGeometryString>();
         teeth.AddRange(this.FirstFlankTeeth());
         teeth.AddRange(this.SecondFlankTeeth());
         return teeth;
      }
      /// <summary>
      /// Built once per instance; later calls return the same list object.
      /// </summary>
      protected List<IGeometryString> SecondFlankTeeth()
      {
         return this.secondFlankTeeth
                    ?? ( this.secondFlankTeeth = this.Shape( this.SecondFlankCurves(), false ) );
      }
      protected List<IGeometryString> FirstFlankTeeth()
      {
         return this.firstFlankTeeth
                    ?? ( this.firstFlankTeeth = this.Shape( this.FirstFlankCurves(), true ) );
      }

      /// <summary>
      /// Second-flank teeth are taken in reverse order so both flanks run the same way after the
      /// extra half-turn about Y mirrors the profile.
      /// </summary>
      private List<ParametricCurve> SecondFlankCurves()
      {
         List<ParametricCurve> curves = new List<ParametricCurve>();
         LinearCutter cutter = this.SecondFlankCutter;
         int count = cutter.Teeth.Count<IGeometryString>();
         // Pitch radius is tip radius less one addendum, e.g. tip diameter 60 and addendum 3 give
         // 27.
         double pitchRadius = (this.rack.TipDiameter - this.rack.Addendum * 2.0) / 2.0;
         AffineTransform shift;
         // Moves the profile a half pitch along X, e.g. module 2 gives 3.1416, with the opposite
         // sign to the first flank, so the two flanks sit on either side of the tooth.
         Point3 offset = new Point3( this.rack.Module * Constants.Pi / 2.0, pitchRadius, 0.0 );
         shift = new AffineTransform( new Matrix4( ref offset ) );
         for (int i = 0; i < count; i++)
         {
            ParametricCurve tooth = cutter.Teeth.ElementAt<IGeometryString>( count - i - 1 ) as ParametricCurve;
            AffineTransform turnX, turnY;
            ParametricCurve placed;
            EZP axis = new EZP(1.0, 0.0, 0.0);
            turnX = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            axis = EZP.BVOT;
            turnY = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            // Order of products: turn about X, then about Y, then shift; changing it moves the
            // flank to a different place.
            placed = tooth.Transform( AffineTransform.Product( AffineTransform.Product( shift, turnY ), turnX ) ) as ParametricCurve;
            curves.Add( placed );
         }
         return curves;
      }

      /// <summary>
      /// First flank: only a half-turn about X and a shift of minus half a pitch; the teeth keep
      /// their original order.
      /// </summary>
      private List<ParametricCurve> FirstFlankCurves()
      {
         List<ParametricCurve> curves = new List<ParametricCurve>();
         LinearCutter cutter = this.FirstFlankCutter;
         int count = cutter.Teeth.Count<IGeometryString>();
         double pitchRadius = (this.rack.TipDiameter - this.rack.Addendum * 2.0) / 2.0;
         AffineTransform shift;
         Point3 offset = new Point3( -this.rack.Module * Constants.Pi / 2.0, pitchRadius, 0.0 );
         shift = new AffineTransform( new Matrix4( ref offset ) );
         for (int i = 0; i < count; i++)
         {
            ParametricCurve tooth = cutter.Teeth.ElementAt<IGeometryString>( i ) as ParametricCurve;
            AffineTransform turnX;
            ParametricCurve placed;
            EZP axis = new EZP(1.0, 0.0, 0.0);
            turnX = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            placed = tooth.Transform( AffineTransform.Product( shift, turnX ) ) as ParametricCurve;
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
      public double Face
      {
         get
         {
            return this.face;
         }
      }
      public HomogeneousCoordinate Geo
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

      /// <summary>
      /// Axial share of one tooth; zero tooth count gives infinity or NaN.
      /// </summary>
      public double ToothWidth
      {
         get
         {
            return this.Face / this.ToothCount;
         }
      }

      /// <summary>
      /// Maps rack-plane curves to the worm according to the worm type; an unknown type throws.
      /// </summary>
      private List<IGeometryString> Shape( List<ParametricCurve> curves, bool first )
      {
         List<IGeometryString> shaped = new List<IGeometryString>();
         double sign = this.rack.Hand == Hand.Left ? -1 : 1;
         for (int i = 0; i < curves.Count; i++)
         {
            switch (this.rack.WormType)
            {
            // For ZA and ZI the X axis is stretched by 1/cos(lead angle), taking a normal-section
            // profile to the axial section; e.g. a 5 degree lead gives about 1.0038.
            case WormType.ZA:
            {
               ParametricCurve curve;
               Matrix4 scaling;
               AffineTransform stretch;
               IGeometryString result;
               curve = curves[i];
               scaling = Matrix4.Scaling( 1.0 / System.Math.Cos( this.rack.LeadAngle ), 1.0, 1.0 );
               stretch = new AffineTransform( scaling );
               result = curve.Transform( stretch );
               shaped.Add( result );
               break;
            }
            // For ZN the profile is rolled on the roll radius, then turned a quarter turn about Y,
            // with the direction set by hand.
            case WormType.ZN:
            {
               ParametricCurve rolled;
               AffineTransform turn;
               IGeometryString result;
               rolled = this.Roll( curves[i], first ) as ParametricCurve;
               EZP axis = EZP.BVOT;
               turn = new AffineTransform( new Matrix4( ref axis, sign * System.Math.PI / 2.0 ) );
               result = rolled.Transform( turn );
               shaped.Add( result );
               break;
            }
            case WormType.ZI:
            {
               ParametricCurve curve;
               Matrix4 scaling;
               AffineTransform stretch;
               IGeometryString result;
               curve = curves[i];
               scaling = Matrix4.Scaling( 1.0 / System.Math.Cos( this.rack.LeadAngle ), 1.0, 1.0 );
               stretch = new AffineTransform( scaling );
               result = curve.Transform( stretch );
               shaped.Add( result );
               break;
            }
            default:
               throw Errors.UnexpectedValue<WormType>( this.rack.WormType );
            }
         }
         return shaped;
      }

      /// <summary>
      /// The first flank is also moved back one tooth width along Z so it lines up with the second
      /// flank.
      /// </summary>
      private IGeometryString Roll( ParametricCurve curve, bool first )
      {
         double radius = this.rack.RollRadius;
         double halfWidth = this.rack.RollWidth / 2.0;
         IGeometryString rolled = GeometryOperations.Roll( curve, radius, halfWidth, first );

         if (first)
         {
            AffineTransform shift;
            IGeometryString shifted;
            Point3 offset = new Point3( 0.0, 0.0, -this.ToothWidth );

            shift = new AffineTransform( new Matrix4( ref offset ) );
            shifted = ( rolled as ParametricCurve ).Transform( shift );
            return shifted;
         }
         return rolled;
      }

      public List<IGeometryString> ReferenceLines( bool first )
      {
         return this.Shape( this.ReferenceCurves( first ), first );
      }

      /// <summary>
      /// Places the single reference line with the same transforms as the matching flank, so the
      /// line lines up with its flank.
      /// </summary>
      private List<ParametricCurve> ReferenceCurves( bool first )
      {
         List<ParametricCurve> curves = new List<ParametricCurve>();
         IGeometryString line = first ? this.FirstFlankCutter.ReferenceLine : this.SecondFlankCutter.ReferenceLine;
         double pitchRadius = (this.rack.TipDiameter - this.rack.Addendum * 2.0) / 2.0;
         AffineTransform firstShift, secondShift;
         Point3 offset = new Point3( -this.rack.Module * Constants.Pi / 2.0, pitchRadius, 0.0 );
         firstShift = new AffineTransform( new Matrix4( ref offset ) );
         offset = new Point3( this.rack.Module * Constants.Pi / 2.0, pitchRadius, 0.0 );
         secondShift = new AffineTransform( new Matrix4( ref offset ) );
         EZP axis;
         if (first)
         {
            ParametricCurve curve = line as ParametricCurve;
            axis = new EZP(1.0, 0.0, 0.0);
            AffineTransform turnX = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            ParametricCurve placed = curve.Transform( AffineTransform.Product( firstShift, turnX ) ) as ParametricCurve;
            curves.Add( placed );
         } else
         {
            ParametricCurve curve = line as ParametricCurve;
            axis = new EZP(1.0, 0.0, 0.0);
            AffineTransform turnX = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            axis = EZP.BVOT;
            AffineTransform turnY = new AffineTransform( new Matrix4( ref axis, System.Math.PI ) );
            ParametricCurve placed = curve.Transform( AffineTransform.Product( AffineTransform.Product( secondShift, turnY ), turnX ) ) as ParametricCurve;
            curves.Add( placed );
         }
         return curves;
      }

      /// <summary>
      /// Screw motion applied after the fixed orientation.
      /// </summary>
      protected virtual TransformationMatrix MachiningTransform()
      {
         return TransformationMatrix.Product( this.ScrewMotion(), this.Orientation() );
      }
      /// <summary>
      /// Quarter-turn about X, then about Y, both negative, to bring the rack frame into machine
      /// axes.
      /// </summary>
      protected AffineTransform Orientation()
      {
         AffineTransform first, second, result;
         EZP axis = EZP.BVOT;
         first = new AffineTransform( new Matrix4( ref axis, -Constants.Pi / 2.0 ) );
         axis = new EZP(1.0, 0.0, 0.0);
         second = new AffineTransform( new Matrix4( ref axis, -Constants.Pi / 2.0 ) );
         result = AffineTransform.Product( first, second );
         return result;
      }
      /// <summary>
      /// Screw about Z with pitch |Face|/2π per radian, signed by hand; e.g. lead 10 gives about
      /// 1.5915 per radian.
      /// </summary>
      protected TransformationMatrix ScrewMotion()
      {
         TransformationMatrix screw;
         EZP axis = EZP.ZVOT;
         screw = new TransformationMatrix( ref axis, new HGE( this.LeadFunction ), this.HandSign * System.Math.Abs( this.Face ) / 2.0 / Constants.Pi );
         return screw;
      }
      /// <summary>
      /// The angle is ignored here; derived classes may use it.
      /// </summary>
      public virtual TransformationMatrix Positioning( double angle )
      {
         return this.ScrewMotion();
      }
      public Machining WholeMachining()
      {
         Machining machining = new Machining( this.Geo, this.MachiningTransform() );
         return machining;
      }
      public Machining FirstFlankMachining()
      {
         Machining machining = new Machining( new HomogeneousCoordinate( this.FirstFlankTeeth() ), this.MachiningTransform() );
         return machining;
      }
      public Machining SecondFlankMachining()
      {
         Machining machining = new Machining( new HomogeneousCoordinate( this.SecondFlankTeeth() ), this.MachiningTransform() );
         return machining;
      }
      public Machining FirstReferenceMachining()
      {
         HomogeneousCoordinate lines = new HomogeneousCoordinate( this.ReferenceLines( true ) );
         Machining machining = new Machining( lines, this.MachiningTransform() );
         return machining;
      }
      public Machining SecondReferenceMachining()
      {
         HomogeneousCoordinate lines = new HomogeneousCoordinate( this.ReferenceLines( false ) );
         Machining machining = new Machining( lines, this.MachiningTransform() );
         return machining;
      }

      /// <summary>
      /// The lead parameter is the hand-signed angle itself; order selects the derivative.
      /// </summary>
      private double LeadFunction( double angle, int order )
      {
         return DGE.Identity.LT( this.HandSign * angle, order );
      }

      #endregion
   }
}
