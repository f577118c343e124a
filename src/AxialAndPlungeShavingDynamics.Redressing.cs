/*
 * Provides the redressing results of the shaving dynamics calculation for the designed gear, with
 * every lookup keyed by RedressingType.DesignedGear in dictionaries on LUJT. BIV computes the
 * redressing and stores it in LUJT.ST, and Redressing, RedressingSettings, the chart and the
 * selection property all read it back from there. The selected redressing is kept in LUJT.ZT.
 * invalidReportableProperties adds these outputs to the base list depending on the NoRedressing
 * and Is5AxisGenerationGrinding flags.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using System.ComponentModel;


using CALLEMEX.Geometry;


using CALLEMEX.Materials;
using CALLEMEX.MathUtility;

using CALLEMEX.MastaAPIUtility;

using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

using CALLEMEX.UtilityGUI.Charts;


using CALLEMEX.Gears.Manufacturing.Cylindrical;

using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;


namespace CALLEMEX
{
    [Description("Shaving Dynamics Calculation for Designed Gears")]
    public abstract partial class HVD<GT> : BOD<GT> where GT : OOD
    {
        #region Redressing Results

        /// <summary>
        /// Built by FMJT from the LUJT.UG setting and the designed gear's QWO value; the
        /// constructor seeds UG's override from LUJT.HG.QWO when it is zero.
        /// </summary>
        [ExpandableProperty("Start of Shaving Profile")]
        public FFL<STM> StartOfShavingProfile => FMJT(
            LUJT.UG, DesignedGear.QWO, "from the designed gear");
        /// <summary>
        /// Built by FMJT from the LUJT.QG setting and the designed gear's LOV value; the
        /// constructor seeds QG's override from LUJT.HG.LOV when it is zero.
        /// </summary>
        [ExpandableProperty("End of Shaving Profile")]
        public FFL<STM> EndOfShavingProfile => FMJT(
            LUJT.QG, DesignedGear.LOV, "from the designed gear");

        /// <summary>
        /// Reads the entry that BIV stores, so it reflects the most recent BIV run.
        /// </summary>
        [ExpandableProperty("Redressing")]
        public NOD<GT> Redressing => LUJT.ST[RedressingType.DesignedGear];

        [NamedObjectList("Redressing Settings")]
        public override IReadOnlyList<IOD<GT>> RedressingSettings
        {
            get
            {
                // Each access builds a new list that wraps each redressing in an IOD, in the same
                // order as Redressing.Redressings.
                var a = new List<IOD<GT>>();
                for (var i = 0; i < Redressing.Redressings.Count; i++)
                {
                    var r = new IOD<GT>(Redressing.Redressings[i]);
                    a.Add(r);
                }
                return a;
            }
        }

        /// <summary>
        /// When LUJT.ZT is null, an empty chart is returned; otherwise the chart is built from the
        /// selected redressing and LUJT.DG.
        /// </summary>
        [SFL("Redressing Chart")]
        public Chart2dDefinition RedressingChart => LUJT.ZT == null ? new Chart2dDefinition("") :
            MMJT(LUJT.ZT[RedressingType.DesignedGear], Redressing)
                .WIV("", LUJT.DG);

        [SFL("Selected Redressing")]
        public override ListWithSelectedItem<GT> CurrentSelectedRedressing
        {
            set
            {
                // The reference comparison means that choosing the same object again raises no
                // change notification.
                if (!ReferenceEquals(LUJT.ZT[RedressingType.DesignedGear], value.SelectedItem))
                {
                    LUJT.ZT[RedressingType.DesignedGear] = value.SelectedItem;
                    onPropertyChanged();
                }
            }
            get
            {
                // The choices come from MMJT over the current selection and the redressing, with
                // SelectedRedressings marked as selected.
                var d = Redressing;
                var selected = d.SelectedRedressings;
                var designedGear = LUJT.ZT[RedressingType.DesignedGear];
                return new ListWithSelectedItem<GT>(MMJT(designedGear, d), selected);
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var p in base.invalidReportableProperties)
                    yield return p;

                // Redressing outputs are reported as invalid when redressing is disabled, and
                // always for 5-axis generation grinding.
                if (NoRedressing || Is5AxisGenerationGrinding)
                {
                    yield return () => RedressingChart;
                    yield return () => RedressingSettings;
                    yield return () => CurrentSelectedRedressing;
                }

                // The start and end profiles are hidden only for 5-axis grinding, not when
                // NoRedressing is set.
                if (Is5AxisGenerationGrinding)
                {
                    yield return () => StartOfShavingProfile;
                    yield return () => EndOfShavingProfile;
                }
            }
        }

        protected override void BIV()
        {
            // Resolves RMJT, GMJT, UG and QG through OverridableBase.GetValue and stores the
            // result where Redressing reads it.
            LUJT.ST[RedressingType.DesignedGear] = YIV(
                LUJT.HG,
                LUJT.WT,
                OverridableBase<double>.GetValue(RMJT),
                QMJT,
                OverridableBase<double>.GetValue(GMJT),
                OverridableBase<double>.GetValue(LUJT.UG),
                OverridableBase<double>.GetValue(LUJT.QG));
        }

        protected override IEnumerable<RedressingType> ZIV
        {
            get
            {
                // Only the designed-gear type is yielded, which matches the single key used
                // throughout.
                yield return RedressingType.DesignedGear;
            }
        }

        #endregion

    }
}
