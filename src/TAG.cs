/*
 * Rates one straight bevel differential gear for static bending only. Its safety factor and stress
 * are read from the first mesh rating. It takes the EIGT side when this gear is that rating's
 * GAGT, and the QIGT side otherwise. The life and time-to-fail properties throw when read, and
 * they are also yielded from invalidReportableProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using FailureModes = CALLEMEX.Materials.FailureModes;

namespace CALLEMEX
{
    [Description("Straight Bevel Diff Gear Rating")]
    public sealed class TAG : KOG
    {
        public TAG(StraightBevelDiffGear gear, GAG gearSetRating)
          : base(gear, gearSetRating)
        {
        }

        public TAG(XmlElement element, StraightBevelDiffGear gear, GAG gearSetRating)
          : base(gear, gearSetRating)
        {
            this.WHV(element);
        }

        protected override List<FailureModes> UDV => new List<FailureModes>()
    {
      FailureModes.StaticBending
    };

        public override CIP HEO(
          FailureModes failureMode,
          CALLEMEX.Gears.GearFlanks flank = CALLEMEX.Gears.GearFlanks.Worst,
          bool includeDetails = true)
        {
            // The flank and includeDetails arguments are not used on this path.
            if (failureMode == FailureModes.StaticBending)
            {
                CIP result = new CIP()
                {
                    ITT = YJG.GT(this, failureMode),
                    BIDG = this.PHV(failureMode)
                };
                // Only the first mesh is read, so the gear must have at least one mesh rating or
                // the index throws.
                SXG meshRating = (SXG)this.JTGT[0];
                // Reference identity picks the side: when this gear is GAGT it takes EIGT's OIGT,
                // and any other gear takes QIGT's.
                if (ReferenceEquals(this, meshRating.GAGT))
                    result.OVZ = meshRating.EIGT.OIGT;
                else
                    result.OVZ = meshRating.QIGT.OIGT;
                return result;
            }
            // Every other failure mode goes to the base rating.
            return base.HEO(failureMode, flank, includeDetails);
        }

        public override CIP HEO(
          JXG rating,
          FailureModes failureMode,
          CALLEMEX.Gears.GearFlanks flank = CALLEMEX.Gears.GearFlanks.Worst,
          bool includeDetails = true)
        {
            // Uses this gear's own static result only when IHV holds the mode, the rating's flank
            // equals the requested flank (Worst takes either), and AXGT is set. Every other case
            // goes to the base.
            return !this.IHV.Contains(failureMode) || (flank != CALLEMEX.Gears.GearFlanks.Worst && rating.DDGT.AYV != flank) || !rating.DDGT.AXGT ? base.HEO(rating, failureMode, flank, includeDetails) : ((XFG)this).HEO(failureMode, flank, includeDetails);
        }

        public override double TUV(JXG rating, FailureModes failureMode)
        {
            if (failureMode == FailureModes.StaticBending)
            {
                SXG meshRating = (SXG)this.JTGT[0];
                // Returns LIGT from the same side that HEO picks; the rating argument is ignored
                // for static bending.
                return !ReferenceEquals(this, meshRating.GAGT) ? meshRating.QIGT.LIGT : meshRating.EIGT.LIGT;
            }
            return base.TUV(rating, failureMode);
        }

        /// <summary>
        /// Every life and time-to-fail getter below throws InvalidOperationException on any read.
        /// </summary>
        [SFL("Cycles to Fail", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public override double CDV => throw new InvalidOperationException();

        [SFL("Cycles to Fail (Bending)", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public override double RDV => throw new InvalidOperationException();

        [SFL("Time to Fail (Bending)", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public override double FDV => throw new InvalidOperationException();

        [SFL("Cycles to Fail (Contact)", MeasurementType.Cycles, StringToDisplayIfNaN = "Not Rateable")]
        public override double KDV => throw new InvalidOperationException();

        [SFL("Time to Fail (Contact)", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public override double XDV => throw new InvalidOperationException();

        [SFL("Time to Fail", MeasurementType.Time, StringToDisplayIfNaN = "Not Rateable")]
        public override double ADV => throw new InvalidOperationException();

        [CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Straight Bevel Diff Gear")]
        [Browsable(false)]
        public StraightBevelDiffGear MFW => (StraightBevelDiffGear)base.MFW;

        public GAG QTGT => (GAG)base.QTGT;

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The base entries are yielded first, then the six throwing properties. Each yield
                // only builds an expression tree, which does not call the getter, so enumerating
                // this does not throw.
                foreach (Expression<GXL> e1 in base.invalidReportableProperties)
                    yield return e1;
                yield return () => (object)this.CDV;
                yield return () => (object)this.RDV;
                yield return () => (object)this.FDV;
                yield return () => (object)this.KDV;
                yield return () => (object)this.XDV;
                yield return () => (object)this.ADV;
            }
        }
    }
}
