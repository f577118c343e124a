/*
 * Scuffing row for AGMA results. It backs the inherited flash and contact temperatures with its
 * own fields and adds friction, velocity, Hertzian band and film-thickness values. Each value is
 * plain storage with no link between fields: setting the dimensionless central film thickness, for
 * example, does not update the dimensional one. Labels, sorting and the shared geometry come from
 * FVG.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// It does not list IComparable itself, yet it is still usable as IComparable through FVG's
    /// declaration and inherited CompareTo.
    /// </summary>
    [Description("AGMA  Scuffing Results Row")]
    public sealed class RVG : FVG
    {
        private double meanCoefficientOfFriction;

        private double flashTemperature;

        private double contactTemperature;

        private double slidingVelocity;

        private double pinionRollingVelocity;

        private double wheelRollingVelocity;

        /// <summary>
        /// The half-width of the contact band is tagged LargeDistance, as is USDT. FVG's inherited
        /// lengths use LengthShort.
        /// </summary>
        private double semiWidthOfHertzianContactBand;

        private double speedParameter;

        private double loadParameter;

        private double dimensionlessCentralFilmThickness;

        /// <summary>
        /// USDT and DSDT hold the central film thickness in dimensional and dimensionless form.
        /// Writing one leaves the other as it was.
        /// </summary>
        private double centralFilmThickness;

        private double specificFilmThickness;

        /// <summary>
        /// Leaves every value at 0. All results arrive later through the setters.
        /// </summary>
        public RVG()
        {
        }

        [SFL("Mean Coefficient Of Friction", "&mu;<sub>m</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double VQV
        {
            get
            {
                return this.meanCoefficientOfFriction;
            }
            set
            {
                this.meanCoefficientOfFriction = value;
            }
        }

        [SFL("Flash Temperature", "&theta;<sub>fl</sub>", MeasurementType.Temperature, new UVL[0])]
        public override double SEV
        {
            get
            {
                return this.flashTemperature;
            }
            set
            {
                this.flashTemperature = value;
            }
        }

        [SFL("Contact Temperature", "&theta;<sub>B</sub>", MeasurementType.Temperature, new UVL[0])]
        public override double HJV
        {
            get
            {
                return this.contactTemperature;
            }
            set
            {
                this.contactTemperature = value;
            }
        }

        [SFL("Sliding Velocity", "v<sub>s</sub>", MeasurementType.Velocity, new UVL[0])]
        public double BZDT
        {
            get
            {
                return this.slidingVelocity;
            }
            set
            {
                this.slidingVelocity = value;
            }
        }

        /// <summary>
        /// The pinion and wheel rolling velocities are stored apart from BZDT. Nothing here relates
        /// the sliding velocity to them.
        /// </summary>
        [SFL("Pinion Rolling Velocity", "v<sub>r1</sub>", MeasurementType.Velocity, new UVL[0])]
        public double ZZDT
        {
            get
            {
                return this.pinionRollingVelocity;
            }
            set
            {
                this.pinionRollingVelocity = value;
            }
        }

        [SFL("Wheel Rolling Velocity", "v<sub>r2</sub>", MeasurementType.Velocity, new UVL[0])]
        public double SZDT
        {
            get
            {
                return this.wheelRollingVelocity;
            }
            set
            {
                this.wheelRollingVelocity = value;
            }
        }

        [SFL("Semi Width Of Hertzian Contact Band", "b<sub>H</sub>", MeasurementType.LargeDistance, new UVL[0])]
        public double HSDT
        {
            get
            {
                return this.semiWidthOfHertzianContactBand;
            }
            set
            {
                this.semiWidthOfHertzianContactBand = value;
            }
        }

        /// <summary>
        /// The speed and load parameters share the symbols U and W with CVG's ZSDT and THUT. They
        /// are still separate values on a different row type.
        /// </summary>
        [SFL("Speed Parameter", "U", MeasurementType.Dimensionless, new UVL[0])]
        public double TSDT
        {
            get
            {
                return this.speedParameter;
            }
            set
            {
                this.speedParameter = value;
            }
        }

        [SFL("Load Parameter", "W", MeasurementType.Dimensionless, new UVL[0])]
        public double GSDT
        {
            get
            {
                return this.loadParameter;
            }
            set
            {
                this.loadParameter = value;
            }
        }

        [SFL("Dimensionless Central Film Thickness", "H<sub>c</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double DSDT
        {
            get
            {
                return this.dimensionlessCentralFilmThickness;
            }
            set
            {
                this.dimensionlessCentralFilmThickness = value;
            }
        }

        [SFL("Central Film Thickness", "h<sub>c</sub>", MeasurementType.LargeDistance, new UVL[0])]
        public double USDT
        {
            get
            {
                return this.centralFilmThickness;
            }
            set
            {
                this.centralFilmThickness = value;
            }
        }

        /// <summary>
        /// The specific film thickness is tagged Dimensionless. The cutoff wavelength in its label
        /// is not stored on the row.
        /// </summary>
        [SFL("Specific Film Thickness With Filter Cutoff Wave Length", "&lambda;<sub>2bH</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double MSDT
        {
            get
            {
                return this.specificFilmThickness;
            }
            set
            {
                this.specificFilmThickness = value;
            }
        }
    }
}
