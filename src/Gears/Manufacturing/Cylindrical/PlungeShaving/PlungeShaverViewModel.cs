/*
 * Gathers inputs for plunge-shaver calculations and shows the input gear's tooth surface as a 3D
 * chart. The constructor builds an RVD from the input gear, the existing shaver and a new GBD made
 * from that shaver. It then creates the two output view models and adds itself to their Changed
 * lists and to the dirty-gear status's Changed list; Dispose removes only the dirty-gear entry.
 * ZSO.CallBack handles those notifications and clears the flank data each time.
 * UpdateInputGearSurfaceData fills the flank data again. The flank setter raises notifications for
 * the chart-related properties, which are rebuilt from current state whenever they are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
    [Description("Plunge Shaver Calculation")]
    public class PlungeShaverViewModel : ViewModelObjectBase, INotifyPropertyChanged, IDisposable, ZSO
    {
        /// <summary>
        /// Starts empty, so HasInputData is false and the chart has no surfaces until
        /// UpdateInputGearSurfaceData runs.
        /// </summary>
        private List<FYP> inputGearFlanksIncludingMicrogeometry = new List<FYP>();
        private ZlConjugateShaverOutputs gearConjugateShaverLoadedOnTheSideOfAnInputEdge;
        private LLD realShaverOutputViewModel;

        private readonly RVD plungeShaverInputs;

        public PlungeShaverViewModel([NotNull] UTM inputGear, [NotNull] GBD existingShaver)
        {
            // The conjugate output gets this new GBD, while the real shaver output gets the
            // existing shaver passed in.
            var inputToDesignGear = new GBD(existingShaver);
            plungeShaverInputs = new RVD(inputGear, existingShaver, inputToDesignGear);

            // Assigned through the properties, not the fields, so each setter adds this view model
            // to the output's Changed list.
            GearConjugateShaverOutputViewModel = new ZlConjugateShaverOutputs(this, inputToDesignGear);
            RealShaverOutputViewModel = new LLD(this, existingShaver);

            var gearStatus = GearStatus.DirtyGearInstance;
            // This must be paired with Dispose, which removes this view model from the same list.
            gearStatus.Changed = gearStatus.Changed.GetInvocationListWithNoDuplicates(this);
        }

        #region INPC implementation
        public event PropertyChangedEventHandler PropertyChanged;

        public static PlungeShaverViewModel CreatePlungeShaverViewModelForTest(UTM inputGear)
        {
            // The existing shaver comes from RVD.GEJT for the given gear, so tests need only the
            // input gear.
            var existingShaver = RVD.GEJT(inputGear);

            return new PlungeShaverViewModel(inputGear, existingShaver);
        }

        void ZSO.CallBack(object sender)
        {
            // Only the dirty-gear status makes both outputs run DPV(true). Every sender, including
            // the outputs, resets the flank list below, so the chart empties until the surfaces
            // are rebuilt.
            if (sender == GearStatus.DirtyGearInstance)
            {
                RealShaverOutputViewModel.DPV(true);
                GearConjugateShaverOutputViewModel.DPV(true);
            }
            InputGearFlanksIncludingMicrogeometry = new List<FYP>();
            onPropertyChanged();
        }

        public void Dispose()
        {
            var gearStatus = GearStatus.DirtyGearInstance;
            // Only the dirty-gear entry is removed here. The entries on the two output view
            // models' Changed lists are left as they are.
            gearStatus.Changed = gearStatus.Changed.RemoveFromInvocationList(this);
        }
        #endregion

        #region Create Analytical Gear

        [ExpandableProperty("Inputs")]
        public RVD PlungeShaverInputs=>plungeShaverInputs;

        public List<FYP> InputGearFlanksIncludingMicrogeometry
        {
            get => inputGearFlanksIncludingMicrogeometry;
            set
            {
                // Stores a new list built from the value, so later edits to the caller's list do
                // not reach it. A null value makes ToList throw.
                inputGearFlanksIncludingMicrogeometry = value.ToList();

                // Each property that reads this list or is derived alongside it is notified, so
                // the chart, points and HasInputData refresh together.
                onPropertyChanged(() => InputGearFlanksIncludingMicrogeometry);
                onPropertyChanged(() => GearPointsOfInterestForChart);
                onPropertyChanged(() => HasInputData);
                onPropertyChanged(() => InputGearChartDefinition);
            }
        }

        public List<PointForChart3dDefinition> GearPointsOfInterest
        {
            get
            {
                // The tooth surface is rebuilt from the current inputs on every read, so the points
                // always follow the latest gear and micro geometry, at the cost of recomputing each
                // time. The points of interest of the left flank come first, then those of the
                // right flank, each placed on its own flank.
                var toothSurfaces = InputGearToothSurfaces;
                return plungeShaverInputs.IKL.HEJT.Concat(plungeShaverInputs.IKL.TEJT).Select(P =>
                {
                    // The face width position goes on the chart's Y axis, as the flank surfaces
                    // (XDM.BVXT) place it.
                    var surfacePoint = toothSurfaces.HOXT(P, P.ZRGT == Flank.Left);
                    // The coordinates are copied in QOA, IOA, ROA order, matching the order used
                    // for the surface points in wholeToothSurface.
                    var point = new QZP(surfacePoint.QOA, surfacePoint.IOA, surfacePoint.ROA);
                    return new PointForChart3dDefinition(ref point);
                }).ToList();
            }
        }

        /// <summary>
        /// Each read returns a fresh list, which also rebuilds the tooth surface through
        /// GearPointsOfInterest.
        /// </summary>
        public List<PointForChart3dDefinition> GearPointsOfInterestForChart => GearPointsOfInterest.ToList();

        public List<double> GearEndPlanes
        {
            get
            {
                var result = new List<double>();
                // The two planes are centred on zero and lie half of REJT.JRV either side; for
                // example, a JRV of 20 gives planes at -10 and 10 on the chart's Y (face width)
                // axis.
                result.Add(-plungeShaverInputs.REJT.JRV / 2d);
                result.Add(plungeShaverInputs.REJT.JRV / 2d);
                return result;
            }
        }
        #endregion


        public void UpdateInputGearSurfaceData([NotNull] TaskProgress token)
        {
            var toothSurfaces = InputGearToothSurfaces;
            // The surface is read once and shared by all three entries: ZVXT, then SVXT, then the
            // whole-tooth outline.
            InputGearFlanksIncludingMicrogeometry = new List<FYP> { toothSurfaces.ZVXT(), toothSurfaces.SVXT(), wholeToothSurface(toothSurfaces) };

            // Progress advances once, after all three surfaces are built.
            token.IncrementProgress();
        }

        /// <summary>
        /// The whole tooth as one surface: at each face width section, up the left flank from the
        /// root, down the right flank and back across the bottom to the start. Points are placed
        /// as in the flank surfaces (XDM.BVXT), with the face width position on Y.
        /// </summary>
        private static FYP wholeToothSurface(XDM toothSurfaces)
        {
            // IOA is rounded to 10 decimals so right and left points of the same section that
            // differ only by floating-point noise share a key. Each right section is sorted by
            // descending YT.
            var rightSections = toothSurfaces.UXL().GroupBy(P => Math.Round(P.IOA, 10))
                .ToDictionary(section => section.Key, section => section.OrderByDescending(P => P.YT()).ToList());
            return new FYP(toothSurfaces.DXL().GroupBy(P => Math.Round(P.IOA, 10))
                .Where(section => rightSections.ContainsKey(section.Key))
                .OrderBy(section => section.Key)
                .Select(section =>
                {
                    var left = section.OrderBy(P => P.YT()).ToList();
                    // With left YT values 1, 2, 3 and right values sorted 3, 2, 1, the loop is 1,
                    // 2, 3, 3, 2, 1, then the first left point again to close it. A group from
                    // GroupBy always has at least one point, so left[0] exists.
                    return left.Concat(rightSections[section.Key]).Concat(new[] { left[0] })
                        .Select(P => new QZP(P.QOA, P.IOA, P.ROA));
                }));
        }

        /// <summary>
        /// The input gear's tooth surface: its designed micro geometry together with the plunge
        /// shaver inputs' flank definitions.
        /// </summary>
        public OTM InputGearToothSurfaces => new OTM(plungeShaverInputs.CEJT, plungeShaverInputs.IKL.YBET, plungeShaverInputs.IKL.BBET);

        [ExpandableProperty("Simulation of ideal shaver conjugate to the designed gear")]
        public ZlConjugateShaverOutputs GearConjugateShaverOutputViewModel
        {
            get => gearConjugateShaverLoadedOnTheSideOfAnInputEdge;
            set
            {
                // Setting the same instance does nothing. Otherwise the old output's Changed entry
                // is removed before the new one is added, so this view model is never listed on a
                // replaced output.
                if (gearConjugateShaverLoadedOnTheSideOfAnInputEdge != value)
                {
                    if (gearConjugateShaverLoadedOnTheSideOfAnInputEdge != null)
                    {
                        var staleGearGeometry = gearConjugateShaverLoadedOnTheSideOfAnInputEdge;
                        staleGearGeometry.Changed = staleGearGeometry.Changed.RemoveFromInvocationList(this);
                    }
                    gearConjugateShaverLoadedOnTheSideOfAnInputEdge = value;

                    if (gearConjugateShaverLoadedOnTheSideOfAnInputEdge != null)
                    {
                        var conjugateShaverGeometry = gearConjugateShaverLoadedOnTheSideOfAnInputEdge;
                        conjugateShaverGeometry.Changed = conjugateShaverGeometry.Changed.GetInvocationListWithNoDuplicates(this);
                    }

                    onPropertyChanged();
                    onPropertyChanged(() => GearConjugateShaverOutputViewModel);
                }
            }
        }

        public LLD RealShaverOutputViewModel
        {
            get => realShaverOutputViewModel;
            set
            {
                // The same swap as the conjugate output: unhook the old instance, hook the new
                // one, then notify.
                if (realShaverOutputViewModel != value)
                {
                    if (realShaverOutputViewModel != null)
                    {
                        var realShaverGeometry = realShaverOutputViewModel;
                        realShaverGeometry.Changed = realShaverGeometry.Changed.RemoveFromInvocationList(this);
                    }

                    realShaverOutputViewModel = value;

                    if (realShaverOutputViewModel != null)
                    {
                        var outputViewModel = realShaverOutputViewModel;
                        outputViewModel.Changed = outputViewModel.Changed.GetInvocationListWithNoDuplicates(this);
                    }

                    onPropertyChanged();
                    onPropertyChanged(() => RealShaverOutputViewModel);
                }
            }
        }

        /// <summary>
        /// True once UpdateInputGearSurfaceData has stored its three surfaces, and false again
        /// after any callback.
        /// </summary>
        public bool HasInputData => inputGearFlanksIncludingMicrogeometry.Any();

        public Chart3dDefinition InputGearChartDefinition
        {
            get
            {
                // A new definition is built on each read from the current flank data, points of
                // interest and end planes.
                Chart3dDefinition definition = new Chart3dDefinition("Input Gear Tooth Surface")
                {
                    Data = InputGearFlanksIncludingMicrogeometry,
                    Points = GearPointsOfInterestForChart,
                    YPlanes = GearEndPlanes,
                    XAxis =
                    {
                        Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length
                    },
                    YAxis =
                    {
                        Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length,
                        Title = "Face Width"
                    },
                    ZAxis =
                    {
                        Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length
                    },
                    ChartLegendDefinition =
                    {
                        Visible = false
                    }
                };
                return definition;
            }
        }

        public override string Name => "Plunge Shaver View Model";

        protected override void updateStatus(Status status)
        {
            base.updateStatus(status);
            // The status is first set to Information with no message. Each output's status is then
            // added if that output is not null.
            status.SetStatus(CALLEMEX.Utility.ModelValidation.StatusItemSeverity.Information, null);
            if (GearConjugateShaverOutputViewModel != null)
            {
                status.AddStatus(GearConjugateShaverOutputViewModel.Status);
            }

            if (RealShaverOutputViewModel != null)
            {
                status.AddStatus(RealShaverOutputViewModel.Status);
            }
        }

        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                // Only the inputs are yielded. The two outputs reach the status through
                // updateStatus instead.
                yield return plungeShaverInputs;
            }
        }

        protected void onPropertyChanged([NotNull] System.Linq.Expressions.Expression<GXL> expression)
        {
            // The expression form lets setters name the property they changed, as in the flank and
            // output setters.
            PropertyChanged.OnMemberChanged(this, expression);
        }

        /// <summary>
        /// A new micro-geometry view model is created on every read, all sharing the same micro
        /// geometry inputs.
        /// </summary>
        public PlungeShaverMicroGeometryViewModel GearMicroGeometryViewModel => new PlungeShaverMicroGeometryViewModel(plungeShaverInputs.IKL);
    }
}
