/*
 * Holds a list of KRD segments plus a z plane value, keeping the plane within half of RIV.JRV
 * either side of zero and notifying on change. The segment list, settings and RIV come from the
 * OQD base, and this class supplies segment creation, the range and a display name built from the
 * plane.
 */
namespace CALLEMEX
{
    using CALLEMEX.MathUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Utility;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [TUL, Description("Micro Geometry Inputs (Profile)")]
    public sealed class VQD : OQD<KRD>
    {
        [BJV("ZPlane")] private double zPlane;

        public VQD(List<KRD> items, double plane, KGM settings) : base(items, settings)
        {
            // Sets the plane through the property so clipping and notification apply; clipping
            // happens only if RIV is already set.
            this.JUET = plane;
        }

        public VQD(DRD source) : base(source)
        {
        }

        [SFL("Z Plane", MeasurementType.Length, new UVL[0])]
        public double JUET
        {
            get
            {
                return this.zPlane;
            }
            set
            {
                // An equal value returns without notifying, so repeated sets raise no change
                // event.
                if (this.zPlane != value)
                {
                    if (this.RIV != null)
                    {
                        // With RIV.JRV of 10, a value of 7 is stored as 5 and -8 as -5.
                        this.zPlane = DoubleRange.Clip(value, (-this.RIV.JRV / 2.0), (this.RIV.JRV / 2.0));
                    }
                    else
                    {
                        this.zPlane = value;
                    }
                    base.onPropertyChanged();
                }
            }
        }

        [SFL("Profile Micro Geometry Range", MeasurementType.Length, new UVL[0])]
        public override DoubleRange WXV
        {
            get
            {
                return ALD.AHB(this.RIV);
            }
        }

        [SFL("Number of Profile Segments", new UVL[0])]
        public override int YXV
        {
            get
            {
                return base.YXV;
            }
            set
            {
                base.YXV = value;
            }
        }

        protected override KRD BXV(double start, double end, double value)
        {
            // The KRD constructor takes value second and end third, unlike this method's order.
            return new KRD(start, value, end, false, this.RIV);
        }

        public override string Name
        {
            get
            {
                return string.Format("Profile Micro Geometry at {0}", SCV.SD.TEQG(this.JUET, true));
            }
        }
    }
}
