/*
 * Holds the finite-element model settings for a cylindrical gear set design (PWU) and builds one
 * gear model per gear: WRU for JCU gears and GKU for CCU gears, either fresh or from XML. It reads
 * and writes a manufacturing configuration selection (FORT) next to the base XML, and MSV checks
 * saved XML for conditions that stop the model loading, returning the first message found. The
 * setters of USV, CORT and AORT store their value and then call LTV, which resets per-gear models
 * before the base reset runs. The analysis usage (Tiff2D or Tiff3D) and whether manufacturing
 * configurations exist decide which properties are reported as invalid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.FEModel;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// The XmlElement-and-PWU pairing matches the constructor taking an element and a design.
    /// </summary>
    [ReadStateLoad(typeof(System.Xml.XmlElement), typeof(PWU))]
    [Description("Cylindrical Gear Set FE Model")]
    public sealed class RKU :
        WQU, ZSO
    {
        /// <summary>
        /// Backs CORT and is persisted under the given name.
        /// </summary>
        [BJV("UseManufacturedProfileShape")]
        private bool useManufacturedProfileShape;

        /// <summary>
        /// Builds FORT from the "ManufacturingConfigurationSelection" child before the base reads
        /// the rest, so the selection already exists while base reading runs.
        /// </summary>
        public override void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            // If the child element is missing, the whole element is passed to QBU instead.
            FORT = new QBU(element["ManufacturingConfigurationSelection"] ?? element, MFW, IsSelectableConfiguration);
            
            base.ReadAdditionalXml(element, progress);
        }

        public RKU(System.Xml.XmlElement element, PWU design)
            : base(element, design)
        {
        }

        public RKU(PWU design)
            : base(design)
        {
        }

        public RKU(PWU design, CALLEMEX.NodalAnalysis.ElementOrder elementOrder)
            : base(design, elementOrder)
        {
        }

        /// <summary>
        /// These three messages and RatingTypeMismatch are the possible non-base results of MSV.
        /// </summary>
        private static readonly TranslatableString0Parameters ManufacturingConfigurationUnavailable = "Gear FE Model is set to use manufacturing details, but the manufacturing configuration is unavailable.";

        private static readonly TranslatableString0Parameters ManufacturingConfigurationHasErrors = "Gear FE Model is set to use manufacturing details, but the manufacturing configuration currently has errors.";

        private static readonly TranslatableString0Parameters AUM = "Gear FE Model was created with an automatic dedendum, which follows the profile shift distribution rule: set the rule to user specified to load it.";

        [CALLEMEX.Utility.Translation.ParameterDescriptionAttribute("Name", "Rating type")]
        private static readonly TranslatableString2Parameters RatingTypeMismatch =
            "Current Cylindrical Gear Rating Type is different to that used to create FE data for FE model {0}. To load this FE model correctly the Cylindrical Gear Rating Type must be set to '{1}'.";
        

        /// <summary>
        /// Returns the first problem found, in this order: the base check, rating type mismatch, no
        /// manufacturing configurations, configurations with errors, automatic dedendum; an empty
        /// string means the model can load.
        /// </summary>
        public override string MSV(System.Xml.XmlElement element)
        {
            var baseResult = base.MSV(element);

            if (!string.IsNullOrEmpty(baseResult)) return baseResult;

            // Without a MaterialRatingType attribute the enum's default value is compared, so
            // files lacking the attribute still go through the check.
            var ratingMethod = default(CALLEMEX.Materials.CylindricalGearRatingMethods);

            if (element.HasAttribute("MaterialRatingType"))
                ratingMethod =
                    HRV.
                        ReadAttribute
                        <CALLEMEX.Materials.CylindricalGearRatingMethods>(element,
                            "MaterialRatingType");

            if (ratingMethod !=
                PLG.LYY.MJUT)
            {
                // A mismatch is reported only if at least one gear's OYFT returns true for the
                // stored and current methods; the message names the stored method, the one the
                // user must switch to.
                if (MFW.NTGT.Any(gear => gear.OYFT(ratingMethod, PLG.LYY.MJUT)))
                    return RatingTypeMismatch.Format(Name, JMV.ZT(ratingMethod));
            }


            if (CORT)
            {
                // Only matters when manufactured profiles are in use; KSV comes from FORT, so this
                // is the case of an empty selection.
                if (KSV.Count == 0)
                    return ManufacturingConfigurationUnavailable.ToString();
            }


            if (CORT)
            {
                // Reads each WRU's YAET.BJET status and fails if any reports EHGT.
                if (NTGT.Any(gear => ((CALLEMEXObjectBase)gear.YAET.BJET).Status.EHGT))
                    return ManufacturingConfigurationHasErrors.ToString();
            }


            // Settings are read from the document that owns the element, not from the element
            // itself.
            var settings = HRV.HG(element.OwnerDocument);
            if (
                LBO.JT(settings.FG,
                    ZGV.ST))
            {
                var isUserSpecified = MFW.ZUFT == AddendumModificationDistributionRule.UserSpecified;
                var isSingleMeshPair = MFW.UWRT == 2 && MZO.GT<QYU>(MFW.JTGT, 1);
                // True if any gear's RSFT.PPFT setting has GDXT set; an empty gear list gives
                // false.
                var anyFlagged =
                    MFW.NTGT.Select(
                        gear => gear.RSFT.PPFT).Any(setting => setting.GDXT);

                // All three conditions must hold, so a user-specified distribution rule always
                // skips this message.
                if (!isUserSpecified && isSingleMeshPair &&
                    anyFlagged)
                    return AUM.ToString();
            }


            return "";
        }

        /// <summary>
        /// The code depends only on whether the design is an SDM.
        /// </summary>
        public override IEnumerable<UVL> TSV
        {
            get
            {
                if (MFW is SDM)
                {
                    yield return (UVL) 100107;
                    yield break;
                }
            
                yield return (UVL) 100105;
            }
        }

        [Category("Stresses")]
        [Description("The contribution of the local compressive stress due to the applied load on a flank node is removed from the bending stress in the root as it is an artefact of applying a point load to an FE model rather than an accurate representation of the contact stress. It is not recommended to turn this option off. It is included to allow comparison with older versions of MASTA.")]
        [SFL("Remove Local Compressive Stress due to Applied Point Load from Root Stress?")]
        public override bool USV
        {
            get
            {
                return removeLocalCompressiveStress;
            }
            set
            {
                removeLocalCompressiveStress = value;
                // Changing the option invalidates existing gear models, so LTV resets them
                // straight away.
                LTV();
            }
        }

        /// <summary>
        /// On by default, matching the property description's advice to leave it on.
        /// </summary>
        private bool removeLocalCompressiveStress = true;
        
        /// <summary>
        /// Like TSV, but an SDM design yields one extra code.
        /// </summary>
        public override IEnumerable<UVL> GSV
        {
            get
            {
                if (MFW is SDM)
                {
                    yield return (UVL) 100107;
                    yield return (UVL) 100108;
                    yield break;
                }
            
                yield return (UVL) 100105;
            }
        }

        /// <summary>
        /// Hides the base MFW with a cast to PWU; a design of another type would throw
        /// InvalidCastException here.
        /// </summary>
        public PWU MFW
        {
            get
            {
                return (PWU)base.MFW;
            }
        }

        /// <summary>
        /// Wraps the gear as a WRU that refers back to this model; the cast throws if the gear is
        /// not a DZU.
        /// </summary>
        public override NRG HTV(JCU gear)
        {
            return new WRU((DZU)gear, this);
        }

        public override ORG HTV(CCU gear)
        {
            return new GKU((QYU)gear, this);
        }

        /// <summary>
        /// Runs MORT on every GKU from JTGT, passing the same progress object to each.
        /// </summary>
        public void MORT(CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            OHV.GT.ET<GKU>(JTGT,
                gearModel => gearModel.MORT(progress), true);
        }

        /// <summary>
        /// Builds a new list on each access, so adding to it does not change the model.
        /// </summary>
        public System.Collections.Generic.List<GKU> JTGT
        {
            get
            {
                return base.JTGT.Cast<GKU>().ToList();
            }
        }

        protected override NRG TTV(System.Xml.XmlElement element, JCU gear)
        {
            return new WRU(element, (DZU)gear, this);
        }

        protected override ORG GTV(System.Xml.XmlElement element, CCU gear)
        {
            return new GKU(element, (QYU)gear, this);
        }

        /// <summary>
        /// Walks every design from MFW.BWKT(false) and every NDU gear model, then calls base.LTV
        /// last.
        /// </summary>
        public override void LTV()
        {
            foreach (var design in MFW.BWKT(false))
            {
                foreach (
                    var gearModel in
                        design.HUGT.Cast<NDU>())
                {
                    foreach (var item in gearModel.JTGT)
                    {
                        // In Tiff2D, the first item with AXQT makes that gear model reset itself
                        // and stops checking its other items.
                        if (item.AXQT && (NSV == FEModelUsage.Tiff2D))
                        {
                            gearModel.LTV();

                            break;
                        }

                        // Otherwise, if ETRT is set, NBQT is disposed for each item checked.
                        if(gearModel.ETRT)
                            gearModel.NBQT.Dispose();
                    }
                }
            }

            base.LTV();
        }

        [SFL("Use Manufactured Profile Shape?")]
        public bool CORT
        {
            get
            {
                return useManufacturedProfileShape;
            }
            set
            {
                useManufacturedProfileShape = value;
                LTV();
            }
        }
        

        [SFL("Number of Coupled Teeth Either Side", MeasurementType.Dimensionless)]
        public override int JSV
        {
            get
            {
                // OUM of -1 means not yet set, and it is filled in on first read; e.g. MFW.XJFT of
                // 1 gives Max(1, 0) = 1, so at least one coupled tooth is used.
                if (OUM == -1)
                    OUM = System.Math.Max(1, MFW.XJFT - 1);

                return base.JSV;
            }
            set
            {
                // Negative values are rejected unless GIRT.XT is set.
                if (!GIRT.XT && value < 0)
                    throw new System.ArgumentException("Specified value must greater than or equal to 0");

                base.JSV = value;
            }
        }

        /// <summary>
        /// Teeth in each gear's 2D model: the loaded tooth and the coupled teeth either side (a
        /// gear with fewer teeth models them all, PQU.SFRT).
        /// </summary>
        [SFL("Number of Teeth Modelled", MeasurementType.Dimensionless)]
        public int ZART => 2 * JSV + 1;

        [ExpandableProperty("Manufacturing Configuration Selection", Promotable = true)]
        public QBU FORT
        {
            get
            {
                // Created lazily through the private setter, so a model never read from XML still
                // gets a selection.
                if (manufacturingConfigurationSelection == null)
                    FORT = new QBU(MFW, IsSelectableConfiguration);

                return manufacturingConfigurationSelection;
            }
            private set
            {
                // Assignment goes through SSO.P with this model, not a plain field write.
                SSO.P(value, ref manufacturingConfigurationSelection, this);
            }
        }

        private QBU manufacturingConfigurationSelection;

        /// <summary>
        /// A configuration can be selected only when every gear has YEET; one with no gears passes,
        /// because All is true on an empty set.
        /// </summary>
        private static bool IsSelectableConfiguration(KKD configuration)
        {
            return
                configuration.NTGT.All(gear => gear.YEET);
        }

        /// <summary>
        /// Builds a new list from FORT on each call, so MSV and invalidReportableProperties both
        /// see current data.
        /// </summary>
        public override System.Collections.Generic.List<CKG> KSV
        {
            get
            {
                return FORT.KSV.Cast<CKG>().ToList();
            }
        }


        /// <summary>
        /// Adds to the base list the properties that do not apply in the current state.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;

                // With no configurations, both the selection and the switch to use it are
                // reported; with some configurations, the selection is reported only while CORT is
                // off.
                if (KSV.Count == 0)
                {
                    yield return () => FORT;
                    yield return () => CORT;
                }
                else if (!CORT)
                {
                    yield return () => FORT;
                }

                // The two usage checks are mutually exclusive: Tiff2D reports AORT, and any other
                // usage reports the coupled-teeth count and teeth modelled.
                if (NSV == FEModelUsage.Tiff2D)
                {
                    yield return () => AORT;
                }

                if (NSV != FEModelUsage.Tiff2D)
                {
                    yield return () => JSV;
                    yield return () => ZART;
                }
            }
        }

        /// <summary>
        /// Casts each base gear to WRU, so every gear is expected to be one.
        /// </summary>
        public System.Collections.Generic.List<WRU> NTGT
        {
            get
            {
                return Gears.Cast<WRU>().ToList();
            }
        }

        [BJV("FEModelUsage")]
        private CALLEMEX.Gears.FEModel.FEModelUsage feModelUsage;
        
        /// <summary>
        /// Read-only; it changes only through AORT, which resets models, or PSV, which does not.
        /// </summary>
        public override CALLEMEX.Gears.FEModel.FEModelUsage NSV
        {
            get
            {
                return feModelUsage;
            }
        }

        /// <summary>
        /// The getter wraps the current usage with the Tiff2D and Tiff3D choices; the setter stores
        /// the selection and calls LTV.
        /// </summary>
        [SFL("TIFF Analysis Type", (UVL)28)]
        public CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.FEModel.FEModelUsage> AORT
        {
            get
            {
                return new CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.FEModel.FEModelUsage>(feModelUsage, AvailableFEModelUsages);
            }
            set
            {
                feModelUsage = value.SelectedItem;
                LTV();
            }
        }

        private IEnumerable<FEModelUsage> AvailableFEModelUsages
        {
            get
            {
                yield return FEModelUsage.Tiff2D;
                yield return FEModelUsage.Tiff3D;
            }
        }

        /// <summary>
        /// Sets the usage without calling LTV, unlike the AORT setter.
        /// </summary>
        public override void PSV(CALLEMEX.Gears.FEModel.FEModelUsage usage)
        {
            feModelUsage = usage;
        }

        /// <summary>
        /// Any callback sender triggers a full reset; the sender is ignored.
        /// </summary>
        public void CallBack(object sender)
        {
            LTV();
        }

        /// <summary>
        /// Writes FORT under the same child name that ReadAdditionalXml reads, after the base has
        /// written its part.
        /// </summary>
        protected override void YGO(System.Xml.XmlElement element)
        {
            base.YGO(element);

            KUL.
                MT(FORT,
                    element, "ManufacturingConfigurationSelection",
                    null, false, false);
        }
    }
}
