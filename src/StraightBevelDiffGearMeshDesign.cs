using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Property;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Linq;
using System.Linq.Expressions;
using DesignStatus = CALLEMEX.HAL;
using ObjectGetter = CALLEMEX.GXL;

namespace CALLEMEX
{
    /// <summary>
    /// This mesh design is for straight bevel meshes used inside a differential.
    /// </summary>
    [Description("Straight Bevel Diff Gear Mesh Design")]
    public sealed class StraightBevelDiffGearMeshDesign : BevelDifferentialGearMeshDesign
    {
        /// <summary>
        /// NaN means no torque has been entered yet, so rating code has to handle the unset case.
        /// </summary>
        [SerializedName("PinionPerformanceTorque")] double pinionPerformanceTorque = double.NaN;

        internal StraightBevelDiffGearMeshDesign(StraightBevelDiffGear gearA, StraightBevelDiffGear gearB, int gearAIndex, int gearBIndex) : base(gearA, gearB, gearAIndex, gearBIndex) { }

        public StraightBevelDiffGearMeshDesign(StraightBevelDiffGearSet gearSet) : base(gearSet) { }

        static readonly TranslatableString0Parameters cannotFitIntoDifferential = "Gears cannot be fitted into a differential!";
        
        /// <summary>
        /// A read only list of the gears in this mesh.
        /// </summary>
        [NamedObjectList("Straight Bevel Diff Gears", Interleave = true)]
        [Browsable(false)]
        public new IReadOnlyList<StraightBevelDiffGear> Gears
        {
            [DebuggerHidden]
            get => base.Gears.Cast<StraightBevelDiffGear>().ToList();
        }
        
        /// <summary>
        /// A read only list of the meshed gears in this mesh.
        /// </summary>
        [NamedObjectList("Straight Bevel Diff Meshed Gears", Interleave = true)]
        [Browsable(false)]
        public new IReadOnlyList<StraightBevelDiffMeshedGear> MeshedGears
        {
            [DebuggerHidden]
            get => base.MeshedGears.Cast<StraightBevelDiffMeshedGear>().ToList();
        }


        //gear set
        
        /// <summary>
        /// The gear set that this mesh design is derived from.
        /// </summary>
        [ExpandableProperty("Straight Bevel Diff Gear Set")]
        [Browsable(false)]
        public new StraightBevelDiffGearSet GearSet
        {
            [DebuggerHidden]
            get => (StraightBevelDiffGearSet)base.GearSet;
        }

        //defined gears
        
        /// <summary>
        /// The first gear in this mesh.
        /// </summary>
        public new StraightBevelDiffGear GearA => (StraightBevelDiffGear)base.GearA;
        
        /// <summary>
        /// The second gear in this mesh.
        /// </summary>
        public new StraightBevelDiffGear GearB => (StraightBevelDiffGear)base.GearB;
        
        /// <summary>
        /// The meshed gear for the first gear in this mesh.
        /// </summary>
        public StraightBevelDiffMeshedGear MeshedGearA => (StraightBevelDiffMeshedGear)meshedGearA;

        /// <summary>
        /// The meshed gear for the second gear in this mesh.
        /// </summary>
        public StraightBevelDiffMeshedGear MeshedGearB => (StraightBevelDiffMeshedGear)meshedGearB;

        protected override void CreateMeshedGears()
        {
            // Both meshed gears are created in the straight bevel differential type, which is what
            // the MeshedGearA and MeshedGearB casts require.
            meshedGearA = new StraightBevelDiffMeshedGear(this, GearA);
            meshedGearB = new StraightBevelDiffMeshedGear(this, GearB);
        }

        
        /// <summary>
        /// The recommended gear to bearing line distance ratio.
        /// </summary>
        /// <remarks>
        /// See 'Passenger Car Drive Axle Design' by The Gleason Works for more details.
        /// </remarks>
        public double RecommendedGearToBearingLineDistanceRatio => 1.1;

        /// <summary>
        /// Returns whether or not the ratio between the outer pitch diameters
        /// of the two gears is between '2/3' and '1.5', following the Gleason guidelines.
        /// </summary>
        public override bool IsGearRatioWithinGuidelines
        {
            get
            {
                // Gear B's pitch diameter is divided by gear A's, so swapping the gears inverts
                // the ratio. The bounds are reciprocals of each other, so the result stays the
                // same either way.
                double ratio = MeshedGearB.OuterPitchDiameter / MeshedGearA.OuterPitchDiameter;
                // For example, diameters of 60 and 80 give 0.75, which lies within the range from
                // 0.667 to 1.5.
                DoubleRange bounds = new DoubleRange(2.0/3.0, 1.5);
                return bounds.ContainsDistance(ratio);
            }
        }


        /// <summary>
        /// Makes sure that the gears will fit into a differential.
        /// </summary>
        public void CheckFitsIntoDifferential(DesignStatus status) {
            int remainder;

            // Planet gears must be evenly spaced, so side gear teeth times side gear count must
            // divide exactly by the planet count. For example, 16 teeth with 2 side gears and 4
            // planets gives 32, remainder 0, so the gears fit; with 3 planets the remainder is 2
            // and an error is reported. This throws if there are zero planet gears.
            Math.DivRem(GearB.NumberOfTeeth * GearSet.NumberOfSideGears, GearSet.NumberOfPlanetGears, out remainder);

            // A nonzero remainder only adds an error to the status and does not stop the rest of
            // validation.
            if(remainder != 0) {
                StatusMessages.AddError(status, cannotFitIntoDifferential);
            }
        }

        /// <summary>
        /// Updates the validity message for this gear mesh.
        /// </summary>
        protected override void updateValidityMessage(DesignStatus status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            // The fit check runs before the base checks, so its error comes first in the status
            // even when stopOnFirstError is set.
            CheckFitsIntoDifferential(status);
            
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }


        public new StraightBevelDiffGearSet QTGT => GearSet;

        public new StraightBevelDiffMeshedGear EIGT => MeshedGearA;

        public new StraightBevelDiffMeshedGear QIGT => MeshedGearB;

        // The load distribution factor K_m the differential rating (SXG) takes: the mesh design's.
        public double ZUTT { get => LoadDistributionFactor; set => LoadDistributionFactor = value; }

        //Rating

        /// <summary>
        /// The performance torque for a single mesh.
        /// This performance torque is used in the rating of bevel 
        /// differential gears.
        /// It represents the maximum sustained loads.
        /// See 'Passenger Car Drive Axle Design' by the 
        /// Gleason Works for more information.
        /// </summary>
        [MeasuredProperty("Pinion Performance Torque", "T<sub>Per,max</sub>", MeasurementType.Torque)]
        [Description("The performance torque for a single mesh. This performance torque is used in the rating of bevel differential gears. It represents the maximum sustained loads. See 'Passenger Car Drive Axle Design' by the Gleason Works for more information.")]
        [Category("Rating")]
        public double PinionPerformanceTorque
        {
            get => pinionPerformanceTorque;
            set
            {
                pinionPerformanceTorque = value;
                // Setting the value marks the design as changed, so dependent results are
                // recalculated. This also happens when the same value is set again.
                MarkChanged();
            }
        }


        protected override IEnumerable<Expression<ObjectGetter>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // These rating results are listed as not applicable to this mesh, and they are
                // added after whatever the base class already excludes.
                yield return () => LoadDistributionFactor;
                yield return () => OverloadFactor;
            }
        }
    }
}
