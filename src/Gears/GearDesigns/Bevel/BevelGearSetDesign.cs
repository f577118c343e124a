using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    /// <summary>
    /// Bevel Gear Set Design under the names that the readable set design uses.
    /// </summary>
    public abstract class BevelGearSetDesign : ConicalGearSetDesign
    {
        protected BevelGearSetDesign(int pType, params int[] otherParallelSpecificationTypes) : base(pType, otherParallelSpecificationTypes)
        {
        }

        protected BevelGearSetDesign(XmlElement xmlElement) : base(xmlElement)
        {
        }

        protected BevelGearSetDesign(XElement xelement, AGMAGleasonConicalGearGeometryMethods gearDesignMethod) : base(xelement, gearDesignMethod)
        {
        }

        public new XVU DAGT => (XVU)base.DAGT;

        // The set's (first) pinion; the conical set's getPinion (DCU.Pinion, CTL) gives its reference gear, the wheel.
        public new RNU Pinion => IFCT.FirstOrDefault();

        public IReadOnlyList<YOU> NTGT => Gears.Cast<YOU>().ToList();

        public List<XOU> JTGT => WheelPairs.Cast<XOU>().ToList();

        /// <summary>
        /// LDL for the set as a whole, no member's own options counted.
        /// </summary>
        public bool LDL() => LDL(false);

        // The method the geometry is worked out by (AGMA 2005, Gleason, or taken from the CAGE
        // link or imported KIMoS/GEMS data).
        public abstract AGMAGleasonConicalGearGeometryMethods GDFT { get; set; }

        // Standard AGMA (AGMA 2005) and standard Gleason geometry; rated to AGMA 2003, ISO 10300 or
        // by the Gleason method.
        public override bool LQL => IsStandardAGMA;

        public override bool WQL => IsStandardGleason;

        public override bool ZQL => IsAGMARating;

        public override bool BQL => IsISORating;

        public override bool YQL => IsGleasonRating;

        // Mean working depth, clearance and outer working depth under the conical set's names.
        public override double DEL => MeanWorkingDepth;

        public override double OQL => Clearance;

        public override double SQL
        {
            get => OuterWorkingDepth;
            set => OuterWorkingDepth = value;
        }

        public override double SML
        {
            get => MeanNormalPressureAngle;
            set => MeanNormalPressureAngle = value;
        }

        /// <summary>
        /// A new face-milled set's cutters: the wheel's finish cutter takes the set's wheel finish cutter
        /// point width W_g (DML), and the cutters of the wheel and first pinion an edge radius of 0.12 m_et,
        /// as the straight bevel set (DFU) gives its own; a sharp (zero) edge leaves no root fillet to rate,
        /// and a zero point width holds no edge radius (the wheel's edge radius check, YOU.TVCT). The wheel
        /// cutter's blades stand at the set's normal pressure angle, at which W_g is worked out and which
        /// the spiral mesh (YFU) checks them against (the cutter's own 22.5 deg cut a thinner wheel tooth).
        /// </summary>
        protected void SetNewCutters()
        {
            DAGT.MQL.TMCT = SML;
            DAGT.MQL.GMCT = SML;
            DAGT.MQL.AXV = DML();
            foreach (RNU gear in new RNU[] { DAGT, IFCT[0] })
            {
                gear.MQL.EKL = 0.12 * GBO;
                gear.MQL.JKL = 0.12 * GBO;
            }
        }

        // The pressure angles of the coast (ERL) and the drive (JRL) flank, as the rating takes them.
        public double ERL => DRL;

        public double JRL => MRL;

        // The pinion of the set: the gear marked as pinion.
        private XVU PinionMember => (XVU)Gears.First(gear => ((RNU)gear).NAGT);

        // Offset angle in the pitch plane, zeta_mp (ISO 23509): the pinion's mean spiral angle less
        // the wheel's, zero for bevel gears.
        public double RRL => PinionMember.KDL - DAGT.KDL;

        // Limit pressure angle, alpha_lim (ISO 23509), from the pitch angles, mean cone distances and
        // mean spiral angles of pinion and wheel; zero for bevel gears, whose cone distances and
        // spiral angles are equal.
        public double KRL
        {
            get
            {
                XVU pinion = PinionMember;
                XVU wheel = DAGT;
                double tanPinion = System.Math.Tan(pinion.GQL);
                double tanWheel = System.Math.Tan(wheel.GQL);
                return -System.Math.Atan(tanPinion * tanWheel / System.Math.Cos(RRL)
                    * (pinion.XQL * System.Math.Sin(pinion.KDL) - wheel.XQL * System.Math.Sin(wheel.KDL))
                    / (pinion.XQL * tanPinion + wheel.XQL * tanWheel));
            }
        }

        // Gear ratio u = z2 / z1.
        public double BYCT => DAGT.SYO / AFCT;

        // The set's mean spiral angle.
        public virtual double KDL { get; set; }

        public double TJL { get; set; }

        // The transverse pressure angle, tan(alpha_t) = tan(alpha_n) / cos(beta_m), the flank line of the
        // meshed gears' mean section profiles (QXU, SOU).
        public double DVGT => Math.Atan(Math.Tan(SML) / Math.Cos(KDL));

        // Straight bevel differential: DDFT and the frame inputs (whether the cross-shaft sets the frame,
        // the frame height and cross-shaft length as factors of the module).
        public bool DDFT { get; set; }
        public bool MSCT { get; set; }
        public double DZCT { get; set; }
        public double UZCT { get; set; }

        public abstract Overridable<double> IdealCircularThicknessFactor { get; set; }

        public abstract EnumWithSelectedValue<ToothThicknessSpecificationMethod> ToothThicknessSpecificationMethodSelection { get; set; }

        public abstract bool IsGleasonRating { get; }

        public abstract bool IsISORating { get; }

        public abstract bool IsAGMARating { get; }

        public abstract bool IsStandardAGMA { get; }

        public abstract bool IsStandardGleason { get; }

        public abstract double WheelFinishCutterPointWidth { get; set; }

        public abstract double MeanNormalPressureAngle { get; set; }

        public abstract double PinionDrivePressureAngle { get; }

        public abstract double PinionCoastPressureAngle { get; }

        public abstract double WheelDrivePressureAngle { get; }

        public abstract double WheelCoastPressureAngle { get; }

        public abstract double Clearance { get; }

        public abstract double OuterWorkingDepth { get; set; }

        public abstract double MeanWorkingDepth { get; }

        /// <summary>
        /// Passes the design to the Gleason CAGE link.
        /// </summary>
        public abstract void UpdateGleasonDesign();

        public bool IsGleason => IsGleasonCAGELink;

        public bool IsHypoid => YFCT;

        public bool UsesImportedXmlData => IsKimosOrGEMS;

        public bool UsesAGMARating => IsAGMARating;

        public bool UsesGleasonRating => IsGleasonRating;

        public bool HasRatingResults => SBRT();

        public double MeanConeDistance => UXCT;

        public double OuterConeDistance => GXCT;

        public double CutterRadius => VQL;

        /// <summary>
        /// The wheel, which is also the reference gear of a bevel set.
        /// </summary>
        public RNU Wheel => DAGT;

        public RNU ReferenceGear => DAGT;

        public List<CCU> MeshList => WheelPairs;

        public CCU FirstMesh => WheelPairs.FirstOrDefault();

        /// <summary>
        /// The gears and meshes whose calculated values follow the CAGE data.
        /// </summary>
        public IEnumerable<object> GetGearValuesForRefresh()
        {
            foreach (JCU gear in Gears)
            {
                yield return gear;
            }

            foreach (CCU mesh in WheelPairs)
            {
                yield return mesh;
            }
        }

        public abstract double MeanNormalModule { get; set; }

        public sealed override double MML
        {
            get => MeanNormalModule;
            set => MeanNormalModule = value;
        }

        public abstract double CalculatedWheelFinishCutterPointWidth();

        public sealed override double DML() => CalculatedWheelFinishCutterPointWidth();

        public abstract double ProfileShiftCorrection(ConicalManufactureMethods manufactureMethod);

        public sealed override double HEL(ConicalManufactureMethods method) => ProfileShiftCorrection(method);

        public abstract double CutterTiltCorrection(ConicalManufactureMethods manufactureMethod);

        public sealed override double TEL(ConicalManufactureMethods method) => CutterTiltCorrection(method);

        /// <summary>
        /// Sets up the design for the geometry method; the conical set calls it while it is built from XML.
        /// </summary>
        protected virtual void SetDesignMethod(AGMAGleasonConicalGearGeometryMethods method)
        {
        }

        protected sealed override void FKL(AGMAGleasonConicalGearGeometryMethods geometryMethod) => SetDesignMethod(geometryMethod);

        /// <summary>
        /// Further reading of an imported design; the base reads nothing more.
        /// </summary>
        public virtual void ImportXml(XElement element)
        {
        }

        /// <summary>
        /// Reads a design from a legacy XML file (the wheel's mean pitch diameter, face width and
        /// depths); it runs before ImportXml. The base reads nothing.
        /// </summary>
        public virtual void Load(XElement element)
        {
        }

        public sealed override void WUL(XElement xElement)
        {
            Load(xElement);
            ImportXml(xElement);
        }

        /// <summary>
        /// Reads the set's own attributes from its element, before its children and per-gear values.
        /// </summary>
        protected virtual void LoadXml(XmlElement element) => base.PHL(element);

        protected sealed override void PHL(XmlElement xmlElement) => LoadXml(xmlElement);

        /// <summary>
        /// Reads the per-gear values of the set (the "Gears" children, each by its GearID), last.
        /// </summary>
        protected virtual void LoadExtremeNumericAndBooleanFromXmlElement(XmlElement valuesElement) => base.LSV(valuesElement);

        public sealed override void LSV(XmlElement e) => LoadExtremeNumericAndBooleanFromXmlElement(e);

        /// <summary>
        /// Writes the set's own data to its element.
        /// </summary>
        protected virtual void WriteXmlCustom(XmlElement element, bool byRef) => base.YGO(element, byRef);

        protected sealed override void YGO(XmlElement e, bool includeCalculatedStuff) => WriteXmlCustom(e, includeCalculatedStuff);

        /// <summary>
        /// The design checks, on a design validity status; the base runs the checks of the set.
        /// </summary>
        protected virtual void updateValidityMessage(DesignValidityStatus status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus) => base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);

        /// <summary>
        /// The checks of the imported and CAGE data, after the design checks; the base has none.
        /// </summary>
        protected virtual void updateValidityMessage(Status status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
        }

        protected sealed override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            var designStatus = new DesignValidityStatus();
            updateValidityMessage(designStatus, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            status.FZRG(designStatus);
            var dataStatus = new Status();
            updateValidityMessage(dataStatus, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            status.FZRG(dataStatus);
        }

        /// <summary>
        /// Whether the set can be rated at all; a kind of set whose data cannot be rated says no.
        /// </summary>
        public virtual bool IsRatingAvailable => true;

        /// <summary>
        /// The properties the set's design, summary, main and new-design views list; the kind of
        /// set adds its own.
        /// </summary>
        protected virtual IEnumerable<Expression<GXL>> designProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<Expression<GXL>> summaryProperties => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<Expression<GXL>> mainPropertyGetters => Enumerable.Empty<Expression<GXL>>();

        protected virtual IEnumerable<Expression<GXL>> newVisiblePropertyGetters => Enumerable.Empty<Expression<GXL>>();

        // The design last handed to the Gleason CAGE link (UpdateGleasonDesign); null until then.
        protected GleasonSpiralBevelDesign _cachedGleasonDesign;

        /// <summary>
        /// The Gleason CAGE link design of the set, handed over on first use.
        /// </summary>
        protected GleasonSpiralBevelDesign GleasonDesign
        {
            get
            {
                if (_cachedGleasonDesign == null)
                {
                    UpdateGleasonDesign();
                }
                return _cachedGleasonDesign;
            }
        }

        // Keeps the design the set has handed to the CAGE link.
        protected void ApplyGleasonDesign(GleasonSpiralBevelDesign design) => _cachedGleasonDesign = design;

        /// <summary>
        /// The wheel's cutter as the set reports it: nominal radius, point width, convex blade
        /// angle and edge radius; the program's blades have no hook angle (their cutting faces
        /// lie in the cutter's axial plane).
        /// </summary>
        public double CutterNominalRadius => CutterRadius;

        public double CutterPointWidthSetting => Wheel.MQL.PointWidth;

        public double CutterBladeAngleSetting => Wheel.MQL.BladeAngle(true);

        public double CutterEdgeRadiusSetting => Wheel.MQL.EdgeRadius(true);

        public double CutterHookAngleSetting => 0.0;

        /// <summary>
        /// Whether both members are cut formate (not generated), and whether a hypoid set's wheel
        /// is; the Gleason rating then takes the formate wheel's curvature factor.
        /// </summary>
        public bool FormateFormate => Gears.Cast<RNU>().All(gear => IsFormate(gear.QQL));

        public bool HypoidFormateWheel => IsHypoid && IsFormate(Wheel.QQL);

        private static bool IsFormate(ConicalManufactureMethods method) =>
            method == ConicalManufactureMethods.FormateTilt || method == ConicalManufactureMethods.FormateModifiedRoll || method == ConicalManufactureMethods.FormateUnModifiedRoll;

        /// <summary>
        /// Whether a mesh of the set takes the load distribution factor the user gives.
        /// </summary>
        public bool UserSpecifiedLoadDistributionFactor =>
            WheelPairs.OfType<AGMAGleasonConicalGearMeshDesign>().Any(mesh => mesh.LoadDistributionFactorMethod.SelectedItem == LoadDistributionFactorMethods.UserSpecified);

        /// <summary>
        /// The lengthwise curvature factor for bending of the set's first mesh (AGMA 2003).
        /// </summary>
        public CurvatureFactorResult CurvatureFactorResult =>
            new CurvatureFactorResult(WheelPairs.OfType<ConicalGearMeshDesign>().Select(mesh => mesh.CalculatedLengthwiseCurvatureFactor).DefaultIfEmpty(double.NaN).First());

        /// <summary>
        /// The AGMA crowning factor applies under the AGMA rating; pinion and wheel can be rated
        /// where the set can.
        /// </summary>
        public bool CrowningApplies => IsAGMARating;

        public bool PinionCanBeRated => IsRatingAvailable;

        public bool WheelCanBeRated => IsRatingAvailable;

        // The set's mesh, whose results follow the CAGE link's data.
        protected IGearSetAlgorithm GearMesh => WheelPairs.OfType<IGearSetAlgorithm>().First();

        // Whether the CAGE link gives the tooth geometry (of a face hobbed set): only where it has calculated.
        public bool HasCageToothGeometry => SHL != null && !SHL.IsCageException;

        public virtual UndoableChange CreateUndoAction(PropertyChange change, object newValue) => null;
    }
}
