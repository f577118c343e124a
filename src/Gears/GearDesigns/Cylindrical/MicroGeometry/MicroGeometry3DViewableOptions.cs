/*
 * Holds the display settings for a 3D micro geometry or loaded tooth contact view of a cylindrical
 * gear pair: on/off toggles, slider values, the chosen contact result type and the chosen stress
 * type to highlight. Each setter calls onPropertyChanged, and the override of that method also
 * updates the attached drawing legend. invalidReportableProperties and readOnlyProperties decide
 * which settings are reported as invalid or locked. They depend on the view kind fixed in the
 * constructor, on the attached rating output, on licences and on the current toggles. The two enum
 * selections correct themselves on read when their stored value is no longer among the allowed
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.UtilityGUI;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry
{
    [Description("Micro Geometry Viewing Options")]
    public sealed class MicroGeometry3DViewableOptions : HasDrawingViewOptions
    {
        #region public MicroGeometry3DViewableOptions(WhichViewAreMicroGeometryOptionsFor whatIsViewFor)

        /// <summary>
        /// Within this class it is raised only by the maxAmountOfUnloadedGap setter, before the
        /// general property notification.
        /// </summary>
        public EventHandler onDisplayPropertyChanged;
        /// <summary>
        /// Every assignment here goes through a property setter, so each one already calls
        /// onPropertyChanged. At this point drawingLegend is still null, so the legend steps in
        /// that method are skipped. onDisplayPropertyChanged also has no subscribers yet, so the
        /// gap setter's raise does nothing.
        /// </summary>
        public MicroGeometry3DViewableOptions(WhichViewAreMicroGeometryOptionsFor whatIsViewFor)
        {
            _whatIsViewFor = whatIsViewFor;
            transparencyForToothPairs = new FoVMember<IntRange, Int32>(0, 255, 46);
            contactLegendOptions = new FoVMember<DoubleRange, Double>(0d, 1d, 0d);
            maxAmountOfUnloadedGap = new FoVMember<DoubleRange, Double>(0d, 300d, 10d);
            displayHugeContactPoint = new FoVMember<DoubleRange, Double>(1d, 100d, 50d);
            showForceArrows = true;
            thingsToHighlight = StressResultsType.RootStress;
        }
        #endregion

        #region Image sources
        static readonly BitmapImageSource drawDefiningGear = new BitmapImageSource("MAA", new ResourceLocation("ResourceImages"), "CylindricalGear.png");
        static readonly BitmapImageSource drawDefiningGearAndMate = new BitmapImageSource("MAA", new ResourceLocation("ResourceImages"), "CylindricalGearPair.png");
        /// <summary>
        /// Maps each gear choice to its icon, and DrawDefiningGearOrBothReportable builds its image
        /// list from it. Its keys also serve as the fallback choice list when building that list
        /// with images fails.
        /// </summary>
        private static readonly Dictionary<DrawDefiningGearOrBoth, BitmapImageSource> drawDefiningGearOrBothImageSources = new Dictionary<DrawDefiningGearOrBoth, BitmapImageSource>
        {
            {DrawDefiningGearOrBoth.DefiningGear, drawDefiningGear},
            {DrawDefiningGearOrBoth.Both    , drawDefiningGearAndMate }
        };
        #endregion

        #region String Translations
        public static readonly TranslatableString0Parameters Settings = "Settings";
        public static readonly TranslatableString0Parameters Flank = "Flank";
        public static readonly TranslatableString0Parameters Root = "Root";
        public static readonly TranslatableString0Parameters ForceArrows = "Force Arrows";
        #endregion

        #region drawingLegend
        public IDrawingLegend drawingLegend
        {
            get { return _drawingLegend; }
            set { _drawingLegend = value; }
        }
        #endregion

        #region RatingOutput
        /// <summary>
        /// Setting this notifies listeners because invalidReportableProperties reads it to decide
        /// which settings make sense. That includes whether it is null, whether it has been
        /// calculated, and whether its gear set design is an EmptyGearSetDesign.
        /// </summary>
        public RatingCalculationOutputBase RatingOutput
        {
            get { return _ratingOutput; }
            set
            {
                _ratingOutput = value;
                onPropertyChanged();
            }
        }
        #endregion

        #region Where To Show Certain Things
        #region showForceArrows
        [ToggleImage("NodalAnalysis", "Images/ImportedFE/show_force_arrows.png", "Images/ImportedFE/show_force_arrows.png")]
        public Boolean showForceArrows
        {
            get { return _showForceArrows; }
            set
            {
                _showForceArrows = value;
                onPropertyChanged();
            }
        }
        #endregion
        #region showContactPatchInFlanksAndTooth
        [ToggleImage("NodalAnalysis", "Images/ImportedFE/ContactPatch.png", "Images/ImportedFE/ContactPatch.png")]
        public Boolean showContactPatchInFlanksAndTooth
        {
            get { return _showContactPatchInFlanksAndTooth; }
            set
            {
                _showContactPatchInFlanksAndTooth = value;
                onPropertyChanged();
            }
        }

        #endregion
        #region showContactPatchLegend

        /// <summary>
        /// Read only, and each read wraps contactLegend in a new FunctionObjectViewModel, so
        /// nothing is cached between reads.
        /// </summary>
        public FunctionObjectViewModel showContactPatchLegend
        {
            get
            {
                return new FunctionObjectViewModel(contactLegend);
            }
        }
        #endregion

        #region showRootStress

        [ToggleImage("NodalAnalysis", "Images/ImportedFE/ContactPatch.png", "Images/ImportedFE/ContactPatch.png")]
        public Boolean showRootStress
        {
            get { return _showRootStress; }
            set
            {
                _showRootStress = value;
                onPropertyChanged();
            }
        }

        #endregion

        #region showRootStressLegend

        /// <summary>
        /// Same pattern as showContactPatchLegend, but it wraps rootStressLegend.
        /// </summary>
        public FunctionObjectViewModel showRootStressLegend
        {
            get
            {
                return new FunctionObjectViewModel(rootStressLegend);
            }
        }
        #endregion

        #region showContactPoints

        [ToggleImage("NodalAnalysis", "Images/ImportedFE/ContactPoints.png", "Images/ImportedFE/ContactPoints.png")]
        public Boolean showContactPoints
        {
            get { return _showContactPoints; }
            set
            {
                _showContactPoints = value;
                onPropertyChanged();
            }
        }

        #endregion

        #region DrawDefiningGearOrBoth stuff

        public DrawDefiningGearOrBoth drawDefiningGearOrBoth
        {
            get { return _drawDefiningGearOrBoth; }
            set
            {
                _drawDefiningGearOrBoth = value;
                onPropertyChanged();
            }
        }

        [ImageListDisplay(false, 12, HideDescription = true, ImageWidthAndHeight = 24)]
        public ImageListWithSelectedItem<DrawDefiningGearOrBoth> DrawDefiningGearOrBothReportable
        {
            // If building the image list throws for any reason, the catch still offers the same
            // choices, with null images, so the selection stays usable.
            get
            {
                try
                {
                    return new ImageListWithSelectedItem<DrawDefiningGearOrBoth>(drawDefiningGearOrBoth, drawDefiningGearOrBothImageSources);
                }
                catch (Exception)
                {
                    return new ImageListWithSelectedItem<DrawDefiningGearOrBoth>(new Tuple<DrawDefiningGearOrBoth, ImageSource>(drawDefiningGearOrBoth, null), drawDefiningGearOrBothImageSources.Keys.Select(p => new Tuple<DrawDefiningGearOrBoth, ImageSource>(p, null)));
                }
            }
            set
            {
                // A selection with no item is ignored, so the previous choice is kept.
                if (value.SelectedItem != null)
                {
                    drawDefiningGearOrBoth = value.SelectedItem.Item;
                }
            }

        }
        #endregion
        #endregion

        #region Contact Result
        /// <summary>
        /// Returns every <see cref="ContactResultType"/> that is not excluded by <see cref="ContactResultTypesUnavailableToRecord"/>.
        /// </summary>
        public IEnumerable<ContactResultType> PossibleContactResultTypesToRecord
        {
            // The values are produced lazily, so each enumeration reads the current scuffing
            // settings and licences again. The exclusion set is also rebuilt for every enum value.
            // Passing false means GapBetweenUnloadedFlanksTransverse is always left out of this
            // list.
            get
            {
                foreach (var ctype in EnumUtility.GetValues<ContactResultType>())
                {
                    if (!ContactResultTypesUnavailableToRecord(RatingOutput is MicroGeometryRatingCalculationOutput, false).Contains(ctype))
                        yield return ctype;
                }
            }
        }

        /// <summary>
        /// Returns the <see cref="ContactResultType"/>s that can not be recorded, given the selected scuffing standard, the licences
        /// and whether <see cref="ContactResultType.GapBetweenUnloadedFlanksTransverse"/> is to be included.
        /// </summary>
        public static IEnumerable<ContactResultType> ContactResultTypesUnavailableToRecord(Boolean isMicroGeometryRatingOutput, Boolean includeGapBetweenUnloadedFlanksTransverse)
        {
            // Exclusions build up one group at a time, and the same group can be appended more
            // than once, which does not affect Contains checks by callers. For example, with
            // UseDIN3990 set and the ISOAndDINScuffing licence present, the ISO13989 and AGMA925
            // scuffing groups are excluded and the DIN3990 group is kept. Without that licence the
            // DIN3990 group is excluded as well. If no scuffing flag is set, no scuffing group is
            // excluded here.
            return Enumerable.Empty<ContactResultType>()
                .AppendIf(isMicroGeometryRatingOutput, ContactResultTypeGroups.MicroGeometryRatingExcludedTypes())
                .AppendIf(ScuffingSettings.Current.UseISO13989, ContactResultTypeGroups.DIN3990ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseISO13989, ContactResultTypeGroups.AGMA925ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseISO13989 && !Licensing.IsLicensed(LicenseFeature.ISOAndDINScuffing), ContactResultTypeGroups.ISO13989ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseDIN3990, ContactResultTypeGroups.ISO13989ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseDIN3990, ContactResultTypeGroups.AGMA925ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseDIN3990 && !Licensing.IsLicensed(LicenseFeature.ISOAndDINScuffing), ContactResultTypeGroups.DIN3990ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseAGMA925, ContactResultTypeGroups.ISO13989ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseAGMA925, ContactResultTypeGroups.DIN3990ScuffingTypes())
                .AppendIf(ScuffingSettings.Current.UseAGMA925 && !Licensing.IsLicensed(LicenseFeature.AGMAScuffing), ContactResultTypeGroups.AGMA925ScuffingTypes())
                .AppendIf(!Licensing.IsLicensed(LicenseFeature.Micropitting), new[] { ContactResultType.SpecificFilmThickness, ContactResultType.MicroPittingSafetyFactor })
                .AppendIf(!includeGapBetweenUnloadedFlanksTransverse, new[] { ContactResultType.GapBetweenUnloadedFlanksTransverse });
        }

        /// <summary>
        /// contact result type chosen by user from property grid
        /// </summary>
        public EnumWithSelectedValue<ContactResultType> ContactResultTypeToDisplayReportable
        {
            // The getter pairs the current selection with the allowed list, and the setter keeps
            // only the item the user picked.
            get { return new EnumWithSelectedValue<ContactResultType>(SelectedContactResultType, PossibleContactResultTypesToRecord); }
            set { SelectedContactResultType = value.SelectedItem; }
        }

        /// <summary>
        /// Selected Contact Result type
        /// </summary>
        public ContactResultType SelectedContactResultType
        {
            get
            {
                // If settings or licences have changed so that the stored type is no longer
                // allowed, it falls back to the first allowed type. This write goes straight to
                // the field, so it raises no notification. First() throws if every type is
                // excluded.
                if (!PossibleContactResultTypesToRecord.Contains(_selectedContactResultType))
                {
                    _selectedContactResultType = PossibleContactResultTypesToRecord.First();
                }
                return _selectedContactResultType;
            }
            set
            {
                _selectedContactResultType = value;
                onPropertyChanged();
            }
        }
        #endregion

        #region displayHugeContactPoint

        /// <summary>
        /// When <see cref="displayHugeContactPoint"/> is not null, this property returns its current value, otherwise 0.5.
        /// </summary>
        public Double displayHugeContactPoint_current => displayHugeContactPoint?.Value ?? 0.5;

        [SliderImage("NodalAnalysis", "Images/ImportedFE/displacement_slider_0_to_1.png")]
        public FoVMember<DoubleRange, Double> displayHugeContactPoint
        {
            // The backing field has a longer name than the property but holds the same slider.
            get { return _loadedContactStressDisplaySizePercentOfMaxContactStress; }
            set
            {
                _loadedContactStressDisplaySizePercentOfMaxContactStress = value;
                onPropertyChanged();
            }
        }

        #endregion

        #region maxAmountOfUnloadedGap

        /// <summary>
        /// Falls back to 0.5 when the slider object is null.
        /// </summary>
        public Double maxAmountOfUnloadedGap_current => maxAmountOfUnloadedGap?.Value ?? 0.5;

        [SliderImage("NodalAnalysis", "Images/ImportedFE/displacement_slider_0_to_1.png")]
        public FoVMember<DoubleRange, Double> maxAmountOfUnloadedGap
        {
            get { return _maxAmountOfUnloadedGap; }
            set
            {
                _maxAmountOfUnloadedGap = value;
                // Listeners on onDisplayPropertyChanged hear of a gap change before the general
                // notification and the legend update in onPropertyChanged.
                onDisplayPropertyChanged?.Raise(this);
                onPropertyChanged();
            }
        }
        #endregion

        #region transparencyForToothPairs

        /// <summary>
        /// Current transparency level of tooth pairs, 46 when <see cref="transparencyForToothPairs"/> is null.
        /// </summary>
        public Int32 transparencyForToothPairs_current => transparencyForToothPairs?.Value ?? 46;

        /// <summary>
        /// Its fallback in transparencyForToothPairs_current is 46, the same as the last
        /// constructor argument.
        /// </summary>
        [SliderImage("NodalAnalysis", "Images/ImportedFE/transparency_slider.png")]
        public FoVMember<IntRange, Int32> transparencyForToothPairs
        {
            get { return _transparencyForToothPairs; }
            set
            {
                _transparencyForToothPairs = value;
                onPropertyChanged();
            }
        }

        #endregion

        #region whichSurfaces

        public EnumWithSelectedValue<StressResultsType> WhatStressToHighlight
        {
            // The getter offers only the stress types from MicroGeometryStressResultTypesListbox,
            // and the setter stores the user's pick through thingsToHighlight.
            get { return new EnumWithSelectedValue<StressResultsType>(thingsToHighlight, MicroGeometryStressResultTypesListbox); }
            set { thingsToHighlight = value.SelectedItem; }
        }

        public StressResultsType thingsToHighlight
        {
            get
            {
                // Same self-correction as SelectedContactResultType: a value outside the allowed
                // list is replaced by the first allowed one, without raising a notification.
                if (!MicroGeometryStressResultTypesListbox.Contains(_thingsToHighlight))
                {
                    _thingsToHighlight = MicroGeometryStressResultTypesListbox.First();
                }
                return _thingsToHighlight;
            }
            set
            {
                _thingsToHighlight = value;
                onPropertyChanged();
            }
        }

        public IEnumerable<StressResultsType> MicroGeometryStressResultTypesListbox
        {
            get
            {
                // Enumerated lazily against ExcludedStressResultTypes, so the allowed list is
                // computed again on each read.
                foreach (var stressType in EnumUtility.GetValues<StressResultsType>())
                {
                    if (!ExcludedStressResultTypes.Contains(stressType))
                        yield return stressType;
                }
            }
        }

        /// <summary>
        /// A new empty list is returned on each access, so every StressResultsType value currently
        /// passes the filter above.
        /// </summary>
        public static List<StressResultsType> ExcludedStressResultTypes => new List<StressResultsType>();
        #endregion

        #region contactLegendOptions

        public Double contactLegendOptions_current => contactLegendOptions?.Value ?? 0.5;

        public FoVMember<DoubleRange, Double> contactLegendOptions
        {
            get { return _contactPatchLegendOptions; }
            set
            {
                _contactPatchLegendOptions = value;
                onPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// After the base notification, the legend is told its drawing size changed. If the legend
        /// has a size adjustor that is not yet initialized, the adjustor is loaded with the current
        /// contactLegendOptions value. The casts mean the legend is treated as a DrawingLegend.
        /// </summary>
        protected override void onPropertyChanged()
        {
            base.onPropertyChanged();
            ((DrawingLegend)drawingLegend)?.NotifyDrawingSizeIsAdjusted();
            if (drawingLegend != null && ((DrawingLegend)drawingLegend).SizeAdjustor != null && !((DrawingLegend)drawingLegend).IsSizeAdjustorInitialized)
                ((DrawingLegend)drawingLegend).SizeAdjustor.LoadAssignedValue(contactLegendOptions.Value);
        }

        public override String Name => "MicroGeometry3DViewableOptions";

        /// <summary>
        /// Results are yielded lazily. Base entries come first, then entries for this view kind,
        /// then entries that depend on the rating output. The same property can be yielded by more
        /// than one block, for example WhatStressToHighlight.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;

                switch (_whatIsViewFor)
                {
                    // For the micro geometry view, all these display settings are invalid. yield
                    // break ends the sequence here, so the rating output checks below never run
                    // for this view kind.
                    case WhichViewAreMicroGeometryOptionsFor.MicroGeometry:
                        yield return () => contactLegendOptions;
                        yield return () => displayHugeContactPoint;
                        yield return () => showForceArrows;
                        yield return () => showContactPatchInFlanksAndTooth;
                        yield return () => showContactPoints;
                        yield return () => showRootStress;
                        yield return () => WhatStressToHighlight;
                        yield return () => ContactResultTypeToDisplayReportable;
                        yield return () => showContactPatchLegend;
                        yield return () => showRootStressLegend;
                        yield return () => drawingLegend;
                        yield break;
                    // For the LTCA3D view, only drawingLegend is affected here, and only while it
                    // is null. The method then goes on to the rating output checks.
                    case WhichViewAreMicroGeometryOptionsFor.LTCA3D:
                        if (drawingLegend == null)
                            yield return () => drawingLegend;
                        break;
                    default:
                        // An unhandled view kind throws only when the sequence is enumerated, not
                        // when the property is read.
                        throw new Exception("No invalid reportable property for _whatIsViewFor == " + _whatIsViewFor);
                }

                // The unloaded gap slider is invalid until there is a calculated rating output.
                if (RatingOutput == null || !RatingOutput.IsCalculated)
                    yield return () => maxAmountOfUnloadedGap;

                // The root stress controls stay valid only when all of these hold: the output is
                // calculated, its licence check passes, root stress was computed by the finite
                // element method, and there are root stress or root zone results. If any one of
                // them fails, all three controls are invalid.
                if (!(RatingOutput != null && RatingOutput.IsCalculated && RatingOutput.HasLicences(out IReadOnlyList<UVL> missingLicences)
                      && RatingOutput.RootStressMethod == RootStressCalculationMethod.FiniteElement && (RatingOutput.HasRootStressResults || RatingOutput.HasRootZoneResults)))
                {
                    yield return () => WhatStressToHighlight;
                    yield return () => showRootStress;
                    yield return () => showRootStressLegend;
                }

                // With no rating output, or with an empty gear set design, nearly every display
                // setting is invalid, including the gap slider and the legend.
                if (RatingOutput == null || RatingOutput.GearSetDesign is EmptyGearSetDesign)
                {
                    yield return () => contactLegendOptions;
                    yield return () => displayHugeContactPoint;
                    yield return () => showForceArrows;
                    yield return () => showContactPatchInFlanksAndTooth;
                    yield return () => showContactPoints;
                    yield return () => WhatStressToHighlight;
                    yield return () => ContactResultTypeToDisplayReportable;
                    yield return () => showContactPatchLegend;
                    yield return () => showRootStressLegend;
                    yield return () => drawingLegend;
                    yield return () => maxAmountOfUnloadedGap;
                }
            }
        }

        /// <summary>
        /// Only the LTCA3D view locks anything here. There, settings that only matter while a
        /// toggle is on become read-only while it is off. For example, with showRootStress false,
        /// the root stress legend button and the stress type choice are locked.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;

                switch (_whatIsViewFor)
                {
                    case WhichViewAreMicroGeometryOptionsFor.MicroGeometry:
                        break;
                    case WhichViewAreMicroGeometryOptionsFor.LTCA3D:
                        if (!showContactPatchInFlanksAndTooth)
                        {
                            yield return () => showContactPatchLegend;
                            yield return () => ContactResultTypeToDisplayReportable;
                        }
                        if (!showRootStress)
                        {
                            yield return () => showRootStressLegend;
                            yield return () => WhatStressToHighlight;
                        }
                        // The contact point size slider is tied to the force arrow toggle, not to
                        // showContactPoints.
                        if (!showForceArrows)
                            yield return () => displayHugeContactPoint;
                        break;
                    default:
                        // As in invalidReportableProperties, an unknown view kind throws only when
                        // the sequence is enumerated.
                        throw new Exception("No read only property for _whatIsViewFor == " + _whatIsViewFor);
                }
            }
        }

        /// <summary>
        /// Passes SelectedContactResultType to CJG.FT and shows the returned object in a modal
        /// popup property grid. ShowDialog blocks until the user closes it, and any edits act on
        /// that returned object.
        /// </summary>
        void contactLegend()
        {
            var settings = CJG.FT(SelectedContactResultType);
            var dialog = new PopupPropertyGrid(settings, "Contact Patch Legend Options");
            dialog.SetWPFDialogOwner(null);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Loads the bending stress legend options for the current thingsToHighlight and shows them
        /// in a modal popup property grid, blocking until the dialog closes.
        /// </summary>
        void rootStressLegend()
        {
            var settings = RootStressOptionCollection.GetBendingStressLegendOptions(thingsToHighlight);
            var dialog = new PopupPropertyGrid(settings, "Root Stress Legend Options");
            dialog.SetWPFDialogOwner(null);
            dialog.ShowDialog();
        }

        #region Private Fields
        private IDrawingLegend _drawingLegend;
        private RatingCalculationOutputBase _ratingOutput;
        /// <summary>
        /// Set once in the constructor. It selects the branch taken in invalidReportableProperties
        /// and readOnlyProperties.
        /// </summary>
        private readonly WhichViewAreMicroGeometryOptionsFor _whatIsViewFor;
        private Boolean _showForceArrows;
        private Boolean _showContactPatchInFlanksAndTooth;
        private Boolean _showContactPoints;
        private DrawDefiningGearOrBoth _drawDefiningGearOrBoth;
        private ContactResultType _selectedContactResultType;
        private StressResultsType _thingsToHighlight;
        /// <summary>
        /// Backing field for displayHugeContactPoint.
        /// </summary>
        private FoVMember<DoubleRange, Double> _loadedContactStressDisplaySizePercentOfMaxContactStress;
        private FoVMember<DoubleRange, Double> _maxAmountOfUnloadedGap;
        private FoVMember<IntRange, Int32> _transparencyForToothPairs;
        private FoVMember<DoubleRange, Double> _contactPatchLegendOptions;
        /// <summary>
        /// This is the only toggle that defaults to true here. showForceArrows is turned on in the
        /// constructor, and the other flags start false.
        /// </summary>
        private Boolean _showRootStress = true;
        #endregion
    }
}
