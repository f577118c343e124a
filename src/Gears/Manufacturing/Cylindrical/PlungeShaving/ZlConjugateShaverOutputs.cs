/*
 * Supplies the outputs of a plunge shaving model for the conjugate shaver type, built around one
 * shaver macrogeometry that it shares with the base type. Whenever the shaver changes, the cached
 * solved shaver is dropped and a property change is raised, so the next TPV call solves again
 * through the calculator returned by RJJT. MPV builds the shaver model from the pinion and writes
 * its RIXT back into the macrogeometry, while UPV prepares the measurement calculation from the
 * input gear. The remaining members expose chart types, 3D points of interest and per-flank lead
 * modification charts, and GPV always throws.
 */
namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
	
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml.Serialization;
	
	using MastaAPIUtility;
	
	using Gears.Manufacturing.Cylindrical;
	
	using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
	using CALLEMEX.UtilityGUI.Charts;
	using System.Linq.Expressions;
	using CALLEMEX.Utility;
	using CALLEMEX.Utility.Property;
	using MathUtility;

    /// <summary>
    /// Virtual Plunge Shaver Outputs
    /// </summary>
    [Description("Virtual Plunge Shaver Outputs")]
    public sealed class ZlConjugateShaverOutputs : IVD
    {


        private readonly GBD _shaverMacrogeometry;
        #region Outputs stuff

        /// <summary>
        /// Initializes a new instance of the <see cref="ZlConjugateShaverOutputs"/> class.
        /// </summary>
        public ZlConjugateShaverOutputs(PlungeShaverViewModel crossedAxisModel, GBD shaverMacrogeometry)
            : base(crossedAxisModel)
        {
            // A null macrogeometry fails here rather than later, since Shaver, the Changed
            // subscription and MPV all rely on it.
            _shaverMacrogeometry = shaverMacrogeometry ?? throw new ArgumentNullException(nameof(shaverMacrogeometry));
            // The handler keeps this instance referenced from the shaver for as long as the
            // subscription stays in place.
            Shaver.Changed += shaverChanged;
        }

        private void shaverChanged(object sender, EventArgs e)
        {
            // Clears the cached solved shaver before notifying, so a refresh triggered by the
            // notification recomputes from the changed geometry.
            DPV();
            onPropertyChanged(); // Because shaver class is split between base and derived type we have to manually say it should refresh.
        }

        /// <summary>
        /// Solved shaver cached by TPV; null means it must be solved again.
        /// </summary>
        private XDM _plungeShaver;

        protected override XDM TPV(TaskProgress progress)
        {
            // Solves only once and reuses the result until DPV resets the cache, so later calls
            // return the cached shaver without reporting progress.
            if (_plungeShaver == null)
            {
                var calculator = RJJT(progress);
                _plungeShaver = calculator.getSolvedPlungeShaver(progress);
            }

            return _plungeShaver;
        }

        protected internal override void DPV(bool keepPoints = false)
        {
            // Drops this type's cached shaver in addition to whatever the base resets; keepPoints
            // is passed through unchanged.
            _plungeShaver = null;
            base.DPV(keepPoints);
        }
        #endregion Outputs stuff

        public override ShaverDefinitionType ShaverType => ShaverDefinitionType.Conjugate;

        public override IEnumerable<ChartType> ChartTypes
        {
            get
            {
                yield return ChartType.FlankProfile;
                yield return ChartType.LeadModification;
                yield return ChartType.ShaverProfileModificationInPlane;
                yield return Gears.Manufacturing.Cylindrical.PlungeShaving.ChartType.ShaverTooth;

                // The radius range chart is offered only when the ShaperCutterShaving licence
                // module is available.
                if (Licensing.IsAvailable(LicenceModule.ShaperCutterShaving))
                    yield return ChartType.ShaverRadiusRange;
            }
        }

        protected override List<FYP> GPV(CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            // Every call ends in this exception, whatever progress is passed.
            throw new InvalidOperationException($"Can't calculate the output gear surface for the conjugate shaver when using the solver.");
        }

        protected internal override ALD UPV(CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            // The gear under measurement is built from the YBET and BBET of the inputs' IKL.
            var inputGear = new UGM(PlungeShaverInputs.IKL.YBET, PlungeShaverInputs.IKL.BBET);
            var calc = new ALD(crossedAxisModel, inputGear);
            // Points from HEJT are added before those from TEJT, so the list to measure keeps that
            // order.
            calc.PointsToMeasure.AddRange(PlungeShaverInputs.IKL.HEJT);
            calc.PointsToMeasure.AddRange(PlungeShaverInputs.IKL.TEJT);

            return calc;
        }

        protected internal override PTM MPV()
        {
            var pinion = PlungeShaverInputs.KEJT;

            var model = new PTM(pinion, _shaverMacrogeometry);

            // Every call replaces IOJT on the shared macrogeometry with the new model's RIXT, so
            // Shaver exposes the value from the most recent model.
            _shaverMacrogeometry.IOJT = new Utility.Property.Overridable<double>(model.RIXT, true, null, null);

            return model;
        }

        /// <summary>
        /// The shaver points of interest and their positions on the plunge shaver.
        /// </summary>
        public List<PointForChart3dDefinition> ShaverPointsOfInterest
        {
            get
            {
                // Before any calculation has produced details, an empty list is returned rather
                // than null.
                if (CalculationDetails == null)
                {
                    return new List<PointForChart3dDefinition>();
                }

                // Produces one chart point for each shaver point detail, in the same order, using
                // its X, Y and Z.
                var res = CalculationDetails.PlungeShaverPointDetails.Select(x => new PointForChart3dDefinition(x.XofPoint, x.YofPoint, x.ZofPoint)).ToList();

                return res;
            }
        }

        /// <summary>
        /// The shaver points of interest and their positions ready for chart 3d.
        /// </summary>
        public List<PointForChart3dDefinition> ShaverPointsOfInterestForChart => ShaverPointsOfInterest.ToList();

        /// <summary>
        /// Lead Modification at key rolls on conjuagte shaver chart. Left Flank
        /// </summary>
        [CWV]
        [NamedProperty("Lead Modification on Conjugate Shaver Chart (Left Flank)")]
        public Func<FZV> LeadModificationOnShaverChartLeft => () =>
        {
            var chart = OffScreenChartRenderer.MathChartControl("Lead Modification On Shaver Chart (Left Flank)");
            // Fills the off-screen chart with the left-flank data from DJJT, and the renderer
            // returned is created with the same title string.
            chart.Chart.PopulateChart(DJJT(Gears.Manufacturing.Cylindrical.Flank.Left));
            return new OffScreenChartRenderer("Lead Modification On Shaver Chart (Left Flank)");
        };

        /// <summary>
        /// Lead Modification at key rolls on conjuagte shaver chart. Right Flank
        /// </summary>
        [CWV]
        [NamedProperty("Lead Modification on Conjugate Shaver Chart (Right Flank)")]
        public Func<FZV> LeadModificationOnShaverChartRight => () =>
        {
            var chart = OffScreenChartRenderer.MathChartControl("Lead Modification On Shaver Chart (Right Flank)");
            // Follows the same steps as the left-flank chart, using the right flank and its own
            // title.
            chart.Chart.PopulateChart(DJJT(Gears.Manufacturing.Cylindrical.Flank.Right));
            return new OffScreenChartRenderer("Lead Modification On Shaver Chart (Right Flank)");
        };

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var item in base.readOnlyProperties)
                {
                    yield return item;
                }
                // Shaver is reported read-only in addition to the base entries.
                yield return () => Shaver;
            }
        }

        /// <summary>
        /// Shaver input definition.
        /// </summary>
        [ExpandableProperty("Shaver")]
        public GBD Shaver => this._shaverMacrogeometry;

        /// <summary>
        /// The base type reaches the same macrogeometry through this property, so both halves of
        /// the class work on one shaver object.
        /// </summary>
        protected override GBD shaverMacroGeometry => Shaver;
    }
}
