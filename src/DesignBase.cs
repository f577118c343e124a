/*
 * Builds lazy sequences of property-getter expressions that name which design properties a report
 * should list as modified, driven by the design's flags and by the global cylindrical rating
 * method. Each iterator starts with an inherited base sequence and then appends conditional
 * entries. Because they are iterators, the flags and GearRatingSettings.Current are read only when
 * a caller enumerates the sequence, not when the method is called. A separate sequence supplies
 * three working diameters for reporting.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    public partial class DesignBase
    {
        #region Private Methods

        #region IEnumerable

        /// <summary>
        /// Yields the ignored-property expressions first, then the DIN-specific additions in a
        /// fixed order. RootFillet, TipRelief and RootRelief can each be yielded twice, once under
        /// CornerRelief and again when the feature reports IsUsed.
        /// </summary>
        private IEnumerable<Expression<PropertyGetter>> ReportDINModifications()
        {
            foreach (Expression<PropertyGetter> propertyExpression
                in this.ReportIgnoredProperties())
            {
                yield return propertyExpression;
            }

            if (!this.ReferenceProfileLinks)
            {
                yield return () => this.GearReference;
            }

            // ReliefRootDiameter is listed whenever the fit system is not DIN3967, and also under
            // DIN3967 when corner relief is on.
            if (this.Gear.FitSystem != GearFitSystems.DIN3967 || this.Gear.CornerRelief)
            {
                yield return () => this.ReliefRootDiameter;
            }

            if (this.IsRackDesign && this.StandardizeMachinedRack)
            {
                yield return () => this.ToolReference;
            }

            if (this.GearBodyRing.IsUsed)
            {
                yield return () => this.GearBodyRingThickness;
            }

            if (this.StandardizeMachinedProfileRadius)
            {
                yield return () => this.MachinedProfileRadius;
                yield return () => this.MachinedTipRadius;
                yield return () => this.MachinedRootRadius;
            }

            if (this.HasProfileShift)
            {
                // This is the reverse of the profile-shift report: here the profile active
                // diameter is listed only when gear profile diameters are in use.
                if (this.UseGearProfileDiameters)
                {
                    yield return () => this.GearProfileActiveDiameter;
                }

                // Exactly one of the root or X-ray active diameters is listed; for example, with
                // AGMA2101 selected, only GearRootActiveDiameter is yielded.
                if (GearRatingSettings.Current.CylindricalRatingMethod == CylindricalGearRatingMethods.AGMA2101)
                {
                    yield return () => this.GearRootActiveDiameter;
                }
                else
                {
                    yield return () => this.XrayLinesActiveDiameter;
                }
            }

            if (this.Gear.CornerRelief)
            {
                yield return () => this.RootFillet;
                yield return () => this.TipRelief;
                yield return () => this.RootRelief;
            }

            // TipRadius is listed if either standardization flag is set, or if the tip has no
            // radius value at all.
            if (this.StandardizedReferenceRadii || this.StandardizeMachinedProfileRadius || this.Tip.Radius is null)
            {
                yield return () => this.TipRadius;
            }

            if (this.RootFillet.IsUsed)
            {
                yield return () => this.RootFillet;
            }

            if (this.TipRelief.IsUsed)
            {
                yield return () => this.TipRelief;
            }

            if (this.RootRelief.IsUsed)
            {
                yield return () => this.RootRelief;
            }

            // AggregatePitchDiameterOffset is skipped only when FlankCount is 2 and the HasCount
            // check on Flanks with 1 also passes; failing either condition lists it.
            if (this.Gear.FlankCount != 2 || !CollectionUtility.HasCount(this.Gear.Flanks, 1))
            {
                yield return () => this.AggregatePitchDiameterOffset;
            }
        }

        /// <summary>
        /// Yields the base profile properties first. With gear profile diameters in use, it lists
        /// both the root and X-ray diameters without checking the rating method. Otherwise it lists
        /// the profile active diameter, plus one of the two, chosen by the rating method, when the
        /// design has profile shift.
        /// </summary>
        private IEnumerable<Expression<PropertyGetter>> ReportProfileShiftModifications()
        {
            foreach (Expression<PropertyGetter> propertyExpression
                in this.ReportProfileProperties())
            {
                yield return propertyExpression;
            }

            if (this.UseGearProfileDiameters)
            {
                yield return () => this.GearRootActiveDiameter;
                yield return () => this.XrayLinesActiveDiameter;
            }
            else
            {
                yield return () => this.GearProfileActiveDiameter;

                if (this.HasProfileShift)
                {
                    if (GearRatingSettings.Current.CylindricalRatingMethod == CylindricalGearRatingMethods.AGMA2101)
                    {
                        yield return () => this.GearRootActiveDiameter;
                    }
                    else
                    {
                        yield return () => this.XrayLinesActiveDiameter;
                    }
                }
            }
        }

        #endregion

        #region IEnumerable<DimensionValue>

        /// <summary>
        /// The values are read on each enumeration, so they show the working diameters at the
        /// moment the report is built.
        /// </summary>
        private IEnumerable<DimensionValue> GetReportableDimensions()
        {
            yield return this.WorkingProfileFormDiameter;
            yield return this.WorkingSlopeDiameter;
            yield return this.WorkingBaseDiameter;
        }

        #endregion

        #endregion
    }
}
