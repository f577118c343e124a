/*
 * Rates one flank of a cylindrical gear mesh by pairing a pinion rating (ZKGT) and a wheel rating
 * (SKGT) under the mesh input PKGT. Most properties forward to PKGT or combine the two gear
 * ratings: loads take the larger gear's value, the elastic terms mix both materials, and
 * line-of-action positions come from the gears' DGTT values and the operating pressure angle.
 * Subclasses supply the abstract flash temperature, load sharing, friction, dynamic factor and
 * face load factor members, which are sampled at EVG points to find the hottest position and to
 * fill the scuffing tables. Costly results are stored in Cache under string keys, so each key must
 * stay distinct. updateStatus runs the scope checks and then merges both gears' statuses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [System.ComponentModel.DescriptionAttribute(@"Cylindrical Mesh Single Flank Rating")]
    public abstract partial class TLG : CALLEMEX.QFG, CALLEMEX.HHV
    {
        /// <summary>
        /// Passes the mesh input P, the same BLG type that PKGT returns, to the base class; the
        /// forwarding properties below read it back through PKGT.
        /// </summary>
        protected TLG(CALLEMEX.BLG P) : base(P)
        {
        }

        /// <summary>
        /// Public because updateStatus sets it as the category text of the contact ratio check.
        /// </summary>
        public static readonly TranslatableString0Parameters GeometryScope = "Geometry Scope";
        private static readonly TranslatableString0Parameters ScopeDependentInvalidMessage_dynamicFactor = "Dynamic factor unknown.";
        /// <summary>
        /// Attached to the FYGT check in updateStatus when the transverse contact ratio is below 1.
        /// </summary>
        private static readonly TranslatableString0Parameters OutOfScopeMessage = "The rating may not be valid as the design is beyond the scope of the rating standard.";
        /// <summary>
        /// Used only for wind turbine meshes whose user-specified face load factor (PKGT.WKUT) is
        /// below RMUT and whose standard is ISO 81400-4.
        /// </summary>
        private static readonly TranslatableString0Parameters lowFaceLoadFactorAGMAMessage = "According to ISO 81400 a face load factor for contact stress below 1.15 requires a self adjusting system. Care should be taken when specifying such a low face load factor.";
        /// <summary>
        /// The same warning as the line above, issued when the chosen wind turbine standard is the
        /// GL guideline instead.
        /// </summary>
        private static readonly TranslatableString0Parameters lowFaceLoadFactorISO38992Message = "GL Guidelines do not permit a face load factor for contact stress below 1.15";
        /// <summary>
        /// Warns that DRV raised a calculated URV below RMUT up to RMUT under ISO 81400-4.
        /// </summary>
        private static readonly TranslatableString0Parameters reportFaceLoadFactorCalculatedAGMAMessage = "A face load factor of less than 1.15 has been calculated. The value has been truncated to 1.15 for the calculation as specified in ISO 81400.";
        /// <summary>
        /// The GL-guideline counterpart of the calculated-factor warning above.
        /// </summary>
        private static readonly TranslatableString0Parameters reportFaceLoadFactorCalculatedISO38992Message = "A face load factor of less than 1.15 has been calculated. The value has been truncated to 1.15 for the calculation as specified in the GL Guidelines.";
        /// <summary>
        /// The doubled braces leave a literal {0} in the interpolated text, which updateStatus
        /// fills with the lubricant type name.
        /// </summary>
        [ParameterDescription("gear name")]
        private static readonly TranslatableString1Parameter StringLoadDependentParameterMethodNotValid = 
            $"{JMV.ZT(CoefficientOfFrictionCalculationMethod.ISO14179Part2MartinsModification)} is not valid for {{0}}. Empirical load dependent lubricant parameter is only suitable for {JMV.ZT(ISOLubricantType.Mineral)} and {JMV.ZT(ISOLubricantType.PolyaGlycol)}. Analysis will be run using XL = 1.";
        
        /// <summary>
        /// Both gear single flank ratings of this mesh, fetched by type through DCGT.
        /// </summary>
        [CALLEMEX.Utility.Property.NamedObjectListAttribute(@"Gear Single Flank Ratings")]
        public System.Collections.Generic.IReadOnlyList<CALLEMEX.CylindricalGearSingleFlankRating> GCGT { get { return DCGT<CALLEMEX.CylindricalGearSingleFlankRating>(); } }
        /// <summary>
        /// Pinion rating; the new modifier narrows the base property's type, and the cast throws
        /// InvalidCastException if the base holds a rating of another type.
        /// </summary>
        public new CALLEMEX.CylindricalGearSingleFlankRating ZKGT
        {
            get { return (CALLEMEX.CylindricalGearSingleFlankRating)(base.ZKGT); }
            set { base.ZKGT = value; }
        }
        /// <summary>
        /// Wheel rating, narrowed from the base property in the same way as ZKGT.
        /// </summary>
        public new CALLEMEX.CylindricalGearSingleFlankRating SKGT
        {
            get { return (CALLEMEX.CylindricalGearSingleFlankRating)(base.SKGT); }
            set { base.SKGT = value; }
        }
        /// <summary>
        /// Mesh input that most forwarding properties read; narrowed to BLG by a cast.
        /// </summary>
        public new CALLEMEX.BLG PKGT
        {
            get { return (CALLEMEX.BLG)(base.PKGT); }
            set { base.PKGT = value; }
        }
        /// <summary>
        /// The object casts force a reference comparison, so only the pinion's exact design returns
        /// ZKGT; any other design, including one outside this mesh, returns SKGT.
        /// </summary>
        public CALLEMEX.CylindricalGearSingleFlankRating SGUT(CALLEMEX.DLG P) { var design = P; return ((object)design == (object)ZKGT.IKGT) ? (ZKGT) : (SKGT); }
        
        /// <summary>
        /// Load Case
        /// </summary>
        [SFL("Load Case")]
        public string YDW { get { return PKGT.YDW; } }
        /// <summary>
        /// Coefficient of friction method of the load case.
        /// </summary>
        public CoefficientOfFrictionCalculationMethod UCGT { get { return PKGT.UCGT; } }

        /// <summary>
        /// Forwards the efficiency rating method from the mesh input unchanged.
        /// </summary>
        public CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod KUV { get { return PKGT.KUV; } }
        /// <summary>
        /// Centre Distance
        /// </summary>
        [SFL("Centre Distance", "a", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Distance)]
        public double HDUT { get { return PKGT.HDUT; } }
        /// <summary>
        /// Centre Distance
        /// </summary>
        public double TDUT { get { return HDUT * ZBV; } }
        /// <summary>
        /// Operating Helix Angle
        /// </summary>
        public double GDUT { get { return PKGT.GDUT; } }
        /// <summary>
        /// Operating Pressure Angle Transverse
        /// </summary>
        public double DDUT { get { return PKGT.DDUT; } }
        /// <summary>
        /// Operating Normal Pressure Angle
        /// </summary>
        [SFL("Operating Normal Pressure Angle", "&Phi;<sub>nr</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double UDUT { get { return PKGT.UDUT; } }
        /// <summary>
        /// Effective Face Width
        /// </summary>
        [SFL("Effective Face Width", "b", MeasurementType.Distance)]
        public double UVGT { get { return PKGT.UVGT; } }
        /// <summary>
        /// Contact Ratio Source
        /// </summary>
        [SFL("Contact Ratio Source")]
        public ContactRatioDataSource MDUT { get { return PKGT.MDUT; } }
        /// <summary>
        /// Axial Contact Ratio
        /// </summary>
        [SFL("Axial Contact Ratio", "&epsilon;<sub>&beta;</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public double EDUT { get { return PKGT.EDUT; } }
        /// <summary>
        /// Transverse Contact Ratio
        /// </summary>
        [SFL("Transverse Contact Ratio", "&epsilon;<sub>&alpha;</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public double FYGT { get { return PKGT.FYGT; } }
        /// <summary>
        /// Virtual Contact Ratio
        /// </summary>
        [SFL("Virtual Contact Ratio", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public double SHDT { get { return PKGT.SHDT; } }
        #region Report Only
        /// <summary>
        /// Lubrication Detail
        /// </summary>
        [ExpandablePropertyAttribute("Lubrication Detail")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public CALLEMEX.BAP YUB { get { return PKGT.YUB; } }
        /// <summary>
        /// Equivalent Misalignment
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Equivalent Misalignment either from a System Deflection calculation or the user-specified override value.")]
        [SFL("Equivalent Misalignment", "f<sub>sh</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Roughness)]
        public double LGB { get { return PKGT.LGB; } }
        /// <summary>
        /// Duration
        /// </summary>
        [SFL("Duration", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Time)]
        public double HTO { get { return PKGT.HTO; } }
        /// <summary>
        /// Radial Separating Load
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Defined at the Operating Pitch Circle")]
        [SFL("Radial Separating Load", "F<sub>sw</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double YLZ { get { return CDUT * System.Math.Tan(DDUT); } }
        /// <summary>
        /// Nominal Radial Load
        /// </summary>
        [SFL("Nominal Radial Load", "F<sub>s nom</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        [System.ComponentModel.DescriptionAttribute("Defined at the Reference Circle")]
        public double JDUT { get { return KDUT * System.Math.Tan(ZKGT.DVGT); } }
        /// <summary>
        /// Geometry Valid
        /// </summary>
        public bool AXGT { get { return PKGT.AXGT; } }
        /// <summary>
        /// User-specified Coefficient of Friction (Flash Temperature Method)
        /// </summary>
        [SFL("User-Specified Coefficient Of Friction - Flash Temperature Method", "&mu;<sub>m flmax</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public double QDUT { get { return PKGT.QMUT.QDUT; } }
        /// <summary>
        /// Scuffing Coefficient of Friction method - Flash Temperature Method
        /// </summary>
        [SFL("Coefficient Of Friction Method - Flash Temperature Method", "&mu;<sub>met</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Method)]
        [System.ComponentModel.DescriptionAttribute("Specific to the Flash Temperature Method")]
        public CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods RDUT { get { return PKGT.QMUT.RDUT; } }
        /// <summary>
        /// Core Solid
        /// </summary>
        public bool AGY { get { return ZKGT.AGY || SKGT.AGY; } }
        /// <summary>
        /// Sign factor: 1.0 unless either gear has AGY set, then -1.0; it flips TDUT and enters
        /// DUUT and NUUT, so it reverses the direction of the line-of-action positions.
        /// </summary>
        public double ZBV { get { if (!AGY) return 1.0; else return -1.0; } }
        /// <summary>
        /// Sump Temperature
        /// </summary>
        [SFL("Sump Temperature", "&Theta;<sub>oil</sub>", MeasurementType.Temperature)]
        public virtual double EQV
        {
            // The sump temperature is taken from the pinion's design only after checking that both
            // designs agree.
            get
            {
                // An exact equality test, so even a rounding difference between the two designs
                // throws here.
                if (ZKGT.IKGT.EQV != SKGT.IKGT.EQV) throw new System.Exception("these should be the same");

                return ZKGT.IKGT.EQV;
            }
        }
        /// <summary>
        /// Nominal Tangential Load
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Nominal Tangential Load at Reference Cylinder")]
        [SFL("Nominal Tangential Load", "F<sub>t nom</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double KDUT
        {
            // Torque over half the diameter for each gear, reporting the larger of the two.
            get
            {
                // The guard reads only the pinion's YDL and rejects zero or a value XBP.SU flags;
                // the pinion's 2·TZO/YDL would otherwise divide by it.
                if (ZKGT.YDL == 0 || XBP.SU(ZKGT.YDL))
                    throw new System.InvalidOperationException("Nominal Tangential Load Cannot be calculated.");

                // Example: TZO 100 and YDL 0.05 give 2·100/0.05 = 4000.
                var p = 2 * ZKGT.TZO / ZKGT.YDL;
                var g = 2 * SKGT.TZO / SKGT.YDL;

                // Taking the larger value rates the mesh at the more heavily loaded of the two
                // gears.
                return System.Math.Max(p, g);
            }
        }
        /// <summary>
        /// Transmitted Tangential Load
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Transmitted Tangential Load at the Operating Pitch Circle")]
        [SFL("Transmitted Tangential Load", "F<sub>tw</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double CDUT
        {
            // Same pattern as KDUT, but at the operating pitch diameters ZDL.
            get
            {
                // Guards the pinion's operating diameter ZDL in the same way as the reference
                // diameter check above.
                if (ZKGT.ZDL == 0 || XBP.SU(ZKGT.ZDL))
                    throw new System.InvalidOperationException("Transmitted Tangential Load Cannot be calculated.");

                var p = 2 * ZKGT.TZO / ZKGT.ZDL;
                var g = 2 * SKGT.TZO / SKGT.ZDL;

                // YLZ and DZO scale this value by tangents, so they inherit the larger of the two
                // gears' values.
                return System.Math.Max(p, g);
            }
        }
        /// <summary>
        /// Example: CDUT 1000 with UDUT 20° (cos 0.9397) and GDUT 0 gives about 1064.2.
        /// </summary>
        public double OWB => CDUT / (System.Math.Cos(UDUT) * System.Math.Cos(GDUT));
        /// <summary>
        /// Nominal Transverse Load
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Nominal transverse load in the plane of action.")]
        [SFL("Nominal Transverse Load", "F<sub>bt</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double FDUT
        {
            // Same pattern as KDUT, using the UYO diameters.
            get
            {
                // Only the pinion's UYO is checked before dividing.
                if (ZKGT.UYO == 0 || XBP.SU(ZKGT.UYO))
                    throw new System.InvalidOperationException("Nominal Transverse Load Cannot be calculated.");

                var p = 2 * ZKGT.TZO / ZKGT.UYO;
                var g = 2 * SKGT.TZO / SKGT.UYO;

                // Reports the larger of the two gears' transverse loads.
                return System.Math.Max(p, g);
            }
        }
        /// <summary>
        /// Nominal Axial Force
        /// </summary>
        [SFL("Nominal Axial Force", "F<sub>ax nom</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        [System.ComponentModel.DescriptionAttribute("Defined at the Reference Cylinder")]
        public double XDUT { get { return KDUT * System.Math.Tan(ZKGT.MBO); } }
        /// <summary>
        /// Axial Force
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Defined at the Operating Pitch Cylinder")]
        [SFL("Axial Force", "F<sub>aw</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double DZO { get { return CDUT * System.Math.Tan(GDUT); } }
        /// <summary>
        /// Pitch Line Velocity at ReferenceDiameter
        /// </summary>
        [SFL("Tangential Velocity At Reference Cylinder", "v", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Velocity)]
        public double ADUT { get { return System.Math.Abs(ZKGT.YDL * ZKGT.TTO) / 2; } }
        /// <summary>
        /// Pitch Line Velocity at Operating Diameter
        /// </summary>
        [SFL("Pitch Line Velocity At Operating Pitch Diameter", "v<sub>t</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Velocity)]
        public double IDUT { get { return System.Math.Abs(0.5 * ZKGT.ZDL * ZKGT.FTUT); } }
        /// <summary>
        /// Elasticity Factor
        /// </summary>
        [SFL("Elasticity Factor", "Z<sub>E</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Index)]
        public virtual double JQV
        {
            // The 1/π-style constant Math.PI and Poisson terms KWP.RT feed the elasticity factor
            // from both gears' materials. This is consistent with the reduced modulus ZDUT below.
            get { return System.Math.Sqrt(1 / (Math.PI * (((1 - CALLEMEX.KWP.RT(ZKGT.Material.DWHT))) / ZKGT.Material.ELO + ((1 - CALLEMEX.KWP.RT(SKGT.Material.DWHT))) / SKGT.Material.ELO))); }
        }
        /// <summary>
        /// FlashTemperaturSlidingSpeed
        /// </summary>
        public double BZDT(double P) { return System.Math.Abs(ZKGT.BTUT(P) - SKGT.BTUT(P)); }
        /// <summary>
        /// Sum of the two gears' BTUT values at position P; BZDT just above takes their difference
        /// instead.
        /// </summary>
        public double PDUT(double P) { return System.Math.Abs(ZKGT.BTUT(P) + SKGT.BTUT(P)); }
        /// <summary>
        /// The hottest sampled flash temperature paired with its line-of-action position, computed
        /// once and then cached.
        /// </summary>
        public System.Tuple<double, double> NDUT
        {
            get
            {
                // Both start at 0, so if no sample exceeds 0 the result is (0, 0); the strict
                // comparison below keeps the first of equal maxima.
                var maximumTemperature = 0.0;
                var maximumPosition = 0.0;
                System.Tuple<double, double> result;
                if (!Cache.FT("MaximumFlashTemperature", out result))
                {
                    // Visits the sample points that EVG.XT builds from the global NEUT setting,
                    // mapping each to a position and evaluating QQV there.
                    VUV.QD<EVG>(EVG.XT(CALLEMEX.PLG.LYY.NEUT), point =>
                    {
                        var position = RUUT(point);
                        var temperature = QQV(position);
                        if (temperature > maximumTemperature)
                        {
                            maximumTemperature = temperature;
                            // Recomputes the same position as position above, so the stored
                            // position matches the stored temperature.
                            maximumPosition = RUUT(point);
                        }
                    });
                    // Stored as a tuple so CQV and ODUT share one scan.
                    Cache["MaximumFlashTemperature"] = result = System.Tuple.Create(maximumTemperature, maximumPosition);
                }
                return result;
            }
        }
        /// <summary>
        /// Maximum Flash Temperature Rise
        /// </summary>
        [SFL("Maximum Flash Temperature", MeasurementType.Temperature)]
        public virtual double CQV { get { return NDUT.Item1; } }
        /// <summary>
        /// Transvere Contact Region of Maximum Flash Temperature Rise
        /// </summary>
        public double ODUT { get { return NDUT.Item2; } }
        /// <summary>
        /// Uses the subclass value RQV when the scuffing settings set IVXT; otherwise equal gear
        /// NTB values are returned as they are, and differing values are combined by XBP.EM.
        /// </summary>
        public virtual double FQV
        {
            get
            {
                if (PKGT.QMUT.IVXT) return this.RQV;
                if (ZKGT.IKGT.NTB == SKGT.IKGT.NTB) return ZKGT.IKGT.NTB;
                return XBP.EM( ZKGT.IKGT.NTB , SKGT.IKGT.NTB );
            }
        }
        /// <summary>
        /// Contact temperature at position P: the FQV base value plus the flash temperature from
        /// QQV.
        /// </summary>
        public double VDUT(double P, double? TT = null, double? GT = null) { return FQV + QQV(P, TT, GT); }
        /// <summary>
        /// Maximum Contact Temperature
        /// </summary>
        [SFL("Maximum Contact Temperature", MeasurementType.Temperature)]
        public virtual double XQV { get { return FQV + CQV; } }
        /// <summary>
        /// Scuffing Temperature
        /// </summary>
        [SFL("Scuffing Temperature", "&Theta;<sub>S</sub>", MeasurementType.Temperature)]
        public virtual double AQV { get { return KQV; } }
        /// <summary>
        /// Load Intensity
        /// </summary>
        public double LDUT { get { return PKGT.QMUT.LDUT; } }
        /// <summary>
        /// Lubricant Dynamic Viscosity
        /// </summary>
        [SFL("Lubricant Dynamic Viscosity at Tooth Temperature", "&eta;<sub>M</sub>", MeasurementType.DynamicViscosity)]
        public double WDUT { get { return YUB.UFDG(FQV); } }
        /// <summary>
        /// Dynamic Factor
        /// </summary>
        [SFL("Dynamic Factor", "K<sub>V</sub>", MeasurementType.SpecificNumber)]
        public double PUV
        {
            get
            {
                // A value supplied through PKGT.SKUT, chosen when PKGT.ZKUT is set, is returned
                // directly and never cached.
                if (PKGT.ZKUT)
                    return PKGT.SKUT;

                double factor;
                // PQV runs at most once per cache lifetime; a NaN result is cached too, and
                // updateStatus reports NaN as an unknown dynamic factor.
                if (!Cache.FT("DynamicFactor", out factor))
                {
                    factor = PQV();
                    Cache["DynamicFactor"] = factor;
                }

                return factor;
            }
        }
        /// <summary>
        /// Mean Friction Coefficient
        /// </summary>
        public virtual double VQV(double P)
        {
            // Stays 0 for any method value not handled by the switch below.
            double coefficient = 0;
            switch (RDUT)
            {
                case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.UserDefinedConstant:
                    coefficient = QDUT;
                    break;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.CalculatedConstant:
                    coefficient = NQV;
                    break;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable:
                    // Only the variable method depends on position, using the subclass friction at
                    // P.
                    coefficient = OQV(P);
                    break;
            }

            return coefficient;
        }
        /// <summary>
        /// Friction evaluated at the position of maximum flash temperature found by NDUT.
        /// </summary>
        [SFL("Mean Coefficient Of Friction of Maximum Flash Temperature", "&mu;<sub>m flmax</sub>", MeasurementType.SpecificNumber)]
        public double YDUT { get { return VQV(ODUT); } }
        /// <summary>
        /// Absolute ratio of the two SYO values; example: 20 and 60 give 3.
        /// </summary>
        [SFL("Gear Ratio", "u", MeasurementType.SpecificNumber)]
        public double GVGT { get { return System.Math.Abs(SKGT.SYO / ZKGT.SYO); } }
        /// <summary>
        /// Same ratio without Abs, using QHTT, so its sign is kept.
        /// </summary>
        [SFL("Signed Gear Ratio", "u", MeasurementType.SpecificNumber)]
        public double BDUT { get { return SKGT.QHTT / ZKGT.QHTT; } }
        /// <summary>
        /// Reduced Modulus of Elasticity
        /// </summary>
        [SFL("Reduced Modulus Of Elasticity", "E<sub>r</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.PressureAndStress)]
        public double ZDUT
        {
            // Reduced modulus from both materials' compliance terms.
            get
            {
                var pinionCompliance = (1 - CALLEMEX.KWP.RT(ZKGT.Material.DWHT)) / ZKGT.Material.ELO;
                var wheelCompliance = (1 - CALLEMEX.KWP.RT(SKGT.Material.DWHT)) / SKGT.Material.ELO;
                // 2 over the summed compliances: if both gears have the same term c, the result is
                // 2/(2c) = 1/c.
                var modulus = 2 / (pinionCompliance + wheelCompliance);
                return modulus;
            }
        }
        /// <summary>
        /// Structural or Welding Load Capacity
        /// </summary>
        [SFL("Welding/Structural Factor", "X<sub>w</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public double XGUT { get { return System.Math.Min(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG((ZKGT.XGUT)), CALLEMEX.Utility.Property.OverridableBase<double>.TGUG((SKGT.XGUT))); } }
        /// <summary>
        /// One step along the line of action, 2π·DGTT/SYO of the pinion; example: DGTT 40 and SYO
        /// 20 give about 12.566. MUUT and EUUT are DUUT and TUUT shifted by this step.
        /// </summary>
        public double SDUT { get { return (2 * Math.PI) * ZKGT.DGTT / ZKGT.SYO; } }
        /// <summary>
        /// Distance term used to turn a pinion position into the wheel's in NUUT; the absolute
        /// value keeps it positive when ZBV makes TDUT negative.
        /// </summary>
        public double HUUT { get { return System.Math.Abs(TDUT) * System.Math.Sin(DDUT); } }
        /// <summary>
        /// End of the active line of action, measured with the pinion's DGTT and IGUT.
        /// </summary>
        public double TUUT { get { var result = ZKGT.DGTT * System.Math.Tan(ZKGT.IGUT); return result; } }
        /// <summary>
        /// True when the JUUT position lies between the DUUT start and the TUUT end.
        /// </summary>
        public bool GUUT { get { return JUUT <= TUUT && JUUT >= DUUT; } }
        /// <summary>
        /// Start of the active line, ZBV·HUUT less the wheel's DGTT·tan(IGUT), expressed as a
        /// pinion position.
        /// </summary>
        public double DUUT { get { var result = ZBV * HUUT - SKGT.DGTT * System.Math.Tan(SKGT.IGUT); return result; } }
        [SFL("Pinion Roll Angle at Highest Point of Single Tooth Contact", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double UUUT { get { return ZKGT.UTUT(MUUT); } }
        /// <summary>
        /// One SDUT step past the start.
        /// </summary>
        public double MUUT { get { var result = DUUT + SDUT; return result; } }
        /// <summary>
        /// One SDUT step before the end.
        /// </summary>
        public double EUUT { get { var result = TUUT - SDUT; return result; } }
        /// <summary>
        /// Pinion position at the operating pressure angle; FUUT gives 0 here.
        /// </summary>
        public double JUUT { get { return ZKGT.DGTT * System.Math.Tan(DDUT); } }
        /// <summary>
        /// Example: DUUT 10 and TUUT 30 give an active length of 20.
        /// </summary>
        [SFL("Active Length of the Line of Action", "Z", MeasurementType.Distance)]
        public double QUUT { get { return TUUT - DUUT; } }
        /// <summary>
        /// Maps a sample point to a position using the interpolation count from the global
        /// settings.
        /// </summary>
        public double RUUT(CALLEMEX.EVG P) { return KUUT(P, PLG.LYY.NEUT); }
        /// <summary>
        /// Named EVG points map to fixed positions; any other point is placed by interpolation over
        /// the active length.
        /// </summary>
        protected double KUUT(CALLEMEX.EVG P, int TT)
        {
            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.TT)) return DUUT;

            // Midpoint between the start and EUUT.
            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.GT))
                return DUUT / 2 + EUUT / 2;

            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.DT)) return EUUT;

            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.UT))
                return JUUT;

            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.MT)) return MUUT;
            // Midpoint between MUUT and the end.
            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.ET))
                return MUUT / 2 + TUUT / 2;

            if (CALLEMEX.EVG.KT(P, CALLEMEX.EVG.JT)) return TUUT;

            {

                // Example: DUUT 10, QUUT 20 and a fraction of 0.25 give 20·0.25 + 10 = 15.
                var fraction = P.FT(TT); return QUUT * fraction + DUUT;
            }

        }
        /// <summary>
        /// Line-of-action parameter of a sample point, combining RUUT and FUUT.
        /// </summary>
        public double CUUT(CALLEMEX.EVG P) { return FUUT(RUUT(P)); }
        public double FUUT(double P)
        {
            // Position relative to JUUT, P/JUUT − 1; example: P = 1.2·JUUT gives 0.2, and P = JUUT
            // gives 0.
            double result = P / (ZKGT.DGTT * System.Math.Tan(DDUT)) - 1;
            return result;
        }
        /// <summary>
        /// Passes the position straight to the pinion's UTUT.
        /// </summary>
        public double XUUT(double P) { double result = ZKGT.UTUT(P); return result; }
        /// <summary>
        /// The int argument is converted to double for UTUT, then passed through Atan.
        /// </summary>
        public double AUUT(int P) { double result = System.Math.Atan(ZKGT.UTUT(P)); return result; }
        public double IUUT(double P) { double result = System.Math.Atan(ZKGT.UTUT(P)); return result; }
        /// <summary>
        /// Identity: a position is already the pinion's own roll distance.
        /// </summary>
        public double PUUT(double P) { double result = (P); return result; }
        /// <summary>
        /// Converts a pinion position to the wheel's; with ZBV 1, HUUT 50 and P 20 give 30.
        /// </summary>
        public double NUUT(double P) { double result = HUUT - ZBV * P; return result; }
        /// <summary>
        /// Product of the two gears' distances over HUUT; with HUUT 50 and P 20, this is 20·30/50 =
        /// 12.
        /// </summary>
        public double OUUT(double P) { double result = PUUT(P) * NUUT(P) / HUUT; return result; }
        /// <summary>
        /// The same quantity evaluated at the JUUT position.
        /// </summary>
        public double VUUT { get { double result = OUUT(JUUT); return result; } }
        /// <summary>
        /// OUUT divided by the cosine of the pinion's XSGT.
        /// </summary>
        public double LSDT(double P) { double result = (OUUT(P) / System.Math.Cos(ZKGT.XSGT)); return result; }
        /// <summary>
        /// Twice the subclass sliding value over the rolling sum; example: LQV 1 and BQV 4 give
        /// 0.5.
        /// </summary>
        [SFL("Slide-to-Roll Ratio at Start of Active Profile", "SR", MeasurementType.SpecificNumber)]
        [System.ComponentModel.DescriptionAttribute("Ratio of Sliding Velocity to Average Rolling Velocity")]
        public double LUUT { get { return 2 * LQV / BQV; } }
        /// <summary>
        /// Same ratio at the end of the active profile, from WQV and ZQV.
        /// </summary>
        [SFL("Slide-to-Roll Ratio at End of Active Profile", "SR", MeasurementType.SpecificNumber)]
        [System.ComponentModel.DescriptionAttribute("Ratio of Sliding Velocity to Average Rolling Velocity")]
        public double WUUT { get { return 2 * WQV / ZQV; } }
        /// <summary>
        /// Same ratio at the pitch point, from YQV and SQV.
        /// </summary>
        [SFL("Slide-to-Roll Ratio at Pitch Point", "SR", MeasurementType.SpecificNumber)]
        [System.ComponentModel.DescriptionAttribute("Ratio of Sliding Velocity to Average Rolling Velocity")]
        public double YUUT { get { return 2 * YQV / SQV; } }
        /// <summary>
        /// Roll Angle of Maximum Flash Temperature
        /// </summary>
        [SFL("Roll Angle of Maximum Flash Temperature", "ξ<sub>flmax</sub>", MeasurementType.Angle)]
        public double BUUT { get { return XUUT(ODUT); } }
        /// <summary>
        /// Line of Action Parameter (Length Based Participation Factor) of Maximum Flash Temperature
        /// </summary>
        [SFL("Line Of Action Parameter of Maximum Flash Temperature", "Γ<sub>flmax</sub>", MeasurementType.SpecificNumber)]
        public double ZUUT { get { return FUUT(ODUT); } }
        /// <summary>
        /// Load Sharing Factor of Maximum Flash Temperature
        /// </summary>
        [SFL("Load Sharing Factor of Maximum Flash Temperature", "X<sub>&Gamma; flmax</sub>", MeasurementType.SpecificNumber)]
        public double SUUT { get { return IQV(ODUT); } }
        #endregion
        /// <summary>
        /// Base checks run first, then the mesh checks add to the same status object.
        /// </summary>
        protected override void updateStatus(CALLEMEX.HAL status)
        {
            base.updateStatus(status);
            // A transverse contact ratio below 1 is flagged out of scope unless both gears set
            // HGUT and the pinion's ZTUT matches ltca.
            if (FYGT < 1 && (!ZKGT.HGUT || !SKGT.HGUT || !LJV.KD(ZKGT.ZTUT, "ltca")))
            {
                // The global SEUT setting chooses whether the check comes from PXL.TT or PXL.P.
                var check = PLG.LYY.SEUT ? PXL.TT<TLG, double>(status, this, x => x.FYGT) : PXL.P<TLG, double>(status, this, x => x.FYGT);
                // Applies limits 1 and 0 to the FYGT check.
                check.NT(1, 0);
                check.QT.WBRG = OutOfScopeMessage;
                check.QT.IBRG = GeometryScope.ToString();
                // The early return skips the dynamic factor, wind turbine and lubricant checks as
                // well as the merging of the gear statuses.
                return;
            }

            if (double.IsNaN(PUV))
            {
                PXL.ET(status, ScopeDependentInvalidMessage_dynamicFactor);
            }

            // For wind turbines, PUV is checked against KMUT (1.05) and DRV against RMUT (1.15).
            if (PKGT.TCUT == TransmissionApplications.WindTurbine)
            {
                PXL.TT<TLG, double>(status, this, x => x.PUV).NT(x => x.KMUT, 0);
                PXL.TT<TLG, double>(status, this, x => x.DRV).NT(x => x.RMUT, 0);

                // A user-specified face load factor below the minimum gets a standard-specific
                // warning; standards other than the two named add no message.
                if (DRV < RMUT && PKGT.WKUT)
                {
                    if (PKGT.GCUT == WindTurbineStandards.ISO81400Part4)
                    {
                        PXL.JT(status, lowFaceLoadFactorAGMAMessage);
                    }
                    else if (PKGT.GCUT == WindTurbineStandards.Germanischer_Lloyd_Guidelines_ISO__TS_38992_2014)
                    {
                        PXL.JT(status, lowFaceLoadFactorISO38992Message);
                    }
                }

                // A calculated factor below the minimum is reported as raised, matching the
                // clamping done in DRV.
                if (!PKGT.WKUT && URV() < RMUT)
                {
                    if (PKGT.GCUT == WindTurbineStandards.ISO81400Part4)
                    {
                        PXL.JT(status, reportFaceLoadFactorCalculatedAGMAMessage);
                    }
                    else if (PKGT.GCUT == WindTurbineStandards.Germanischer_Lloyd_Guidelines_ISO__TS_38992_2014)
                    {
                        PXL.JT(status, reportFaceLoadFactorCalculatedISO38992Message);
                    }
                }
            }

            // The Martins modification applies only to lubricant types listed in EZG.QG; other
            // types get a warning naming the type.
            if (UCGT == CoefficientOfFrictionCalculationMethod.ISO14179Part2MartinsModification && !EZG.QG.Contains(YUB.LXDG))
            {
                PXL.JT(status, StringLoadDependentParameterMethodNotValid, JMV.ZT(YUB.LXDG));
            }
            
            // Merges each gear rating's own status into this one, pinion first.
            status.FZRG(((CALLEMEX.Utility.CALLEMEXObjectBase)(ZKGT)).Status);
            status.FZRG(((CALLEMEX.Utility.CALLEMEXObjectBase)(SKGT)).Status);
        }
        /// <summary>
        /// Rows for the special points from EVG.RT() followed by the sampled points, one HRV row
        /// each, built once and then cached.
        /// </summary>
        public ScuffingResults HMUT
        {
            get
            {
                ScuffingResults result;
                if (!Cache.FT("ScuffingResults", out result))
                {
                    var results = new ScuffingResults();
                    VUV.QD<EVG>(EVG.RT().Concat(EVG.XT(CALLEMEX.PLG.LYY.NEUT)), point => results.AddRow(HRV(point)));
                    Cache["ScuffingResults"] = result = results;
                }

                return result;
            }
        }
        /// <summary>
        /// Only the sampled points, without the special points, cached under its own key.
        /// </summary>
        public ScuffingResults TMUT
        {
            get
            {
                ScuffingResults result;
                if (!Cache.FT("ScuffingResultsWithoutSpecialValues", out result))
                {
                    var results = new ScuffingResults();
                    VUV.QD<EVG>(EVG.XT(CALLEMEX.PLG.LYY.NEUT), point => results.AddRow(HRV(point)));
                    Cache["ScuffingResultsWithoutSpecialValues"] = result = results;
                }

                return result;
            }
        }

        /// <summary>
        /// Copies HMUT's rows into a new table before sorting, so HMUT keeps its point order.
        /// </summary>
        [ExpandablePropertyAttribute("Sorted Scuffing Results")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public ScuffingResults GMUT
        {
            get
            {
                ScuffingResults result;
                if (!Cache.FT("ScuffingResultsSorted", out result))
                {
                    var sorted = new ScuffingResults();
                    foreach (var item in HMUT.Rows)
                    {
                        sorted.AddRow(item);
                    }

                    sorted.SortRows();
                    Cache["ScuffingResultsSorted"] = result = sorted;
                }

                return result;
            }
        }

        /// <summary>
        /// Sorted copy of TMUT, built the same way as GMUT.
        /// </summary>
        [ExpandablePropertyAttribute("Sorted Scuffing Results Without Special Values")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public ScuffingResults DMUT
        {
            get
            {
                ScuffingResults result;
                if (!Cache.FT("ScuffingResultsWithoutSpecialValuesSorted", out result))
                {
                    var sorted = new ScuffingResults();
                    foreach (var item in TMUT.Rows)
                    {
                        sorted.AddRow(item);
                    }

                    sorted.SortRows();
                    Cache["ScuffingResultsWithoutSpecialValuesSorted"] =  result = sorted;
                }

                return result;
            }
        }

        /// <summary>
        /// Expressions naming the friction method and XGUT, yielded lazily.
        /// </summary>
        protected internal System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> UMUT
        {
            get
            {
                yield return () => RDUT;
                yield return () => XGUT;
            }
        }
        /// <summary>
        /// True unless XBP.NG holds for both gears' TTO at tolerance 1E-06.
        /// </summary>
        public bool OFGT { get { return !XBP.NG(ZKGT.TTO, 1E-06) || !XBP.NG(SKGT.TTO, 1E-06); } }
        /// <summary>
        /// Text from WTU.P for the mesh input's TRV source.
        /// </summary>
        [SFL("Face Load Factor Contact Source")]
        public virtual string TRV => WTU.P(PKGT.TRV, PKGT);
        
        /// <summary>
        /// Text from PJG.P for the mesh input's UCUT source.
        /// </summary>
        [SFL("Misalignment Source")]
        public string MMUT => PJG.P(PKGT.UCUT);
        /// <summary>
        /// Exposes the single global PLG.LYY settings object, so every mesh shows the same
        /// settings.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false), ExpandablePropertyAttribute("Rating Settings")]
        public CALLEMEX.PLG EMUT { get { return CALLEMEX.PLG.LYY; } }

        /// <summary>
        /// Arithmetic mean Roughness
        /// </summary>    
        [SFL("Effective Arithmetic Mean Roughness", "R<sub>a</sub>", MeasurementType.Roughness)]
        [System.ComponentModel.DescriptionAttribute("This is used in scuffing and micropitting ratings. It is the average of the pinion and wheel average surface roughnesses as defined in: ISO/TR 13989-2:2000 equation 6 page 9; DIN 3990-4:1987 page 38; ISO/TR 15144-1:2014 equation 3 page 6 and AGMA 925-A03 equation 87 page 18.")]
        public virtual double GRV {  get { return 0.5 * (ZKGT.WPGT + SKGT.WPGT); } }
        /// <summary>
        /// Mean of the two gears' YHUT values.
        /// </summary>
        public double JMUT { get { return 0.5 * (ZKGT.YHUT + SKGT.YHUT); } }
        /// <summary>
        /// Adds to the base list; the same expression can appear twice (QDUT, for example), since
        /// the conditions below are independent.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties) yield return item;

                // The sorted scuffing tables are hidden when the subclass reports ERV false.
                if (!ERV)
                {
                    yield return () => GMUT;
                    yield return () => DMUT;
                }

                // Each friction input is hidden unless it matches the selected method.
                if (RDUT != CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.UserDefinedConstant)
                    yield return () => QDUT;

                if (RDUT != CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.CalculatedConstant)
                    yield return () => NQV;

                // If either gear sets VHUT, almost every scuffing output is hidden as well.
                if (ZKGT.VHUT || SKGT.VHUT)
                {
                    yield return () => LGB;
                    yield return () => QDUT;
                    yield return () => RDUT;
                    yield return () => EQV;
                    yield return () => CQV;
                    yield return () => XQV;
                    yield return () => AQV;
                    yield return () => WDUT;
                    yield return () => NQV;
                    yield return () => YDUT;
                    yield return () => ZDUT;
                    yield return () => XGUT;
                    yield return () => BUUT;
                    yield return () => ZUUT;
                    yield return () => SUUT;
                    yield return () => GMUT;
                    yield return () => DMUT;
                    yield return () => MMUT;
                    yield return () => GRV;
                    yield return () => QMUT;
                }
            }

        }
        /// <summary>
        /// A mesh whose geometry is invalid (AXGT false) marks every property invalid.
        /// </summary>
        protected override bool allPropertiesAreInvalid { get { return base.allPropertiesAreInvalid || !this.AXGT; } }
        /// <summary>
        /// Scuffing settings forwarded from the mesh input.
        /// </summary>
        [ExpandablePropertyAttribute("Scuffing")]
        public CALLEMEX.LGM QMUT { get { return PKGT.QMUT; } }
        /// <summary>
        /// Face Load Factor Contact Stress.
        /// </summary>
        [SFL("Face Load Factor (Contact)", "K<sub>H&beta;</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SpecificNumber)]
        public virtual double DRV
        {
            // User value or calculated URV, possibly raised to the minimum, computed once and then
            // cached.
            get
            {
                double factor;
                if (!Cache.FT("Face Load Factor (Contact)", out factor))
                {
                    // WKUT selects the user-specified factor BKUT over the calculated value.
                    if (PKGT.WKUT)
                    {
                        factor = PKGT.BKUT;
                    }
                    else
                    {
                        factor = URV();
                    }
                    // Update face load factor if it is below the minimum
                    if (!PKGT.WKUT || PKGT.YKUT)
                    {
                        // Clamping applies only to wind turbines rated to ISO 81400-4 or the GL
                        // guideline.
                        if (PKGT.TCUT == TransmissionApplications.WindTurbine)
                        {
                            if (PKGT.GCUT == WindTurbineStandards.ISO81400Part4 || PKGT.GCUT == WindTurbineStandards.Germanischer_Lloyd_Guidelines_ISO__TS_38992_2014)
                            {
                                // Example: a calculated 1.10 becomes 1.15, while 1.30 is kept.
                                factor = System.Math.Max(RMUT, factor);
                            }
                        }
                    }
                    // The cached value is the clamped one, and updateStatus compares it to RMUT.
                    Cache["Face Load Factor (Contact)"] = factor;
                }
                return factor;
            }
        }

        /// <summary>
        /// Face Load Factor for Contact Stress.
        /// </summary>
        [SFL("Minimum Face Load Factor for Contact Stress", MeasurementType.SpecificNumber)]
        [System.ComponentModel.DescriptionAttribute("A face load factor for contact stress below 1.15 requires a self adjusting system.")]
        public double RMUT { get { return 1.15; } }
        /// <summary>
        /// Dynamic factor for Wind Turbine Applications
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("A dynamic factor below 1.05 for wind turbine applications needs to be justified by multi-body simulation.")]
        [SFL("Minimum Dynamic Factor for Wind Turbine Applications.", MeasurementType.SpecificNumber)]
        public double KMUT { get { return 1.05; } }
    }
}
