using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The pinion finish machine of one pinion flank (concave = drive, convex = coast) of a conical
    /// pinion manufacturing config (ODD): its control parameters, its specified and calculated
    /// machine settings, and the manufactured pinion and wheel flanks that the TCA of the flank
    /// pair meshes.
    /// </summary>
    [Description("Conical Pinion Flank Manufacturing Config")]
    public sealed class TMD : FTD
    {
        private LJD controlParameters;
        private XmlElement controlParametersElement;
        private HQD specifiedSettings;
        private XmlElement specifiedSettingsElement;
        private KDD machineSettings;

        public TMD(ODD config, ActiveConicalFlank flank)
            : base(config, flank)
        {
        }

        /// <summary>
        /// The control parameters and the specified settings are read when first asked for: the
        /// type of the control parameters follows the wheel's machine setting, which is not there
        /// yet while the config is being read.
        /// </summary>
        public TMD(XmlElement element, ODD config, ActiveConicalFlank flank)
            : base(element, config, flank)
        {
            controlParametersElement = element?["ControlParameters"];
            specifiedSettingsElement = element?["SpecifiedMachineSettings"];
        }

        public new ODD RAMT => (ODD)base.RAMT;

        public new MMD UAMT => RAMT.UAMT;

        public new QMD CAMT => (QMD)base.CAMT;

        /// <summary>
        /// The wheel config of the set.
        /// </summary>
        public YDD MIMT => RAMT.MIMT;

        /// <summary>
        /// The control parameters, of the kind that the wheel's machine setting asks for.
        /// </summary>
        [ExpandableProperty("Control Parameters")]
        public LJD BPMT
        {
            get
            {
                if (controlParameters == null)
                {
                    controlParameters = MIMT.LWMT.RT(this, controlParametersElement);
                    controlParametersElement = null;
                }
                return controlParameters;
            }
        }

        /// <summary>
        /// The specified pinion machine settings, used when the set's machine settings are
        /// specified. A change of them invalidates the flank.
        /// </summary>
        [ExpandableProperty("Specified Machine Settings")]
        public HQD XHET
        {
            get
            {
                if (specifiedSettings == null)
                {
                    if (specifiedSettingsElement != null)
                    {
                        XHET = (HQD)ZJD.OT(ConicalManufactureMethods.GeneratingTilt, specifiedSettingsElement, GAGT.YSRT == Hand.Right, out _);
                        specifiedSettingsElement = null;
                    }
                    else
                    {
                        XHET = new HQD();
                    }
                }
                return specifiedSettings;
            }
            set
            {
                if (specifiedSettings != null)
                {
                    specifiedSettings.ET -= OnSpecifiedSettingsChanged;
                }
                specifiedSettings = value;
                if (specifiedSettings != null)
                {
                    specifiedSettings.ET += OnSpecifiedSettingsChanged;
                }
            }
        }

        private void OnSpecifiedSettingsChanged(object sender, EventArgs e)
        {
            LTV();
        }

        /// <summary>
        /// The pinion finish machine settings: the specified ones, those of the CALLEMEX method,
        /// or the Gleason ones that go with the wheel's formate or generating tilt settings.
        /// </summary>
        public KDD QZMT
        {
            get
            {
                if (machineSettings == null)
                {
                    machineSettings = CreateMachineSettings();
                }
                return machineSettings;
            }
        }

        private KDD CreateMachineSettings()
        {
            if (CAMT.OTET)
            {
                // The mean contact conditions, which the CALLEMEX control parameters give, set the CC angle that turns the
                // specified pinion into its tooth against the reference flank; without them the ease off holds that turn.
                return new TUD(this, BPMT is BJD ? MeanContactLoadConditions() : null, XHET);
            }
            if (CAMT.WTET == ConicalMachineSettingCalculationMethods.CALLEMEX)
            {
                return new UUD(this, MeanContactLoadConditions());
            }
            EED wheelSetting = MIMT.LWMT;
            if (wheelSetting is AUD)
            {
                return new GUD(this, null);
            }
            if (wheelSetting is PUD)
            {
                return new DUD(this, null);
            }
            // No class works the pinion's settings out from the control parameters that the other wheel
            // settings hand it (EUD: the SGT ones, YJD; MUD: the SGM ones, WJD), so the refusal names them.
            string parameters = ((DescriptionAttribute)TypeDescriptor.GetAttributes(BPMT)[typeof(DescriptionAttribute)]).Description;
            throw new InvalidOperationException("Gleason method not implemented: no pinion calculation reads the wheel's "
                + parameters + "; use the CALLEMEX or Specified method");
        }

        /// <summary>
        /// The wheel flank at the mean contact point (H, V) of the control parameters, with its
        /// curvatures, which the pinion flank is synthesised to meet. H is the wheel's flank chart
        /// coordinate along the pitch cone from the mean point; V is the height above the wheel's
        /// root (its default, the mean dedendum, puts the point on the pitch cone), so the height
        /// above the pitch cone is V less the mean dedendum. Both are taken to the axial section as
        /// the wheel's boundary lines are (TCCT, MCCT).
        /// </summary>
        private WED MeanContactLoadConditions()
        {
            BJD parameters = (BJD)BPMT;
            JJD wheelPoint = new JJD(UAMT.VPMT, ZRGT, DAGT.TCCT(parameters.FG), parameters.XG - DAGT.IRL);
            KJD curvature = new KJD(wheelPoint.UM, wheelPoint.EM, wheelPoint.JM, wheelPoint.IE, wheelPoint.PE, wheelPoint.NE, parameters.XG);
            return new WED(this, curvature);
        }

        /// <summary>
        /// Forgets the machine settings and the specified settings, as the set's calculation method
        /// has changed; both are made again when next asked for.
        /// </summary>
        public void SBMT()
        {
            machineSettings = null;
            controlParameters = null;
            XHET = null;
            LTV();
        }

        /// <summary>
        /// Takes the calculated machine settings over as the specified ones.
        /// </summary>
        public void UYMT()
        {
            XHET = new HQD(QZMT.SPMT);
            machineSettings = null;
        }

        /// <summary>
        /// The machine settings have changed: the flank and the results made from it are out of date.
        /// </summary>
        public void LSMT()
        {
            LTV();
        }

        public override void BFV()
        {
            base.BFV();
            PZMT = true;
            machineSettings?.OAV();
        }

        /// <summary>
        /// The compound layer thickness that the contact pattern is shown for.
        /// </summary>
        public double NIMT => CAMT.NIMT;

        /// <summary>
        /// Length of the major axis of the contact ellipse: the control parameters' length factor
        /// times the wheel's face width.
        /// </summary>
        public double WSMT => BPMT.ST * DAGT.JRV;

        /// <summary>
        /// The angular acceleration (derivative of the transmission ratio) at the mean contact
        /// point, of the CALLEMEX control parameters.
        /// </summary>
        public double GZMT => ((BJD)BPMT).PG;

        /// <summary>
        /// The direction angle of the path of contact, of the CALLEMEX control parameters.
        /// </summary>
        public double DZMT => ((BJD)BPMT).NG;

        /// <summary>
        /// Cosine and sine of the path of contact direction angle DZMT, which turn the wheel's
        /// surface direction and binormal at the mean contact point into the frame of the path of
        /// contact (WED), as PK measures it.
        /// </summary>
        public double UHET => Math.Cos(DZMT);

        public double MHET => Math.Sin(DZMT);

        /// <summary>
        /// The pinion flank grid down to the fillet flank boundary.
        /// </summary>
        public OED[,] KSMT => QZMT.MVMT();

        /// <summary>
        /// The pinion flank grid inside the config's flank measurement border, as flank
        /// measurements are taken.
        /// </summary>
        public KNM[,] OZMT => QZMT.EVMT(RAMT.DAMT);

        /// <summary>
        /// The pinion fillet grid.
        /// </summary>
        public QED[,] RVMT => QZMT.RVMT;

        /// <summary>
        /// The shaft angle of the set under the control parameters' expected misalignment (Delta
        /// Sigma), at which the pinion flank is synthesised to meet the wheel's mean contact point.
        /// </summary>
        public double CZMT => CMUT.DWET + BPMT.BT;

        /// <summary>
        /// Sine and cosine of the shaft angle CZMT.
        /// </summary>
        public double EHET => Math.Sin(CZMT);

        public double JHET => Math.Cos(CZMT);

        /// <summary>
        /// The hypoid offset of the set under the control parameters' expected misalignment (Delta E).
        /// </summary>
        public double KZMT => CMUT.LJL + BPMT.LT;

        /// <summary>
        /// Whether the pinion machine settings of this flank may be synthesised: the control
        /// parameters' check clears it (with the TCA) when they cannot be, e.g. at no angular
        /// acceleration; it is set again, as the TCA is, when the flank is marked out of date (BFV).
        /// </summary>
        public bool PZMT { get; set; } = true;

        /// <summary>
        /// The factor that takes a length along the pinion's axis to its virtual (Tredgold) gear:
        /// one over the cosine of the pinion's pitch angle.
        /// </summary>
        public double DHET => 1.0 / Math.Cos(GAGT.GQL);

        /// <summary>
        /// The allowed range of the initial workhead offset (BJD.AG): the span between the
        /// defaults of the two hands (BJD.OG), 0.75 to 1.255 times the hypoid offset for a hypoid
        /// set and minus to plus half of GBO otherwise.
        /// </summary>
        public MathUtility.DoubleRange NZMT => QTGT.YFCT
            ? new MathUtility.DoubleRange(0.75 * CMUT.LJL, 1.255 * CMUT.LJL)
            : new MathUtility.DoubleRange(-0.5 * QTGT.GBO, 0.5 * QTGT.GBO);

        /// <summary>
        /// The machine root angle of this flank's pinion finish machine settings.
        /// </summary>
        public double VSMT => QZMT.SPMT.ZT;

        /// <summary>
        /// The gap angle of this pinion flank: the turn from the flank to its tooth space (one
        /// angular pitch, signed by hand, for the concave flank; none for the convex), RNU.LRCT.
        /// </summary>
        public double OSMT => GAGT.LRCT(ZRGT);

        /// <summary>
        /// The ease off of the pinion flank inside the measurement border: at each grid point the
        /// normal distance from the wheel's conjugate (OED.GK), with or without the added ease off
        /// surface. Values are NaN while the flank could not be calculated.
        /// </summary>
        public PRE FHET(bool withAddedEaseOff)
        {
            string title = "Pinion " + GAGT.MRCT(ZRGT) + " Flank Ease Off " + (withAddedEaseOff ? "With" : "Without") + " Added Ease Off Surface";
            PRE dataTable = new PRE(title);
            dataTable.AXPT(title, 3);
            dataTable.ONB("Row", "Col", "Ease Off " + SCV.SU.QMQG.HTMLSymbolWithBrackets);
            OED[,] points = QZMT.EVMT(RAMT.DAMT);
            bool calculated = QZMT.FVMT;
            for (int i = 0; i < points.GetLength(0); i++)
            {
                for (int j = 0; j < points.GetLength(1); j++)
                {
                    double easeOff = calculated ? points[i, j].GK(withAddedEaseOff) : double.NaN;
                    dataTable.ONB(i + 1, j + 1, SCV.SU.CXY(easeOff, true));
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Cosine and sine of the pinion's pitch angle, which turn axial and radial offsets into
        /// offsets along the pitch cone (lengthwise) and across it (up the profile).
        /// </summary>
        public double ZSMT => Math.Cos(GAGT.GQL);

        public double BSMT => Math.Sin(GAGT.GQL);

        private bool WheelFlankIsConcave => DAGT.MRCT(ZRGT) == ConicalFlanks.Concave;

        public override UJG LFV => QZMT;

        public override UJG WFV
        {
            get
            {
                const string key = "WheelManufacturedFlank";
                if (!CMG.FT(key, out CTD flank))
                {
                    CMG[key] = flank = new CTD(UAMT, ZRGT);
                }
                return flank;
            }
        }

        /// <summary>
        /// Writes this flank, its control parameters and its specified settings under the subtag.
        /// </summary>
        public override void ZHV(XmlElement element, string subtag)
        {
            XmlElement flankElement = HRV.WT(element, subtag);
            AUL.ET(flankElement, this, false, null);
            AUL.ET(HRV.WT(flankElement, "ControlParameters"), BPMT, false, null);
            AUL.ET(HRV.WT(flankElement, "SpecifiedMachineSettings"), XHET, false, null);
        }

        public override PRE ZFV
        {
            get
            {
                JJD[,] grid = WheelFlankIsConcave ? UAMT.VPMT.VG() : UAMT.VPMT.LG();
                return PointTable("Wheel " + DAGT.MRCT(ZRGT) + " Flank Data From Manufacturing", grid);
            }
        }

        public override PRE TXV
        {
            get
            {
                EJD[,] grid = WheelFlankIsConcave ? UAMT.VPMT.TD : UAMT.VPMT.GD;
                return PointTable("Wheel " + DAGT.MRCT(ZRGT) + " Fillet Data From Manufacturing", grid);
            }
        }

        public override PRE SFV => PointTable("Pinion " + GAGT.MRCT(ZRGT) + " Fillet Data From Manufacturing", RVMT);

        public override PRE HXV(bool useWheel) => PointTable("Pinion " + GAGT.MRCT(ZRGT) + " Flank Data From Manufacturing", KSMT);

        /// <summary>
        /// The flank points from manufacturing of the pinion flank (P true) or of the wheel flank
        /// it meshes with, as written to a flank file.
        /// </summary>
        public PRE FWMT(bool P) => P ? HXV(false) : ZFV;

        /// <summary>
        /// The tooth surface model of the pinion flank (P true) or of the mating wheel flank: the
        /// flank points followed by the fillet points.
        /// </summary>
        public PRE HSMT(bool P)
        {
            PRE flank = FWMT(P);
            PRE model = new PRE(flank.Name);
            foreach (BRE row in flank.ILB.Concat((P ? SFV : TXV).ILB))
            {
                model.ONB(row);
            }
            return model;
        }

        /// <summary>
        /// A table of the points of a grid: row, column, position and normal; no points where the grid could not be
        /// worked out (null: the tooth contact says why, BMD's fillet grid error).
        /// </summary>
        private static PRE PointTable(string title, QED[,] points)
        {
            PRE dataTable = new PRE(title);
            dataTable.AXPT(title, 8);
            BRE header = new BRE(new object[]
            {
                "Row", "Col", "Coordinate " + SCV.SD.QMQG.HTMLSymbolWithBrackets, null, null, "Normal", null, null
            });
            header[0].TAPT = 2;
            header[1].TAPT = 2;
            dataTable.ONB(header);
            dataTable.ONB("x", "y", "z", "x", "y", "z");
            for (int i = 0; points != null && i < points.GetLength(0); i++)
            {
                for (int j = 0; j < points.GetLength(1); j++)
                {
                    QZP position = points[i, j].UM;
                    EZP normal = points[i, j].EM;
                    dataTable.ONB(i + 1, j + 1, SCV.SD.CXY(position.QOA, true), SCV.SD.CXY(position.ROA, true), SCV.SD.CXY(position.IOA, true), SCV.VU.CXY(normal.QOA, true), SCV.VU.CXY(normal.ROA, true), SCV.VU.CXY(normal.IOA, true));
                }
            }
            return dataTable;
        }
    }
}
