/*
 * Holds the finish and rough cutters, the finish and rough machines, and the specified machine
 * settings that YDD adds to the OUD base. An instance is built either from an RNU configuration
 * with defaults or from XML through WHV, and YGO writes the same element and attribute names back.
 * Property setters move event subscriptions from the old object to the new one, so edits to a
 * cutter, machine or settings object trigger LTV here or on QTGT. Derived objects are built lazily
 * and kept in Cache under string keys until removed, as VWMT does. The Legacy helpers derive
 * rough-cutter values from the finish cutter, and JYMT must call them in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// Sealed subclass of OUD; every field below is reached through a property whose setter handles
    /// event wiring.
    /// </summary>
    [Description("Conical Wheel Manufacturing Config")]
    public sealed class YDD : OUD
    {
        private NJD wheelFinish;
        private VJD wheelRoughCutter;
        private DDD wheelFinishMachine;
        private DDD wheelRoughMachine;
        /// <summary>
        /// Created lazily by the ZWMT getter and cleared by YWMT; kept only through the ZWMT setter
        /// so the ET handler stays attached.
        /// </summary>
        private ZJD specifiedMachineSetting;
        /// <summary>
        /// Built once, on the first BWMT read, from the ZWMT value and finish machine at that
        /// moment, and kept afterwards.
        /// </summary>
        private GQD cradleStyleMachineSettings;

        /// <summary>
        /// Defaults to true; changes go through WWMT, which skips the update when the value is
        /// unchanged.
        /// </summary>
        [BJV("UseCutterTilt")]
        private bool wheelCuttersTilt = true;

        /// <summary>
        /// Builds defaults from the configuration rather than from XML.
        /// </summary>
        public YDD(RNU GearContainerConfiguration, QMD workInstructionConfig) : base(GearContainerConfiguration, workInstructionConfig)
        {
            var wheelFinishCutterContainer = new NJD(GearContainerConfiguration.EQL);
            var wheelRoughCutterContainer = new VJD();
            // AXV is copied from EQL only when GTL is false or the cutter method is FinishOnly;
            // otherwise the new NJD keeps its own AXV.
            if (!GearContainerConfiguration.QTGT.GTL || GearContainerConfiguration.QTGT.SHL.XUFT == CutterMethod.FinishOnly)
            {
                wheelFinishCutterContainer.AXV = GearContainerConfiguration.EQL.AXV;
            }

            // Both cutters get the range 0 to SDL + HUL, e.g. SDL 10 and HUL 2 give [0, 12].
            wheelFinishCutterContainer.MJCT = new DoubleRange(0, GearContainerConfiguration.SDL + GearContainerConfiguration.HUL);
            wheelRoughCutterContainer.MJCT = new DoubleRange(0, GearContainerConfiguration.SDL + GearContainerConfiguration.HUL);

            // Both machine fields start null, so these first assignments leave skipNotify true and
            // do not call LTV.
            HYMT = DDD.EPMT;
            GYMT = DDD.EPMT;

            // Assigning through the properties subscribes OnPropertyValueChanged to each cutter's
            // QXM event.
            AWMT = wheelRoughCutterContainer;
            IWMT = wheelFinishCutterContainer;

            // With IXCT set, values from SHL.DAGT.XT overwrite the finish cutter's defaults; RKL
            // takes UT with its sign flipped.
            if (GearContainerConfiguration.QTGT.IXCT)
            {
                var vXml = GearContainerConfiguration.QTGT.SHL;

                IWMT.QKL = vXml.DAGT.XT.MT;
                IWMT.RKL = -vXml.DAGT.XT.UT;

                IWMT.AXV = vXml.DAGT.XT.PointWidth;
                IWMT.OXV = vXml.DAGT.XT.ET;
                IWMT.EKL = vXml.DAGT.XT.AT;
                IWMT.JKL = vXml.DAGT.XT.IT;
            }
        }

        public YDD(XmlElement gearContainerConfiguration, RNU containerConfiguration, QMD workInstructionConfig) : base(containerConfiguration, workInstructionConfig)
        {
            // All field setup happens in WHV after the base constructor has run.
            WHV(gearContainerConfiguration);
        }


        public override void WHV(XmlElement element)
        {
            // Base fields are read first, so MFW and QTGT are available to the code below.
            base.WHV(element);

            var workbookContext = HRV.HG(element.OwnerDocument);

            var vGearContainerConfig = MFW;

            var cutterXml = element["WheelFinishCutter"];
            if (cutterXml != null)
            {
                IWMT = new NJD(cutterXml);

                // An XML cutter with AXV of zero takes AXV from EQL instead.
                if (IWMT.AXV == 0)
                {
                    IWMT.AXV = vGearContainerConfig.EQL.AXV;
                }
            }
            else
            {
                IWMT = new NJD(MFW.EQL);
                IWMT.AXV = vGearContainerConfig.EQL.AXV;
            }

            // The range is reset after loading, so any range stored in the XML is replaced with 0
            // to SDL + HUL.
            IWMT.MJCT = new DoubleRange(0, vGearContainerConfig.SDL + vGearContainerConfig.HUL);

            var wheelRoughCutterXml = element["WheelRoughCutter"];
            AWMT = wheelRoughCutterXml != null ? new VJD(wheelRoughCutterXml) : new VJD();

            AWMT.MJCT = new DoubleRange(0, vGearContainerConfig.SDL + vGearContainerConfig.HUL);

            // Machine names are resolved through the workbook context against HED.Instance; a
            // lookup that yields null falls back to DDD.EPMT below.
            var wheelFinishName = new YGW(HRV.ReadAttribute<string>(element, "WheelFinishManufacturingMachine"));
            var wheelRoughName = new YGW(HRV.ReadAttribute<string>(element, "WheelRoughManufacturingMachine"));
            HYMT = HED.Instance[workbookContext.OG<YGW>(HED.Instance, wheelFinishName)];
            GYMT = HED.Instance[workbookContext.OG<YGW>(HED.Instance, wheelRoughName)];

            if (HYMT == null)
            {
                HYMT = DDD.EPMT;
            }

            if (GYMT == null)
            {
                GYMT = DDD.EPMT;
            }

            var isReference = false;
            // Reads the specified settings, passing whether MFW is right-handed; isReference
            // reports how OT resolved them.
            ZWMT = ZJD.OT(QTGT.BKDT,
                element["SpecifiedMachineSettings"], MFW.YSRT == Hand.Right, out isReference);

            if (isReference)
            {
                // A reference result raises an entry built from the workbook context, HQD.RT and
                // the three names, through VBRG.
                PXL.ET(HRV.HG(element.OwnerDocument).AG, HQD.RT,
                    QTGT.MFW.Name, MFW.Name,
                    QTGT.Name).VBRG();
            }
        }

        public override void Dispose()
        {
            // Setting the machines to null unregisters this object from both machines through UNS
            // and registers nothing new.
            base.Dispose();
            HYMT = null;
            GYMT = null;
        }

        protected override void YGO(XmlElement element)
        {
            // Writes the same elements and attributes that WHV reads; HYMT and GYMT must be
            // non-null here because their Name is read.
            base.YGO(element);
            var cutterXml = HRV.WT(element, "WheelFinishCutter");
            IWMT.ZHV(cutterXml);
            
            var wheelRoughCutterXml = HRV.WT(element, "WheelRoughCutter");
            AWMT.ZHV(wheelRoughCutterXml);

            HRV.NT(element, "WheelFinishManufacturingMachine", HYMT.Name);
            HRV.NT(element, "WheelRoughManufacturingMachine", GYMT.Name);

            var machineSettingsXml = HRV.WT(element, "SpecifiedMachineSettings");
            AUL.ET(machineSettingsXml, ZWMT, false, null);
        }

        /// <summary>
        /// This is the roughing cutter.
        /// </summary>
        [ExpandableProperty("Wheel Rough Cutter")]
        public VJD AWMT
        {
            get { return wheelRoughCutter; }
            set
            {
                // The handler is detached from the old cutter first, so a replaced cutter no
                // longer triggers LTV on this object.
                if (wheelRoughCutter != null)
                {
                    wheelRoughCutter.QXM -= OnPropertyValueChanged;
                }
                wheelRoughCutter = value;
                if (wheelRoughCutter != null)
                {
                    wheelRoughCutter.QXM += OnPropertyValueChanged;
                }
            }
        }

        /// <summary>
        /// This is the finishing cutter.
        /// </summary>
        [ExpandableProperty("Wheel Finish Cutter")]
        public NJD IWMT
        {
            get { return wheelFinish; }
            set
            {
                if (wheelFinish != null)
                {
                    wheelFinish.QXM -= OnPropertyValueChanged;
                }
                wheelFinish = value;
                if (wheelFinish != null)
                {
                    wheelFinish.QXM += OnPropertyValueChanged;
                }
            }
        }

        /// <summary>
        /// Shared handler for QXM on both cutters; any change on either one calls LTV.
        /// </summary>
        private void OnPropertyValueChanged(object sender, EventArgs e)
        {
            LTV();
        }

        /// <summary>
        /// Builds a single table from the finish cutter only; each expression passes one property
        /// to QEV.HG, so the column order follows this array.
        /// </summary>
        public YQE PWMT(string title)
        {
            var report = new YQE();
            var table = new PRE();
            table.AXPT(title, 4);

            var columns = new Expression<Func<NJD, double>>[]
            {
                x => x.OXV,
                x => x.GMCT,
                x => x.TMCT,
                x => x.AXV,
                x => x.IXV,
                x => x.NXV,
                x => x.EKL,
                x => x.JKL
            };

            foreach (var column in columns)
            {
                QEV.HG(table, column, IWMT, null);
            }

            report.FGO(table);
            return report;
        }
        
        public MED NWMT
        {
            get
            {
                var key = "WheelFinishActualMachineSetting";
                MED val;
                // Built once with this object and reused until the Cache entry is removed.
                if (!Cache.FT(key, out val))
                {
                    Cache[key] = val = new MED(this);
                }
                return val;
            }
        }

        public JED OWMT
        {
            get
            {
                // Cached the same way as NWMT, under its own key.
                var key = "WheelRoughActualMachineSetting";
                JED val;
                if (!Cache.FT(key, out val))
                {
                    Cache[key] = val = new JED(this);
                }
                return val;
            }
        }

        /// <summary>
        /// Drops the cached LWMT result, then clears ZWMT, so the next reads rebuild both from
        /// current state.
        /// </summary>
        public void VWMT()
        {
            Cache.AT("WheelMachineSetting");
            YWMT();
        }

        public EED LWMT
        {
            get
            {
                var key = "WheelMachineSetting";
                EED val;
                // The result depends on MFW, BKDT, WTET, the tilt flag and the finish cutter, but
                // only VWMT clears it; later changes to those inputs do not refresh this value by
                // themselves.
                if (!Cache.FT(key, out val))
                {
                    var toReturn = EED.SD(MFW, QTGT.BKDT,
                        QTGT.WTET,
                        WWMT, IWMT);

                    // When OTET is set, the specified settings from ZWMT are applied to the
                    // computed result through ZD.
                    if (QTGT.OTET)
                    {
                        toReturn.ZD(ZWMT);
                    }

                    Cache[key] = val = toReturn;
                }

                return val;
            }
        }

        [SFL("Use Cutter Tilt?")]
        public bool WWMT
        {
            get { return wheelCuttersTilt; }
            set
            {
                // An equal value returns early, so QTGT.LTV runs only on a real change.
                if (wheelCuttersTilt == value)
                {
                    return;
                }

                wheelCuttersTilt = value;

                QTGT.LTV();
            }
        }

        public void YWMT()
        {
            // Goes through the setter so the ET handler is detached; the next ZWMT read creates a
            // fresh default.
            this.ZWMT = null;
        }

        [ExpandableProperty("Specified Cradle Style Machine Settings")]
        public GQD BWMT
        {
            get
            {
                // Throws when BTET is set; otherwise the first read casts ZWMT to HQD, which
                // throws InvalidCastException if ZWMT holds an SJD.
                if (QTGT.BTET)
                {
                    throw new InvalidOperationException("This should only be called if the wheel is generated");
                }

                if (cradleStyleMachineSettings == null)
                {
                    cradleStyleMachineSettings = new GQD(MFW, (HQD)ZWMT, wheelFinishMachine);
                }

                return cradleStyleMachineSettings;
            }
        }

        [ExpandableProperty("Specified Machine Settings")]
        public ZJD ZWMT
        {
            get
            {
                // Lazy default: with IXCT the option comes from SHL.DAGT.IT, and an SJD is used
                // for either Formate roll method, otherwise an HQD; without IXCT, YTET chooses SJD
                // over HQD.
                if (specifiedMachineSetting == null)
                {
                    if (QTGT.MFW.IXCT)
                    {
                        var vXml = QTGT.MFW.SHL;

                        var option = vXml.DAGT.IT;

                        if (QTGT.BKDT == ConicalManufactureMethods.FormateModifiedRoll || QTGT.BKDT == ConicalManufactureMethods.FormateUnModifiedRoll)
                        {
                            // Assigned through the setter rather than to the field, so the ET
                            // handler is attached to the default too.
                            ZWMT = new SJD(option);
                        }
                        else
                        {
                            ZWMT = new HQD(option);
                        }
                    }
                    else if (QTGT.YTET)
                    {
                        ZWMT = new SJD();
                    }
                    else
                    {
                        ZWMT = new HQD();
                    }
                }

                return specifiedMachineSetting;
            }
            set
            {
                if (specifiedMachineSetting != null)
                {
                    specifiedMachineSetting.ET -= OnSpecifiedMachineSettingsChanged;
                }

                specifiedMachineSetting = value;

                if (specifiedMachineSetting != null)
                {
                    specifiedMachineSetting.ET += OnSpecifiedMachineSettingsChanged;
                }
            }
        }

        /// <summary>
        /// Settings changes call LTV on QTGT, not on this object as cutter changes do.
        /// </summary>
        private void OnSpecifiedMachineSettingsChanged(object sender, EventArgs e)
        {
            QTGT.LTV();
        }

        public DDD HYMT
        {
            get
            {
                // With IXCT the getter returns the HED.Instance item keyed by ZTET, ignoring the
                // stored field; the setter still stores and registers its value.
                if (QTGT.MFW.IXCT)
                {
                    return HED.Instance[HED.Instance.ZTET];
                }

                return wheelFinishMachine;
            }
            set
            {
                // LTV runs only when a previous machine existed. For example, null to EPMT calls
                // DNS only, while EPMT to another machine calls UNS, LTV, then DNS, even if it is
                // the same machine.
                var skipNotify = true;
                if (wheelFinishMachine != null)
                {
                    wheelFinishMachine.UNS(this, ZBMT);
                    skipNotify = false;
                }

                wheelFinishMachine = value;

                if (wheelFinishMachine != null)
                {
                    if (!skipNotify)
                    {
                        LTV();
                    }

                    wheelFinishMachine.DNS(this, ZBMT);
                }
            }
        }

        [SFL("Wheel Finish Manufacturing Machine")]
        public DatabaseWithSelectedItem TYMT
        {
            // A new wrapper is created on each read; the setter casts SelectedItem to DDD and
            // throws InvalidCastException for any other type.
            get { return new DatabaseWithSelectedItem(HED.Instance, HYMT); }
            set { HYMT = (DDD)value.SelectedItem; }
        }

        public DDD GYMT
        {
            // Unlike HYMT, the getter always returns the stored field.
            get { return wheelRoughMachine; }
            set
            {
                var skipNotify = true;
                if (wheelRoughMachine != null)
                {
                    wheelRoughMachine.UNS(this, ZBMT);
                    skipNotify = false;
                }

                wheelRoughMachine = value;

                if (wheelRoughMachine != null)
                {
                    if (!skipNotify)
                    {
                        LTV();
                    }

                    wheelRoughMachine.DNS(this, ZBMT);
                }
            }
        }

        [SFL("Wheel Rough Manufacturing Machine")]
        public DatabaseWithSelectedItem DYMT
        {
            get { return new DatabaseWithSelectedItem(HED.Instance, GYMT); }
            set { GYMT = (DDD)value.SelectedItem; }
        }
        
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries come first; the sets below can repeat an entry, e.g. ZWMT is
                // yielded twice when GTL is set and OTET is false.
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                if (QTGT.MFW.GTL)
                {
                    yield return () => ZWMT;
                    yield return () => BWMT;
                    yield return () => WWMT;
                    yield return () => AWMT;
                    yield return () => IWMT;
                    yield return () => TYMT;
                    yield return () => DYMT;
                }

                // Exactly one branch applies: OTET false gives ZWMT and BWMT; a PhoenixStyle
                // finish machine with BTET false gives ZWMT only; any other case gives BWMT. The
                // middle test reads HYMT.JPMT, so HYMT must be non-null.
                if (QTGT.OTET == false)
                {
                    yield return () => ZWMT;
                    yield return () => BWMT;
                }
                else if (HYMT.JPMT == CALLEMEX.Gears.Manufacturing.Bevel.MachineTypes.PhoenixStyle &&
                         QTGT.BTET == false)
                {
                    yield return () => ZWMT;
                }
                else
                {
                    yield return () => BWMT;
                }

                if (QTGT.WTET != ConicalMachineSettingCalculationMethods.CALLEMEX)
                {
                    yield return () => WWMT;
                }
            }
        }

        public void UYMT()
        {
            // LWMT is read before ZWMT is replaced, so with OTET set it reflects the old settings;
            // the LWMT cache entry is not cleared here.
            this.ZWMT = LWMT.KT();
            // The database entry under this name must be a DDD or the cast throws.
            HYMT = (DDD)TYMT.Database["Default Phoenix Style Machine"];
        }

        public double MYMT(ActiveConicalFlank flank)
        {
            // Drive selects AMCT; every other flank value selects XMCT.
            if (flank == ActiveConicalFlank.Drive)
            {
                return AWMT.AMCT;
            }
            return AWMT.XMCT;
        }

        public double EYMT(ActiveConicalFlank flank)
        {
            // Drive selects CMCT, every other flank XMCT's pair KMCT; JYMT writes both of these.
            if (flank == ActiveConicalFlank.Drive)
            {
                return AWMT.CMCT;
            }

            return AWMT.KMCT;
        }

        public void JYMT()
        {
            // For example, AXV 10, WDET 1, WMCT = BMCT = 100, LDET 0.5 and QKL = RKL = 0.2 rad
            // give ADET ≈ 10 − 0.02 − 0.5 × 0.405 ≈ 9.777. WMCT or BMCT of zero yields infinity.
            // ADET must be set first because LegacyGetR4star reads it.
            AWMT.ADET = IWMT.AXV -
                                       (AWMT.WDET * (1 / IWMT.WMCT + 1 / IWMT.BMCT)) -
                                       (AWMT.LDET * (Math.Abs(Math.Tan(IWMT.QKL)) + Math.Abs(Math.Tan(IWMT.RKL))));

            // The X-O factors are stored before the blade values because LegacyGetBlade reads them
            // back through EYMT.
            AWMT.CMCT = LegacyGetXOFactor(ActiveConicalFlank.Drive);
            AWMT.KMCT = LegacyGetXOFactor(ActiveConicalFlank.Coast);

            AWMT.JKL = LegacyGetBlade(ActiveConicalFlank.Drive);
            AWMT.EKL = LegacyGetBlade(ActiveConicalFlank.Coast);
        }

        /// <summary>
        /// With SUCT 1 and GBMT 20° the half-angle is 35°, giving tan 35° ≈ 0.700.
        /// </summary>
        private double LegacyGetRfreeHalf(ActiveConicalFlank flank)
        {
            // Free half-length of the flank, based on SUCT and half the angle left between Math.PI
            // / 2 and the blade angle.
            return IWMT.SUCT(flank) * Math.Tan(0.5 * (0.5* Math.PI - Math.Abs(IWMT.GBMT(flank))));
        }

        private double LegacyGetRtotal(ActiveConicalFlank flank)
        {
            // Continuing the example, AXV 10 gives 5 + 0.700 × sin 20° ≈ 5.239.
            return 0.5*IWMT.AXV + LegacyGetRfreeHalf(flank)*Math.Abs(Math.Sin(IWMT.GBMT(flank)));
        }

        private double LegacyGetDreeHalf(ActiveConicalFlank flank)
        {
            // Continuing the example, 0.700 × cos 20° ≈ 0.658.
            return LegacyGetRfreeHalf(flank)*Math.Abs(Math.Cos(IWMT.GBMT(flank)));
        }


        /// <summary>
        /// Solves l·cos a + zm·sin a = c with the half-angle tangent substitution, a = 2·atan((zm ±
        /// √(zm² + l² − c²)) / (l + c)), then measures each root against |GBMT|.
        /// </summary>
        public double CYMT(ActiveConicalFlank flank)
        {
            var zm = (LegacyGetDreeHalf(flank)) + AWMT.LDET;
            var l = -LegacyGetRtotal(flank);
            var c = -zm;

            // Because c is −zm, the discriminant reduces to l², the square of the total radius.
            var discriminant = zm * zm + l * l - c * c;

            if (discriminant < 0)
            {
                return double.NaN;
            }

            discriminant = Math.Sqrt(discriminant);

            var a1 = 2 * Math.Atan((zm + discriminant) / (l + c));
            var a2 = 2 * Math.Atan((zm - discriminant) / (l + c));

            var z1 = Math.Abs(IWMT.GBMT(flank)) - a1;
            var z2 = Math.Abs(IWMT.GBMT(flank)) - a2;

            var toReturn = double.NaN;
            // The root closer to |GBMT| wins; when both magnitudes are equal, neither is chosen
            // and toReturn stays NaN before rounding.
            if (Math.Abs(z1) > Math.Abs(z2))
            {
                toReturn = z2;
            }
            else if (Math.Abs(z1) < Math.Abs(z2))
            {
                toReturn = z1;
            }
            
            // Rounds the angle to half degrees by truncating 2·deg + 1. For example, 3.3° gives
            // 7.6, truncated to 7, which is 3.5°; −3.3° gives −5.6, truncated to −5, which is
            // −2.5°.
            toReturn = UnitConversions.ToRadians((int)(UnitConversions.ToDegrees(toReturn) * 2 + 1)*0.5);
            return toReturn;
        }

        private double LegacyGetR4star(ActiveConicalFlank flank)
        {
            var zm = Math.Tan(Math.Abs(IWMT.GBMT(flank)));
            // When MYMT is zero both tangents match, so the division below yields infinity or NaN.
            var tangentalHiCurvatureDpf = Math.Tan(Math.Abs(IWMT.GBMT(flank)) - MYMT(flank));

            var RFree = LegacyGetRtotal(flank) - (LegacyGetDreeHalf(flank) + AWMT.LDET)*tangentalHiCurvatureDpf;
            // Reads AWMT.ADET, so JYMT must have set ADET before this runs.
            var RZ = (RFree - 0.5*AWMT.ADET)/(zm - tangentalHiCurvatureDpf);

            return RZ;
        }

        private double LegacyGetXOFactor(ActiveConicalFlank flank)
        {
            double RZ = LegacyGetR4star(flank);

            // Drive divides by WMCT; any other flank divides by BMCT.
            var RCON = flank == ActiveConicalFlank.Drive ? IWMT.WMCT : IWMT.BMCT;
            return RZ/RCON;
        }

        private double LegacyGetBlade(ActiveConicalFlank flank)
        {
            var tangent = Math.Tan(Math.Abs(IWMT.GBMT(flank)) - MYMT(flank));
            var temp = LegacyGetRtotal(flank) - (LegacyGetDreeHalf(flank) + AWMT.LDET)*tangent;
            double toReturn;

            // Below the X-O factor from EYMT the free radius is used directly; otherwise the X-O
            // factor plus the depth over the cosine of the relieved angle is used, and both are
            // divided by the same half-angle tangent.
            if (temp < EYMT(flank))
            {
                toReturn = temp/Math.Tan(0.5*(0.5*Math.PI - Math.Abs(IWMT.GBMT(flank)) + MYMT(flank)));
            }
            else
            {
                var arg = EYMT(flank) + (LegacyGetDreeHalf(flank) + AWMT.LDET)/Math.Cos(Math.Abs(IWMT.GBMT(flank)) - MYMT(flank));
                toReturn = arg/Math.Tan(0.5*(0.5*Math.PI - Math.Abs(IWMT.GBMT(flank)) + MYMT(flank)));
            }

            return toReturn;
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            // The two helpers return without effect when GTL is set, as does the FJCT check below.
            updateForCommonIssues(status);
            updateForOverlappingSettings(status);

            if (!MFW.QTGT.GTL)
            {
                PXL.TT(status, this, operand => operand.IWMT.FJCT).NT(0, 0);
                PXL.TT(status, this, operand => operand.AWMT.FJCT).NT(0, 0);
            }
        }


        private void updateForOverlappingSettings(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }
            
            // Reading NWMT and OWMT here creates and caches them if they do not exist yet.
            if (!NWMT.MT)
            {
                PXL.ET(status, OUD.FPD);
            }

            if (!OWMT.MT)
            {
                PXL.ET(status, OUD.XPD);
            }
        }

        private void updateForCommonIssues(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }

            // Raises KPD only when the finish cutter's blade type is not Straight and WTET is the
            // CALLEMEX method.
            if (IWMT.EMCT
                != CutterBladeType.Straight
                && QTGT.WTET ==
                ConicalMachineSettingCalculationMethods.CALLEMEX)
            {
                PXL.ET(status, OUD.KPD);
            }
        }

        public override void ReplaceItem(object oldItem, object newItem)
        {
            // Matches by reference and checks both machines independently, so a machine used for
            // both is replaced in both; base.ReplaceItem is not called.
            if (HYMT == oldItem)
            {
                HYMT = (DDD) newItem;
            }

            if (GYMT == oldItem)
            {
                GYMT = (DDD) newItem;
            }
        }

        public override IEnumerable<WGW> QTV()
        {
            foreach (var key in base.QTV())
            {
                yield return key;
            }

            // Under IXCT, HYMT yields the HED.Instance item keyed by ZTET rather than the stored
            // machine.
            yield return HYMT;
            yield return GYMT;
        }

        public BMD VPMT
        {
            get
            {
                // The first element of JTGT must be an MMD or the cast throws.
                return ((MMD)JTGT[0]).VPMT;
            }
        }

        public override IPU VFV
        {
            get
            {
                var key = "ManufacturedGeometry";
                IPU val;
                if (!Cache.FT(key, out val))
                {
                    // Two GRU objects for the Concave and Convex flanks are passed to JPU in that
                    // order and cached until the key is removed.
                    var wheel = new GRU(MFW, QTGT, ConicalFlanks.Concave);
                    var pinion = new GRU(MFW, QTGT, ConicalFlanks.Convex);
                    Cache[key] = val = new JPU(wheel, pinion);
                }

                return val;
            }
        }
    }
}
