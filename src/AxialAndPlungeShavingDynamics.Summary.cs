/*
 * Constructs the calculation and holds the two flags that gate redressing output. The constructor
 * calls BAV with the definition's WT and fills unset start and end overrides from LUJT.HG. Status
 * updates include the redressing status only outside 5-axis generation grinding.
 */
using System.Linq.Expressions;



using CALLEMEX.Geometry;


using CALLEMEX.Materials;
using CALLEMEX.MathUtility;

using CALLEMEX.MastaAPIUtility;

using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

using CALLEMEX.UtilityGUI.Charts;


using CALLEMEX.Gears.Manufacturing.Cylindrical;

using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;

namespace CALLEMEX
{
    public abstract partial class HVD<GT>
    {

        protected HVD(GOD<GT> definition) : base(definition)
        {
            BAV(definition.WT);
            // A zero override counts as unset, so it takes the HG value; a nonzero value is kept.
            if (LUJT.QG.OverrideValue == 0d)
                LUJT.QG.OverrideValue = LUJT.HG.LOV;
            if (LUJT.UG.OverrideValue == 0d)
                LUJT.UG.OverrideValue = LUJT.HG.QWO;
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (!Is5AxisGenerationGrinding)
            {
                // When Redressing is null, only the base status applies.
                if (Redressing != null)
                    status.Update(Redressing.Status);
            }
        }

        [SFL("No Redressing?")]
        public bool NoRedressing { get => noRedressing; set { noRedressing = value; onPropertyChanged(); } }
        private bool noRedressing;

        [SFL("5-Axis Generation Grinding?")]
        public bool Is5AxisGenerationGrinding { get => is5AxisGenerationGrinding; set { is5AxisGenerationGrinding = value; onPropertyChanged(); } }
        private bool is5AxisGenerationGrinding;
    }
}
