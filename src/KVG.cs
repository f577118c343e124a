/*
 * Scuffing row for ISO results. It backs the inherited flash and contact temperatures with its own
 * fields and adds approach, thermo-elastic and geometry factors. Labels, sorting and the shared
 * geometry all come from FVG unchanged.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Listing IComparable again does not change comparison, which still maps to the CompareTo
    /// inherited from FVG.
    /// </summary>
    [Description("ISO Scuffing Results Row")]
    public sealed class KVG : FVG, IComparable
    {
        private double flashTemperature;

        private double contactTemperature;

        private double approachFactor;

        private double thermoElasticFactor;

        private double geometryFactor;

        public KVG()
        {
        }

        [SFL("Flash Temperature", "&Theta;<sub>fl</sub>", MeasurementType.Temperature, new UVL[0])]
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

        [SFL("Contact Temperature", "&Theta;<sub>B</sub>", MeasurementType.Temperature, new UVL[0])]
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

        [SFL("Approach Factor", "X<sub>J</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double ESDT
        {
            get
            {
                return this.approachFactor;
            }
            set
            {
                this.approachFactor = value;
            }
        }

        /// <summary>
        /// This is the only factor here not tagged Dimensionless. Its attribute carries
        /// PressureViscosityCoefficient, unlike the approach and geometry factors.
        /// </summary>
        [SFL("Thermo-Elastic Factor", "X<sub>M</sub>", MeasurementType.PressureViscosityCoefficient, new UVL[0])]
        public double JSDT
        {
            get
            {
                return this.thermoElasticFactor;
            }
            set
            {
                this.thermoElasticFactor = value;
            }
        }

        [SFL("Geometry Factor", "X<sub>G</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double VUV
        {
            get
            {
                return this.geometryFactor;
            }
            set
            {
                this.geometryFactor = value;
            }
        }
    }
}
