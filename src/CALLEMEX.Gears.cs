/*
 * Supplies the spiral bevel rating arithmetic and the data it reads. QIG holds per-gear values and
 * RIG holds per-mesh values, and RIG creates one QIG for each of its two gear slots. JIG wraps a
 * RIG through PKGT, reads two gear-side objects through ZKGT and SKGT, and derives loads,
 * velocities, ratios and shared factors from them. JIG's subclasses must supply FMV and XMV, which
 * feed the dynamic and temperature factors. FIG is a worm gear duty cycle rating whose factory
 * overrides build CIG and KIG objects bound to itself.
 */
namespace CALLEMEX
{
    #region Using Directives

    using CALLEMEX.Materials;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.UnitsAndMeasurements;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;
    using MeasurementType = CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType;

    #endregion

    #region [Component: JIG][Contains Generic:False]

    /// <summary>
    /// Abstract rating over a RIG. Most members either pass a PKGT value through or combine ZKGT,
    /// SKGT and PKGT values on each read, with no caching.
    /// </summary>
    [Description("Spiral Bevel Mesh Single Flank Rating")]
    public abstract class JIG : DOG, MGL
    {
        #region Protected Constructors

        protected JIG(RIG P)
            : base(P)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// These 'new' accessors cast the base values, so a base value of another type throws
        /// InvalidCastException when read here.
        /// </summary>
        public new RIG PKGT { get => (RIG)base.PKGT; set => base.PKGT = value; }

        public new EIG ZKGT { get => (EIG)base.ZKGT; set => base.ZKGT = value; }

        public new EIG SKGT { get => (EIG)base.SKGT; set => base.SKGT = value; }

        /// <summary>
        /// Ratio of SKGT's SYO to ZKGT's SYO. For example, 30 over 20 gives 1.5.
        /// </summary>
        public double LBZ => SKGT.IKGT.SYO / ZKGT.IKGT.SYO;

        public double HYGT => PKGT.HYGT;

        /// <summary>
        /// Converts PKGT.GBO from metres to inches and inverts it. For example, 0.0254 m is 1 inch,
        /// which gives 1.
        /// </summary>
        public double TYGT => 1 / UnitConversions.MetresToInches(PKGT.GBO);

        /// <summary>
        /// Divides CWGT by KML for the YAGT gear, then divides by GBO in inches, so this shares its
        /// unit basis with TYGT.
        /// </summary>
        public double GYGT => PKGT.YAGT.CWGT / PKGT.YAGT.KML / UnitConversions.MetresToInches(PKGT.GBO);

        /// <summary>
        /// Computes twice ZKGT.IKGT.TZO over ZKGT.IKGT.MYO. For example, TZO 100 and MYO 0.2 give
        /// 1000.
        /// </summary>
        [Description("The rating uses the tangential load at the large end. Adjustment is made in the geometry factor to correct the load for the mean pitch diameter.")]
        [SFL("Transmitted Tangential Load at Large End", "W<sub>t</sub>", MeasurementType.Force)]
        public double DYGT => 2 * ZKGT.IKGT.TZO / ZKGT.IKGT.MYO;

        /// <summary>
        /// Half of MYO times TTO, taken as an absolute value so that the sign of TTO is dropped.
        /// For example, 0.2 / 2 * -50 gives 5.
        /// </summary>
        [SFL("Pitch Line Velocity", MeasurementType.LinearVelocity)]
        public double AAGT => Math.Abs(ZKGT.IKGT.MYO / 2 * ZKGT.IKGT.TTO);

        /// <summary>
        /// Circumference-style product π·GBO in metres. KYGT uses it.
        /// </summary>
        public double ZML => Math.PI * PKGT.GBO;

        public virtual string MUO(SFL P) => P.Symbol;

        /// <summary>
        /// Returns the mesh's own Overridable object. FMV is written into it only while it is not
        /// overridden, so a user override is left untouched.
        /// </summary>
        public Overridable<double> PUV
        {
            get
            {
                var P = PKGT.PUV;
                if ( !P.Overridden)
                {
                    P.SetCalculatedValue(FMV);
                }

                return P;
            }
        }

        /// <summary>
        /// UYGT and MYGT both return PUV, so the contact and bending dynamic factors are the same
        /// object and the same value.
        /// </summary>
        [SFL("Dynamic Factor (Contact)", "C<sub>&nu;</sub>", MeasurementType.Number, Shorthand = "Dynamic Factor")]
        public Overridable<double> UYGT => PUV;

        [SFL("Dynamic Factor (Bending)", "K<sub>&nu;</sub>", MeasurementType.Number, Shorthand = "Dynamic Factor")]
        public Overridable<double> MYGT => PUV;

        [SFL("Size Factor (Bending)", "K<sub>S</sub>", MeasurementType.Number)]
        public Overridable<double> HLGT => PKGT.HLGT;

        [SFL("Reliability Factor (Contact)", "C<sub>Rmin</sub>", MeasurementType.Number)]
        public Overridable<double> EYGT => PKGT.HZDT;

        [SFL("Reliability Factor (Bending)", "K<sub>R</sub>", MeasurementType.Number)]
        public Overridable<double> JYGT => PKGT.SBDT;

        /// <summary>
        /// QYGT and RYGT both return ZUTT from the mesh, so the contact and bending load
        /// distribution factors are the same value.
        /// </summary>
        [SFL("Load Distribution Factor (Contact)", "C<sub>m</sub>", MeasurementType.Number, Shorthand = "Load Distribution Factor")]
        public double QYGT => ZUTT;

        [SFL("Load Distribution Factor (Bending)", "K<sub>m</sub>", MeasurementType.Number, Shorthand = "Load Distribution Factor")]
        public double RYGT => ZUTT;

        /// <summary>
        /// Subclasses provide the calculated dynamic factor. It is evaluated each time PUV is read
        /// without an override.
        /// </summary>
        public abstract double FMV { get; }

        public double ZUTT => PKGT.ZUTT;
        /// <summary>
        /// SKGT's KML over CWGT, times ZML, times the cosine of PKGT.KDL. KDL is treated as radians
        /// by Math.Cos.
        /// </summary>
        public double KYGT => SKGT.KML / SKGT.CWGT * ZML * Math.Cos(PKGT.KDL);

        /// <summary>
        /// Multiplies KYGT by the cosine of PKGT.NWO. With NWO at 0 this equals KYGT.
        /// </summary>
        public double CYGT => KYGT * Math.Cos(PKGT.NWO);

        [SFL("Transverse Contact Ratio", "m<sub>p</sub>", MeasurementType.Number)]
        public double FYGT => PKGT.FYGT;

        public double XYGT => PKGT.XYGT;

        /// <summary>
        /// Reads CWGT and KML from SKGT, but HYGT, KDL and IYGT from the mesh. The tangent of KDL
        /// makes this 0 when KDL is 0.
        /// </summary>
        public double AYGT => SKGT.CWGT * HYGT * Math.Tan(PKGT.KDL) / (SKGT.KML * IYGT);

        public double IYGT => PKGT.IYGT;

        public double PYGT => PKGT.PYGT;

        /// <summary>
        /// Root of the sum of squares of FYGT and AYGT. For example, 3 and 4 give 5.
        /// </summary>
        public double NYGT => Math.Sqrt(FYGT * FYGT + AYGT * AYGT);

        public double KIGT => PKGT.KIGT;

        [SFL("Geometry Factor I", "I", MeasurementType.Number)]
        public double OYGT => PKGT.OYGT;

        [SFL("Pitting Resistance Geometry Factor", MeasurementType.Number)]
        public double VYGT => OYGT;

        [SFL("Inertia Factor (Contact)", "Ci", MeasurementType.Number)]
        public double LYGT => PKGT.LYGT;

        [SFL("Length of Line of Contact", "s", MeasurementType.LengthShort)]
        public double WYGT => PKGT.WYGT;
        [SFL("Load Sharing Ratio (Contact)", "m<sub>N</sub>", MeasurementType.Number)]
        public double YYGT => PKGT.YYGT;
        /// <summary>
        /// BYGT and ZYGT return the same PKGT.YBDT object, so overriding one also changes the
        /// other.
        /// </summary>
        [SFL("Overload Factor (Contact)", "C<sub>o</sub>", MeasurementType.Number, Shorthand = "Overload Factor")]
        public Overridable<double> BYGT => PKGT.YBDT;

        [SFL("Overload Factor (Bending)", "K<sub>o</sub>", MeasurementType.Number, Shorthand = "Overload Factor")]
        public Overridable<double> ZYGT => PKGT.YBDT;

        [SFL("Elastic Coefficient", "C<sub>p</sub>", MeasurementType.VonMisesStress, Shorthand = "Elastic Coefficient")]
        public double SYGT => PKGT.SYGT;
        public double HBGT => PKGT.HBGT;

        /// <summary>
        /// True only when the product of WWGT and IKGT.SYO on SKGT exceeds that on ZKGT, by a
        /// relative margin strictly between 0 and LQG.LYY.XZTT.
        /// </summary>
        public bool TBGT
        {
            get
            {
                // Relative excess minus one. For example, 2·30 over 2·20 gives 0.5, and equal
                // products give 0, which returns false.
                var P = SKGT.WWGT * SKGT.IKGT.SYO / (ZKGT.WWGT * ZKGT.IKGT.SYO) - 1;
                return P > 0 && P < LQG.LYY.XZTT;
            }
        }

        /// <summary>
        /// GBGT and DBGT both go through UBGT, so each read of either one calls XMV again.
        /// </summary>
        [SFL("Temperature Factor (Contact)", "C<sub>T</sub>", MeasurementType.HeatFluxDensity, Shorthand = "Temperature Factor")]
        public Overridable<double> GBGT => UBGT;

        [SFL("Temperature Factor (Bending)", "K<sub>T</sub>", MeasurementType.HeatFluxDensity, Shorthand = "Temperature Factor")]
        public Overridable<double> DBGT => UBGT;

        /// <summary>
        /// Unlike PUV, this does not check Overridden before writing XMV's result into the mesh's
        /// object.
        /// </summary>
        public Overridable<double> UBGT
        {
            get
            {
                var P = PKGT.UBGT;
                P.SetCalculatedValue(XMV());
                return P;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Subclasses provide the calculated temperature factor. It is called on every UBGT read.
        /// </summary>
        protected abstract double XMV();
        #endregion

    }
    #endregion

    #region [Component: QIG][Contains Generic:False]

    /// <summary>
    /// Per-gear value holder with plain get/set properties over private fields. Nothing here
    /// computes or validates anything.
    /// </summary>
    [Description("Spiral Bevel Rateable Gear")]
    public sealed class QIG : WOG
    {
        #region Private Fields

        /// <summary>
        /// HOG through JOG keep the default 0, so these properties read 0 until set.
        /// </summary>
        double HOG;

        double TOG;

        double GOG;

        double DOG;

        double UOG;

        double MOG;

        double EOG;

        double JOG;
        /// <summary>
        /// ANG through SNG start as NaN, so a property read before assignment returns NaN and
        /// carries NaN into any arithmetic built on it.
        /// </summary>
        double ANG = double.NaN;

        double ING = double.NaN;

        double NNG = double.NaN;

        double ONG = double.NaN;

        double VNG = double.NaN;

        double LNG = double.NaN;

        double WNG = double.NaN;

        double YNG = double.NaN;

        double BNG = double.NaN;

        double ZNG = double.NaN;

        double SNG = double.NaN;

        #endregion
        #region Public Constructors

        public QIG()
        {

        }

        #endregion

        #region Public Properties

        public double SDL { get => ANG; set => ANG = value; }

        public double WEL { get => ING; set => ING = value; }

        public double HUL { get => NNG; set => NNG = value; }

        public double YEL { get => ONG; set => ONG = value; }

        /// <summary>
        /// This is the only QIG property carrying an SFL attribute, labelled as gear blank
        /// temperature.
        /// </summary>
        [SFL("Gear Blank Temperature", "T<sub>i</sub>", MeasurementType.HeatFluxDensity)]
        public double CLGT { get => VNG; set => VNG = value; }


        public double KML { get => LNG; set => LNG = value; }
        public double MBGT { get => WNG; set => WNG = value; }
        public double EBGT { get => YNG; set => YNG = value; }

        public double CWGT { get => BNG; set => BNG = value; }
        public double GQL { get => ZNG; set => ZNG = value; }
        public double TGB { get => SNG; set => SNG = value; }

        public double AWGT { get => HOG; set => HOG = value; }

        public double YWGT { get => TOG; set => TOG = value; }

        public double NWGT { get => GOG; set => GOG = value; }

        public double IWGT { get => DOG; set => DOG = value; }

        public double OWGT { get => UOG; set => UOG = value; }

        public double WWGT { get => MOG; set => MOG = value; }
        public double UVGT { get => EOG; set => EOG = value; }

        public double XLGT { get => JOG; set => JOG = value; }
        #endregion
    }
    #endregion

    #region [Component: RIG][Contains Generic:False]

    /// <summary>
    /// Per-mesh value holder. JIG reads its gears and mesh-level values, and every member is a
    /// plain field accessor.
    /// </summary>
    [Description("Spiral Bevel Rateable Mesh")]
    public sealed class RIG : YOG
    {
        #region Private Fields
        /// <summary>
        /// Most double fields start as NaN so that unset values show as NaN. The fields from TVG
        /// through RVG, plus KVG and CVG, default to 0 instead.
        /// </summary>
        double QOG = double.NaN;

        Overridable<double> ROG;

        double KOG = double.NaN;

        double COG = double.NaN;

        bool FOG = false;

        double XOG = double.NaN;

        double AOG = double.NaN;

        double POG = double.NaN;

        double NZT = double.NaN;

        /// <summary>
        /// Defaults to MainPropulsion until KBGT is assigned.
        /// </summary>
        TransmissionApplications NOG = TransmissionApplications.MainPropulsion;

        double OOG = double.NaN;

        double VOG = double.NaN;

        double LOG = double.NaN;

        double WOG = double.NaN;

        double YOG = double.NaN;

        double BOG = double.NaN;

        double ZOG = double.NaN;

        double SOG = double.NaN;

        /// <summary>
        /// Integer backing QBGT, defaulting to 0.
        /// </summary>
        int IOG;

        double TVG;

        double GVG;

        double DVG;
        double UVG;

        double MVG;

        double EVG;

        double JVG;

        double QVG;

        double RVG;

        double HVG = double.NaN;

        double KVG;

        double CVG;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Fills both gear slots with fresh QIG objects, so the casting WAGT and YAGT getters
        /// succeed on a new mesh.
        /// </summary>
        public RIG()
        {
            WAGT = new QIG();
            YAGT = new QIG();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a new two-item list on each read. Adding to or removing from it does not change
        /// WAGT or YAGT.
        /// </summary>
        public List<QIG> BFGT => new List<QIG> { WAGT, YAGT };

        /// <summary>
        /// Casts base.WAGT, so assigning a non-QIG gear through the base makes this getter throw.
        /// </summary>
        public new QIG WAGT { get => (QIG)base.WAGT; set => base.WAGT = value; }

        public new QIG YAGT { get => (QIG)base.YAGT; set => base.YAGT = value; }

        public double ILGT { get => QOG; set => QOG = value; }

        public Overridable<double> JLGT { get => ROG; set => ROG = value; }

        public double VQL { get => KOG; set => KOG = value; }

        [SFL("Safety Factor Scoring", "L<sub>R</sub>", MeasurementType.Number)]
        public double PLGT { get => COG; set => COG = value; }

        public bool JBGT { get => FOG; set => FOG = value; }

        public double KDL { get => XOG; set => XOG = value; }

        public double HYGT { get => AOG; set => AOG = value; }

        public int QBGT { get => IOG; set => IOG = value; }

        public double RBGT { get => POG; set => POG = value; }

        public double NWO { get => NZT; set => NZT = value; }

        public TransmissionApplications KBGT { get => NOG; set => NOG = value; }

        public double CBGT { get => OOG; set => OOG = value; }

        public double EWGT { get => VOG; set => VOG = value; }

        public double JWGT { get => LOG; set => LOG = value; }

        public double QWGT { get => WOG; set => WOG = value; }

        public double HBGT { get => YOG; set => YOG = value; }

        public double FYGT { get => BOG; set => BOG = value; }

        public double XYGT { get => ZOG; set => ZOG = value; }

        public double PYGT { get => SOG; set => SOG = value; }

        public double KIGT { get => HVG; set => HVG = value; }

        public double LYGT { get => TVG; set => TVG = value; }

        public double WYGT { get => GVG; set => GVG = value; }

        public double YYGT { get => DVG; set => DVG = value; }


        public double FBGT { get => UVG; set => UVG = value; }

        public double LLGT { get => MVG; set => MVG = value; }

        public double WLGT { get => EVG; set => EVG = value; }

        public double YLGT { get => JVG; set => JVG = value; }

        public double BLGT { get => QVG; set => QVG = value; }

        public double ZLGT { get => RVG; set => RVG = value; }

        public double IYGT { get => KVG; set => KVG = value; }

        public double RWGT { get => CVG; set => CVG = value; }
        #endregion
    }
    #endregion

    #region [Component: FIG][Contains Generic:False]

    /// <summary>
    /// Duty cycle rating that creates its mesh and gear-set ratings as CIG and KIG objects tied to
    /// this instance.
    /// </summary>
    [Description("Worm Gear Set Duty Cycle Rating")]
    public sealed class FIG : UXG
    {
        #region Public Constructors
        /// <summary>
        /// Builds from a DCU and a string, passing false as the base's second argument.
        /// </summary>
        public FIG(DCU P, string TT)
            : base(P, false, TT)
        {
        }

        /// <summary>
        /// Builds from XML plus a DCU, and leaves reading the element to the base.
        /// </summary>
        public FIG(XmlElement P, DCU TT)
            : base(P, TT)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each overload passes this rating into the new CIG, either from a JCU or from XML plus a
        /// JCU.
        /// </summary>
        public override NRG HTV(JCU P) => new CIG(P, this);

        protected override NRG TTV(XmlElement P, JCU TT) => new CIG(P, TT, this);

        /// <summary>
        /// Casts the CCU to WCU, so any CCU that is not a WCU throws InvalidCastException here and
        /// in GTV.
        /// </summary>
        public override ORG HTV(CCU P) => new KIG((WCU)P, this);
        protected override ORG GTV(XmlElement P, CCU TT) => new KIG(P, (WCU)TT, this);

        /// <summary>
        /// Returns null, so callers of YDV on a FIG receive no PEU.
        /// </summary>
        protected override PEU YDV() => null;
        #endregion

    }

    #endregion

}
