/*
 * Holds the ISO/TR 14179-1 coefficient-of-friction constants as an editable record: either a
 * constant C1 or a table of C1 against load intensity, three exponents, and limits on pitch-line
 * velocity and load intensity. Each Overridable getter writes its default and the shared Source
 * text as the calculated value before it returns the field. Each setter ends by calling OnChanged.
 * XKMT is where C1 is evaluated: it reads TKMT to choose between the constant and the table.
 * invalidReportableProperties follows the same choice, plus the clip flag.
 */
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("ISO/TR 14179-1:2001 Coefficient Of Friction Constants")]
    public sealed class CSG : WGW
    {
        /// <summary>
        /// Default C1. It is the calculated value of UKMT and also the value that fills the
        /// fallback lookup table.
        /// </summary>
        private const double DefaultC1 = 3.239;
        [BJV("ISO14179C1SpecificationMethod")]
        private ISO14179Part1ConstantC1SpecificationMethod c1SpecificationMethod;
        [BJV("LoadIntensityFactorVsC1LookupTable")]
        private CEN c1LookupTable;
        [BJV("Iso14179CoefficientOfFrictionConstantC1")]
        private Overridable<double> constantC1 = new Overridable<double>();
        [BJV("Iso14179CoefficientOfFrictionLoadIntesityExponent")]
        private Overridable<double> loadIntensityExponent = new Overridable<double>();
        [BJV("Iso14179CoefficientOfFrictionPitchLineVelocityExponent")]
        private Overridable<double> pitchLineVelocityExponent = new Overridable<double>();
        [BJV("Iso14179CoefficientOfFrictionKinematicOilViscosityExponent")]
        private Overridable<double> oilViscosityExponent = new Overridable<double>();
        [BJV("ClipPitchLineVelocityAndLoadIntensityToValidRanges")]
        private bool clipToValidRanges;
        [BJV("MinimumPitchLineVelocity")]
        private Overridable<double> minimumPitchLineVelocity = new Overridable<double>();
        [BJV("MaximumPitchLineVelocity")]
        private Overridable<double> maximumPitchLineVelocity = new Overridable<double>();
        [BJV("MinimumLoadIntensity")]
        private Overridable<double> minimumLoadIntensity = new Overridable<double>();
        [BJV("MaximumLoadIntensity")]
        private Overridable<double> maximumLoadIntensity = new Overridable<double>();

        [System.Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public CSG() { }

        public CSG(CSG other) : base(other) { }

        /// <summary>
        /// One shared text, passed to SetCalculatedValue along with every default in this class.
        /// </summary>
        private static readonly TranslatableString0Parameters Source =
            (TranslatableString0Parameters)"From ISO/TR 14179-1:2001";

        [SFL("C1 Specification Method", new UVL[] { (UVL)304 })]
        public ISO14179Part1ConstantC1SpecificationMethod TKMT
        {
            get
            {
                // When WOL.CT is false for (UVL)304, the stored field is ignored and Constant is
                // reported. This also sends XKMT down its constant branch.
                if (!WOL.CT((UVL)304)) return ISO14179Part1ConstantC1SpecificationMethod.Constant;
                return c1SpecificationMethod;
            }
            set
            {
                // Assigning the current value returns early, so OnChanged is raised only when the
                // value actually changes.
                if (c1SpecificationMethod == value) return;
                c1SpecificationMethod = value;
                OnChanged();
            }
        }

        private CEN C1LookupTable
        {
            get
            {
                // A table with fewer than two points is treated like a missing one and rebuilt.
                // The rebuild does not raise OnChanged.
                if (c1LookupTable == null || c1LookupTable.Count < 2)
                {
                    c1LookupTable = new CEN();
                    // Each gridded value between 0 and 1 is passed to FGO with DefaultC1, so the
                    // fallback table carries the same C1 at every load intensity.
                    foreach (var loadIntensity in new DoubleRange(0, 1).GriddedValues(10))
                        c1LookupTable.FGO(loadIntensity, DefaultC1);
                }
                return c1LookupTable;
            }
            set
            {
                // There is no equality check here, unlike TKMT, so every assignment raises
                // OnChanged.
                c1LookupTable = value;
                OnChanged();
            }
        }

        [SFL("C1 Lookup Table", new UVL[] { (UVL)304 })]
        [Description("")]
        public KVP DKMT
        {
            get
            {
                // The table is read through C1LookupTable, so a missing or short table is rebuilt
                // before the axis labels are set on it.
                var table = C1LookupTable;
                table.TSDG = SCV.MU; // "K" as used in ISO/TR 14179-1:2001
                table.MPUG = "Load Intensity (K)";
                table.JPUG = SCV.VU; // C1
                table.EPUG = "C1";
                return new KVP(table, false, false, true, null);
            }
            set
            {
                // A null wrapper, or a wrapper without a table, is ignored: the current table
                // stays and no change is raised.
                if (value == null || value.KWDG == null) return;
                // This goes through the private setter so that OnChanged fires. A table with fewer
                // than two points will be replaced by the flat default on the next read.
                C1LookupTable = value.KWDG;
            }
        }

        [SFL("Constant C1", "C<sub>1</sub>", MeasurementType.MeasurementTypeDimensionless, new UVL[] { }, PropertyTraits = PropertyTraits.NeverShow)]
        public Overridable<double> UKMT
        {
            get
            {
                // The calculated value is written again on every read, including on an Overridable
                // that was just assigned through the setter.
                constantC1.SetCalculatedValue(DefaultC1, Source.ToString());
                return constantC1;
            }
            set
            {
                // The field is replaced and OnChanged raised only when TRGT returns true for the
                // old and new objects.
                if (OverridableBase<double>.TRGT(constantC1, value))
                {
                    constantC1 = value;
                    OnChanged();
                }
            }
        }

        [SFL("Oil Viscosity Exponent", "j", MeasurementType.MeasurementTypeDimensionless, new UVL[] { }, PropertyTraits = PropertyTraits.NeverShow)]
        public Overridable<double> MKMT
        {
            get
            {
                oilViscosityExponent.SetCalculatedValue(-0.223, Source.ToString());
                return oilViscosityExponent;
            }
            set
            {
                if (OverridableBase<double>.TRGT(oilViscosityExponent, value))
                {
                    oilViscosityExponent = value;
                    OnChanged();
                }
            }
        }

        [SFL("Load Intensity Exponent", "g", MeasurementType.MeasurementTypeDimensionless, new UVL[] { }, PropertyTraits = PropertyTraits.NeverShow)]
        public Overridable<double> EKMT
        {
            get
            {
                loadIntensityExponent.SetCalculatedValue(-0.4, Source.ToString());
                return loadIntensityExponent;
            }
            set
            {
                if (OverridableBase<double>.TRGT(loadIntensityExponent, value))
                {
                    loadIntensityExponent = value;
                    OnChanged();
                }
            }
        }

        [SFL("Pitch Line Velocity Exponent", "h", MeasurementType.MeasurementTypeDimensionless, new UVL[] { }, PropertyTraits = PropertyTraits.NeverShow)]
        public Overridable<double> JKMT
        {
            get
            {
                pitchLineVelocityExponent.SetCalculatedValue(0.7, Source.ToString());
                return pitchLineVelocityExponent;
            }
            set
            {
                if (OverridableBase<double>.TRGT(pitchLineVelocityExponent, value))
                {
                    pitchLineVelocityExponent = value;
                    OnChanged();
                }
            }
        }

        [SFL("Clip Pitch Line Velocity And Load Intensity To Valid Ranges?", new UVL[] { (UVL)304 })]
        [Description("The extract from the standard states: If the pitch line velocity, V, is 2 m/s < V <= 25 m/s and the K-factor is 1.4 N/mm^2 < K <= 14 N/mm^2, then the mesh coefficient of friction, fm, can estimated using the presented equation. Outside these limits, the values for fm must be determined by experience.\r\nAdditionally, it is clear that the AGMA 6123-C16 example doesn't clip to valid ranges during its calculation")]
        public bool QKMT
        {
            get
            {
                return clipToValidRanges;
            }
            set
            {
                // This always raises OnChanged, even when the flag is unchanged.
                clipToValidRanges = value;
                OnChanged();
            }
        }

        [SFL("Minimum Pitch Line Velocity", MeasurementType.MeasurementTypeVelocity, new UVL[] { (UVL)304 })]
        public Overridable<double> RKMT
        {
            get
            {
                // 2 m/s, the lower velocity bound quoted in the description of QKMT.
                minimumPitchLineVelocity.SetCalculatedValue(2, Source.ToString());
                return minimumPitchLineVelocity;
            }
            set
            {
                // Unlike UKMT and the exponents, the range setters skip the TRGT comparison; they
                // always replace the field and raise OnChanged.
                minimumPitchLineVelocity = value;
                OnChanged();
            }
        }

        [SFL("Maximum Pitch Line Velocity", MeasurementType.MeasurementTypeVelocity, new UVL[] { (UVL)304 })]
        public Overridable<double> KKMT
        {
            get
            {
                maximumPitchLineVelocity.SetCalculatedValue(25, Source.ToString());
                return maximumPitchLineVelocity;
            }
            set
            {
                maximumPitchLineVelocity = value;
                OnChanged();
            }
        }

        [SFL("Minimum Load Intensity", MeasurementType.MeasurementTypeLoadIntesity, new UVL[] { (UVL)304 })]
        public Overridable<double> CKMT
        {
            get
            {
                // 1.4 N/mm² in SI units: 1.4 × 10^6 mm²/m² gives 1,400,000 N/m².
                minimumLoadIntensity.SetCalculatedValue(1400000, Source.ToString());
                return minimumLoadIntensity;
            }
            set
            {
                minimumLoadIntensity = value;
                OnChanged();
            }
        }

        [SFL("Maximum Load Intensity", MeasurementType.MeasurementTypeLoadIntesity, new UVL[] { (UVL)304 })]
        public Overridable<double> FKMT
        {
            get
            {
                // 14 N/mm² in SI units, which is 14,000,000 N/m².
                maximumLoadIntensity.SetCalculatedValue(14000000, Source.ToString());
                return maximumLoadIntensity;
            }
            set
            {
                maximumLoadIntensity = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Returns C1 at the given load intensity, and its slope there through gradient.
        /// </summary>
        public double XKMT(double loadIntensity, out double gradient)
        {
            // The choice is driven by TKMT, not the stored field, so the WOL.CT gate applies here
            // as well.
            switch (TKMT)
            {
                case ISO14179Part1ConstantC1SpecificationMethod.Constant:
                    // A constant C1 has zero slope with respect to load intensity.
                    gradient = 0;
                    // Reading UKMT writes the DefaultC1 calculated value onto it first.
                    return OverridableBase<double>.TGUG(UKMT);

                case ISO14179Part1ConstantC1SpecificationMethod.FunctionOfLoadIntensity:
                    // The table is interpolated with Clip extrapolation for loads beyond its ends,
                    // and XPUG fills in gradient.
                    return C1LookupTable.XPUG(loadIntensity, MathUtility.ExtrapolationOptions.Clip, out gradient);

                default:
                    // Any other enum value throws the exception built by JMV.EG.
                    throw JMV.EG(TKMT);
            }
        }

        /// <summary>
        /// Extends the base list with the C1 property of whichever method is not selected and, when
        /// QKMT is false, the four limits.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                // For example, with TKMT set to FunctionOfLoadIntensity, UKMT is yielded and DKMT
                // is not.
                if (TKMT != ISO14179Part1ConstantC1SpecificationMethod.Constant)
                    yield return () => UKMT;
                if (TKMT != ISO14179Part1ConstantC1SpecificationMethod.FunctionOfLoadIntensity)
                    yield return () => DKMT;
                if (!QKMT)
                {
                    yield return () => RKMT;
                    yield return () => KKMT;
                    yield return () => CKMT;
                    yield return () => FKMT;
                }
            }
        }
    }
}
