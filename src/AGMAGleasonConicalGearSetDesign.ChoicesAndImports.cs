/*
 * Holds the shared logic of an abstract conical gear set design. It chooses among design methods
 * (AGMA, Gleason, GleasonCAGELink, and the imported-XML methods Kimos and GleasonGEMS), and
 * derives module and cutter geometry either from the wheel or from imported data. It also maps
 * reliability choices onto safety factors and handles loading and saving. Three data sources sit
 * in fields: the linked gear set in _qjson, imported XML in _kimosData, and raw KIP bytes in
 * _kipFileData. The load constructor reads them from embedded files, and WriteXmlCustom writes
 * them back. Many getters first check IsGleason or UsesImportedXmlData and only then fall back to
 * the wheel's own geometry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using JetBrains.Annotations;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Zip;
using WinForms = System.Windows.Forms;
using GearSetDesign = CALLEMEX.DCU;

// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable ForCanBeConvertedToForeach

namespace CALLEMEX
{
    [Description("AGMA Gleason Conical Gear Set Design")]
    [DesignObject]
    public abstract partial class AGMAGleasonConicalGearSetDesign : IPropertyValueSetter
    {

        /// <summary>
        /// Stored method, serialised as SpiralBevelDesignMethod. ValidGearMethods and the setter's
        /// rollback read this raw value, while other code reads the licence-filtered DesignMethod.
        /// LoadXml reads the same attribute again to warn about an unlicensed GleasonCAGELink.
        /// </summary>
        [SerializeAs("SpiralBevelDesignMethod")]
        private AGMAGleasonConicalGearGeometryMethods _Method;

        /// <summary>
        /// Backing gear set returned by SHL. Replace it through SetCageProvider rather than by
        /// direct assignment, so that event handlers move from the old object to the new one.
        /// WriteXmlCustom embeds its RawData whenever it is not null.
        /// </summary>
        protected GleasonGearSet _qjson;

        /// <summary>
        /// Imported XML data shared by both the Kimos and GleasonGEMS methods. SetKimosData and
        /// SetGemsData differ only in which method they select. While it is null,
        /// updateValidityMessage reports the data as missing for whichever of those methods is
        /// active.
        /// </summary>
        protected KimosXmlData _kimosData;

        /// <summary>
        /// Raw KIP file bytes. This class only stores, saves and exports them and never parses
        /// them. They are set by PerformKIPTrueXMLLoad or by the KIPFileName attachment during
        /// loading.
        /// </summary>
        private byte[] _kipFileData;

        /// <summary>
        /// Catalogue searched by GetNearestFaceHobbingCutter. Radii 0.076, 0.088 and 0.105 each
        /// appear twice with different blade-group counts, so a radius alone does not single out
        /// one entry.
        /// </summary>
        private static readonly List<FaceHobbingCutter> FaceHobbingCutters = new List<FaceHobbingCutter>
        {
            new FaceHobbingCutter { CutterRadius = 0.016, NumberOfBladeGroups = 5 },
            new FaceHobbingCutter { CutterRadius = 0.051, NumberOfBladeGroups = 7 },
            new FaceHobbingCutter { CutterRadius = 0.064, NumberOfBladeGroups = 11 },
            new FaceHobbingCutter { CutterRadius = 0.076, NumberOfBladeGroups = 7 },
            new FaceHobbingCutter { CutterRadius = 0.076, NumberOfBladeGroups = 13 },
            new FaceHobbingCutter { CutterRadius = 0.088, NumberOfBladeGroups = 11 },
            new FaceHobbingCutter { CutterRadius = 0.088, NumberOfBladeGroups = 17 },
            new FaceHobbingCutter { CutterRadius = 0.105, NumberOfBladeGroups = 13 },
            new FaceHobbingCutter { CutterRadius = 0.105, NumberOfBladeGroups = 19 },
            new FaceHobbingCutter { CutterRadius = 0.122, NumberOfBladeGroups = 17 },
            new FaceHobbingCutter { CutterRadius = 0.125, NumberOfBladeGroups = 13 },
            new FaceHobbingCutter { CutterRadius = 0.15, NumberOfBladeGroups = 17 },
            new FaceHobbingCutter { CutterRadius = 0.175, NumberOfBladeGroups = 19 },
            new FaceHobbingCutter { CutterRadius = 0.2, NumberOfBladeGroups = 17 },
            new FaceHobbingCutter { CutterRadius = 0.21, NumberOfBladeGroups = 5 },
        };

        /// <summary>
        /// Maps wheel pitch diameter ranges to a cutter radius. The ranges overlap and chain
        /// without gaps from 0.075 to 0.8, so one diameter often matches several entries. Example:
        /// a diameter of 0.12 falls in the first three ranges, giving 0.04445, 0.05715 and 0.0635.
        /// GetStandardCutterRadius keeps the smallest of these, and AvailableCutterRadii lists them
        /// all.
        /// </summary>
        private static readonly Dictionary<DoubleRange, double> StandardCutterRadii = new Dictionary<DoubleRange, double>
        {
            [new DoubleRange(0.075, 0.135)] = 0.04445,
            [new DoubleRange(0.1, 0.17)] = 0.05715,
            [new DoubleRange(0.11, 0.19)] = 0.0635,
            [new DoubleRange(0.13, 0.23)] = 0.0762,
            [new DoubleRange(0.135, 0.24)] = 0.079375,
            [new DoubleRange(0.165, 0.285)] = 0.09525,
            [new DoubleRange(0.195, 0.345)] = 0.1143,
            [new DoubleRange(0.26, 0.455)] = 0.1524,
            [new DoubleRange(0.35, 0.61)] = 0.2032,
            [new DoubleRange(0.455, 0.8)] = 0.2667,
        };

        /// <summary>
        /// Extra radii that AvailableCutterRadii adds for non-AGMA methods on top of the standard
        /// matches. GetStandardCutterRadius does not look at them.
        /// </summary>
        private static readonly Dictionary<DoubleRange, double> AlternativeCutterRadii = new Dictionary<DoubleRange, double>
        {
            [new DoubleRange(0.085, 0.15)] = UnitConversions.InchesToMetres(1.875),
            [new DoubleRange(0.225, 0.4)] = UnitConversions.InchesToMetres(5.25),
            [new DoubleRange(0.305, 0.53)] = 0.1778,
            [new DoubleRange(0.4, 0.705)] = UnitConversions.InchesToMetres(9),
        };

        /// <summary>
        /// Returned as-is by AvailableCutterRadii for the AGMA method, whatever the wheel size.
        /// Converted values are rounded to six decimals, which matches the 1e-06 tolerance used by
        /// IsStandardCutterRadius. The list instance itself is handed out, so callers must not
        /// modify it.
        /// </summary>
        private static readonly List<double> AgmaCutterRadii = new List<double>
        {
            Math.Round(UnitConversions.InchesToMetres(0.25), 6),
            Math.Round(UnitConversions.InchesToMetres(0.5), 6),
            Math.Round(UnitConversions.InchesToMetres(0.75), 6),
            Math.Round(UnitConversions.InchesToMetres(1), 6),
            Math.Round(UnitConversions.InchesToMetres(1.375), 6),
            Math.Round(UnitConversions.InchesToMetres(1.75), 6),
            Math.Round(UnitConversions.InchesToMetres(2.25), 6),
            Math.Round(UnitConversions.InchesToMetres(2.5), 6),
            Math.Round(UnitConversions.InchesToMetres(3), 6),
            Math.Round(UnitConversions.InchesToMetres(3.125), 6),
            Math.Round(UnitConversions.InchesToMetres(3.75), 6),
            Math.Round(UnitConversions.InchesToMetres(4.5), 6),
            Math.Round(UnitConversions.InchesToMetres(5.25), 6),
            Math.Round(UnitConversions.InchesToMetres(6), 6),
            Math.Round(UnitConversions.InchesToMetres(7), 6),
            Math.Round(UnitConversions.InchesToMetres(8), 6),
            Math.Round(UnitConversions.InchesToMetres(9), 6),
            0.25,
            0.32,
            0.4,
            0.5,
            0.6,
        };

        /// <summary>
        /// Added as an invalid status by updateValidityMessage when GleasonGEMS is selected and
        /// _kimosData is still null.
        /// </summary>
        private static readonly TranslatableString0Parameters GemsDataMissing = (TranslatableString0Parameters)"Gear Set has been set to a Gleason GEMS Gear Set but no data has been imported. Please import gear data from an XML file via the Gleason GEMS Data Property.";

        /// <summary>
        /// The Kimos counterpart of GemsDataMissing, raised under the same null-data condition.
        /// </summary>
        private static readonly TranslatableString0Parameters KimosDataMissing = (TranslatableString0Parameters)"Gear Set has been set to a KIMoS Gear Set but no data has been imported. Please import gear data from a KIMoS XML file via the KIMoS Data Property.";

        /// <summary>
        /// Warning raised by updateValidityMessage for face hobbing, unless the design is Gleason
        /// and has CAGE tooth geometry.
        /// </summary>
        private static readonly TranslatableString0Parameters FaceHobbedDrawingApproximate = (TranslatableString0Parameters)"MASTA cannot accurately draw face hobbed gears in the 3D view. The 3D view model of the gear is an approximate representation.";

        /// <summary>
        /// Shown by LoadXml, with the design's Name as the {0} argument, when a saved
        /// GleasonCAGELink method is loaded without the CAGE cutter database licence.
        /// </summary>
        [ParameterDescription("Gear set name")]
        private static readonly TranslatableString1Parameter CageLicenceNotFound = (TranslatableString1Parameter)"Gleason CAGE Gear Set Design '{0}' could not be loaded, MG101 - Gleason CAGE Tools Licence Not Found. This gear set design has been converted to a MASTA Gleason gear set design.";

        /// <summary>
        /// Description text shared by both Gleason minimum factor of safety properties. The factors
        /// it quotes are the ones returned by the Contact and Bending calculated-value getters
        /// below.
        /// </summary>
        private const string MinimumFactorOfSafetyDescription = "The minimum factor of safety is a reliability factor which gets applied to the allowable stress in the calculation of the working stress in order to take into account the reliability requirements of the application.\r\nA factor of 2 (for Bending) or 1.25 (for Contact) corresponds to Maximum safety.\r\nA factor of 1 corresponds to fewer than 1 failure in 100.\r\nA factor of 0.8 corresponds to fewer than 1 failure in 3.";

        /// <summary>
        /// Stored taper, written only by the ToothTaper setter after checking
        /// ValidTaperSpecificationEnums.
        /// </summary>
        [SerializeAs("ToothTapering")]
        private SpiralBevelToothTaper _Tapering = SpiralBevelToothTaper.Standard;

        [SerializeAs("GleasonSafetyRequirements")]
        private GleasonSafetyRequirements _GleasonSafetyRequirements = GleasonSafetyRequirements.OneFailureIn100;

        [SerializeAs("SafetyRequirementsAGMA")]
        private SafetyRequirementsAGMA _SafetyRequirementsAGMA = SafetyRequirementsAGMA.OneFailureIn1000;

        /// <summary>
        /// Each of these four Overridable holders gets its calculated value refreshed on every read
        /// of the matching property, so the calculated part follows the current safety requirement
        /// choice.
        /// </summary>
        [SerializeAs("ReliabilityFactorContactGleason")]
        private Overridable<double> _GleasonMinimumFactorOfSafetyContact = new Overridable<double>();

        [SerializeAs("ReliabilityFactorBendingGleason")]
        private Overridable<double> _GleasonMinimumFactorOfSafetyBending = new Overridable<double>();

        [SerializeAs("ReliabilityFactorContactAGMA")]
        private Overridable<double> _reliabilityFactorContact = new Overridable<double>();

        [SerializeAs("ReliabilityFactorBendingAGMA")]
        private Overridable<double> _reliabilityFactorBending = new Overridable<double>();

        /// <summary>
        /// Default factor, exposed unchanged through RequiredMinToplandToModuleFactor.
        /// </summary>
        [SerializeAs("RequiredMinToplandToModuleFactor")]
        private double _RequiredMinToplandToModuleFactor = 0.3;

        [SerializeAs("InputModule")]
        private bool _InputMod = true;

        /// <summary>
        /// Stored cutter method. ManufacturingMethod returns it only when the design is not
        /// Gleason, does not use imported data, and is not a hypoid under the AGMA method.
        /// </summary>
        [SerializeAs("ManufacturingMethod")]
        private CutterMethod _myCutterMethod = CutterMethod.FaceMilling;

        /// <summary>
        /// Called by the DesignMethod setter before switching to GleasonCAGELink. An exception
        /// thrown here stops the change before _Method is touched.
        /// </summary>
        public abstract void CheckCageVersion();

        #region Kimos and GEMS

        /// <summary>
        /// Returns _kimosData whichever of Kimos or GleasonGEMS is active; the value is null until
        /// data is imported.
        /// </summary>
        public override KimosXmlData ImportedXmlData
        {
            get { return _kimosData; }
        }

        /// <summary>
        /// The method is selected first, and the DesignMethod setter raises its own notification.
        /// The data is stored next, and a second notification follows so that listeners see the new
        /// data.
        /// </summary>
        public void SetKimosData(KimosXmlData P)
        {

            DesignMethod = AGMAGleasonConicalGearGeometryMethods.Kimos;
            _kimosData = P;
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Same as SetKimosData but selects GleasonGEMS. Both methods write the same field.
        /// </summary>
        public void SetGemsData(KimosXmlData P)
        {

            DesignMethod = AGMAGleasonConicalGearGeometryMethods.GleasonGEMS;
            _kimosData = P;
            NotifyPropertyChanged();
        }

        #endregion

        #region Interface

        public AGMAGleasonConicalGearGeometryMethods DesignMethod
        {
            get
            {


                // A stored GleasonCAGELink is reported as Gleason while the CAGE cutter database
                // licence is missing. _Method is left as it is, so the link method shows again
                // once the licence is present.
                if (_Method == AGMAGleasonConicalGearGeometryMethods.GleasonCAGELink && !LicenceManager.HasLicence(Licence.Lic_CAGE_Cutter_Database))
                {
                    return AGMAGleasonConicalGearGeometryMethods.Gleason;
                }

                return _Method;
            }
            set
            {
                // The comparison uses the effective value. Without a licence, a stored
                // GleasonCAGELink counts as Gleason here, so setting Gleason changes nothing and
                // _Method keeps GleasonCAGELink.
                if (DesignMethod != value)
                {


                    if (value == AGMAGleasonConicalGearGeometryMethods.GleasonCAGELink)
                    {
                        // Runs before any state changes, so an exception here leaves the method
                        // untouched.
                        CheckCageVersion();
                    }

                    var lastMethod = _Method;
                    // Listeners reacting to the notification may throw GleasonException. In that
                    // case the old method is restored and listeners are notified again so they see
                    // the restored value. The exception is then rethrown to the caller.
                    try
                    {
                        _Method = value;
                        NotifyPropertyChanged();
                    }
                    catch (GleasonException)
                    {
                        _Method = lastMethod;
                        NotifyPropertyChanged();
                        throw;
                    }


                }
            }
        }

        /// <summary>
        /// Routes the base class's request through the DesignMethod setter, so the licence handling
        /// and rollback apply to it too.
        /// </summary>
        protected override void SetDesignMethod(AGMAGleasonConicalGearGeometryMethods method)
        {
            DesignMethod = method;
        }

        /// <summary>
        /// A second name for DesignMethod; reads and writes both go through the same getter and
        /// setter.
        /// </summary>
        public override AGMAGleasonConicalGearGeometryMethods GDFT
        {
            get => DesignMethod;
            set => DesignMethod = value;
        }


        [Reportable("Design Method")]
        [Category("Main")]
        public EnumWithSelectedValue<AGMAGleasonConicalGearGeometryMethods> Method
        {
            // Wraps the effective method with ValidGearMethods as the list of choices. The setter
            // uses only the selected item and ignores the offered list.
            get { return new EnumWithSelectedValue<AGMAGleasonConicalGearGeometryMethods>(DesignMethod, ValidGearMethods); }
            set { DesignMethod = value.SelectedItem; }
        }

        public virtual List<AGMAGleasonConicalGearGeometryMethods> ValidGearMethods
        {
            get
            {
                // AGMA and Gleason are offered without any licence check.
                List<AGMAGleasonConicalGearGeometryMethods> methodlist = new List<AGMAGleasonConicalGearGeometryMethods>
                    { AGMAGleasonConicalGearGeometryMethods.AGMA, AGMAGleasonConicalGearGeometryMethods.Gleason };

                if (LicenceManager.HasLicence(Licence.Lic_CAGE_Cutter_Database))
                {
                    methodlist.Add(AGMAGleasonConicalGearGeometryMethods.GleasonCAGELink);
                }

                // A currently stored Kimos method stays in the list even without a licence, so the
                // selected value remains among the choices.
                if (_Method == AGMAGleasonConicalGearGeometryMethods.Kimos || LicenceManager.HasLicence(Licence.Lic_KIMoS))
                {
                    methodlist.Add(AGMAGleasonConicalGearGeometryMethods.Kimos);
                }

                // GleasonGEMS is offered under the same Lic_KIMoS licence check, and likewise
                // stays listed while it is the stored method.
                if (_Method == AGMAGleasonConicalGearGeometryMethods.GleasonGEMS || LicenceManager.HasLicence(Licence.Lic_KIMoS))
                {
                    methodlist.Add(AGMAGleasonConicalGearGeometryMethods.GleasonGEMS);
                }

                return methodlist;
            }
        }


        [NamedObjectList("Meshes", DoNotInspectDerivedPropertyReturnTypes = true)]
        public new IReadOnlyList<AGMAGleasonConicalGearMeshDesign> Meshes
        {
            // Hides the base member with a typed view of the meshes for this design family.
            get { return GetMeshes<AGMAGleasonConicalGearMeshDesign>(); }
        }

        public new List<AGMAGleasonConicalGearMeshDesign> MeshList
        {
            // Casts every base mesh into a new list on each call. Adding to or removing from the
            // returned list does not change the gear set, and Cast throws InvalidCastException if
            // any mesh is of another type.
            get { return base.MeshList.Cast<AGMAGleasonConicalGearMeshDesign>().ToList(); }
        }

        public new AGMAGleasonConicalGearDesign[] Gears
        {
            // Builds a new array of typed gears on each call, with the same cast rule as MeshList.
            get { return base.Gears.Cast<AGMAGleasonConicalGearDesign>().ToArray(); }
        }

        /// <summary>
        /// Input the Module or the Wheel Pitch Diameter
        /// </summary>
        [Description("If this option is not selected, the wheel pitch diameter must be specified")]
        [Category("Main")]
        [Reportable("Input Module?")]
        public bool InputMod
        {
            get { return _InputMod; }
            set
            {
                _InputMod = value;
                NotifyPropertyChanged();
            }
        }

        [Reportable("Mean Normal Module", "m<sub>mn</sub>", MeasurementType.Length)]
        public override double MeanNormalModule
        {

            get
            {
                // With imported XML the module comes straight from the file data. It is NaN while
                // nothing has been imported, rather than being computed from the wheel.
                if (UsesImportedXmlData)
                {
                    if (ImportedXmlData == null)
                    {
                        return double.NaN;
                    }

                    return ImportedXmlData.GearData.MeanNormalModule;
                }

                // mn = 2·Rm·sin(γ)·cos(βm)/z, using the wheel's mean cone distance, pitch angle,
                // mean spiral angle and tooth count. Example: Rm = 0.1, γ = 60°, βm = 35° and z =
                // 40 give 2·0.1·0.866·0.819/40 ≈ 0.00355.
                double mn = 2 * Wheel.MeanConeDistance * Math.Sin(Wheel.PitchAngle) *
                            Math.Cos(Wheel.MeanSpiralAngle) / Wheel.NumberOfTeeth;
                return mn;

            }



            // The module is always derived, so any assignment throws InvalidOperationException.
            set { throw new InvalidOperationException("Cannot set mean normal module for an agma gleason gearset, it is readonly"); }
        }


        /// <summary>
        /// Maps the numeric taper index read by ImportXml to the enum. Indices 3 and 5 both give
        /// UserSpecified. Any value outside 1 to 5 throws ArgumentException.
        /// </summary>
        public SpiralBevelToothTaper ToothTapering(int index)
        {
            switch (index)
            {
                case 1:
                    return SpiralBevelToothTaper.Duplex;
                case 2:
                    return SpiralBevelToothTaper.Standard;
                case 3:
                    return SpiralBevelToothTaper.UserSpecified;
                case 4:
                    return SpiralBevelToothTaper.TiltedRootLine;
                case 5:
                    return SpiralBevelToothTaper.UserSpecified;
                default:
                    throw new ArgumentException("Unexpected Taper Index encountered");
            }
        }


        /// <summary>
        /// User Specified Tooth Taper means user specified dedendums, all others mean calculated dedendums.
        /// </summary>
        [Description("If not 'User-Specified' dedendum angles are calculated. If 'User-Specified' dedendum angles must be specified.")]
        [Reportable("Tooth Taper")]
        [Category("Main")]
        public SpiralBevelToothTaper ToothTaper
        {
            get
            {
                // Face hobbing always reports UserSpecified. Otherwise the result comes from
                // DefaultToothTaper.
                if (ManufacturingMethod == CutterMethod.FaceHobbing)
                    return SpiralBevelToothTaper.UserSpecified;

                return DefaultToothTaper();
            }
            set
            {
                // Only values in ValidTaperSpecificationEnums are accepted. Under face hobbing,
                // anything other than UserSpecified throws ArgumentException and the stored taper
                // is left unchanged.
                if (ValidTaperSpecificationEnums.Contains(value))
                {
                    _Tapering = value;
                    NotifyPropertyChanged();
                }
                else
                {
                    throw new ArgumentException(
                        "The specified Tooth Tapering is not supported by this type of gear set.");
                }
            }
        }

        /// <summary>
        /// Under face hobbing the only valid choice is UserSpecified; otherwise every
        /// SpiralBevelToothTaper value is valid. The property is virtual, so derived designs can
        /// narrow the list.
        /// </summary>
        protected virtual List<SpiralBevelToothTaper> ValidTaperSpecificationEnums
        {
            get
            {

                if (ManufacturingMethod == CutterMethod.FaceHobbing)
                {
                    return new List<SpiralBevelToothTaper> { SpiralBevelToothTaper.UserSpecified };
                }

                var taperingOptions = Enum.GetValues(typeof(SpiralBevelToothTaper)).Cast<SpiralBevelToothTaper>();
                return taperingOptions.ToList();
            }
        }

        public override bool IsRatingAvailable
        {
            get
            {
                // Rating needs both the base conditions and a design that does not use imported
                // XML data, so imported designs are never rated here.
                if (!base.IsRatingAvailable)
                {
                    return false;
                }

                if (UsesImportedXmlData)
                {
                    return false;
                }

                return true;
            }
        }

        #region Cutter Radius

        public FaceHobbingCutter GetNearestFaceHobbingCutter(double cutterRadius)
        {
            // Returns the catalogue entry with the closest radius. Example: 0.14 is 0.010 from
            // 0.15 and 0.015 from 0.125, so it gives 0.15 with 17 blade groups. Inputs that are
            // equally close to two entries with the same radius, such as 0.08 against the two
            // 0.076 entries, are settled by MinBy.
            return CollectionUtility.MinBy(FaceHobbingCutters, cutter => Math.Abs(cutter.CutterRadius - cutterRadius));
        }

        public double GetStandardCutterRadius()
        {
            // Collects the radius of every standard range that contains the current wheel pitch
            // diameter.
            List<double> radii = new List<double>();
            foreach (DoubleRange range in StandardCutterRadii.Keys)
            {
                if (range.ContainsDistance(WheelPitchDiameter))
                {
                    radii.Add(StandardCutterRadii[range]);
                }
            }

            // No range matched. A diameter below the first range's minimum gets the first entry's
            // radius, and any other unmatched diameter gets the last entry's radius. Example: 0.05
            // gives 0.04445 and 1.0 gives 0.2667.
            if (!CollectionUtility.HasItems(radii))
            {
                if (WheelPitchDiameter < StandardCutterRadii.First().Key.Min)
                {
                    return StandardCutterRadii.First().Value;
                }

                return StandardCutterRadii.Last().Value;
            }

            // The smallest matching radius wins, so a diameter of 0.12 gives 0.04445 rather than
            // 0.0635.
            return radii.Min();
        }

        public List<double> AvailableCutterRadii
        {
            get
            {
                List<double> radii = new List<double>();
                // The AGMA method ignores wheel size and offers the fixed list.
                if (DesignMethod == AGMAGleasonConicalGearGeometryMethods.AGMA)
                {
                    return AgmaCutterRadii;
                }

                // For other methods, standard matches come first, followed by alternative matches.
                // Example: 0.12 gives 0.04445, 0.05715 and 0.0635, plus the 1.875-inch
                // alternative. A diameter outside 0.075 to 0.8 matches no range in either table,
                // so the list comes back empty.
                foreach (DoubleRange range in StandardCutterRadii.Keys)
                {
                    if (range.ContainsDistance(WheelPitchDiameter))
                    {
                        radii.Add(StandardCutterRadii[range]);
                    }
                }

                foreach (DoubleRange range in AlternativeCutterRadii.Keys)
                {
                    if (range.ContainsDistance(WheelPitchDiameter))
                    {
                        radii.Add(AlternativeCutterRadii[range]);
                    }
                }

                return radii;
            }
        }

        public bool IsStandardCutterRadius(double radius)
        {
            // Because this checks against AvailableCutterRadii, the answer depends on both the
            // design method and the current wheel pitch diameter.
            return ToleranceUtility.ContainsWithinTolerance(AvailableCutterRadii, radius, 1e-06);
        }

        #endregion

        #region Rating

        /// <summary>
        /// The minimum factor of safety for contact used in the Gleason rating calculation
        /// </summary>
        [Category("Rating")]
        [Reportable("Reliability Requirement Gleason")]
        public GleasonSafetyRequirements GleasonSafetyRequirements
        {
            get { return _GleasonSafetyRequirements; }
            set
            {
                _GleasonSafetyRequirements = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        ///  The minimum factor of safety for contact used in the AGMA rating calculation
        /// </summary>
        [Reportable("Reliability Requirement AGMA", MeasurementType.None)]
        [Category("Rating")]
        public SafetyRequirementsAGMA SafetyRequirementsAGMA
        {
            get { return _SafetyRequirementsAGMA; }
            set
            {
                _SafetyRequirementsAGMA = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// The actual minimum factor of safety for contact, used in the Gleason rating calculation, it can either be calculated or overridden with a manual value
        /// </summary>
        [Description(MinimumFactorOfSafetyDescription)]
        [Category("Rating")]
        [Reportable("Gleason Minimum Factor of Safety (Contact)", "C<sub>R</sub>", MeasurementType.None)]
        public Overridable<double> GleasonMinimumFactorOfSafetyContact
        {
            get
            {
                // The calculated value is refreshed from GleasonSafetyRequirements on every read
                // before the holder is returned. The setter stores a new holder and notifies only
                // when IsDifferent reports a change.
                _GleasonMinimumFactorOfSafetyContact.SetCalculatedValue(GleasonMinimumFactorOfSafetyContactCalcValue, "Calculated from Gleason method");
                return _GleasonMinimumFactorOfSafetyContact;
            }
            set
            {
                if (OverridableBase<double>.IsDifferent(_GleasonMinimumFactorOfSafetyContact, value))
                {
                    _GleasonMinimumFactorOfSafetyContact = value;
                    NotifyPropertyChanged();
                }
            }
        }


        public double GleasonMinimumFactorOfSafetyContactCalcValue
        {
            get
            {


                double SRValue = 1;

                // MaximumSafety gives 1.25, OneFailureIn100 gives 1 and OneFailureIn3 gives 0.8.
                // Any other enum value throws.
                switch (GleasonSafetyRequirements)
                {
                    case GleasonSafetyRequirements.MaximumSafety:
                        SRValue = 1.25;
                        break;
                    case GleasonSafetyRequirements.OneFailureIn100:
                        SRValue = 1;
                        break;
                    case GleasonSafetyRequirements.OneFailureIn3:
                        SRValue = 0.8;
                        break;
                    default:
                        throw EnumUtility.UnhandledEnumException(GleasonSafetyRequirements);
                }

                return SRValue;
            }
        }


        /// <summary>
        /// The minimum factor of safety for bending used in the Gleason rating calculation, it can either be calculated or overridden with a manual value
        /// </summary>
        [Description(MinimumFactorOfSafetyDescription)]
        [Category("Rating")]
        [Reportable("Gleason Minimum Factor of Safety (Bending)", "K<sub>R</sub>", MeasurementType.None)]
        public Overridable<double> GleasonMinimumFactorOfSafetyBending
        {
            get
            {
                // Same refresh-on-read pattern as the contact factor, but using the bending table.
                _GleasonMinimumFactorOfSafetyBending.SetCalculatedValue(GleasonMinimumFactorOfSafetyBendingCalcValue, "Calculated from Gleason method");
                return _GleasonMinimumFactorOfSafetyBending;
            }
            set
            {
                if (OverridableBase<double>.IsDifferent(_GleasonMinimumFactorOfSafetyBending, value))
                {
                    _GleasonMinimumFactorOfSafetyBending = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double GleasonMinimumFactorOfSafetyBendingCalcValue
        {
            get
            {


                double BValue = 1;

                // Bending uses 2 for MaximumSafety where contact uses 1.25. The other two
                // requirements give the same values as for contact.
                switch (GleasonSafetyRequirements)
                {

                    case GleasonSafetyRequirements.MaximumSafety:
                        BValue = 2;
                        break;
                    case GleasonSafetyRequirements.OneFailureIn100:
                        BValue = 1;
                        break;
                    case GleasonSafetyRequirements.OneFailureIn3:
                        BValue = 0.8;
                        break;
                    default:
                        throw EnumUtility.UnhandledEnumException(GleasonSafetyRequirements);
                }

                return BValue;
            }
        }

        public double ReliabilityFactorContactCalcValue
        {
            get
            {
                // Each AGMA requirement maps to a fixed factor, from 1.22 for the strictest down
                // to 0.84. Any value not listed throws.
                switch (SafetyRequirementsAGMA)
                {
                    case SafetyRequirementsAGMA.OneFailureIn10000:
                        return 1.22;
                    case SafetyRequirementsAGMA.OneFailureIn1000:
                        return 1.12;
                    case SafetyRequirementsAGMA.OneFailureIn100:
                        return 1;
                    case SafetyRequirementsAGMA.OneFailureIn10:
                        return 0.92;
                    case SafetyRequirementsAGMA.OneFailureIn2:
                        return 0.84;
                    default:
                        throw EnumUtility.UnhandledEnumException(SafetyRequirementsAGMA);
                }
            }
        }


        /// <summary>
        /// The actual reliability factor for contact used in the AGMA rating calculation, it can either be calculated or overridden with a manual value
        /// </summary>
        [Category("Rating")]
        [Reportable("Reliability Factor (Contact)", "Z<sub>Z</sub>", MeasurementType.None)]
        public Overridable<double> ReliabilityFactorContact
        {
            get
            {
                // The calculated value is refreshed from SafetyRequirementsAGMA on every read,
                // using ReliabilityFactorContactCalcValue.
                _reliabilityFactorContact.SetCalculatedValue(ReliabilityFactorContactCalcValue, "Calculated from AGMA 2003-C10");
                return _reliabilityFactorContact;
            }
            set
            {
                if (OverridableBase<double>.IsDifferent(_reliabilityFactorContact, value))
                {
                    _reliabilityFactorContact = value;
                    NotifyPropertyChanged();
                }
            }
        }




        /// <summary>
        /// The actual reliability factor for bending used in the AGMA rating calculation, it can either be calculated or overridden with a manual value
        /// </summary>
        [Reportable("Reliability Factor (Bending)", "Y<sub>Z</sub>", MeasurementType.None)]
        [Category("Rating")]
        public Overridable<double> ReliabilityFactorBending
        {
            get
            {
                // The bending factor comes from GetAGMABendingReliabilityFactor on the aliased
                // GearSetDesign type rather than from a table in this class, and is refreshed on
                // every read.
                _reliabilityFactorBending.SetCalculatedValue(GearSetDesign.GetAGMABendingReliabilityFactor(SafetyRequirementsAGMA), "Calculated from AGMA 2003-C10");
                return _reliabilityFactorBending;
            }
            set
            {
                if (OverridableBase<double>.IsDifferent(_reliabilityFactorBending, value))
                {
                    _reliabilityFactorBending = value;
                    NotifyPropertyChanged();
                }
            }
        }

        #endregion Rating


        #region Reportable Properties

        protected override IEnumerable<Expression<GXL>> newVisiblePropertyGetters
        {
            get
            {
                // Base getters are yielded first, then the two entries added by this class.
                foreach (var p in base.newVisiblePropertyGetters)
                {
                    yield return p;
                }

                yield return () => ToothTaper;
                yield return () => RequiredMinToplandToModuleFactor;
            }
        }

        protected override IEnumerable<Expression<GXL>> mainPropertyGetters
        {
            get
            {
                // Keeps the base order and then adds GBO, the wheel pitch diameter and the
                // manufacturing method.
                foreach (var p in base.mainPropertyGetters)
                {
                    yield return p;
                }

                yield return () => GBO;
                yield return () => WheelPitchDiameter;
                yield return () => ManufacturingMethod;
            }
        }

        #endregion Reportable Properties


        #region Cutter Geometry

        public double CutterNumberOfBladeGroups => NumberOfBladeGroups;

        [Reportable("Number of Blade Groups", MeasurementType.None)]
        public double NumberOfBladeGroups
        {
            get
            {
                // Face milling reports zero blade groups. That zero makes EpicycloidAngle zero and
                // makes EpicycloidBaseCircleRadius equal to CrownGearToCutterCentreDistance.
                if (ManufacturingMethod == CutterMethod.FaceMilling)
                {
                    return 0;
                }

                // Otherwise the wheel's cutter is cast to FaceHobbingCutterDesign to read its
                // blade groups.
                return ((FaceHobbingCutterDesign)Wheel.Cutter).NumberOfBladeGroups;
            }
        }

        [Reportable("Number of Crown Gear Teeth", "N<sub>c</sub>", MeasurementType.Number)]
        public double NumberOfCrownGearTeeth
        {
            // Nc = z / sin(γ). Example: 40 teeth at a 60° pitch angle give 40 / 0.866 ≈ 46.19.
            get { return Wheel.NumberOfTeeth / Math.Sin(Wheel.PitchAngle); }
        }

        public double EpicycloidAngle
        {
            get
            {
                // sin(ν) = Rm·Nb/(rc·Nc)·cos(βm). Example: Rm = 0.1, Nb = 13, rc = 0.076, Nc =
                // 46.19 and βm = 35° give 1.3/3.51·0.819 ≈ 0.303, so ν ≈ 17.7°.
                double sinAngle = MeanConeDistance * NumberOfBladeGroups / (CutterRadius * NumberOfCrownGearTeeth) * Math.Cos(Wheel.MeanSpiralAngle);
                // Math.Asin returns NaN when the sine is above 1, and the NaN then carries into
                // every quantity derived from this angle.
                return Math.Asin(sinAngle);
            }
        }

        [Reportable("Crown Gear to Cutter Centre Distance", "S<sub>1</sub>", MeasurementType.Length)]
        public double CrownGearToCutterCentreDistance
        {
            get
            {
                // Law of cosines between the mean cone distance and the cutter radius, with the
                // included angle π/2 − βm + ν. For face milling ν is zero.
                double angle = Math.PI / 2 - Wheel.MeanSpiralAngle + EpicycloidAngle;
                double distance = Math.Sqrt(MathFunctions.Square(MeanConeDistance) + MathFunctions.Square(CutterRadius) - 2 * MeanConeDistance * CutterRadius * Math.Cos(angle));
                return distance;
            }
        }

        [Reportable("Wheel Involute Cone Distance", MeasurementType.Length)]
        public double WheelInvoluteConeDistance
        {
            get
            {
                // rb² + rc² − (S1 − rb)². For face milling rb equals S1, so the result reduces to
                // √(S1² + rc²).
                double distance = Math.Sqrt(MathFunctions.Square(EpicycloidBaseCircleRadius) + MathFunctions.Square(CutterRadius) - MathFunctions.Square(CrownGearToCutterCentreDistance - EpicycloidBaseCircleRadius));
                return distance;
            }
        }

        [Reportable("Wheel Involute to Outer Cone Distance Ratio", MeasurementType.None)]
        [Description("A value of 0.95 to 1.05 indicates that the proper cutter diameter was selected")]
        public double WheelInvoluteToOuterConeDistanceRatio
        {
            get
            {
                // Gleason designs read the ratio from the linked gear set's cutter results, or
                // return NaN when it reports a CAGE exception. Other designs divide the computed
                // involute cone distance by the outer cone distance.
                if (IsGleason)
                {
                    if (SHL.IsCageException)
                    {
                        return double.NaN;
                    }

                    return SHL.Results.CutterGeometry.InvoluteToOuterConeDistanceRatio;
                }

                return WheelInvoluteConeDistance / OuterConeDistance;
            }
        }

        [Reportable("Wheel Involute to Mean Cone Distance Ratio", MeasurementType.None)]
        public double WheelInvoluteToMeanConeDistanceRatio
        {
            get
            {
                // Same source selection as the outer ratio, but dividing by the mean cone
                // distance.
                if (IsGleason)
                {
                    if (SHL.IsCageException)
                    {
                        return double.NaN;
                    }

                    return SHL.Results.CutterGeometry.InvoluteToMeanConeDistanceRatio;
                }

                return WheelInvoluteConeDistance / MeanConeDistance;
            }
        }

        [Reportable("Epicycloid Base Circle Radius", MeasurementType.Length)]
        public double EpicycloidBaseCircleRadius
        {
            get
            {
                // rb = S1 / (1 + Nb/Nc). Example: with 13 blade groups and Nc = 46.19 the divisor
                // is about 1.281; with zero blade groups rb equals S1.
                double radius = CrownGearToCutterCentreDistance / (1 + NumberOfBladeGroups / NumberOfCrownGearTeeth);
                return radius;
            }
        }

        #endregion Cutter Geometry

        #endregion Interface


        #region Serialisation

        protected AGMAGleasonConicalGearSetDesign(int pType, params int[] otherParallelSpecificationTypes) : base(pType, otherParallelSpecificationTypes)
        {
        }


        /// <summary>
        /// The load constructor reads each embedded file named by an attribute, matching what
        /// WriteXmlCustom and the KIMoS data's WriteTo write.
        /// </summary>
        protected AGMAGleasonConicalGearSetDesign(XmlElement xmlElement) : base(xmlElement)
        {
            // gleason .json file reading
            if (XmlUtility.TryGetAttribute(xmlElement, "JSONFileName", out Stream gearSetFileStream))
            {
                using (gearSetFileStream)
                {
                    var stringFile = StreamUtility.ReadToString(gearSetFileStream);
                    // Assigning through SHL routes the gear set via SetCageProvider, so its change
                    // events get hooked up during loading.
                    SHL = new GleasonGearSet(stringFile, false, true);
                }
            }

            if (XmlUtility.TryGetAttribute(xmlElement, "KIMOSFileName", out Stream xmlGearSetStream))
            {
                using (xmlGearSetStream)
                {
                    var xmlString = StreamUtility.ReadToString(xmlGearSetStream);
                    // The stream text is parsed with XDocument.Parse, and any parse error
                    // propagates out of the constructor.
                    _kimosData = new KimosXmlData(XDocument.Parse(xmlString));
                }
            }


            if (XmlUtility.TryGetAttribute(xmlElement, "KIPFileName", out Stream kipFileStream))
            {
                using (kipFileStream)
                {
                    var content = StreamUtility.ReadToByteArray(kipFileStream);
                    // KIP data is kept as raw bytes with no validation.
                    _kipFileData = content;
                }
            }

            // A single boolean attribute sets the load distribution method on every mesh: true
            // selects FromMisalignment and false selects FromTable. It relies on the base
            // constructor having already created the meshes.
            if (xmlElement.HasAttribute("LoadDistributionFactorFromMisalignment"))
            {
                bool isFromMisalignment = HRV.ReadAttribute<bool>(xmlElement, "LoadDistributionFactorFromMisalignment");


                if (isFromMisalignment)
                {
                    foreach (var mesh in MeshList)
                    {
                        mesh.LoadDistributionFactorMethodIndependent = LoadDistributionFactorMethods.FromMisalignment;
                    }
                }
                else
                {
                    foreach (var mesh in MeshList)
                    {
                        mesh.LoadDistributionFactorMethodIndependent = LoadDistributionFactorMethods.FromTable;
                    }
                }
            }

        }


        /// <summary>
        /// Passes the requested design method on to the base constructor; this class reads nothing
        /// more from the element.
        /// </summary>
        protected AGMAGleasonConicalGearSetDesign(XElement xelement, AGMAGleasonConicalGearGeometryMethods gearDesignMethod) : base(xelement, gearDesignMethod)
        {
        }

        protected override void LoadXml(XmlElement element)
        {



            // Base loading runs first so that Wheel and MeshList exist before the attributes below
            // are applied to them.
            base.LoadXml(element);




            if (element.HasAttribute("WheelInnerCutterBladeAngleConvex"))
            {
                // The saved convex blade angle is stored as an absolute value, so a negative saved
                // angle becomes positive.
                Wheel.Cutter.BladeAngleConvex = Math.Abs(HRV.ReadAttribute<double>(element, "WheelInnerCutterBladeAngleConvex"));
            }


            // One set-level attribute is copied onto every mesh. The load distribution method and
            // factor below follow the same pattern.
            if (element.HasAttribute("Crowned"))
            {
                foreach (var mesh in MeshList)
                {
                    mesh.IsCrowned = HRV.ReadAttribute<bool>(element, "Crowned");

                }
            }

            if (element.HasAttribute("LoadDistributionMethod"))
            {
                foreach (var mesh in MeshList)
                {
                    mesh.LoadDistributionFactorMethodIndependent = HRV.ReadAttribute<LoadDistributionFactorMethods>(element, "LoadDistributionMethod");

                }
            }
            if (element.HasAttribute("LoadDistributionFactor"))
            {
                foreach (var mesh in MeshList)
                {
                    mesh.LoadDistributionFactor = HRV.ReadAttribute<double>(element, "LoadDistributionFactor");

                }
            }


            // A warning only: the stored method stays GleasonCAGELink while the DesignMethod
            // getter reports Gleason until a licence is present.
            bool usesCageLink = XmlSerializationHelper.TryReadAttribute(element, "SpiralBevelDesignMethod", out AGMAGleasonConicalGearGeometryMethods method) && method == AGMAGleasonConicalGearGeometryMethods.GleasonCAGELink && !LicenceManager.HasLicence(Licence.Lic_CAGE_Cutter_Database);
            if (usesCageLink)
            {
                var documentContext = XmlSerializationHelper.GetDocumentContext(element.OwnerDocument);

                documentContext.Messages.AddInvalid(CageLicenceNotFound, Name).Show();
            }
        }


        public override void ImportXml(XElement element)
        {
            base.ImportXml(element);

            // The taper is read as an integer index, mapped by ToothTapering and assigned through
            // the ToothTaper setter. An index outside 1 to 5, or a taper the manufacturing method
            // does not allow, throws.
            if (element.Element("ToothTaper") != null)
            {
                int ind = (int)element.Element("ToothTaper");
                ToothTaper = ToothTapering(ind);
            }

            // The same quality number is applied to the first gear and to the wheel.
            if (element.Element("AgmaQualityNumber") != null)
            {
                CollectionUtility.First(Gears).QualitySettings.AGMAQualityNumber = (int)element.Element("AgmaQualityNumber");
                Wheel.QualitySettings.AGMAQualityNumber = (int)element.Element("AgmaQualityNumber");
            }

        }




        protected override void WriteXmlCustom(XmlElement element, bool byRef)
        {
            // Each attachment is written only when its data exists, together with the attribute
            // naming the embedded file, so that the load constructor can find it. Attachments come
            // before the base output.
            if (_qjson != null)
            {
                WriteJsonFileData(element);
            }

            _kimosData?.WriteTo(element);

            if (_kipFileData != null)
            {
                WriteKIPFileData(element);
            }

            base.WriteXmlCustom(element, byRef);
        }

        private void WriteKIPFileData(XmlElement element)
        {
            // Writes the KIP bytes into the document's zip container under a fixed file name and
            // records it in the KIPFileName attribute.
            var zipContainer = XmlSerializationHelper.GetDocumentContext(element.OwnerDocument).GetZipContainer();
            Stream xmlGearSetStream = zipContainer.OpenWriteFile("Kimos kip file.kip", CompressionLevel.BestCompression, false, element, "KIPFileName", false, false);
            BinaryWriter writeToFileStream = new BinaryWriter(xmlGearSetStream);

            writeToFileStream.Write(_kipFileData);

            writeToFileStream.Flush();
        }

        private void WriteJsonFileData(XmlElement element)
        {
            // Writes the linked gear set's RawData as text under a fixed file name and records it
            // in the JSONFileName attribute, which the load constructor reads back.
            var zipContainer = XmlSerializationHelper.GetDocumentContext(element.OwnerDocument).GetZipContainer();
            Stream xmlGearSetStream = zipContainer.OpenWriteFile("Gleason gear set data.json", CompressionLevel.BestCompression, false, element, "JSONFileName", false, false);
            StreamWriter writeToFileStream = new StreamWriter(xmlGearSetStream);


            writeToFileStream.Write(_qjson.RawData);

            writeToFileStream.Flush();

        }




        #endregion Serialisation


        #region Gleason CAGE Link




        public override void NotifyCagePropertyChanged()
        {
            // After the base handling, Gleason designs also refresh the cached reportables of the
            // linked gear set.
            base.NotifyCagePropertyChanged();

            if (IsGleason)
            {
                UpdateCageReportables();
            }

        }

        public void UpdateCageReportables()
        {
            ((DynamicReportablePropertyCached)SHL)?.NotifyCagePropertyChanged();
        }


        [Reportable("Gleason Dimension Sheet")]
        [UsedImplicitly]
        public MastaReport GleasonDimensionSheet
        {
            get
            {
                // No report when the design is not Gleason or the linked gear set reports a CAGE
                // exception. Otherwise the dimension sheet is wrapped for JPEG output inside a
                // named aggregate report.
                if (!IsGleason || SHL.IsCageException)
                {
                    return null;
                }

                var cageReport = new CageReport(SHL.DimensionSheet);
                cageReport.OutputToJPEG = true;
                MastaReport masta_Report = cageReport;

                return new MastaAggregateReport(masta_Report) { Name = "Gleason Dimension Sheet" };
            }
        }


        [UsedImplicitly]
        [Reportable("Gleason Stress Report")]
        public MastaReport GleasonStressReport
        {
            get
            {
                // Same guard and wrapping as the dimension sheet, applied to the stress report.
                if (!IsGleason || SHL.IsCageException)
                {
                    return null;
                }

                var cageReport = new CageReport(SHL.StressReport);
                cageReport.OutputToJPEG = true;
                MastaReport masta_Report = cageReport;

                return new MastaAggregateReport(masta_Report) { Name = "Gleason Stress Report" };
            }
        }


        #region GleasonCAGE Provider

        private void CageProvider_CollectionChanged1(object sender, EventArgs e)
        {
            // Handler for CageDataChanged. It refreshes the mesh and every gear value that
            // implements IGearSetAlgorithm so that calculated quantities pick up the new CAGE
            // data.
            GearMesh.RefreshCage();

            //For calculated quantities to update
            foreach (var item in GetGearValuesForRefresh())
            {
                if (item is IGearSetAlgorithm)
                {
                    ((IGearSetAlgorithm)item).RefreshCage();
                }
            }



        }

        private void CageProvider_CollectionChanged2(object sender, EventArgs e)
        {
            // Handler for DataChanged; it re-raises the change on this design.
            NotifyPropertyChanged();
        }


        protected void SetCageProvider(GleasonGearSet value)
        {
            // Handlers are removed from the old gear set before the swap, so it stops calling into
            // this design. Passing null clears the link without subscribing to anything.
            if (_qjson != null)
            {
                _qjson.CageDataChanged -= CageProvider_CollectionChanged1;
                _qjson.DataChanged -= CageProvider_CollectionChanged2;
            }

            _qjson = value;


            if (value != null)
            {
                _qjson.CageDataChanged += CageProvider_CollectionChanged1;
                _qjson.DataChanged += CageProvider_CollectionChanged2;
            }
        }



        [ExpandableProperty("Gleason Gear Set")]
        [Category("Gleason CAGE Link")]
        public override GleasonGearSet SHL
        {
            get
            {

                return _qjson;
            }
            set
            {

                // A replacement must have the same GearSetType as the current set; otherwise
                // GleasonException is thrown before any state changes. Setting the first gear set,
                // or clearing it with null, skips the check.
                if (_qjson != null && value != null)
                {
                    if (_qjson.GearSetType != value.GearSetType)
                    {
                        throw new GleasonException("Current gear set is " + EnumUtility.GetName(_qjson.GearSetType) + " cannot set it to a " + EnumUtility.GetName(value.GearSetType));
                    }
                }

                SetCageProvider(value);

                NotifyPropertyChanged();

            }
        }


        [Editor(typeof(GleasonCAGEUITypeEditor), typeof(UITypeEditor))]
        [Category("Gleason CAGE Link")]
        [Reportable("CAGE", Licence.Lic_CAGE_Link)]
        public IntegratedLauncher CageIntegratedLauncher
        {
            get
            {
                // A new launcher bound to the current _qjson is built on every read. The empty
                // setter lets the property be assigned but ignores the value.
                var answer = new IntegratedLauncher(_qjson, "Click to Open CAGE");
                return answer;
            }
            set { }
        }




        #endregion GleasonCAGE Provider



        #endregion Gleason CAGE Link


        #region KIMoS

        [Category("KIMoS Interface")]
        [Reportable("Store KIMoS KIP File", Licence.Lic_KIMoS)]
        public FileSelection SelectKIPFile
        {
            get
            {
                // Choosing the file runs PerformKIPTrueXMLLoad. The empty setter ignores
                // assignments.
                var answer = new FileSelection(PerformKIPTrueXMLLoad, "Select File");
                return answer;
            }
            set { }
        }

        [Category("KIMoS Interface")]
        [Reportable("Export KIMoS KIP File", Licence.Lic_KIMoS)]
        public FileSelection ExportKIPData
        {
            get
            {
                // Choosing the file runs PerformKIPXMLExport, which writes the stored bytes out.
                var answer = new FileSelection(PerformKIPXMLExport, "Select File");
                return answer;
            }
            set { }
        }

        private FileSelection XmlDataProvider
        {
            get
            {
                // Shared by ExtraData and GEMSData, so both import through PerformKIMoSXML into
                // _kimosData whichever method is selected.
                var answer = new FileSelection(PerformKIMoSXML, "Select File");
                return answer;
            }
        }

        [Category("KIMoS Interface")]
        [Reportable("KIMoS XML Data", Licence.Lic_KIMoS)]
        public FileSelection ExtraData
        {
            get { return XmlDataProvider; }
            set { }
        }

        [Reportable("Gleason GEMS XML Data", Licence.Lic_KIMoS)]
        [Category("Gleason GEMS Interface")]
        public FileSelection GEMSData
        {
            get { return XmlDataProvider; }
            set { }
        }

        private void PerformKIPTrueXMLLoad()
        {
            using (WinForms.OpenFileDialog dialog = new WinForms.OpenFileDialog())
            {
                FileDialogUtility.SetFilter(dialog, "KIMoS KIP", "*.kip;");
                WinForms.DialogResult result = dialog.ShowDialog();
                // A cancelled dialog leaves _kipFileData unchanged. A chosen file replaces any
                // earlier bytes and raises a change notification.
                if (result == WinForms.DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    _kipFileData = StreamUtility.ReadFileBytes(fileName);
                    NotifyPropertyChanged();
                }
            }
        }

        private void PerformKIPXMLExport()
        {
            using (WinForms.SaveFileDialog dialog = new WinForms.SaveFileDialog())
            {
                FileDialogUtility.SetFilter(dialog, "KIMoS KIP", "*.kip;");
                WinForms.DialogResult result = dialog.ShowDialog();
                if (result == WinForms.DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    // Writes _kipFileData exactly as held to the chosen path; a cancelled dialog
                    // writes nothing.
                    StreamUtility.WriteFileBytes(_kipFileData, fileName);
                }
            }
        }

        private void PerformKIMoSXML()
        {
            // Hypoid status and the current data are captured before the dialog so that a rejected
            // file can be rolled back.
            bool isHypoid = IsHypoid;
            KimosXmlData previousData = _kimosData;
            try
            {
                using (WinForms.OpenFileDialog dialog = new WinForms.OpenFileDialog())
                {
                    FileDialogUtility.SetFilter(dialog, "XML", "*.xml;");
                    WinForms.DialogResult result = dialog.ShowDialog();
                    if (result == WinForms.DialogResult.OK)
                    {
                        string fileName = dialog.FileName;
                        _kimosData = new KimosXmlData(fileName);
                        // A non-zero offset marks hypoid data. A mismatch in either direction
                        // throws after _kimosData has already been replaced, and the catch blocks
                        // below then restore it.
                        if (_kimosData.Offset != 0 && !isHypoid)
                        {
                            throw new KimosDataException("Failed to Read Data from KIMoS File. XML contains data for a hypoid gear set, with offset, but this is not a hypoid gear set.");
                        }

                        if (_kimosData.Offset == 0 && isHypoid)
                        {
                            throw new KimosDataException("Failed to Read Data from KIMoS File. XML contains data for a bevel gear set, without offset, but this is a hypoid gear set.");
                        }

                        // Notification is raised only after both offset checks pass.
                        NotifyPropertyChanged();
                    }
                }
            }
            catch (KimosDataException exception)
            {
                // KimosDataException is caught before the general handler so its own message
                // survives. Both handlers restore the previous data before rethrowing as
                // CommandFailedException.
                _kimosData = previousData;
                throw new CommandFailedException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                _kimosData = previousData;
                throw new CommandFailedException("Failed to Read Data from XML File.", exception);
            }
        }


        private CutterMethod RemoveGleasonCAGELinkOption(CutterMethod input)
        {
            // Passes FaceMilling and FaceHobbing through unchanged and throws for any other
            // CutterMethod value.
            switch (input)
            {
                case CutterMethod.FaceMilling:
                    return CutterMethod.FaceMilling;
                case CutterMethod.FaceHobbing:
                    return CutterMethod.FaceHobbing;
                default:
                    throw EnumUtility.UnhandledEnumException(input);
            }
        }


        public bool IsNotAGMAMethod
        {
            // True for every method other than AGMA, including the imported-data methods.
            get { return DesignMethod != AGMAGleasonConicalGearGeometryMethods.AGMA; }
        }

        [Reportable("Manufacturing Method")]
        [Tooltip("Changing to Face Hobbing will set the cutter radius to a standard radius")]
        [Category("Main")]
        public CutterMethod ManufacturingMethod
        {
            get
            {
                // Order of precedence: a Gleason design uses the linked gear set's method.
                // Imported data decides next, with zero blade groups, or no data at all, meaning
                // face milling. Then an AGMA hypoid is forced to face milling. Only after that is
                // the stored value used.
                if (IsGleason)
                {
                    return RemoveGleasonCAGELinkOption(SHL.ManufacturingMethod);
                }

                if (UsesImportedXmlData)
                {
                    if (ImportedXmlData == null)
                    {
                        return CutterMethod.FaceMilling;
                    }

                    if (ImportedXmlData.Cutter.NumberOfBladeGroups == 0)
                    {
                        return CutterMethod.FaceMilling;
                    }

                    return CutterMethod.FaceHobbing;
                }


                if (IsHypoid && !IsNotAGMAMethod)
                {
                    return CutterMethod.FaceMilling;
                }


                return _myCutterMethod;
            }
            set
            {
                // Switching to face hobbing snaps the wheel cutter to the nearest catalogue entry.
                // Example: radius 0.14 becomes 0.15 with 17 blade groups.
                if (value == CutterMethod.FaceHobbing)
                {
                    var faceHobbingCutter = GetNearestFaceHobbingCutter(Wheel.Cutter.Radius);
                    Wheel.Cutter.Radius = faceHobbingCutter.CutterRadius;
                    ((FaceHobbingCutterDesign)Wheel.Cutter).NumberOfBladeGroups = faceHobbingCutter.NumberOfBladeGroups;
                }


                // The value is stored even when the getter currently ignores it, so it takes
                // effect once the overriding condition no longer holds.
                _myCutterMethod = value;


                NotifyPropertyChanged();
            }
        }



        #endregion KIMoS


        protected override void updateValidityMessage(Status status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);

            // Either imported-data method with no data marks the design invalid.
            if (IsKimos && _kimosData == null)
            {
                status.AddInvalid(KimosDataMissing);
            }

            if (IsGleasonGems && _kimosData == null)
            {
                status.AddInvalid(GemsDataMissing);
            }

            if (ManufacturingMethod == CutterMethod.FaceHobbing)
            {
                // Face hobbing draws exactly only for a Gleason design with CAGE tooth geometry;
                // in every other case a warning is added.
                if (!IsGleason || !HasCageToothGeometry)
                {
                    status.AddWarning(FaceHobbedDrawingApproximate);
                }
            }
        }

        [Reportable("Required Minimum Topland To Module Factor", MeasurementType.None)]
        public double RequiredMinToplandToModuleFactor
        {
            get { return _RequiredMinToplandToModuleFactor; }
            set
            {
                _RequiredMinToplandToModuleFactor = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// This function will replace the filetype to be opened, allowing different file types to be opened via File->Open etc
        /// </summary>
        /// <param name="filePath">The file we want to load</param>
        public void OpenSupportedFileType(string filePath)
        {
            // Uses the main WPF window as the owner of any message box.
            OpenSupportedFileType(filePath, WPFUtility.MainWindowWpf);
        }


        /// <summary>
        /// Allows us to use different UX interfaces. ie. CTMsgBox
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dialogOwner"></param>
        public void OpenSupportedFileType(string filePath, System.Windows.Window dialogOwner)
        {
            // The whole file is read as text before the extension is checked. Read errors are not
            // caught here and propagate to the caller.
            var gearSetName = File.ReadAllText(filePath);
            var extType = Path.GetExtension(filePath);


            try
            {
                // The extension is matched case-insensitively: .json text is parsed directly and
                // .spa text goes through CreateFromCageLink. A GleasonException from parsing, or
                // from the SHL setter's GearSetType check, is shown to the user instead of being
                // thrown.
                switch (extType.ToLowerInvariant())
                {
                    case ".json":
                        SHL = new GleasonGearSet(gearSetName, false, true);
                        break;
                    case ".spa":
                        SHL = GleasonGearSet.CreateFromCageLink(gearSetName);
                        break;
                    default:
                        MessageBox.Show(dialogOwner, "Unknown file extension, file cannot be opened. ");
                        break;

                }
            }
            catch (GleasonException exception)
            {
                MessageBox.Show(dialogOwner, "File cannot be opened: " + exception.Message);
            }

        }



        #region Pinion offset angle in Root Plane

        [Reportable("Pinion Offset Angle in Root Plane", "&epsilon;'<sub>R</sub>", MeasurementType.Angle)]
        public virtual double OffsetAngleInRootPlane
        {
            // The base implementation always returns zero; derived designs may override it.
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Only a ManufacturingMethod request is handled; any other property returns null.
        /// </summary>
        public virtual IUndoableCommand TrySetProperty(PropertyChangeRequest request, object value)
        {
            if (request.Property.Name == PropertyNames.GetName(this, () => ManufacturingMethod))
            {
                // The old method, radius and blade groups are captured before the setter snaps the
                // cutter, so the undo command can restore all three.
                var oldManufacturingMethod = ManufacturingMethod;
                var oldCutterRadius = Wheel.Cutter.Radius;
                var oldNoOfBladeGroups = ((FaceHobbingCutterDesign)Wheel.Cutter).NumberOfBladeGroups;
                ManufacturingMethod = (CutterMethod)value;
                return new ManufacturingMethodUndoCommand(new PropertyChangeDescription(request, ""), oldManufacturingMethod, oldCutterRadius, oldNoOfBladeGroups);
            }

            return null;
        }

        /// <summary>
        /// A radius paired with a blade-group count for the face hobbing catalogue, with ToString
        /// showing both values.
        /// </summary>
        public sealed class FaceHobbingCutter
        {
            public double CutterRadius { get; set; }

            public int NumberOfBladeGroups { get; set; }

            public override string ToString()
            {
                return string.Format("CutterRadius: {0}; NumberOfBladeGroups: {1}", CutterRadius, NumberOfBladeGroups);
            }
        }
    }
}
