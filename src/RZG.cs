/*
 * Describes one bevel gear ISO material whose strength data comes mostly from the ISO material
 * class held in HCV, together with a quality grade that the class must list. The allowable bending
 * and contact stress numbers come from stored values when SQMT is set or the S-N curve is custom.
 * Otherwise they come from a cached VZG calculation. The S-N curve parameters, hardness range and
 * N-0 values are then built from these numbers, the class and the life factors. Setters raise
 * OnChanged, and XML carries the class by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Geometry;
using System.Linq.Expressions;
using CALLEMEX.Gears.Materials;

namespace CALLEMEX
{
    [global::System.ComponentModel.Description("Bevel Gear ISO Material")]
    public sealed class RZG : THD, OZG
    {
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public RZG()
        {
        }

        public RZG(RZG other)
            : base(other)
        {
        }

        #region --- PQMT ---
        [BJV("QualityGrade")]
        QualityGrade qualityGrade;
        [Category("Miscellaneous")]
        [SFL("Quality Grade")]
        public QualityGrade PQMT
        {
            get
            {
                return ValidQualityGrade;
            }
            set
            {
                ValidQualityGrade = value;
            }
        }


        /// <summary>
        /// Reads repair the stored grade in place. If HCV.YT doesn't list the grade and YT has
        /// entries, the first listed grade replaces it without raising OnChanged. With an empty YT
        /// the stored grade is returned unchanged. Writes store any grade without checking it.
        /// </summary>
        private QualityGrade ValidQualityGrade
        {
            get
            {
                if (Array.IndexOf(HCV.YT, qualityGrade) == -1 && HCV.YT.Length > 0)
                {
                    qualityGrade = HCV.YT[0];
                }
                return qualityGrade;
            }
            set
            {
                qualityGrade = value;
                OnChanged();
            }
        }
        QualityGrade OZG.ACV
        {
            get { return ValidQualityGrade; }
        }

        private double FixedFactor
        {
            get { return 2.0; }
        }

        /// <summary>
        /// OZG sees a constant factor of 2.0 through FixedFactor.
        /// </summary>
        double OZG.PCV
        {
            get { return FixedFactor; }
        }
        /// <summary>
        /// Delegates the class test to the current ISO material class, so the answer changes
        /// whenever HCV is replaced.
        /// </summary>
        public bool ZKV(params ISOMaterialClasses[] classes)
        {
            return this.HCV.ZG(classes);
        }

        /// <summary>
        /// Whether the material is surface hardened: case, flame or induction hardened, nitrided or
        /// nitrocarburized.
        /// </summary>
        public bool UFV => ZKV(ISOMaterialClasses.CarburizedSteel, ISOMaterialClasses.InductionOrFlameHardened,
            ISOMaterialClasses.Nitrided, ISOMaterialClasses.NitroCarburized);
        #endregion
        #region --- ZQMT ---
        [BJV("LimitedPittingAllowed")]
        bool limitedPittingAllowed;

        [Category("Miscellaneous")]
        [SFL("Limited Pitting Allowed?")]
        [Description("Pitting should cease or decrease with time, if allowed.")]
        public bool ZQMT
        {
            get
            {
                return limitedPittingAllowed;
            }
            set
            {
                limitedPittingAllowed = value;
                OnChanged();
            }
        }
        #endregion

        #region --- SKV ---
        [BJV("HasAWellDefinedYieldPoint")]
        private bool hasAWellDefinedYieldPoint = true;

        [Category("Basic Properties")]
        [SFL("Material Has A Well Defined Yield Point?")]
        [Description("Choose between entering Proof Stress and Tensile Yield Strength.")]
        public bool SKV
        {
            get
            {
                return hasAWellDefinedYieldPoint;
            }
            set
            {
                hasAWellDefinedYieldPoint = value;
                OnChanged();
            }
        }
        #endregion
        #region ---ULO ---
        [SFL("Proof Stress", "&sigma;<sub>0.2</sub>", MeasurementType.FaceStress)]
        [Description("This is the proof strength (0.2%).")]
        [Category("Basic Properties")]
        public double ULO
        {
            // Shares storage with NCV, which OZG.NCV also exposes. Zero or negative values throw
            // and leave NCV unchanged; for example, setting 0.0 raises InvalidOperationException.
            get { return NCV; }
            set
            {
                if (value <= 0.0)
                {
                    throw new InvalidOperationException("Proof Stress must be greater than zero. ");
                }
                NCV = value;
            }
        }
        #endregion
        #region --- OQMT ---
        [BJV("UseUserAllowableStressNumbers")]
        bool useUserAllowableStressNumbers;

        [SFL("ISO Material Type")]
        [Category("Miscellaneous")]
        public ListWithSelectedItem<string> OQMT
        {
            // Each read builds a fresh list that pairs the current class name with the LQMT
            // options. On write only the selected item is used, and it is passed to YQMT, which
            // ignores names that match no available class.
            get
            {
                return new ListWithSelectedItem<string>(YQMT, LQMT);
            }
            set
            {
                YQMT = value.SelectedItem;
            }
        }

        IEnumerable<NAP> AvailableMaterialClasses
        {
            get
            {
                // WQMT always returns true, so the classes come from VAP.FD here.
                if (WQMT)
                    return VAP.FD;
                return NAP.HG;
            }
        }
        public List<string> LQMT
        {


            get
            {
                List<String> materialNames;
                // The name list is built once and kept under the AvailableMaterialNames key. Later
                // reads return that same list instance from Cache instead of rescanning the
                // classes.
                if (!Cache.FT<List<string>>("AvailableMaterialNames", out materialNames))
                {
                    List<String> names = new List<string>();
                    foreach (NAP material in AvailableMaterialClasses)
                    {
                        names.Add(material.JD);
                    }
                    Cache["AvailableMaterialNames"] = materialNames = names;

                }

                return materialNames;
            }
        }

        [Category("Miscellaneous")]
        [SFL("Use ISO 6336-5 (2003) Material Definitions?")]
        [Description("Select which set of materials to choose from. The alternative material definitions are from ISO 6336-5:1996.")]
        public bool WQMT
        {
            get
            {
                return true;
            }

        }

        public String YQMT
        {
            get
            {
                return HCV.JD;
            }
            set
            {
                NAP oldMaterialClass = HCV;
                // A new class is searched for in two cases. The first is when the name differs.
                // The second is when the current class's kind, VAP or not, doesn't match the set
                // WQMT selects, so an unchanged name can still move the material into the matching
                // set.
                if (oldMaterialClass.JD != value || (WQMT && !(oldMaterialClass is VAP)) || (!WQMT && (oldMaterialClass is VAP)))
                {
                    // The first class whose JD equals the name wins. If none matches, HCV stays as
                    // it was and nothing is reported.
                    foreach (NAP isoMaterialClass in AvailableMaterialClasses)
                        if (isoMaterialClass.JD == value)
                        {
                            HCV = isoMaterialClass;
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Assigned directly rather than through HCV. So this initial class gets no P handler and
        /// no ZADG call until HCV is given a different instance.
        /// </summary>
        NAP isoMaterialClass = VAP.AD(ISOMaterialClasses.Steel_Nitrided_A_EN_41CrMo4_42CrMo4_34CrMo4);
        public NAP HCV
        {
            get
            {
                return isoMaterialClass;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the P handler moves from the
                // old class to the new one, so changes raised by the class reach this material's
                // OnChanged.
                if (isoMaterialClass != value)
                {
                    if (isoMaterialClass != null)
                        isoMaterialClass.P -= OnMaterialClassChanged;
                    isoMaterialClass = value;
                    if (isoMaterialClass != null)
                    {
                        isoMaterialClass.P += OnMaterialClassChanged;
                        ZADG(isoMaterialClass);
                        // Unlike ValidQualityGrade, this resets the stored grade at once to the
                        // new class's first listed grade. An example is a grade that was valid for
                        // the old class but is absent from the new one.
                        if (Array.IndexOf(isoMaterialClass.YT, qualityGrade) == -1)
                        {
                            qualityGrade = isoMaterialClass.YT[0];
                        }
                        OnChanged();
                    }
                }
            }
        }

        void OnMaterialClassChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        #endregion

        #region --- Xml ---

        protected override void YGO(XmlElement element)
        {
            base.YGO(element);
            // YQMT reads HCV.JD, so a null class writes nothing. The name written is the one
            // ReadAdditionalXml looks up again through VAP.TG.
            if (HCV != null)
                HRV.NT(element, "ISOMaterialType", YQMT);

        }

        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);
            var isoMaterialClassName = HRV.ReadAttribute<string>(element, "ISOMaterialType");
            // A missing or empty name keeps the current class. The lookup result goes straight
            // into the field, so the HCV setter's P handler, ZADG call, grade reset and OnChanged
            // don't run. A later PQMT read still falls back to a grade the class lists.
            if (!string.IsNullOrEmpty(isoMaterialClassName))
                isoMaterialClass = VAP.TG(isoMaterialClassName);
        }

        #endregion

        #region --- invalidReportableProperties ---
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;

                // CCMT is added to the properties inherited from the base class.
                yield return () => CCMT;

            }
        }

        #endregion

        #region --- BBO ---

        [SFL("Allowable Bending Stress", "&sigma;<sub>FE</sub>", MeasurementType.FaceStress)]
        [Category("S-N Curve")]
        [Description("Based on a statistical probability of one failure in 100 at unity life factor. If S/N Curve Definition is set to 'Custom' the value is calculated as the minimum stress value of the S/N Curve.")]
        public override double BBO
        {
            get
            {
                // The stored value is used for a custom S-N curve or when user numbers are
                // requested. Otherwise the standard value from VZG is computed once and cached
                // under its own key. The setter always writes the stored value, but that value
                // only shows once SQMT is set or the curve is custom.
                if (CCMT == SNCurveDefinition.Custom || SQMT)
                    return base.BBO;
                else
                    return Cache.LT("StandardAllowableStressNumberBending", () => EFV);
            }
            set
            {
                base.BBO = value;
            }
        }

        #endregion
        #region --- NBO ---

        [SFL("Allowable Contact Stress", "&sigma;<sub>H lim</sub>", MeasurementType.FaceStress)]
        [Category("S-N Curve")]
        [Description("Based on a statistical probability of one failure in 100 at unity life factor. If S/N Curve Definition is set to 'Custom' the value is calculated as the minimum stress value of the S/N Curve.")]
        public override double NBO
        {
            get
            {
                // Contact counterpart of BBO, using VZG's DT value and a separate cache key.
                if (CCMT == SNCurveDefinition.Custom || SQMT)
                    return base.NBO;
                else
                    return Cache.LT("StandardAllowableStressNumberContact", () => JFV);
            }
            set
            {
                base.NBO = value;
            }
        }
        #endregion
        #region --- EFV ---
        protected double EFV
        {
            get { return new VZG(this).GT; }
        }
        #endregion
        #region --- JFV ---
        protected double JFV
        {
            get { return new VZG(this).DT; }
        }

        #endregion
        #region --- TCV ---


        public override DoubleRange TCV
        {
            get
            {
                // With user stress numbers the fixed IAP.UT range applies. Otherwise the class's
                // range for the validated grade is used, converted to HB by IAP.KT when the class
                // states hardness in another type.
                if (SQMT)
                    return new DoubleRange(IAP.UT);

                if (HCV.BT != HardnessType.HB)
                {
                    DoubleRange range = HCV.ZT(ValidQualityGrade);
                    return IAP.KT(HCV.BT, HardnessType.HB, range);
                }
                else
                    return HCV.ZT(ValidQualityGrade);
            }
        }
        #endregion
        #region --- GCV ---
        public override XIP GCV
        {
            get
            {
                // Both curves read the BBO and NBO getters, so they follow the SQMT and CCMT
                // choice. The contact curve also depends on ZQMT and TRMT, and the bending curve
                // on HRMT.
                return HCV.TD(NBO, ZQMT, TRMT);
            }

        }
        public override XIP DCV
        {
            get
            {
                return HCV.GD(BBO, HRMT);
            }

        }

        [Category("S-N Curve")]
        [SFL("Specify Allowable Stress Numbers?")]
        public bool SQMT
        {
            get
            {
                return useUserAllowableStressNumbers;
            }
            set
            {
                // Only an actual change raises OnChanged.
                if (useUserAllowableStressNumbers != value)
                {
                    useUserAllowableStressNumbers = value;
                    OnChanged();
                }
            }
        }
        #endregion
        #region --- readOnlyProperties ---
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;

                // BBO and NBO can be edited only while SQMT is set, which matches the getters that
                // return stored values in that case.
                if (!SQMT)
                {
                    yield return () => BBO;
                    yield return () => NBO;
                }
            }
        }
        #endregion

        #region --- HRMT ---
        [BJV("LongLifeLifeFactorBending")]
        double longLifeLifeFactorBending = 0.85;
        [SFL("Long Life Life Factor Bending", MeasurementType.Size)]
        [Category("S-N Curve")]
        [Description("Values between 0.85 and 1.0 may be used for general purpose gearing. With optimum lubrication, material, manufacturing and experience 1.0 may be used.")]
        public double HRMT
        {
            get
            {
                return longLifeLifeFactorBending;
            }
            set
            {
                longLifeLifeFactorBending = value;
                OnChanged();
            }
        }
        #endregion
        #region --- TRMT ---


        [BJV("LongLifeLifeFactorContact")]
        double longLifeLifeFactorContact = 0.85;
        [SFL("Long Life Life Factor Contact", MeasurementType.Size)]
        [Category("S-N Curve")]
        [Description("Values between 0.85 and 1.0 may be used for general purpose gearing. With optimum lubrication, material, manufacturing and experience 1.0 may be used.")]
        public double TRMT
        {
            get
            {
                return longLifeLifeFactorContact;
            }
            set
            {
                longLifeLifeFactorContact = value;
                OnChanged();
            }
        }
        #endregion
        #region --- UCV ---
        [SFL("N-0 (Contact)", MeasurementType.Rotation)]
        public override double UCV
        {
            get
            {
                // When YCV holds, the fixed MXMT.KPDG count is used. Otherwise the class supplies
                // N-0, which depends on whether limited pitting is allowed.
                if (YCV)
                    return MXMT.KPDG;
                return HCV.DD(ZQMT);
            }
        }
        #endregion
        #region --- MCV ---
        [SFL("N-0 (Bending)", MeasurementType.Rotation)]
        public override double MCV
        {
            get
            {
                // Bending counterpart: EXMT.KPDG when BCV holds, otherwise the class's MD value.
                if (BCV)
                    return EXMT.KPDG;
                return HCV.MD;
            }
        }
        #endregion
        #region --- ECV ---
        public override double ECV(FailureModes failureMode)
        {
            // The parameters come from SGV with both extra arguments set to 1.0.
            XIP parameter = SGV(failureMode, 1.0, 1.0);

            double life = 0d;
            // Contact and Both use the contact life factor TRMT; every other failure mode uses the
            // bending factor HRMT.
            switch (failureMode)
            {
                case FailureModes.Contact:
                case FailureModes.Both:
                    life = TRMT;
                    break;
                default:
                    life = HRMT;
                    break;
            }

            // With a life factor below 1, such as the default 0.85, the result is UPDG.RPUG
            // applied to AWY minus 2 from those parameters. A factor of 1 or more, such as 1.0,
            // defers to the base calculation.
            if (life < 1)
            {
                return parameter.UPDG.RPUG(parameter.AWY - 2);
            }
            else
            {
                return base.ECV(failureMode);
            }
        }
        #endregion

        /// <summary>
        /// These OZG members forward to the inherited ICV, NCV and OCV values; NCV is the value
        /// that ULO edits.
        /// </summary>
        double OZG.ICV
        {
            get { return ICV; }
        }

        double OZG.NCV
        {
            get { return NCV; }
        }

        double OZG.OCV
        {
            get { return OCV; }
        }
    }
}
