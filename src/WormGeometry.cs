using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
   /// <summary>
   /// Lays copies of one machined tooth along the worm axis, turn by turn and start by start.
   /// </summary>
   [Description("Worm Geometry")]
   public sealed class WormGeometry
   {
      #region Fields

      /// <summary>
      /// True only when iteration settings are given and their generator mode is on.
      /// </summary>
      private readonly bool useIterationSettings;
      private readonly WormGeometryIterationSet iterationSettings;
      private readonly double handSign;
      private Worm worm;
      private readonly List<PCD> teeth;
      #endregion

      #region Constructor
      public WormGeometry(Worm worm)
      {
         this.Worm = worm;
         this.handSign = worm.Hand == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
      }
      public WormGeometry(Worm worm, WormGeometryParameter parameters)
      {
         this.Worm = worm;
         this.handSign = worm.Hand == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
         if (parameters.WormGeometryIterationSettings != null)
         {
            this.iterationSettings = parameters.WormGeometryIterationSettings;
            if (this.iterationSettings.TeethGeneratorMode)
            {
               this.useIterationSettings = true;
            }
         }
      }
      /// <summary>
      /// Holds an already generated, ordered tooth list; only the generators use it.
      /// </summary>
      private WormGeometry(Worm worm, List<PCD> teeth)
      {
         this.Worm = worm;
         this.teeth = teeth;
         this.handSign = worm.Hand == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
      }
      #endregion

      #region Self

      public Worm Worm
      {
         get
         {
            return this.worm;
         }
         set
         {
            this.worm = value;
         }
      }

      public List<PCD> Teeth
      {
         get
         {
            return this.teeth;
         }
      }

      /// <summary>
      /// Whole turns only: count below the tooth count yields no teeth, and any remainder is
      /// dropped.
      /// </summary>
      public List<PCD> ToothGeneration(int count)
      {
         WormGeometry geometry;
         if (this.useIterationSettings)
         {
            geometry = GenerateWithIterationSettings(count, this.Worm);
         }
         else
         {
            geometry = GenerateNominal(count, this.Worm);
         }
         List<PCD> result = geometry.Teeth;
         return result;
      }

      /// <summary>
      /// Like the nominal path, but each tooth's angle adds its entry from ToothOffsets, which
      /// needs at least ToothCount entries.
      /// </summary>
      public WormGeometry GenerateWithIterationSettings(int count, Worm worm)
      {
         List<PCD> generated = new List<PCD>();
         WormTooth cutterTooth = new WormTooth(worm, this.iterationSettings);
         Machining whole = cutterTooth.WholeMachining();
         Machining firstFlank = cutterTooth.FirstFlankMachining();
         Machining secondFlank = cutterTooth.SecondFlankMachining();
         Machining firstReference = cutterTooth.FirstReferenceMachining();
         Machining secondReference = cutterTooth.SecondReferenceMachining();
         List<double> toothOffsets = this.iterationSettings.ToothOffsets;
         double pitchAngle = Constants.Pi * 2.0 / worm.ToothCount;
         // E.g. count 10 with 4 teeth gives 2 turns and 8 teeth.
         int turns = count / worm.ToothCount;

         DoubleRange range = new DoubleRange(0.0, turns);
         List<double> positions = range.GriddedValues(turns, false).ToList();
         // Turns run in parallel, so adding to the shared list is locked and the result is sorted
         // afterwards.
         ParallelExecution.Instance.ForEach<double>(positions, (position, state) =>
         {
            // Each turn moves one full lead along the axis.
            double shift = position * worm.Lead;
            double parameter = 0.0;
            IGeometryString wholeGeometry = whole.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString firstFlankGeometry = firstFlank.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString secondFlankGeometry = secondFlank.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString firstReferenceGeometry = firstReference.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString secondReferenceGeometry = secondReference.Sample(new double[] { parameter }).ElementAt(0);
            for (int i = 0; i < worm.ToothCount; i++)
            {
               // Angular place of tooth i within one turn; e.g. 4 teeth give steps of π/2.
               double angle = pitchAngle * i
                              + toothOffsets[i];
               // Angle as a share of a turn times lead; e.g. a quarter turn at lead 8 gives 2.
               double axial = angle / (Constants.Pi * 2.0)
                              * worm.Lead;
               // Hand sign flips the axial direction for left-hand worms.
               double z = (axial + shift)
                          * this.handSign;
               Point3 offset = new Point3(0.0, 0.0, z);
               AffineTransform move = new AffineTransform(new Matrix4(ref offset));

               IGeometryString toothGeometry = GeometryString.Combine(wholeGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothFirstFlank = GeometryString.Combine(firstFlankGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothSecondFlank = GeometryString.Combine(secondFlankGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothFirstReference = GeometryString.Combine(firstReferenceGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothSecondReference = GeometryString.Combine(secondReferenceGeometry.Curves.Select(curve => curve.Transform(move)));
               PCD simpleTooth = new PCD();
               Machining machining = new Machining(toothGeometry, cutterTooth.Positioning(parameter));
               simpleTooth.IT = cutterTooth.Positioning(parameter);
               simpleTooth.AT = toothGeometry;
               simpleTooth.RT = machining;
               simpleTooth.KT = toothFirstFlank;
               simpleTooth.CT = toothSecondFlank;
               simpleTooth.PT = 0;
               // The cast is exact because positions are whole-number turn indices.
               simpleTooth.NT = i + (int)position * cutterTooth.ToothCount;
               simpleTooth.XT = toothSecondReference;
               simpleTooth.FT = toothFirstReference;
               lock (generated)
               {
                  generated.Add(simpleTooth);
               }
            }
         }, true);

         List<PCD> ordered = generated.OrderBy(t => t.NT).ThenBy(t => t.PT).ToList();
         return new WormGeometry(worm, ordered);
      }

      /// <summary>
      /// Same layout as the iteration path, with evenly spaced teeth and no per-tooth offset.
      /// </summary>
      public WormGeometry GenerateNominal(int count, Worm worm)
      {
         List<PCD> generated = new List<PCD>();
         WormTooth cutterTooth = new WormTooth(worm);
         Machining whole = cutterTooth.WholeMachining();
         Machining firstFlank = cutterTooth.FirstFlankMachining();
         Machining secondFlank = cutterTooth.SecondFlankMachining();
         Machining firstReference = cutterTooth.FirstReferenceMachining();
         Machining secondReference = cutterTooth.SecondReferenceMachining();
         double pitchAngle = Constants.Pi * 2.0 / worm.ToothCount;
         int turns = count / worm.ToothCount;
         DoubleRange range = new DoubleRange(0.0, turns);
         List<double> positions = range.GriddedValues(turns, false).ToList();
         ParallelExecution.Instance.ForEach<double>(positions, (position, state) =>
         {
            double shift = position * worm.Lead;
            double parameter = 0.0;
            IGeometryString wholeGeometry = whole.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString firstFlankGeometry = firstFlank.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString secondFlankGeometry = secondFlank.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString firstReferenceGeometry = firstReference.Sample(new double[] { parameter }).ElementAt(0);
            IGeometryString secondReferenceGeometry = secondReference.Sample(new double[] { parameter }).ElementAt(0);
            for (int i = 0; i < worm.ToothCount; i++)
            {
               double angle = pitchAngle * i;
               double axial = angle / (Constants.Pi * 2.0)
                              * worm.Lead;
               // Position along Z; e.g. tooth 1 of 4, lead 8, turn 1 gives (2 + 8)·sign.
               double z = (axial + shift) * this.handSign;
               Point3 offset = new Point3(0.0, 0.0, z);
               AffineTransform move = new AffineTransform(new Matrix4(ref offset));

               IGeometryString toothGeometry = GeometryString.Combine(wholeGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothFirstFlank = GeometryString.Combine(firstFlankGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothSecondFlank = GeometryString.Combine(secondFlankGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothFirstReference = GeometryString.Combine(firstReferenceGeometry.Curves.Select(curve => curve.Transform(move)));
               IGeometryString toothSecondReference = GeometryString.Combine(secondReferenceGeometry.Curves.Select(curve => curve.Transform(move)));
               PCD simpleTooth = new PCD();
               Machining machining = new Machining(toothGeometry, cutterTooth.Positioning(parameter));
               simpleTooth.IT = cutterTooth.Positioning(parameter);
               simpleTooth.AT = toothGeometry;
               simpleTooth.RT = machining;
               simpleTooth.KT = toothFirstFlank;
               simpleTooth.CT = toothSecondFlank;
               simpleTooth.PT = 0;
               simpleTooth.NT = i + (int)position * cutterTooth.ToothCount;
               simpleTooth.XT = toothSecondReference;
               simpleTooth.FT = toothFirstReference;
               lock (generated)
               {
                  generated.Add(simpleTooth);
               }
            }
         }, true);

         // Sorting restores a fixed order that the parallel loop does not give.
         List<PCD> ordered = generated.OrderBy(t => t.NT).ThenBy(t => t.PT).ToList();
         return new WormGeometry(worm, ordered);
      }

      #endregion
   }
}
