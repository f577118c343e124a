using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    // A gashed hob: the rack of the hob teeth, the gashes round it and the shape of the tooth edge.
    [Description("Cylindrical Gear Hob")]
    public sealed class VYD : NWD
    {
        private static readonly TranslatableString0Parameters sToolName = "Hob";

        [BJV("NumberOfGashes")]
        private int numberOfGashes = 12;
        [BJV("EdgeType")]
        private HobEdgeTypes edgeType = HobEdgeTypes.Arc;
        [BJV("TipControlDistance")]
        private double tipControlDistance = double.NaN;
        [BJV("BladeControlDistance")]
        private double bladeControlDistance = double.NaN;
        [BJV("Height")]
        private double height;
        [BJV("FlatTipWidth")]
        private double flatTipWidth;
        [BJV("EdgeHeight")]
        private double edgeHeight;
        [BJV("ProtuberanceAngle")]
        private double protuberanceAngle;
        [BJV("HasSemiTopping")]
        private bool hasSemiTopping;
        [BJV("HasProtuberance")]
        private bool hasProtuberance;
        [BJV("Protuberance")]
        private double protuberance;
        [BJV("ProtuberanceHeight")]
        private double protuberanceHeight;
        [BJV("SemiToppingAngle")]
        private double semiToppingAngle;
        [BJV("SemiToppingStart")]
        private double semiToppingStart;

        // A new hob has the first commit's default outside (tip) diameter of 100 mm, from which
        // its reference diameter YDL is taken.
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public VYD()
        {
            HWO = 0.1;
        }

        public VYD(VYD P) : base(P)
        {
            numberOfGashes = P.numberOfGashes;
            edgeType = P.edgeType;
            tipControlDistance = P.tipControlDistance;
            bladeControlDistance = P.bladeControlDistance;
            height = P.height;
            flatTipWidth = P.flatTipWidth;
            edgeHeight = P.edgeHeight;
            protuberanceAngle = P.protuberanceAngle;
            hasSemiTopping = P.hasSemiTopping;
            hasProtuberance = P.hasProtuberance;
            protuberance = P.protuberance;
            protuberanceHeight = P.protuberanceHeight;
            semiToppingAngle = P.semiToppingAngle;
            semiToppingStart = P.semiToppingStart;
        }

        public override TranslatableString0Parameters JNV => sToolName;

        [SFL("Number of Gashes")]
        public int BAJT
        {
            get => numberOfGashes;
            set { numberOfGashes = value; OnChanged(); }
        }

        [SFL("Edge Type")]
        public HobEdgeTypes DIJT
        {
            get => edgeType;
            set { edgeType = value; OnChanged(); }
        }

        [SFL("Tip Control Distance", MeasurementType.Length)]
        public double MIJT
        {
            get => tipControlDistance;
            set { tipControlDistance = value; OnChanged(); }
        }

        [SFL("Blade Control Distance", MeasurementType.Length)]
        public double EIJT
        {
            get => bladeControlDistance;
            set { bladeControlDistance = value; OnChanged(); }
        }

        // The axial position of the hob section that is cut with.
        [SFL("Height", MeasurementType.Length)]
        public double ZAJT
        {
            get => height;
            set { height = value; OnChanged(); }
        }

        public override double RPV { get => flatTipWidth; set { flatTipWidth = value; OnChanged(); } }
        public override double XPV { get => edgeHeight; set { edgeHeight = value; OnChanged(); } }
        public override double IPV { get => protuberanceAngle; set { protuberanceAngle = value; OnChanged(); } }
        public override bool PPV { get => hasSemiTopping; set { hasSemiTopping = value; OnChanged(); } }
        public override bool NPV { get => hasProtuberance; set { hasProtuberance = value; OnChanged(); } }
        public override double OPV { get => protuberance; set { protuberance = value; OnChanged(); } }
        public override double VPV { get => protuberanceHeight; set { protuberanceHeight = value; OnChanged(); } }
        public override double LPV { get => semiToppingAngle; set { semiToppingAngle = value; OnChanged(); } }
        public override double WPV { get => semiToppingStart; set { semiToppingStart = value; OnChanged(); } }

        [Browsable(false)]
        [ExpandableProperty("Nominal Hob Shape")]
        public IBD VVJT
        {
            get
            {
                return Cache.LT("NominalHobDesign", () => new IBD(this));
            }
        }

        public override RBD CPV => VVJT;
        public override XBD FPV => VVJT;
        public override XBD MNV => VVJT;
        public override XBD UNV => VVJT;

        public override IUN[] TNV => new IUN[0];

        // The hob has no tolerance designs to update.
        public override void GNV()
        {
        }

        // Designs the hob for the gear P as the worm grinder and shaper do (JBD, YYD): the rack is
        // the gear's tooth space at the reference line (thickness p - sn), its addendum reaches the
        // gear root less the root clearance XDQT mn / 2, its dedendum clears the gear tip by FDQT mn;
        // then it is put to the standard thickness p / 2 (a gear with df = d - 2 mn (1.25 - x) gets
        // haP0 = 1.25 mn). The edge radius is half the largest the rack takes, or the limit GT.GT.
        public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
        {
            UBO = P.UBO;
            JBO = P.JBO;
            var rootDepth = (CGM.RT(P) - P.TWO - TT.XDQT * P.UBO) / 2;
            TUL = rootDepth + (P.HWO - CGM.RT(P)) / 2 + TT.FDQT * P.UBO;
            QCJT(XBP.FT * P.UBO - P.XNV, rootDepth);
            UCJT = true;
            double largest = CPV.XVJT;
            UCJT = false;
            KPV = Math.Min(GT.GT, largest / 2);
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var P in base.invalidReportableProperties)
                    yield return P;
                if (DIJT == HobEdgeTypes.Arc)
                {
                    yield return () => MIJT;
                    yield return () => EIJT;
                }
            }
        }
    }
}
