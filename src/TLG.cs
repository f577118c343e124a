using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public abstract partial class TLG
    {
        // The readable names of the rating (CylindricalMesh).
        public BLG Properties => PKGT;

        public CylindricalGearSingleFlankRating Pinion => ZKGT;

        public CylindricalGearSingleFlankRating Wheel => SKGT;

        /// <summary>Source of the face load factor, which the tooth root stresses come from.</summary>
        public string FaceLoadingModel => TRV;

        /// <summary>A mesh whose teeth come into contact: a positive transverse contact ratio.</summary>
        public bool IsValid => FYGT > 0;

        /// <summary>Roll distance of the pinion at a position on the line of action (given as its own).</summary>
        public double PsiEnd(double position) => position;

        /// <summary>Roll distance of the wheel at a position on the line of action given as the pinion's.</summary>
        public double PsiStart(double position) => NUUT(position);

        /// <summary>
        /// Flash temperature at a line-of-action position. The optional arguments let callers
        /// override inputs.
        /// </summary>
        public abstract double QQV(double P, double? TT = null, double? GT = null);
        public abstract double RQV { get; }
        public abstract double KQV { get; }
        /// <summary>
        /// Load Sharing Factor
        /// </summary>
        public abstract double IQV(double P);
        /// <summary>
        /// Dynamic Factor
        /// </summary>
        protected abstract double PQV();
        /// <summary>
        /// Mean Friction Coefficient
        /// </summary>
        [SFL("Mean Coefficient Of Friction Calculated Constant - Flash Temperature Method", "&mu;<sub>m flmax</sub>", MeasurementType.SpecificNumber)]
        public abstract double NQV { get; }
        /// <summary>
        /// Friction Coefficient at Line of Action
        /// </summary>
        protected abstract double OQV(double P);
        /// <summary>
        /// These six values feed the slide-to-roll ratios. SR = 2·sliding/rolling, taken at the
        /// start of active profile, the end of active profile and the pitch point.
        /// </summary>
        public abstract double LQV { get; }
        public abstract double WQV { get; }
        public abstract double YQV { get; }
        public abstract double BQV { get; }
        public abstract double ZQV { get; }
        public abstract double SQV { get; }
        /// <summary>
        /// Builds the scuffing result record for one contact point. It is used for every entry in
        /// the result lists.
        /// </summary>
        public abstract FVG HRV(EVG P);
        /// <summary>
        /// Face Load Factor Values (Standard Calcs)
        /// </summary>
        protected abstract double URV();
        [SFL("Transverse Load Factor (Contact)", "K<sub>H&alpha;</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public abstract double MRV { get; }
        /// <summary>
        /// Controls whether the sorted result lists are reported.
        /// </summary>
        public abstract bool ERV { get; }
    }
}
