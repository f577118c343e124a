/*
 * Subclass of RGM built from a ZMM, whose Description attributes label it as angular mesh
 * backlash. IOXT reads CT from the ZMM held in measuredRelativeValues. The four overridden
 * statistics pass every get and set straight to the base, so they keep the base behaviour and
 * differ only in the Description text attached to each property.
 */
using CALLEMEX.Utility.Property;
using System.ComponentModel;
namespace CALLEMEX
{
    [Description("Cylindrical Mesh Angular Backlash")]
    public sealed class QGM : RGM
    {
        public QGM(ZMM P) : base(P)
        {
        }
        public DZU IOXT
        {
            // The cast assumes measuredRelativeValues holds a ZMM; if it held another type, the
            // cast would throw InvalidCastException.
            get{ return ((ZMM)measuredRelativeValues).CT; }
        }
        [Description("The minimum angle a gear needs to be rotated so that the non working flanks come into contact given the working flanks are in contact.")]
        public override Overridable<double> Minimum
        {
            get
            {
                return base.Minimum;
            }
            set
            {
                base.Minimum = value;
            }
        }
        [Description("The angle a gear needs to be rotated so that the non working flanks come into contact given the working flanks are in contact.")]
        public override Overridable<double> Maximum
        {
            get
            {
                return base.Maximum;
            }
            set
            {
                base.Maximum = value;
            }
        }
        [Description("The average angle a gear needs to be rotated so that the non working flanks come into contact given the working flanks are in contact.")]
        public override Overridable<double> MeanAverage
        {
            get
            {
                return base.MeanAverage;
            }
            set
            {
                base.MeanAverage = value;
            }
        }
        [Description("The difference between the Maximum and Minimum values.")]
        public override Overridable<double> Spread
        {
            get
            {
                return base.Spread;
            }
            set
            {
                base.Spread = value;
            }
        }
    }
}
