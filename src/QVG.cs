/*
 * Builds mesh-level geometry objects for cylindrical gear ratings from a gear set, a mesh flank,
 * an optional mesh analysis and two JVG per-gear builders. The builders are ordered by
 * gearSet.EKFT. Each rating builder creates a geometry object and has the first JVG fill WAGT and
 * the second fill YAGT. It then copies shared mesh values through SetCommonProperties (or
 * SetToothProperties for tooth ratings) and finally applies ApplyManufacturedGearSet. Shared
 * values come from the operating flank when PT is an SDU and fall back to design values otherwise.
 * XT selects the builder from the rating method.
 */
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Instances are passed into both JVG builders as pair, so the JVGs read PT, AT, IT, NT and FG
    /// from here during construction and while building factors.
    /// </summary>
    public sealed class QVG
    {
        private readonly UZD manufacturedGearSet;
        private QYU gearSet;
        private WDU mesh;
        private readonly TQM meshAnalysis;
        private bool useDesignConditions;
        private bool ratingFlag;
        private readonly JVG firstGearGeometry;
        private readonly JVG secondGearGeometry;

        /// <summary>
        /// The chained constructor has already created gear-based JVGs and set the analysis. This
        /// body replaces both JVGs with manufactured-gear ones, reloads the analysis from the
        /// manufactured set, and repeats SetProperties with the same arguments.
        /// </summary>
        public QVG(RKD manufacturedSet, SDU meshFlank, bool useDesignConditions, bool ratingFlag) : this(manufacturedSet.BNL, (WDU)meshFlank, useDesignConditions, ratingFlag)
        {
            meshAnalysis = (TQM)manufacturedSet.QTGT.MFW.IKL.PCW(manufacturedSet.MFW);
            SetProperties(manufacturedSet.BNL, meshFlank, useDesignConditions, ratingFlag);
            // The same IsPrimaryOrder flag chooses both the gear and its flank side, so each JVG
            // receives its own gear's flank. EKFT false puts PTGT first.
            JKD firstGear = IsPrimaryOrder ? manufacturedSet.ITGT : manufacturedSet.PTGT;
            JKD secondGear = !IsPrimaryOrder ? manufacturedSet.ITGT : manufacturedSet.PTGT;
            RSD firstDesign = firstGear.OQET, secondDesign = secondGear.OQET;
            UZD designSet = new UZD(AT, (QZD)new JZD(firstDesign), (QZD)new JZD(secondDesign));
            CZD firstCutter = new CZD(firstGear.NQET), secondCutter = new CZD(secondGear.NQET);
            // The second mesh is built from designSet.ET with the cutters swapped. Only the first
            // mesh's UT is kept, as manufacturedGearSet.
            MZD firstMesh = new MZD(AT, designSet, firstCutter, secondCutter), secondMesh = new MZD(AT, designSet.ET, secondCutter, firstCutter);
            manufacturedGearSet = firstMesh.UT;
            firstGearGeometry = new JVG(this, firstGear, IsPrimaryOrder ? meshFlank.ITGT : meshFlank.PTGT, firstMesh);
            secondGearGeometry = new JVG(this, secondGear, !IsPrimaryOrder ? meshFlank.ITGT : meshFlank.PTGT, secondMesh);
        }

        public QVG(QYU gearSet, WDU mesh, bool useDesignConditions, bool ratingFlag)
        {
            // The mesh analysis is null when gearSet.QTGT.YWKT is false. JVG.GetShortfall then
            // reports no shortfall.
            meshAnalysis = gearSet.QTGT.YWKT ? (TQM)gearSet.QTGT.IKL.PCW((CCU)gearSet) : null;
            SetProperties(gearSet, mesh, useDesignConditions, ratingFlag);
            DZU firstGear = IsPrimaryOrder ? gearSet.ITGT : gearSet.PTGT, secondGear = !IsPrimaryOrder ? gearSet.ITGT : gearSet.PTGT;
            firstGearGeometry = new JVG(this, firstGear, (IsPrimaryOrder ? mesh.ITGT : mesh.PTGT));
            secondGearGeometry = new JVG(this, secondGear, !IsPrimaryOrder ? mesh.ITGT : mesh.PTGT);
        }

        /// <summary>
        /// SetProperties must run before the gear selection below, because IsPrimaryOrder reads the
        /// gearSet field it sets.
        /// </summary>
        public QVG(TQM meshAnalysis, SDU meshFlank, bool useDesignConditions, bool ratingFlag)
        {
            this.meshAnalysis = meshAnalysis;
            SetProperties(meshAnalysis.MFW, meshFlank, useDesignConditions, ratingFlag);
            JQM firstGear = IsPrimaryOrder ? meshAnalysis.ITGT : meshAnalysis.PTGT, secondGear = !IsPrimaryOrder ? meshAnalysis.ITGT : meshAnalysis.PTGT;
            firstGearGeometry = new JVG(this, firstGear, (IsPrimaryOrder ? meshFlank.ITGT : meshFlank.PTGT));
            secondGearGeometry = new JVG(this, secondGear, !IsPrimaryOrder ? meshFlank.ITGT : meshFlank.PTGT);
        }

        /// <summary>
        /// This only acts for instances built from a manufactured set. It runs last in every
        /// builder, so it overwrites the FYGT and SHDT values that SetCommonProperties chose.
        /// </summary>
        private void ApplyManufacturedGearSet(BLG geometry)
        {
            if (manufacturedGearSet != null)
            {
                geometry.FYGT = manufacturedGearSet.DT;
                geometry.SHDT = geometry.FYGT / (KWP.RT(System.Math.Cos(AT.QTGT.XSGT)));
            }
        }

        private void SetProperties(QYU gearSet, WDU mesh, bool useDesignConditions, bool ratingFlag)
        {
            this.gearSet = gearSet;
            this.mesh = mesh;
            this.useDesignConditions = useDesignConditions;
            this.ratingFlag = ratingFlag;
        }

        /// <summary>
        /// Since == groups left to right, this compares whether NTGT[0] is the same object as ITGT
        /// with IsPrimaryOrder. It is true when both are true or both are false.
        /// </summary>
        private bool IsOrderConsistent => (object)IT.NTGT[0] == (object)IT.ITGT == IsPrimaryOrder;
        private bool IsPrimaryOrder => gearSet.EKFT;
        private bool IsSecondaryOrder => !gearSet.EKFT;

        /// <summary>
        /// Each case calls the builder for that method. The VDI 2736 builders TG, DG and UG are
        /// reachable only by direct calls.
        /// </summary>
        public TLG XT(CylindricalGearRatingMethods rating)
        {
            switch (rating)
            {
                case CylindricalGearRatingMethods.GearWithRatingMethodismIn_ISO6336_21:
                    return YT();
                case CylindricalGearRatingMethods.SpurGearOrHelicalGear:
                    return HG();
                case CylindricalGearRatingMethods.VirtualSpurGear:
                    return LT();
                case CylindricalGearRatingMethods.GearToothScuffing:
                    return WT();
                case CylindricalGearRatingMethods.GearTooth:
                    return ST();
                case CylindricalGearRatingMethods.Withdrawn:
                    // The Withdrawn method is refused explicitly, and any value not listed is
                    // passed to JMV.EG for its exception.
                    throw new InvalidEnumArgumentException("Withdrawn rating standard is not supported.");
                default:
                    throw JMV.EG<CylindricalGearRatingMethods>(rating);
            }
        }

        public QYU AT => gearSet;
        public QYU IT => gearSet;
        public WDU PT => mesh;
        public TQM NT => meshAnalysis;
        public JVG OT => firstGearGeometry;
        public JVG VT => secondGearGeometry;

        public BYG LT() => new BYG(CreateGeometry(CylindricalGearRatingMethods.VirtualSpurGear));

        public LBG WT() => new LBG(CreateGeometry(CylindricalGearRatingMethods.GearToothScuffing));

        public PBG YT() => new PBG(CreateGeometry(CylindricalGearRatingMethods.GearWithRatingMethodismIn_ISO6336_21));

        /// <summary>
        /// This copies values shared by every geometry type. Operating-flank values are used where
        /// PT is an SDU, and design values otherwise.
        /// </summary>
        private void SetCommonProperties(BLG geometry)
        {
            geometry.HCGT = IsSecondaryOrder;
            geometry.TCGT = IsOrderConsistent;
            geometry.YIY = PT.Name;
            geometry.YDW = PT.Name;
            geometry.GQB = PT.GQB;
            geometry.DCUT = PT.DCUT;
            geometry.HDUT = AT.HDUT;
            geometry.UDUT = AT.UDUT;
            geometry.GDUT = AT.GDUT;
            geometry.DDUT = AT.DDUT;
            geometry.UVGT = AT.UVGT;
            SDU operatingFlank = PT as SDU;

            // Operating contact values are used only when the SDU flank also has FGRT set. In that
            // case SHDT is recomputed from the operating FYGT rather than copied.
            if (operatingFlank is object && operatingFlank.FGRT)
            {
                geometry.MDUT = ContactRatioDataSource.Operating;
                geometry.EDUT = operatingFlank.IGRT;
                geometry.JDDT = operatingFlank.AGRT;
                geometry.FYGT = operatingFlank.XGRT;
                geometry.SHDT = geometry.FYGT / (KWP.RT(System.Math.Cos(AT.QTGT.XSGT)));
            }
            else
            {
                geometry.MDUT = ContactRatioDataSource.Design;
                geometry.EDUT = AT.EDUT;
                geometry.FYGT = AT.FYGT;
                geometry.SHDT = AT.SHDT;
            }

            geometry.AXGT = PT.AXGT;

            // For an IUU design flank, ECUT is set to 0. When PT is neither SDU nor IUU, ECUT, LGB
            // and UCUT keep their defaults.
            if (operatingFlank is object)
            {
                geometry.ECUT = operatingFlank.ECUT;
                geometry.LGB = operatingFlank.UDRT;
                geometry.UCUT = operatingFlank.UCUT;
            }
            else if (PT is IUU designFlank)
            {
                geometry.ECUT = 0;
                geometry.LGB = designFlank.VHMT;
                geometry.UCUT = designFlank.UCUT;
            }

            // HTO is left unset whenever FG holds, that is, under design conditions or when
            // PT.DCUT is false.
            if (!FG)
                geometry.HTO = PT.QTGT.HTO;

            geometry.TCUT = AT.QTGT.CDGT.TEB.TCUT;
            geometry.GCUT = AT.QTGT.CDGT.TEB.GCUT;
            geometry.QMUT = AT.QTGT.QMUT;
            geometry.HCUT = AT.HCUT;
            geometry.YUB = AT.QTGT.YUB;
            geometry.NKUT = IT.QTGT.EHV;
            geometry.OKUT = IT.QTGT.JHV;
            geometry.LKUT = IT.QTGT.RHV;
            geometry.VKUT = IT.QTGT.QHV;

            if (operatingFlank is object)
            {
                geometry.WKUT = operatingFlank.WKUT;
                geometry.BKUT = operatingFlank.BKUT;
                geometry.TRV = operatingFlank.TRV;
                geometry.ZKUT = operatingFlank.ZKUT;
                geometry.SKUT = operatingFlank.SKUT;
                geometry.QCUT = operatingFlank.QCUT;
                geometry.JCUT = operatingFlank.JCUT;
                geometry.RCUT = operatingFlank.RCUT;
                geometry.KCUT = operatingFlank.KCUT;

                if (AT.QTGT.YEFT is object)
                    geometry.PKUT = AT.QTGT.YEFT.PKUT;

                geometry.NCUT = operatingFlank.NCUT;
                geometry.VCUT = operatingFlank.VCUT;
                geometry.LCUT = operatingFlank.LCUT;
                geometry.OCUT = operatingFlank.OCUT;
                geometry.UCGT = operatingFlank.UCGT;
                geometry.KUV = operatingFlank.KUV;

                // In primary order, PGRT, NGRT and OGRT fill CCUT, FCUT and XCUT, while VGRT, LGRT
                // and WGRT fill ACUT, ICUT and PCUT. Secondary order exchanges the two triples,
                // just as the constructors exchange the gears.
                if (!IsSecondaryOrder)
                {
                    geometry.CCUT = operatingFlank.PGRT;
                    geometry.FCUT = operatingFlank.NGRT;
                    geometry.XCUT = operatingFlank.OGRT;
                    geometry.ACUT = operatingFlank.VGRT;
                    geometry.ICUT = operatingFlank.LGRT;
                    geometry.PCUT = operatingFlank.WGRT;
                }
                else
                {
                    geometry.ACUT = operatingFlank.PGRT;
                    geometry.ICUT = operatingFlank.NGRT;
                    geometry.PCUT = operatingFlank.OGRT;
                    geometry.CCUT = operatingFlank.VGRT;
                    geometry.FCUT = operatingFlank.LGRT;
                    geometry.XCUT = operatingFlank.WGRT;
                }
            }
            else
            {
                // Without an operating flank, these two values get fresh Overridable instances,
                // and the other operating-only values keep their defaults.
                geometry.JCUT = new Overridable<double>();
                geometry.NCUT = new Overridable<double>();
            }

            // Both flags always carry the same ratingFlag value.
            geometry.VAGT = ratingFlag;
            geometry.LAGT = ratingFlag;
        }

        /// <summary>
        /// The per-gear factors are created first and bound to the new geometry. The common
        /// properties are applied afterwards, and the manufactured gear set is applied last.
        /// </summary>
        private XBG CreateGeometry(CylindricalGearRatingMethods rating)
        {
            XBG geometry = new XBG();
            geometry.WAGT = OT.YT(geometry, rating);
            geometry.YAGT = VT.YT(geometry, rating);
            SetCommonProperties(geometry);
            geometry.GHGT = AT.QTGT.CDGT.GHGT;
            geometry.DHGT = AT.QTGT.CDGT.DHGT;

            if (PT is SDU operatingFlank)
            {
                // When EDRT is set, the flank's JDRT value is used; otherwise the value comes from
                // TEB.VXTT in the gear set data. Without an operating flank, VXTT is fixed at 1.
                if (operatingFlank.EDRT)
                {
                    geometry.VXTT = operatingFlank.JDRT;
                }
                else
                {
                    geometry.VXTT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.QTGT.CDGT.TEB.VXTT);
                }

                geometry.JQMT = operatingFlank.JQMT;
                geometry.CQMT = operatingFlank.CQMT;
                geometry.RQMT = operatingFlank.RQMT;
                geometry.QQMT = operatingFlank.QQMT;
                geometry.MCUT = operatingFlank.MCUT;
                geometry.FQMT = operatingFlank.FQMT;
                geometry.KQMT = operatingFlank.KQMT;
                geometry.VHMT = operatingFlank.VHMT;
                // XQMT is true only when TDRT is false and DDRT is true. For a design flank
                // without operating data, it is always true.
                geometry.XQMT = !operatingFlank.TDRT && operatingFlank.DDRT;
                geometry.XVV = operatingFlank.XVV;

                if (AT.QTGT.WLUT is object)
                {
                    geometry.AQMT = AT.QTGT.WLUT.AQMT;
                }

                geometry.IQMT = operatingFlank.IQMT;
                geometry.IEMT = operatingFlank.IEMT;
                geometry.UCGT = operatingFlank.UCGT;
                geometry.KUV = operatingFlank.KUV;
            }
            else
            {
                geometry.VXTT = 1;

                if (PT is IUU designFlank)
                {
                    geometry.VHMT = designFlank.VHMT;
                    geometry.XQMT = true;
                }
            }

            // For an IUU flank, this replaces any XVV value copied from the operating flank above.
            if (PT is IUU flankGeometry)
                geometry.XVV = RRG.DT(flankGeometry.AYV);

            ApplyManufacturedGearSet(geometry);
            return geometry;
        }

        public UWG ST() => new UWG(CreateGeometry(CylindricalGearRatingMethods.GearTooth));

        public CWG HG() => new CWG(CreateFlankGeometry());

        public Gears.RatingVDI2736.PlasticVDI2736GearMeshSingleFlankRating TG() => new Gears.RatingVDI2736.PlasticVDI2736GearMeshSingleFlankRating(CreateStandardGeometry());

        public Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating DG() => new Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating(CreateGeometryWithFirstGearDetail());

        public Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating UG() => new Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating(CreateGeometryWithSecondGearDetail());

        /// <summary>
        /// YBDT follows the same rule as VXTT in CreateGeometry, but it is left unset when PT is
        /// not an SDU.
        /// </summary>
        private XWG CreateFlankGeometry()
        {
            XWG geometry = new XWG();
            geometry.WAGT = OT.ST(geometry);
            geometry.YAGT = VT.ST(geometry);
            SetCommonProperties(geometry);

            if (PT is SDU operatingFlank)
            {
                if (operatingFlank.EDRT)
                {
                    geometry.YBDT = operatingFlank.JDRT;
                }
                else
                {
                    geometry.YBDT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.QTGT.CDGT.TEB.VXTT);
                }
            }

            geometry.SWGT = AT.SWGT;
            geometry.LNUT = AT.LNUT;
            geometry.WNUT = AT.WNUT;
            geometry.BNUT = AT.BNUT;
            geometry.ZNUT = AT.QTGT.CDGT.TEB.ZNUT;
            geometry.WLUT = AT.QTGT.WLUT;
            geometry.DOUT = AT.DOUT;
            geometry.GOUT = AT.QTGT.GOUT;
            geometry.YLUT = AT.QTGT.JBO;
            ApplyManufacturedGearSet(geometry);
            return geometry;
        }

        /// <summary>
        /// Shared by the three VDI 2736 builders. The per-gear factors are created before this
        /// runs, and ApplyManufacturedGearSet is applied at the end.
        /// </summary>
        private XYG SetToothProperties(XYG geometry)
        {
            SetCommonProperties(geometry);
            SDU operatingFlank = PT as SDU;

            // Unlike CreateGeometry, a missing operating flank falls back to TEB.VXTT rather than
            // to 1.
            if (operatingFlank is object && operatingFlank.EDRT)
            {
                geometry.VXTT = operatingFlank.JDRT;
            }
            else
            {
                geometry.VXTT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.QTGT.CDGT.TEB.VXTT);
            }

            if (operatingFlank is object)
            {
                geometry.JQMT = operatingFlank.JQMT;
                geometry.XBUT = AT.QTGT.CDGT.BSTT;
                geometry.ABUT = AT.QTGT.CDGT.YSTT;
                geometry.NBUT = AT.QTGT.CDGT.NSTT;
                geometry.CQMT = operatingFlank.CQMT;
                geometry.RQMT = operatingFlank.RQMT;
                geometry.QQMT = operatingFlank.QQMT;
                geometry.MCUT = operatingFlank.MCUT;
                geometry.FQMT = operatingFlank.FQMT;
                geometry.KQMT = operatingFlank.KQMT;
            }

            geometry.FBUT = AT.FBUT;
            geometry.IQB = OverridableBase<double>.TGUG((OverridableBase<double>)AT.IQB);
            geometry.EBUT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.EBUT);
            geometry.UBUT = AT.UBUT;
            geometry.MBUT = AT.MBUT;
            geometry.JBUT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.JBUT);
            geometry.QBUT = AT.QBUT;
            geometry.RBUT = AT.RBUT;
            geometry.KBUT = PT.QTGT.KBUT;
            geometry.IBUT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.IBUT);
            geometry.PBUT = OverridableBase<double>.TGUG((OverridableBase<double>)AT.PBUT);
            ApplyManufacturedGearSet(geometry);
            return geometry;
        }

        /// <summary>
        /// Both gears use the tooth factors from JVG.DG. The two variants below swap in the QYG
        /// builder (BT or ZT) for the first or the second gear.
        /// </summary>
        private WYG CreateStandardGeometry()
        {
            WYG geometry = new WYG();
            geometry.WAGT = OT.DG(geometry);
            geometry.YAGT = VT.DG(geometry);
            SetToothProperties(geometry);
            return geometry;
        }

        private EYG CreateGeometryWithFirstGearDetail()
        {
            EYG geometry = new EYG();
            geometry.WAGT = OT.BT(geometry);
            geometry.YAGT = VT.DG(geometry);
            SetToothProperties(geometry);
            return geometry;
        }

        private JYG CreateGeometryWithSecondGearDetail()
        {
            JYG geometry = new JYG();
            geometry.WAGT = OT.DG(geometry);
            geometry.YAGT = VT.ZT(geometry);
            SetToothProperties(geometry);
            return geometry;
        }

        /// <summary>
        /// This is true under requested design conditions or when the mesh flank's DCUT is false.
        /// It suppresses HTO here and forces OKGT to 0 in JVG.
        /// </summary>
        public bool FG => !PT.DCUT || useDesignConditions;
    }
}
