/*
 * Holds one placed worm tooth as a plain set of properties: its geometry and machining pairing,
 * both flanks, both reference lines, its positioning transform and two sort keys. It contains no
 * logic. WormGeometry fills every property after construction, and ToString returns a fixed label.
 */
using System.ComponentModel;

namespace CALLEMEX
{
   [Description("Simple Tooth")]
   public sealed class PCD
   {
      #region Fields

      /// <summary>
      /// Pairs AT with a transform from a second Positioning(0) call, so in generated teeth it is a
      /// separate object from IT.
      /// </summary>
      private UNM machining;
      private GSM firstFlank;
      private GSM secondFlank;
      private GSM firstReference;
      private GSM secondReference;
      private GSM geometry;
      private KGE positioning;
      /// <summary>
      /// Tie-breaker after NT when sorting; both generators set it to 0.
      /// </summary>
      private int subOrder;
      /// <summary>
      /// Sort key: tooth index within a turn plus turn index times tooth count; PT breaks
      /// ties.
      /// </summary>
      private int order;
      #endregion

      #region Constructors
      /// <summary>
      /// Leaves every field null or zero and validates nothing, so a property read before the
      /// generator fills it returns null.
      /// </summary>
      public PCD()
      {
      }
      #endregion



      #region Properties
      public UNM RT
      {
         get
         {
            return this.machining;
         }
         set
         {
            this.machining = value;
         }
      }
      public GSM KT
      {
         get
         {
            return this.firstFlank;
         }
         set
         {
            this.firstFlank = value;
         }
      }
      public GSM CT
      {
         get
         {
            return this.secondFlank;
         }
         set
         {
            this.secondFlank = value;
         }
      }
      public GSM FT
      {
         get
         {
            return this.firstReference;
         }
         set
         {
            this.firstReference = value;
         }
      }
      public GSM XT
      {
         get
         {
            return this.secondReference;
         }
         set
         {
            this.secondReference = value;
         }
      }
      public GSM AT
      {
         get
         {
            return this.geometry;
         }
         set
         {
            this.geometry = value;
         }
      }
      public KGE IT
      {
         get
         {
            return this.positioning;
         }
         set
         {
            this.positioning = value;
         }
      }
      public int PT
      {
         get
         {
            return this.subOrder;
         }
         set
         {
            this.subOrder = value;
         }
      }
      public int NT
      {
         get
         {
            return this.order;
         }
         set
         {
            this.order = value;
         }
      }

      public override string ToString()
      {
         return "Simple Tooth";
      }
      #endregion
   }
}
