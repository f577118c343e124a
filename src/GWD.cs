/*
 * Bundles a gear point of interest with its matching shaver point and a precomputed error distance
 * for display. The shaver radius and coordinates are read through the stored shaver point on every
 * access rather than kept separately, and the gear point is the only property listed as read-only.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Shaver Point of Interest")]
    public sealed class GWD : HDV
    {
        readonly HWD ZKU;
        QZP SKU;
        readonly double MQU;

        /// <summary>
        /// QZP is a value type, so the point passed by reference is copied into SKU, and later
        /// changes to the caller's variable do not reach this object.
        /// </summary>
        public GWD(HWD P, in QZP TT, double GT)
        {
            ZKU = P;
            SKU = TT;
            MQU = GT;
        }

        [ExpandableProperty("Point of Interest on the Gear")]
        public HWD WRJT => ZKU;

        [SFL("Shaver Radius", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double ARJT => SKU.YT();

        [System.ComponentModel.Description(
            "The distance between the point of interest on the input gear and the corresponding point on the real shaved gear.")]
        [SFL("Error", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double YRJT => MQU;

        public double QOA => SKU.QOA;

        public double ROA => SKU.ROA;

        [SFL("Shaver Z Plane", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double IOA => SKU.IOA;


        /// <inheritdoc />
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
              yield return () => WRJT;
            }
        }

        public override string Name => "Point of Interest on the Shaver";
    }
}
