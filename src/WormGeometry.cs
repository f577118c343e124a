/*
 * Lays out a worm's teeth along its axis. A single WormTooth is built, and its five machining
 * views are evaluated once per turn at parameter 0. Copies are then translated in z for every
 * tooth of every whole turn, with the turns processed in parallel. JT picks either the
 * iteration-settings path, which adds a per-tooth angular correction, or the nominal path. Both
 * paths gather PCD objects under a lock, sort them by NT and then PT, and return a new YCD holding
 * the list; the calling YCD is left unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
   [Description("Worm Geometry")]
   public sealed class YCD
   {
      #region Fields

      /// <summary>
      /// True only when the two-argument constructor receives settings with CBET set. The other
      /// constructors leave it false and leave iterationSettings null.
      /// </summary>
      private readonly bool useIterationSettings;
      private readonly JXD iterationSettings;
      /// <summary>
      /// +1 for a right-hand worm and −1 for any other hand; it multiplies every tooth's z offset.
      /// </summary>
      private readonly double handSign;
      private JBD worm;
      /// <summary>
      /// Set only by the private constructor used for results, so it is null on instances created
      /// publicly.
      /// </summary>
      private readonly List<PCD> teeth;
      #endregion

      #region Constructor
      public YCD(JBD worm)
      {
         this.Worm = worm;
         this.handSign = worm.VKJT == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
      }
      public YCD(JBD worm, JID parameters)
      {
         this.Worm = worm;
         this.handSign = worm.VKJT == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
         if (parameters.ASET != null)
         {
            this.iterationSettings = parameters.ASET;
            if (this.iterationSettings.CBET)
            {
               this.useIterationSettings = true;
            }
         }
      }
      private YCD(JBD worm, List<PCD> teeth)
      {
         this.Worm = worm;
         this.teeth = teeth;
         this.handSign = worm.VKJT == Hand.Right ? 1 : -1;
         this.useIterationSettings = false;
      }
      #endregion

      #region Self

      public JBD Worm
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
      /// Returns the teeth of a freshly built YCD; this instance's own Teeth stays as it was.
      /// </summary>
      public List<PCD> JT(int count)
      {
         YCD geometry;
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

      public YCD GenerateWithIterationSettings(int count, JBD worm)
      {
         List<PCD> generated = new List<PCD>();
         // Passing the settings selects the WormTooth path that widens each flank by its
         // allowance.
         WormTooth cutterTooth = new WormTooth(worm, this.iterationSettings);
         UNM whole = cutterTooth.TD();
         UNM firstFlank = cutterTooth.GD();
         UNM secondFlank = cutterTooth.DD();
         UNM firstReference = cutterTooth.UD();
         UNM secondReference = cutterTooth.MD();
         // Indexed by tooth within a turn, so the list needs at least TCJT entries or the loop
         // throws ArgumentOutOfRangeException.
         List<double> toothOffsets = this.iterationSettings.MBET;
         double pitchAngle = Constants.Pi * 2.0 / worm.TCJT;
         // Integer division drops teeth beyond the last whole turn: count 10 with 4 teeth per turn
         // gives 2 turns.
         int turns = count / worm.TCJT;

         DoubleRange range = new DoubleRange(0.0, turns);
         List<double> positions = range.GriddedValues(turns, false).ToList();
         // Each grid position is one turn. Apart from the locked add, the body only reads shared
         // state.
         ParallelExecution.Instance.ForEach<double>(positions, (position, state) =>
         {
            double shift = position * cutterTooth.NG;
            double parameter = 0.0;
            // Each view is evaluated once per turn at parameter 0, and the result is reused for
            // every tooth of that turn.
            GSM wholeGeometry = whole.MT(new double[] { parameter }).ElementAt(0);
            GSM firstFlankGeometry = firstFlank.MT(new double[] { parameter }).ElementAt(0);
            GSM secondFlankGeometry = secondFlank.MT(new double[] { parameter }).ElementAt(0);
            GSM firstReferenceGeometry = firstReference.MT(new double[] { parameter }).ElementAt(0);
            GSM secondReferenceGeometry = secondReference.MT(new double[] { parameter }).ElementAt(0);
            for (int i = 0; i < worm.TCJT; i++)
            {
               // Nominal spacing plus the per-tooth correction in radians. For example, TCJT 4, i
               // 1 and an offset of 0.01 give π/2 + 0.01 ≈ 1.5808.
               double angle = pitchAngle * i
                              + toothOffsets[i];
               // Converts the angle to axial travel along one lead: 1.5808/2π of NG 20 is about
               // 5.03. Position 1 adds 20, so z ≈ 25.03 for a right hand.
               double axial = angle / (Constants.Pi * 2.0)
                              * cutterTooth.NG;
               double z = (axial + shift)
                          * this.handSign;
               QZP offset = new QZP(0.0, 0.0, z);
               WTE move = new WTE(new OOP(in offset));

               // All five views get the same pure z translation, so a tooth's flanks and reference
               // lines stay aligned with its geometry.
               GSM toothGeometry = ESM.P(wholeGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothFirstFlank = ESM.P(firstFlankGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothSecondFlank = ESM.P(secondFlankGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothFirstReference = ESM.P(firstReferenceGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothSecondReference = ESM.P(secondReferenceGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               PCD simpleTooth = new PCD();
               UNM machining = new UNM(toothGeometry, cutterTooth.Positioning(parameter));
               simpleTooth.IT = cutterTooth.Positioning(parameter);
               simpleTooth.AT = toothGeometry;
               simpleTooth.RT = machining;
               simpleTooth.KT = toothFirstFlank;
               simpleTooth.CT = toothSecondFlank;
               simpleTooth.PT = 0;
               // Gives each tooth a unique key: i 2 at position 1 with TCJT 4 gives 6. The cast
               // truncates the position to a whole turn.
               simpleTooth.NT = i + (int)position * worm.TCJT;
               simpleTooth.XT = toothSecondReference;
               simpleTooth.FT = toothFirstReference;
               // generated is a plain List shared by all parallel iterations, so adds must be
               // serialized. Arrival order still varies, hence the sort below.
               lock (generated)
               {
                  generated.Add(simpleTooth);
               }
            }
         }, true);

         // Restores a fixed order after the parallel loop. PT is always 0 here, so NT alone
         // decides.
         List<PCD> ordered = generated.OrderBy(t => t.NT).ThenBy(t => t.PT).ToList();
         return new YCD(worm, ordered);
      }

      /// <summary>
      /// Same layout as GenerateWithIterationSettings, but without per-tooth corrections or flank
      /// allowances; it never reads iterationSettings.
      /// </summary>
      public YCD GenerateNominal(int count, JBD worm)
      {
         List<PCD> generated = new List<PCD>();
         WormTooth cutterTooth = new WormTooth(worm);
         UNM whole = cutterTooth.TD();
         UNM firstFlank = cutterTooth.GD();
         UNM secondFlank = cutterTooth.DD();
         UNM firstReference = cutterTooth.UD();
         UNM secondReference = cutterTooth.MD();
         double pitchAngle = Constants.Pi * 2.0 / worm.TCJT;
         int turns = count / worm.TCJT;
         DoubleRange range = new DoubleRange(0.0, turns);
         List<double> positions = range.GriddedValues(turns, false).ToList();
         ParallelExecution.Instance.ForEach<double>(positions, (position, state) =>
         {
            double shift = position * cutterTooth.NG;
            double parameter = 0.0;
            GSM wholeGeometry = whole.MT(new double[] { parameter }).ElementAt(0);
            GSM firstFlankGeometry = firstFlank.MT(new double[] { parameter }).ElementAt(0);
            GSM secondFlankGeometry = secondFlank.MT(new double[] { parameter }).ElementAt(0);
            GSM firstReferenceGeometry = firstReference.MT(new double[] { parameter }).ElementAt(0);
            GSM secondReferenceGeometry = secondReference.MT(new double[] { parameter }).ElementAt(0);
            for (int i = 0; i < worm.TCJT; i++)
            {
               // Evenly spaced: TCJT 4 puts teeth at 0, π/2, π and 3π/2, each a quarter lead apart
               // in z.
               double angle = pitchAngle * i;
               double axial = angle / (Constants.Pi * 2.0)
                              * cutterTooth.NG;
               double z = (axial + shift) * this.handSign;
               QZP offset = new QZP(0.0, 0.0, z);
               WTE move = new WTE(new OOP(in offset));

               GSM toothGeometry = ESM.P(wholeGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothFirstFlank = ESM.P(firstFlankGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothSecondFlank = ESM.P(secondFlankGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothFirstReference = ESM.P(firstReferenceGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               GSM toothSecondReference = ESM.P(secondReferenceGeometry.UU.Select(curve => (GSM)curve.MP(move)));
               PCD simpleTooth = new PCD();
               UNM machining = new UNM(toothGeometry, cutterTooth.Positioning(parameter));
               simpleTooth.IT = cutterTooth.Positioning(parameter);
               simpleTooth.AT = toothGeometry;
               simpleTooth.RT = machining;
               simpleTooth.KT = toothFirstFlank;
               simpleTooth.CT = toothSecondFlank;
               simpleTooth.PT = 0;
               simpleTooth.NT = i + (int)position * worm.TCJT;
               simpleTooth.XT = toothSecondReference;
               simpleTooth.FT = toothFirstReference;
               lock (generated)
               {
                  generated.Add(simpleTooth);
               }
            }
         }, true);

         List<PCD> ordered = generated.OrderBy(t => t.NT).ThenBy(t => t.PT).ToList();
         return new YCD(worm, ordered);
      }

      #endregion
   }
}
