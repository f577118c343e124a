using System;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;
using System.Linq;
using System.Collections.Generic;
using CALLEMEX.Utility;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Translation;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Steel Gear Material.
    /// </summary>
    /// <seealso cref="CALLEMEX.WHD" />
    /// <seealso cref="CALLEMEX.RNV" />
    /// <seealso cref="CALLEMEX.OZG" />
    [Description("ISO Cylindrical Gear Material")]
    public sealed class AHD : WHD, RNV, OZG
    {
        [BJV("QualityGrade")]
        private QualityGrade _qualityGrade;
        [BJV("LimitedPittingAllowed")]
        private bool _limitedPittingAllowed;
        [BJV("UseCustomSNCurveContact")]
        private bool _useCustomSNCurveContact;
        [BJV("UseCustomSNCurveBending")]
        private bool _useCustomSNCurveBending;
        [BJV("UseISO633652006Materials")]
        private bool _useISO633652006Materials;
        [BJV("LongLifeLifeFactorBending")]
        private double _singleTeethOutsideBendingLifeFactor = 0.85;
        [BJV("LongLifeLifeFactorContact")]
        private double _singleTeethLifeFactor = 0.85;
        [BJV("HasAWellDefinedYieldPoint")]
        private bool _materialHasWelldefinedYieldStrength = true;
        private NAP _materialType = NAP.EG;

        /// <summary>
        /// Deserialisation constructor for <see cref="AHD"/>
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public AHD() { }
        /// <summary>
        /// Copy constructor. <see cref="AHD"/>.
        /// </summary>
        /// <param name="P">The source <see cref="AHD"/>.</param>
        public AHD(AHD P) : base(P)
        {
        }

        private static readonly TranslatableString0Parameters ISO633652003AppliedButA1996MethodUsed =
            "This material is as specified in ISO 6336-5:2003, the currently selected rating method is from 1996.";
        /// <summary>
        /// Method called when loading the material from a <see cref="XmlElement"/>.
        /// </summary>
        /// <param name="element">The <see cref="XmlElement"/> to load from.</param>
        /// <param name="progress">The <see cref="TaskProgress"/> object to report back to.</param>
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            //Handle deprecated names
            var isoType = HRV.ReadAttribute<string>(element, "ISOMaterialType");
            // Older files stored this name with a misspelling. Only the prefix is replaced and the
            // rest of the stored text is kept, so a suffix after "[Eh]" still resolves to the
            // matching type.
            var caseHardened = "Case hardened wrough steel [Eh]";
            if (isoType.StartsWith(caseHardened))   //Typo fix for development begining
            {
                isoType =
                    $"Case hardened wrought steel [Eh]{isoType.Substring(caseHardened.Length)}";
            }

            // The older spelling of this name had a double space. Only an exact match is
            // rewritten.
            var nc = "Nodular cast iron  ferritic [GGG(ferr)]";
            if (isoType == nc)//Typo fix for development begining
            {
                isoType = "Nodular cast iron ferritic [GGG(ferr)]";
            }

            // Files that name "Custom Material" but have no "UseCustomSNCurve" attribute get
            // custom S-N curves for both contact and bending. The block below overrides this when
            // the attribute is present.
            if (isoType == "Custom Material" && !(element.HasAttribute("UseCustomSNCurve")))
            {
                _useCustomSNCurveContact = true;
                _useCustomSNCurveBending = true;
            }

            //Deprecated settings
            bool vOut;
            // The single older flag applies to both contact and bending. This runs before
            // base.ReadAdditionalXml so that values read by the base call can still replace it.
            if (HRV.VT(element, "UseCustomSNCurve", out vOut))
            {
                NRMT = vOut;
                ORMT = vOut;
            }

            double longLifeLifeFactor;
            // The single older long life factor is copied to both the bending and the contact
            // factor.
            if (HRV.VT(element, "LongLifeLifeFactor", out longLifeLifeFactor))
            {
                HRMT = longLifeLifeFactor;
                TRMT = longLifeLifeFactor;
            }

            base.ReadAdditionalXml(element, progress);

            // The type is resolved only after base.ReadAdditionalXml, so it uses whatever WQMT
            // holds after that call. The name was already corrected above, so it matches the
            // current list.
            if (WQMT)
            {
                _materialType = VAP.TG(isoType);
            }
            else
            {
                _materialType = NAP.TG(isoType);
            }

            double value;
            // Only positive values are applied. A zero, negative or absent value keeps what the
            // base class already holds.
            if (HRV.VT(element, "TensileStrength", out value) && value > 0)
            {
                base.OCV = value;
            }

            if (HRV.VT(element, "YieldStress", out value) && value > 0)
            {
                base.NCV = value;
            }

        }


        #region Properties

    	/// <summary>
        /// Gets or sets the long life life factor for bending.
        /// </summary>
        /// <value>The long life life factor for bending.</value>
        [Category("S-N Curve")]
        [SFL("Long Life Life Factor Bending", MeasurementType.Unitless)]
        [Description(
            "Values between 0.85 and 1.0 may be used for general purpose gearing. With optimum lubrication, material, manufacturing and experience 1.0 may be used.")]
        public double HRMT
        {
            get
            {
                // Returns 1 under AGMA 2015 or when the bending S-N curve is custom. The stored
                // factor is kept, so it is used again once neither condition holds.
                if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA2015 || BCV)
                {
                    return 1;
                }
                else
                {
                    return _singleTeethOutsideBendingLifeFactor; 
                }
            }
            // Not clamped. The description suggests 0.85 to 1.0, but any value is stored.
            set { _singleTeethOutsideBendingLifeFactor = value; OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the long life life factor for contact.
        /// </summary>
        /// <value>The long life life factor for contact.</value>
        [Category("S-N Curve")]
        [SFL("Long Life Life Factor Contact", MeasurementType.Unitless)]
        [Description(
            "Values between 0.85 and 1.0 may be used for general purpose gearing. With optimum lubrication, material, manufacturing and experience 1.0 may be used.")]
        public double TRMT
        {
            get
            {
                // This mirrors HRMT but checks the contact custom-curve flag. Returns 1 under AGMA
                // 2015 or when the contact curve is custom.
                if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA2015 || YCV)
                {
                    return 1;
                }
                else
                {
                    return _singleTeethLifeFactor; 
                }
            }
            set { _singleTeethLifeFactor = value; OnChanged(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use custom s n curve contact].
        /// </summary>
        /// <value><c>true</c> if [use custom s n curve contact]; otherwise, <c>false</c>.</value>
        [SFL("Use Custom Material for Contact?")]
        [Category("S-N Curve")]
        public bool NRMT
        {
            get
            {
                return _useCustomSNCurveContact;
            }
            set
            {
                _useCustomSNCurveContact = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use custom s n curve bending].
        /// </summary>
        [Category("S-N Curve")]
        [SFL("Use Custom Material for Bending?")]
        public bool ORMT
        {
            get
            {
                return _useCustomSNCurveBending;
            }
            set { _useCustomSNCurveBending = value; OnChanged(); }
        }


        #endregion

        /// <summary>
        /// Gets a value indicating whether this <see cref="AHD"/> uses a custom S-N curve for contact.
        /// </summary>
        /// <value><c>true</c> if a custom S-N curve is used for contact; otherwise, <c>false</c>.</value>           
        public override bool YCV => NRMT;
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="AHD"/> uses a custom S-N curve for bending.
        /// </summary>
        /// <value><c>true</c> if a custom S-N curve is used for bending; otherwise, <c>false</c>.</value>           
        public override bool BCV => ORMT;
        /// <summary>
        /// Writes the material type to the <see cref="XmlElement" />.
        /// </summary>
        /// <param name="P">The <see cref="XmlElement" /> to save to.</param>
        protected override void YGO(XmlElement P)
        {
            base.YGO(P);
            HRV.NT(P, "ISOMaterialType", YQMT);
        }

        /// <summary>
        /// Compares this material with the assign source.
        /// </summary>
        /// <param name="P">The assign source.</param>
        /// <returns>
        /// <c>true</c> if the source is an <see cref="AHD"/> with the same settings and material type.
        /// </returns>
        public override bool AOO(XTW<YGW> P)
        {
            var o = P as AHD;
            // A different material type makes the materials unequal even when every other setting
            // matches.
            return o != null && base.AOO(P) && HCV.DG(o.HCV);
        }

        /// <summary>
        /// Gets or sets the shot peening percentage.
        /// </summary>
        /// <value>The shot peening percentage.</value>
        [Category("Miscellaneous")]
        [SFL("Shot Peening Bending Stress Benefit", MeasurementType.Percentage)]
        [Description("ISO 6336-5:2003 states values for the percentage bending stress improvement due to shot peening for carburized case hardened gears.")]
        public Overridable<double> XJV
        {
            get
            {
                // The calculated value is refreshed on every read, so it follows the current type
                // and grade. A user override is kept by the Overridable.
                _shotPeeningPercentageBendingStressBenefit.SetCalculatedValue(UFMT, "From Material Properties");
                return _shotPeeningPercentageBendingStressBenefit;
            }
            set
            {
                // Assigning an equal value raises no change notification.
                if (!_shotPeeningPercentageBendingStressBenefit.Equals(value))
                {
                    _shotPeeningPercentageBendingStressBenefit = value;
                    OnChanged();
                }
            }
        }
        [BJV("ShotPeeningPercentageBendingStressBenefit")]
        private Overridable<double> _shotPeeningPercentageBendingStressBenefit = new Overridable<double>(0, false);


        /// <summary>
        /// Gets the shot peening percentage.
        /// </summary>
        /// <value>The shot peening percentage.</value>
        public double UFMT
        {
            get
            {
                // Both UFV and TFV must be true. Otherwise the benefit is 0 for every grade.
                if (UFV && TFV)
                {
                    switch (CurrentQualityGrade)
                    {//ISO6336 5:2003 Annex A
                        case QualityGrade.ME_1:
                            // ME gives a 10 % benefit and MQ gives 5 %. Every other grade gives 0.
                            return 0.10;
                        case QualityGrade.MQ_2:
                            return 0.05;
                        default:
                            return 0;
                    }
                }
                return 0;

            }
        }

        /// <summary>
        /// Gets or sets the quality grade.
        /// </summary>
        /// <value>The quality grade.</value>
        [SFL("Quality Grade")]
        [Category("Miscellaneous")]
        public QualityGrade PQMT
        {
            get { return CurrentQualityGrade; }
            // The setter does not check the grade against the type. A grade the type does not
            // offer is replaced on the next read.
            set { CurrentQualityGrade = value; }
        }

        private QualityGrade CurrentQualityGrade
        {
            get
            {
                // Reading corrects the field. A grade the current type does not offer becomes its
                // first allowed grade, without OnChanged. If the type offers no grades, the stored
                // grade is kept.
                if (Array.IndexOf(_materialType.YT, _qualityGrade) == -1 && _materialType.YT.Length != 0)
                    _qualityGrade = _materialType.YT[0];
                return _qualityGrade;
            }
            set
            {
                _qualityGrade = value;
                OnChanged();
            }
        }



        QualityGrade OZG.ACV => CurrentQualityGrade;

        /// <summary>
        /// Gets or sets the material type, offering the available material types.
        /// </summary>
        [Category("Miscellaneous")]
        [SFL("Material Type")]
        [TNV("This overwrites some material properties to the default properties for that type.")]
        public override ListWithSelectedItem<string> VCV
        {
            get
            {
                // A new list is built on every read. The names come from the cached LQMT.
                return new ListWithSelectedItem<string>(YQMT, LQMT);
            }
            set
            {
                // A name that is not in the current list leaves the material type unchanged.
                YQMT = value.SelectedItem;
            }
        }

        private IEnumerable<NAP> AvailableMaterialTypes
        {
            get
            {
                if (WQMT)
                {
                    return VAP.FD;
                }
                return NAP.HG;
            }

        }

        /// <summary>
        /// Cached names of the available material types.
        /// </summary>
        public List<string> LQMT
        {
            get
            {
                // The names are built once and stored in Cache under "AvailableMaterialNames".
                // Later reads return the stored list even if WQMT changes, unless the cache entry
                // is replaced elsewhere.
                if (!((MGV<string, object>)Cache).FT("AvailableMaterialNames", out List<string> result))
                {
                    var result1 = new List<string>();
                    foreach (var material in AvailableMaterialTypes)
                    {
                        result1.Add(material.JD);
                    }
                    ((MGV<string, object>)Cache)["AvailableMaterialNames"] = result = result1;
                }
                return result;
            }
        }

        /// <summary>
        /// Cached flag indicating whether to supply the ISO 6336-5:2003 material types.
        /// </summary>
        [Description("Select which set of materials to choose from. The alternative material definitions are from ISO 6336-5:1996.")]
        [TNV("This sets the iso material type.")]
        [SFL("Use ISO 6336-5 (2003) Material Definitions?")]
        [Category("Miscellaneous")]
        public bool WQMT
        {
            get
            {
                return _useISO633652006Materials;
            }
            set
            {
                // Setting the current value does nothing, so the material type is not reset.
                if (value != _useISO633652006Materials)
                {
                    _useISO633652006Materials = value;
                    // IOO() runs before LQMT is read, and the first entry of that list becomes the
                    // new type. LQMT[0] throws if the list is empty.
                    IOO();
                    YQMT = LQMT[0];
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Method to directly set the flag indicating whether to supply the ISO 6336-5:2003 material types.
        /// Reserved for use by the Gears Status Updater.
        /// </summary>
        /// <param name="P">value to supply</param>
        public void MFMT(bool P)
        {
            // Sets only the field. This raises no OnChanged, leaves the material type as it is,
            // and does not reset the type, unlike WQMT.
            _useISO633652006Materials = P;
        }

        /// <summary>
        /// Gets or sets the name of the material type.
        /// </summary>
        /// <value>The name of the material type.</value>
        public string YQMT
        {
            get { return HCV.JD; }
            set
            {
                var unknown = HCV;
                // The type is also looked up again when the name is unchanged but the type does
                // not belong to the set WQMT selects. Names can repeat across the two sets, and
                // this picks the entry from the active set. An unknown name leaves HCV unchanged.
                if (unknown.JD != value || (WQMT && !(unknown is VAP) || !WQMT && unknown is VAP))
                {
                    foreach (var mat in AvailableMaterialTypes)
                    {
                        if (mat.JD == value)
                        {
                            HCV = mat;
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the type of the material.
        /// </summary>
        /// <value>The type of the material.</value>
        public NAP HCV
        {
            get { return _materialType; }
            set
            {
                if (_materialType != value)
                {
                    // The handler moves from the old type to the new one, so only the current
                    // type's changes raise OnChanged.
                    if (_materialType != null)
                    {
                        _materialType.P -= OnMaterialTypeChanged;
                    }
                    _materialType = value;
                    if (_materialType != null)
                    {
                        _materialType.P += OnMaterialTypeChanged;
                        // The set flag follows the class of the assigned type, so a VAP type
                        // always means the 2003 set. This writes the field directly to avoid the
                        // WQMT setter, which would reset the type again.
                        if (_materialType is VAP)
                        {
                            _useISO633652006Materials = true;
                        }
                        else
                            _useISO633652006Materials = false;
                        // The type is passed to the base before the grade check below.
                        base.ZADG(_materialType);

                        // Unlike CurrentQualityGrade, this takes YT[0] with no length check, so
                        // the new type needs at least one grade. Assigning null changes the field
                        // but raises no OnChanged.
                        if (Array.IndexOf(_materialType.YT, _qualityGrade) == -1)
                            _qualityGrade = _materialType.YT[0];
                        OnChanged();
                    }

                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [limited pitting allowed].
        /// </summary>
        /// <value><c>true</c> if [limited pitting allowed]; otherwise, <c>false</c>.</value>
        [Description("Pitting should cease or decrease with time, if allowed.")]
        [Category("Miscellaneous")]
        [SFL("Limited Pitting Allowed?")]
        public bool ZQMT
        {
            get
            {
                return _limitedPittingAllowed;
            }
            set { _limitedPittingAllowed = value; OnChanged(); }
        }

        /// <summary>
        /// Returns a value indicating whether this instance's material type is one of the classes specified.
        /// </summary>
        /// <param name="P">The set of classes to check.</param>
        /// <returns>
        ///   <c>true</c> if this instance is one of the classes specified; otherwise, <c>false</c>.
        /// </returns>
        public bool ZKV(params ISOMaterialClasses[] P)
        {
            // Class checks go straight to the type and assume it is not null. The same holds for
            // GFV, JFMT, HFV and TFV.
            return _materialType.ZG(P);
        }
        /// <summary>
        /// Gets a value indicating whether this instance is nitrided.
        /// </summary>
        /// <value><c>true</c> if this instance is nitrided; otherwise, <c>false</c>.</value>
        public override bool GFV
        {
            get
            {
                // Both nitrided and nitrocarburized count as nitrided.
                return _materialType.XG == ISOMaterialClasses.Nitrided ||
                       _materialType.XG == ISOMaterialClasses.NitroCarburized;
            }
        }

        public bool JFMT
		{
			get
            {
                return _materialType.XG == ISOMaterialClasses.Nodular;
            }
		}

        /// <summary>
        /// Gets a value indicating whether the cast
        /// </summary>
        /// <value>The cast.</value>
        public override bool HFV
        {
            get
            {
                return _materialType.XG == ISOMaterialClasses.CastIron;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the wrought steel.
        /// </summary>
        /// <value><c>true</c> if this instance i wrought steel; otherwise, <c>false</c>.</value>
        public override bool TFV
        {
            get
            {
                return _materialType.XG == ISOMaterialClasses.CarburizedSteel;
            }
        }

        /// <summary>
        /// Whether the material is surface hardened: case, flame or induction hardened, nitrided or
        /// nitrocarburized.
        /// </summary>
        public override bool UFV => _materialType.ZG(ISOMaterialClasses.CarburizedSteel, ISOMaterialClasses.InductionOrFlameHardened,
            ISOMaterialClasses.Nitrided, ISOMaterialClasses.NitroCarburized);

        /// <summary>
        /// Whether the material is a through hardened wrought or cast steel.
        /// </summary>
        public override bool MFV => _materialType.ZG(ISOMaterialClasses.Through_Hardened_Wrought_Steels, ISOMaterialClasses.Cast);

        /// <summary>
        /// Gets the surface stress number.
        /// </summary>
        /// <value>The surface stress number.</value>
        public override XIP DCV
        {
            get
            {
                double hardness;
                // YFMT chooses between the VJV entry and EFV, which is computed by VZG.
                if (YFMT)
                {
                    hardness = VJV;
                }
                else
                {
                    hardness = EFV;
                }

                // The bending life factor goes with this value, while GCV passes the contact
                // factor. Both factors are already 1 under AGMA 2015 or with a custom curve.
                return _materialType.GD(hardness, HRMT);
            }
        }

        public override XIP GCV
        {
            get
            {
                double hardness;
                // BFMT chooses between the OJV entry and JFV, which is computed by VZG.
                if (BFMT)
                {
                    hardness = OJV;
                }
                else
                {
                    hardness = JFV;
                }

                return _materialType.TD(hardness, ZQMT, TRMT);
            }
        }


        /// <summary>
        /// Gets the hardness.
        /// </summary>
        /// <value>The hardness.</value>
        protected override double EFV
        {
            get
            {
                // A new VZG is built on every read, so nothing is cached between reads.
                VZG hardnessCalculation = new VZG(this);
                return hardnessCalculation.GT;
            }
        }

        /// <summary>
        /// Gets the hardness.
        /// </summary>
        /// <value>The hardness.</value>
        protected override double JFV
        {
            get
            {
                VZG hardnessCalculation = new VZG(this);
                return hardnessCalculation.DT;
            }
        }

        /// <summary>
        /// Gets the core hardness range of this <see cref="AHD"/>.
        /// </summary>
        /// <value>The core hardness range.</value>              
        public override DoubleRange TCV
        {
            get
            {
                // When VFMT and OFMT are both true, the range comes from IAP.UT and ignores the
                // type and grade.
                if (VFMT && OFMT)
                {
                    return new DoubleRange(IAP.UT);
                }

                // Types not rated in Rockwell have their range converted from that type's scale
                // with IAP.KT.
                if (_materialType.BT != HardnessType.Rockwell)
                {
                    var coreRange = _materialType.ZT(CurrentQualityGrade);
                    var vickersRange = IAP.KT(_materialType.BT, HardnessType.Rockwell, coreRange);
                    return vickersRange;
                }
                else
                {
                    return _materialType.ZT(CurrentQualityGrade);
                }
            }
        }

        /// <summary>
        /// Gets the reference stress number cycles.
        /// </summary>
        /// <value>The reference stress number cycles.</value>
        [SFL("N-0 (Contact)", MeasurementType.Cycles)]
        public override double UCV
        {
            get
            {
                // Without a custom contact curve, N0 comes from the type and depends on whether
                // limited pitting is allowed. Otherwise it comes from the custom curve.
                if (!YCV)
                {
                    return _materialType.DD(ZQMT);
                }
                else
                {
                    return MXMT.KPDG;
                }
            }
        }

        /// <summary>
        /// Gets the bending reference stress number cycles.
        /// </summary>
        /// <value>The bending reference stress number cycles.</value>
        [SFL("N-0 (Bending)", MeasurementType.Cycles)]
        public override double MCV
        {
            get
            {
                if (!BCV)
                {
                    return _materialType.MD;
                }
                else
                {
                    return EXMT.KPDG;
                }
            }
        }


        /// <summary>
        /// Find out the N0 value for the <paramref name="failureMode"/>.
        /// </summary>
        /// <param name="failureMode">The <see cref="FailureModes"/> to find out about.</param>
        /// <returns>The requested value of N0.</returns>
        /// <exception cref="ArgumentException">Invalid failure mode for metal gears.</exception>
        public override double ECV(FailureModes failureMode)
        {
            // Only failure modes in GIP.KLRT are accepted.
            if (!GIP.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }
            // The curve is built with both factors set to 1, so the N0 it gives does not depend on
            // the long life factors.
            var stressCurve = SGV(failureMode, 1, 1);

            double life;
            switch (failureMode)
            {
                // Pitting and high-cycle fatigue use the contact factor. Every other mode uses the
                // bending factor.
                case FailureModes.Pitting:
                case FailureModes.HighCycleFatigue:
                    life = TRMT;
                    break;
                default:
                    life = HRMT;
                    break;
            }

            // A factor below 1 (for example the default 0.85) takes N0 from the point with index
            // AWY - 2 of that curve. A factor of 1 or more uses the base calculation.
            if (life < 1)
            {
                return stressCurve.UPDG.RPUG(stressCurve.AWY - 2);
            }

            return base.ECV(failureMode);
        }

        /// <summary>
        /// A list of System.Linq.Expressions which can be used to determine if a property is editable by the user.
        /// </summary>       
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // When UOO is true, only the base entries are returned and none of the conditions
                // below are applied.
                if (((WGW)this).UOO)
                {
                    foreach (var property in base.readOnlyProperties)
                        yield return property;
                    yield break;
                }
                // OJV can be yielded twice here and again under YCV. Both entries name the same
                // property.
                if (!VFMT)
                    yield return () => (object)OJV;
                if (!OFMT)
                {
                    yield return () => (object)KGUT;
                    yield return () => (object)VJV;
                }
                // A custom contact curve makes OJV read-only, and a custom bending curve makes VJV
                // read-only.
                if (YCV)
                    yield return () => (object)OJV;
                if (BCV)
                    yield return () => (object)VJV;
            }
        }

        /// <summary>
        /// A list of System.Linq.Expressions returning properties which will invalidate calculated values.
        /// </summary>        
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var tv in base.invalidReportableProperties)
                {
                    yield return tv;
                }

                if (YCV)
                {
                    yield return () => (object)ZQMT;
                    yield return () => (object)TRMT;
                    yield return () => (object)VFMT;
                }
                // The shot peening benefit is listed only when NFMT is false.
                if (!NFMT)
                    yield return () => XJV;
                if (BCV)
                {
                    yield return () => (object)KGUT;
                    yield return () => (object)HRMT;
                    yield return () => (object)OFMT;
                }
                // This yields OFMT and VFMT again when both curves are custom, and PQMT is also
                // yielded under VFMT or OFMT. Repeated entries name the same property.
                if (BCV && YCV)
                {
                    yield return () => (object)OFMT;
                    yield return () => (object)VFMT;
                    yield return () => (object)PQMT;
                }
                if (VFMT || OFMT)
                {
                    yield return () => (object)PQMT;
                    yield return () => WADG;
                }
                // Only one of the yield inputs is listed, and it depends on whether the material
                // has a well defined yield point.
                if (SKV)
                    yield return () => (object)ULO;
                else
                    yield return () => (object)NCV;
                // Under AGMA 2015 both long life factors are fixed at 1, so their entries are
                // listed.
                if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA2015)
                {
                    yield return () => (object)HRMT;
                    yield return () => (object)TRMT;
                }
            }
        }


        private void OnMaterialTypeChanged(object P, EventArgs TT)
        {
            OnChanged();
        }

        /// <summary>
        /// <see cref="GIP.updateStatus(HAL)" />.
        /// </summary>
        /// <param name="status"><see cref="GIP.Status" />.</param>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // The warning is raised only when the 2003 material set is combined with the ISO 6336
            // rating method named here.
            if (WQMT && PLG.LYY.MJUT == CylindricalGearRatingMethods.ISO633642006)
            {
                PXL.JT(status, ISO633652003AppliedButA1996MethodUsed);
            }
        }


        public DOV NOO(ATL P, object TT)
        {

            if (P.RNY.Name == YFL.MT(this, () => VCV))
            {
                // Selecting the current type records nothing and returns null.
                if (YQMT == TT.ToString())
                    return null;
                // The undo record is built before YQMT changes, so it captures the old type and
                // the old property values. Setting the type can overwrite those properties.
                var result = new KRG(P, YQMT, TT.ToString(), WQMT, ELO, base.NCV, base.DWHT, base.OCV, base.GWHT, base.FADG);
                YQMT = TT.ToString();
                return result;
            }
            if (P.RNY.Name == YFL.MT(this, () => (object)WQMT))
            {
                // Setting the current value records nothing and returns null.
                if (WQMT == (bool)TT)
                    return null;
                // Every value is read before WQMT is set, because that setter switches the type
                // and overwrites these properties.
                var oldtype = YQMT;
                var oldcheese = WQMT;
                var oel = ELO;
                var lub = base.NCV;
                var hd = base.DWHT;
                var hs = base.OCV;
                var hh = base.GWHT;
                var htype = base.FADG;
                WQMT = (bool)TT;
                // The type change that WQMT made is recorded inside the set change, so undoing
                // both restores the old type and the old properties together.
                var materialTypeChange = new KRG(P, oldtype, YQMT, oldcheese, oel, lub, hd, hs, hh, htype);
                var materialSetChange = new FRG(P, oldcheese, (bool)TT, materialTypeChange);
                return materialSetChange;
            }
            // Only the material type and the set flag can be undone through this method.
            throw new ArgumentException($"The property {P.RNY.Name} is not undoable");

        }

        protected override double WCV => 2.0;
        double OZG.PCV => WCV;

        /// <summary>
        /// Gets or sets a value indicating whether [this material has a yield strength].
        /// </summary>
        /// <value><c>true</c> if [this material has a yield strength]; otherwise, <c>false</c>.</value>
        [SFL("Material Has A Well Defined Yield Point?")]
        [Description(
            "Choose between entering Proof Stress and Tensile Yield Strength.")]
            [Category("Basic Properties")]
		public bool SKV
		{
			get
            {
                return _materialHasWelldefinedYieldStrength;
            }
			set
			{
				_materialHasWelldefinedYieldStrength = value;
				OnChanged();
			}
		}

        /// <summary>
        /// Gets or sets the proof stress (Offset).
        /// </summary>
        /// <value>The proof stress (Offset).</value>
        [Category("Basic Properties")]
        [Description("This is the proof strength (0.2%).")]
        [SFL("Proof Stress", "&sigma;<sub>0.2</sub>", MeasurementType.Stress)]
        public double ULO
        {
            get { return base.NCV; }
            set
            {
                // Zero and negative values are rejected. The YieldStress XML value is filtered the
                // same way, but there it is skipped silently.
                if (value <= 0)
                {
                    throw new InvalidOperationException("Proof Stress must be greater than zero. ");
                }
                base.NCV = value;
            }
        }

        double OZG.ICV => base.ICV;

        double OZG.NCV => base.NCV;

        double OZG.OCV => base.OCV;
    }
}
