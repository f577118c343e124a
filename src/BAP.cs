using System;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Lubrication Detail: the lubricant of a gear set and how it is delivered.
    /// </summary>
    public class BAP : WGW
    {
        public BAP()
        {
        }

        public BAP(BAP source) : base(source)
        {
            CCDG = source.CCDG;
            JCDG = source.JCDG;
            QCDG = source.QCDG;
            RCDG = source.RCDG;
            TUMT = source.TUMT;
            SFDG = source.SFDG;
            LXDG = source.LXDG;
            FXDG = source.FXDG;
            OXDG = source.OXDG;
            ZXDG = source.ZXDG;
            QXDG = source.QXDG;
            HXDG = source.HXDG;
            KinematicViscosityAt100 = source.KinematicViscosityAt100;
            DensityAt15 = source.DensityAt15;
        }

        // Kinematic viscosity at 40°C in mm²/s: an ISO VG 100 oil, whose 100°C value is the 11 below.
        public double CCDG { get; set; } = 100.0;
        // FZG scuffing load stage (A/8.3/90): 12, as DIN 51517-3 asks of a CLP gear oil.
        public int JCDG { get; set; } = 12;
        // Micropitting failure load stage (FVA 54 GF-C/8.3/90) and that test's oil temperature, °C.
        public int QCDG { get; set; } = 9;
        public double RCDG { get; set; } = 90.0;
        // Lubricant factor X_L (ISO/TR 13989): 1 for a mineral oil.
        public double TUMT { get; set; } = 1.0;
        public bool SFDG { get; set; }
        public ISOLubricantType LXDG { get; set; }
        public LubricantDefinition FXDG { get; set; }
        public LubricantDelivery OXDG { get; set; }
        // The lubricant's kind for VDI 2736 (plastic gears): the default detail is an oil (its ISO VG 100
        // has no VDI 2736 viscosity class of its own), which sets the plastic mesh's μ and k_θ.
        [SFL("VDI 2736 Lubricant")]
        public VDI2736LubricantType ZXDG { get; set; } = VDI2736LubricantType.Oil;

        // How the bearings of the set are lubricated: a flinger or carrier raises the sump
        // parameter for tooth temperature (AGMA 925-A03).
        public BearingLubricationCondition QXDG { get; set; }

        // Relative change of the ISO/TR 14179-1 mesh coefficient of friction for this lubricant,
        // which divides the constant C1 by 1 + HXDG; 0 for the mineral oils the constants are
        // fitted to.
        public double HXDG { get; set; }

        /// <summary>
        /// Kinematic viscosity at 100°C in mm²/s; CCDG is the one at 40°C.
        /// </summary>
        [SFL("Kinematic Viscosity @100C", MeasurementType.KinematicViscosity)]
        public double KinematicViscosityAt100 { get; set; } = 11.0;

        /// <summary>
        /// Density at 15°C in kg/m³.
        /// </summary>
        [SFL("Density @15C", MeasurementType.Density)]
        public double DensityAt15 { get; set; } = 890.0;

        /// <summary>
        /// Kinematic viscosity in m²/s at a temperature in °C, by the Ubbelohde-Walther relation
        /// (ASTM D341) through the viscosities at 40°C and 100°C:
        /// log log(ν + 0.7) = A - B log T, ν in mm²/s, T in K.
        /// </summary>
        public double OCDG(double temperature)
        {
            double w40 = Math.Log10(Math.Log10(CCDG + 0.7));
            double w100 = Math.Log10(Math.Log10(KinematicViscosityAt100 + 0.7));
            double b = (w40 - w100) / (Math.Log10(373.15) - Math.Log10(313.15));
            double a = w40 + b * Math.Log10(313.15);
            double viscosity = Math.Pow(10.0, Math.Pow(10.0, a - b * Math.Log10(temperature + 273.15))) - 0.7;
            return viscosity * 1e-6;
        }

        /// <summary>
        /// Density in kg/m³ at a temperature in °C (ISO/TR 15144-1): 0.7 kg/m³ less for each
        /// degree above 15°C.
        /// </summary>
        public double SCDG(double temperature) => DensityAt15 - 0.7 * (temperature - 15.0);

        /// <summary>
        /// Dynamic viscosity in Pa s at a temperature in °C.
        /// </summary>
        public double UFDG(double temperature) => OCDG(temperature) * SCDG(temperature);

        /// <summary>
        /// Pressure-viscosity coefficient in m²/N at a temperature in °C (ISO/TR 15144-1): from the
        /// dynamic viscosity at 38°C in mPa s for the kind of oil, then
        /// α = α38 (1 + 516 (1 / (θ + 273) - 1 / 311)).
        /// </summary>
        public double FMMT(double temperature)
        {
            double viscosityAt38 = UFDG(38.0) * 1000.0;
            double alpha38 = LXDG == ISOLubricantType.PolyaGlycol
                ? 1.085e-8 * Math.Pow(viscosityAt38, 0.1445)
                : 2.657e-8 * Math.Pow(viscosityAt38, 0.1348);
            return alpha38 * (1.0 + 516.0 * (1.0 / (temperature + 273.0) - 1.0 / 311.0));
        }
    }
}
