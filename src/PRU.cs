/*
 * Builds and caches 2D tooth meshes for a cylindrical gear tooth and collects mesh nodes into
 * labelled node groups for any tooth. The tooth profile is either the manufactured shape, picked
 * by the tolerance setting, or the design profile, with an optional tip curve. A normal-plane copy
 * is made by remapping that profile. Members that read the meshes directly require tooth index 0.
 * Other teeth get their groups by rotating the plane nodes of the PRU held in KT.ZFRT by the tooth
 * angle and matching them, within 1e-8, against a reference node set, then collecting each match's
 * per-layer nodes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public class PRU : QQU
    {
        public enum NodeGroupLabel
        {
            Involute,
            Fillet,
            CentreLine,
            WebCentreLine,
            HalfwayFromCentreLineToFlank
        }

        public PRU(WRU P, int TT)
            : base(P, TT)
        {
        }

        #region Common Properties
        private FRU TransversePlaneMesh
        {
            get
            {
                // BT.LT gets a key and the factory that builds the mesh, and every mesh-backed
                // member below reads through this property.
                return BT.LT("TransversePlane2DMesh", CreateTransversePlaneMesh);
            }
        }
        private FRU NormalPlaneMesh
        {
            get
            {
                return BT.LT("NormalPlane2DMesh", CreateNormalPlaneMesh);
            }
        }      
        public new WRU KT
        {
            get { return (WRU)base.KT; }
        }
        public new DZU CT
        {
            get { return (DZU)base.CT; }
        }
        public bool WG
        {
            get { return KT.QTGT.CORT; }
        }

        public RSD YG
        {
            get
            {
                // A cutter simulation with errors makes this throw instead of returning any shape;
                // otherwise XNRT picks the minimum, average or maximum thickness variant.
                NSD nsd = KT.YAET.BJET;
                if (nsd.Status.EHGT)
                {
                    throw new GearAnalysisException("Manufactured Shape is invalid, cutter simulation has errors.");
                }
                switch (KT.XNRT)
                {
                    case TolerancedMetalMeasurements.MinimumThickness:
                        return nsd.DKQT;
                    case TolerancedMetalMeasurements.AverageThickness:
                        return nsd.UKQT;
                    case TolerancedMetalMeasurements.MaximumThickness:
                        return nsd.MKQT;
                    default:
                        throw JMV.EG<TolerancedMetalMeasurements>(KT.XNRT);
                }
            }
        }

        private Proflare CreateGearToothShape()
        {
            // WG selects the manufactured profile from YG over the design profile KCL.
            Proflare kkmres = WG ? YG.PEQT : CT.KCL;

            // Without tipping, the profile is returned unchanged and no tip curve is built.
            if (!CT.AGY) // no tipping 
            {
                return kkmres;
            }

            EZP origin = EZP.ZVOT;
            // The tip curve is built around the origin using CT.WYRT, the same value passed to the
            // transverse mesh.
            var tipCurve = new WTE(new OOP(ref origin, CT.WYRT));

            // The lambda ignores its argument and always supplies the same tipCurve.
            return (Proflare)((GSM)kkmres).ED(_ => tipCurve);
        }

        /// <summary>
        /// TT set to true selects the normal-plane mesh and false selects the transverse one; both
        /// go through the same XG call.
        /// </summary>
        public HPN ZG(TaskProgress P, bool TT)
        {
            if (RT != 0)
            {
                throw new InvalidOperationException("Only valid for 0th tooth");
            }


            var pln = TT ? NormalPlaneMesh : TransversePlaneMesh;

            return pln.XG(P);
        }

        public HPN HD(TaskProgress P)
        {
            if (RT != 0)
            {
                throw new InvalidOperationException("Only valid for 0th tooth");
            }

            return TransversePlaneMesh.IG(P);
        }

        public HPN TD(TaskProgress P)
        {
            if (RT != 0)
            {
                throw new InvalidOperationException("Only valid for 0th tooth");
            }

            return TransversePlaneMesh.OG(P);
        }

        protected internal Proflare GD
        {
            get { return BT.LT("GearToothShape", CreateGearToothShape); }
        }

        public Proflare DD
        {
            get
            {
                return BT.LT("NormalGearToothShape", CreateNormalGearToothShape);
            }
        }

        protected override NNN MT(GearFlanks P)
        {
            return GetNodeGroup(RRG.DT(P), NodeGroupLabel.Fillet);
        }

        protected override NNN UT(GearFlanks P)
        {
            return GetNodeGroup(RRG.DT(P), NodeGroupLabel.Involute);
        }

        /// <summary>
        /// The active flank maps to Right and the opposite flank to Left. Any value not listed
        /// falls back to the same group as HalfwayFromCentreLineToActiveFlank.
        /// </summary>
        protected override NNN JT()
        {
            switch (KT.XXRT)
            {
                case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.CentreLine:
                    return ET();
                case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.OppositeFlank:
                    return GetNodeGroup(CylindricalFlanks.Left, NodeGroupLabel.Involute);
                case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.HalfwayFromCentreLineToOppositeFlank:
                    return GetNodeGroup(CylindricalFlanks.Left, NodeGroupLabel.HalfwayFromCentreLineToFlank);
                case PQU.GroundingLocationForComplianceMinusComplianceWithGrounded.HalfwayFromCentreLineToActiveFlank:
                    return GetNodeGroup(CylindricalFlanks.Right, NodeGroupLabel.HalfwayFromCentreLineToFlank);
                default:
                    return GetNodeGroup(CylindricalFlanks.Right, NodeGroupLabel.HalfwayFromCentreLineToFlank);
            }

        }

        protected override NNN ET()
        {
            // When KT.OPRT is set, web centre line nodes are appended to the same group, so the
            // result covers both node sets.
            NNN res = GetNodeGroup(CylindricalFlanks.Right, NodeGroupLabel.CentreLine);

            if (KT.OPRT)
            {
                NNN webCL = GetNodeGroup(CylindricalFlanks.Right, NodeGroupLabel.WebCentreLine);
                res.QT(webCL);
            }

            return res;
        }

        private NNN GetNodeGroup(CylindricalFlanks P, NodeGroupLabel TT)
        {
            var resunrotated = new NNN();

            // Fillet groups exist only for teeth -1, 0 and 1, and other labels only for 0 through
            // HXRT.Count inclusive. Outside that range the group is empty unless KT.TXRT is set.
            bool inRange = TT == NodeGroupLabel.Fillet
                ? Math.Abs(RT) <= 1
                : RT >= 0 && RT <= KT.HXRT.Count;

            if (!inRange && !KT.TXRT)
            {
                return resunrotated;
            }

            var tmp = new NNN();

            bool centre = TT == NodeGroupLabel.WebCentreLine;

            // For example, tooth 2 with YYRT of 0.5 gives rot 1.0. The web centre line adds the
            // KT.UNRT.CT offset on top.
            double rot = RT * CT.YYRT;

            if (centre)
            {
                rot += KT.UNRT.CT;
            }

            PRU tpu = (PRU)KT.ZFRT;

            var tplnnodes = tpu.MD(TT);

            // The Left flank keeps x as is, and the Right flank mirrors x before the rotation, so
            // one plane node set serves both flanks.
            int sign = P == CylindricalFlanks.Left ? 1 : -1;

            var copyThisNode = centre ? ((YIN)KT.GNRT(null)).AT : ((YIN)KT.DNRT(null)).AT;

            foreach (var node in tplnnodes)
            {
                var xyz = node.FAUG;

                foreach (var msh in copyThisNode)
                {
                    // This rotates (sign*x, y) by +rot and keeps z. For example, sign 1, rot π/2
                    // and point (1,0) give (0,1).
                    QZP ovr = new QZP(sign * xyz.QOA * Math.Cos(-rot) + xyz.ROA * Math.Sin(-rot),
                    -sign * xyz.QOA * Math.Sin(-rot) + xyz.ROA * Math.Cos(-rot),
                xyz.IOA);

                    // Only x and y are compared. The first reference node within 1e-8 is taken,
                    // and a plane node with no match adds nothing.
                    if (((Math.Abs(ovr.QOA - msh.FAUG.QOA) <= 1e-8)) && ((Math.Abs(ovr.ROA - msh.FAUG.ROA) <= 1e-8)))
                    {
                        tmp.ET(msh);
                        break;
                    }
                }
            }

            // Web centre line groups use INRT layers and all other groups use DXRT.
            int yy = centre ? KT.INRT : KT.DXRT;

            // The outer loop runs over layers, so the output is ordered by layer first and then by
            // match order. Null layer entries are skipped.
            for (int zz = 0; zz != yy; ++zz)
            {
                for (int ii = 0; ii < tmp.Count; ++ii)
                {
                    var nnd = tmp[ii];

                    var aqq = nnd.CEMG[zz];

                    if (((object)aqq) != null)
                    {
                        int onds = (aqq.QEMG) ? 1 : 0;

                        // Each node is tagged with its layer, its index among the matched nodes,
                        // RRG.TT, and 1 or 0 for QEMG.
                        aqq.DIIT = new int[] { zz, ii, RRG.TT, onds };

                        resunrotated.ET(aqq);
                    }
                }
            }

            // KG is set from the label. Both centre-line labels share AT(), and the flank-specific
            // labels pass the flank mapped through RRG.GT.
            switch (TT)
            {
                case NodeGroupLabel.Involute:
                    resunrotated.KG = PT(RRG.GT(P));
                    break;
                case NodeGroupLabel.Fillet:
                    resunrotated.KG = IT(RRG.GT(P));
                    break;
                case NodeGroupLabel.CentreLine:
                case NodeGroupLabel.WebCentreLine:
                    resunrotated.KG = AT();
                    break;
                case NodeGroupLabel.HalfwayFromCentreLineToFlank:
                    resunrotated.KG = XT();
                    break;
            }

            return resunrotated;
        }

        /// <summary>
        /// This supplies the unrotated plane nodes that GetNodeGroup rotates, so it only runs on
        /// tooth 0.
        /// </summary>
        public IReadOnlyList<ENN> MD(NodeGroupLabel P)
        {
            if (RT != 0)
            {
                throw new InvalidOperationException("Should only be called for tooth 0");
            }
            switch (P)
            {
                case NodeGroupLabel.Involute:
                    return TransversePlaneMesh.MT.UT;
                case NodeGroupLabel.Fillet:
                    return TransversePlaneMesh.MT.FT;
                case NodeGroupLabel.CentreLine:
                    return TransversePlaneMesh.PG;
                case NodeGroupLabel.WebCentreLine:
                    // Web centre line nodes come from WG, converted through LT<ENN> and copied
                    // into a new list.
                    return TransversePlaneMesh.WG.LT<ENN>().ToList();
                case NodeGroupLabel.HalfwayFromCentreLineToFlank:
                    return TransversePlaneMesh.MT.QT;
                default:
                    throw JMV.EG<NodeGroupLabel>(P);
            }

        }

        /// <summary>
        /// Left returns JD (2), and every other flank value returns QD (8).
        /// </summary>
        public static int ED(CylindricalFlanks P)
        {
            if (P == CylindricalFlanks.Left)
            {
                return JD;
            }
            else
            {
                return QD;
            }

        }

        public static int JD
        {
            get { return 2; }
        }

        public static int QD
        {
            get { return 8; }
        }

        public NNN RD
        {
            get { return TransversePlaneMesh.YG; }
        }

        public NNN KD
        {
            get { return TransversePlaneMesh.BT; }
        }

        public int CD
        {
            get
            {
                return TransversePlaneMesh.PT;
            }
        }

        public override int QT
        {
            get
            {
                return TransversePlaneMesh.ST;
            }
        }

        private FRU CreateTransversePlaneMesh()
        {
            return new FRU(GD, KT, CT.WYRT);
        }

        private FRU CreateNormalPlaneMesh()
        {
            // The normal-plane mesh scales CT.WYRT by cos(CT.MBO); for example, MBO 0.3 gives
            // about 0.955 × WYRT.
            return new FRU(DD, KT, CT.WYRT * Math.Cos(CT.MBO));
        }

        private Proflare CreateNormalGearToothShape()
        {
            // The normal shape is remapped from a freshly built transverse shape, so it includes
            // the tip curve when tipping applies.
            return CreateGearToothShape().Remap(CT.MBO, CT.ZNJT);
        }

        #endregion
    }
}
