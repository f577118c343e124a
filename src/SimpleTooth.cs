using System.ComponentModel;

namespace CALLEMEX
{
   /// <summary>
   /// Plain holder for one placed worm tooth and its flanks, references and machining; every member
   /// defaults to null or zero.
   /// </summary>
   [Description("Simple Tooth")]
   public sealed class SimpleTooth
   {
      #region Fields

      private Machining machining;
      private IGeometryString firstFlank;
      private IGeometryString secondFlank;
      private IGeometryString firstReference;
      private IGeometryString secondReference;
      private IGeometryString geometry;
      private TransformationMatrix positioning;
      private int subOrder;
      /// <summary>
      /// Sort key: tooth index within a turn plus turn index times tooth count; SubOrder breaks
      /// ties.
      /// </summary>
      private int order;
      #endregion

      #region Constructors
      public SimpleTooth()
      {
      }
      #endregion



      #region Properties
      public Machining Machining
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
      public IGeometryString FirstFlank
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
      public IGeometryString SecondFlank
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
      public IGeometryString FirstReference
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
      public IGeometryString SecondReference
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
      public IGeometryString Geometry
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
      public TransformationMatrix Positioning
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
      public int SubOrder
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
      public int Order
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
