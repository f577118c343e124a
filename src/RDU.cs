/*
 * Runs a load distribution analysis for one mesh of two gears and reads its results back. VDO
 * builds one FDU result per rotation position (AVV of them), each from an alignment that the load
 * case DDGT supplies. Contact pressures, strip loads, stiffnesses, utilisation percentages and
 * transmission error are then derived from those results. Most inputs reach the results through
 * DDGT (cached after first access), through VBQT (the rating obtained from QTGT) and through the
 * Cache dictionary. Properties that walk CZQT, QZQT or VXQT need VDO to have run first. ZZQT
 * copies summary results into a given SDU, and updateStatus adds warnings to the status.
 */
namespace CALLEMEX;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;


[Description("Cylindrical Gear Mesh Load Distribution Analysis")]
public sealed class RDU : GTU, MSO, OEV
{
    /// <summary>
    /// Takes the gear name as {0}; updateStatus raises it for each gear whose BLFT value at the
    /// peak-pressure point JSQT is positive.
    /// </summary>
    [ParameterDescription("Gear Name")]
    static readonly TranslatableString1Parameter PositiveSlidingWarning =
        "The maximum contact pressure for the gear '{0}' is at a point of positive specific sliding. Pitting usually occurs in areas of negative specific sliding. Rating values of the standards apply only for negative specific sliding. From experience strength values under positive specific sliding tend to be higher. Therefore, the calculated safety factors are on the conservative side on the {0}.";

    /// <summary>
    /// Builds a new list on every access, casting each base entry to FDU.
    /// </summary>
    [NamedObjectList("Load Distribution Analyses at Single Rotation")]
    public new IReadOnlyList<FDU> OXQT => base.OXQT.Cast<FDU>().ToList();

    public CylindricalFlanks OBQT => RRG.DT(XVV);

    /// <summary>
    /// Uses the load case's flank when a load case exists, and Left otherwise.
    /// </summary>
    public override GearFlanks XVV => DDGT != null ? RRG.GT(DDGT.XVV) : RRG.GT(CylindricalFlanks.Left);

    public override string BVV => JMV.ZT(OBQT);

    /// <summary>
    /// Holds the cast load case once DDGT has read it from the base class.
    /// </summary>
    private SDU loadCase;


    /// <summary>
    /// Holds gear A (flag true) and gear B (flag false); only the first constructor fills it.
    /// </summary>
    readonly IReadOnlyList<GHU> meshedGears;
    /// <summary>
    /// NaN means no value has been assigned, so FZQT computes the stiffness instead.
    /// </summary>
    double singleStiffness = double.NaN;


    public RDU(QYU gearMesh, NDU updater) : base(gearMesh, updater)
    {
        meshedGears = new List<GHU> { new GHU(this, true), new GHU(this, false) };
    }

    /// <summary>
    /// Leaves meshedGears null, so BBQT and ZBQT return null and JIGT returns null for objects
    /// loaded this way.
    /// </summary>
    public RDU(XmlElement xml, CCU calcSettings, NDU updater) : base(xml, calcSettings, updater)
    { }

    public override int RVV
    {
        get
        {
            const string key = "NumberOfLoadStrips";
            // Computed once and cached; AXQT selects KVV (the count from UUGT), otherwise the
            // count comes from the global setting.
            if (!Cache.FT(key, out int numberOfLoadStrips))
                Cache[key] = numberOfLoadStrips = AXQT ? KVV : PLG.LYY.PEUT;
            return numberOfLoadStrips;
        }
    }

    public override bool LVV => false;

    public override double WVV => DDGT.QDRT.WVV;

    public override bool YVV => DDGT.QDRT.YVV;

    /// <summary>
    /// Bending deflection is forced to None whenever YVV is false.
    /// </summary>
    public override DeflectionFromBendingOption QLV => YVV ? base.QLV : DeflectionFromBendingOption.None;


    public VLG VBQT => (VLG)QTGT.VBQT.PCW(this);

    [ExpandableProperty("Rating")]
    public VLG SAGT => (VLG)QTGT.SAGT.PCW(this);



    /// <summary>
    /// Scales the load case value by the cached rating factor only when QTGT.GTRT is set; WBQT
    /// follows the same rule.
    /// </summary>
    public override double DLV => QTGT.GTRT ? DDGT.LBQT * TorqueScalingFactor : DDGT.LBQT;

    public double LBQT => DLV;

    public double WBQT => QTGT.GTRT ? DDGT.WBQT * TorqueScalingFactor : DDGT.WBQT;


    /// <summary>
    /// Calls RatingFactorForTorqueScaling only on the first read; later reads return the cached
    /// factor.
    /// </summary>
    private double TorqueScalingFactor => Cache.LT<double>("ratingFactorsForTorqueScaling", RatingFactorForTorqueScaling);


    public new QYU MFW => (QYU)base.MFW;

    public new GKU UUGT => (GKU)base.UUGT;

    public new GDU ITGT => (GDU)base.ITGT;

    public new GDU PTGT => (GDU)base.PTGT;

    public new List<GDU> NTGT => base.NTGT.Cast<GDU>().ToList();


    public new NDU QTGT => (NDU)base.QTGT;

    public TQM IKL => (TQM)QTGT.IKL.PCW(MFW, DTGT);


    [ExpandableProperty("Cylindrical Mesh Load Case")]
    public SDU DDGT
    {
        get
        {
            // While base.DDGT returns null the lookup is retried; once it returns an object, that
            // object is kept.
            loadCase ??= (SDU)base.DDGT;
            return loadCase;
        }
    }


    [ExpandableProperty("Gear A in Mesh")]
    public GHU BBQT => meshedGears == null || meshedGears.Count != 2 ? null : meshedGears[0];

    [ExpandableProperty("Gear B in Mesh")]
    public GHU ZBQT => meshedGears == null || meshedGears.Count != 2 ? null : meshedGears[1];

    [NamedObjectList("Meshed Gears")]
    public IReadOnlyList<GHU> JIGT => meshedGears;


    /// <summary>
    /// Converts the rotation to a roll angle on gear A, then evaluates gear A's part of IKL at that
    /// angle and radius. HZQT does the same for gear B, and TZQT adds the two.
    /// </summary>
    public double SBQT(double rotationDegrees, double radialPosition)
    {
        double rollAngle = MFW.IXFT(ITGT.MFW, rotationDegrees);
        return IKL.ITGT.TZQT(DDGT.RDRT, rollAngle, radialPosition);
    }

    public double HZQT(double rotationDegrees, double radialPosition)
    {
        double rollAngle = MFW.IXFT(PTGT.MFW, rotationDegrees);
        return IKL.PTGT.TZQT(DDGT.RDRT, rollAngle, radialPosition);
    }

    public double TZQT(double rotationDegrees, double radialPositionA, double radialPositionB) =>
        SBQT(rotationDegrees, radialPositionA) + HZQT(rotationDegrees, radialPositionB);

    /// <summary>
    /// Turns each FAQT position into a fraction of MFW.UVGT; for example, a position of 10 on a
    /// width of 40 gives 0.25.
    /// </summary>
    public List<double> GZQT()
    {
        List<double> positions = FAQT();
        List<double> fractions = positions.Select(ToFaceWidthFraction).ToList();
        return fractions;
    }

    /// <summary>
    /// Passes the face width fractions to OVV as its rotation values, so GZQT must yield at least
    /// AVV entries.
    /// </summary>
    public List<UZP> DZQT(PHU profile)
    {
        return this.OVV(GZQT(), profile, true);
    }

    public override GFV CVV => SCV.BG;

    /// <summary>
    /// True only when QTGT, its MFW and YQFT are all non-null and AKXT is set.
    /// </summary>
    public override bool FVV => QTGT?.MFW?.YQFT is { AKXT: true };

    public GFV UZQT => SCV.UU;

    /// <summary>
    /// Uses gear A's KNL if gear A's MFW is a KUM, otherwise gear B's, otherwise 0. The "is var"
    /// parts always match, so only the type tests decide. VDO passes this value to DDGT.KDRT.
    /// </summary>
    public double AKW
    {
        get
        {
            if (ITGT.MFW is KUM km && km.KNL.FBTT(DTGT) is var kstart && km.KNL.DBTT is var kend) return kstart - kend;

            if (PTGT.MFW is KUM pm && pm.KNL.FBTT(DTGT) is var pstart && pm.KNL.DBTT is var pend) return pstart - pend;

            return 0;
        }
    }


    /// <summary>
    /// meshIndex is zero-based, so index 0 of 3 meshes is shown as "Mesh 1 of 3". The UUGT.UORT
    /// preparation runs only for AXQT when it has not already been done (MZQT) and YVV holds. Every
    /// alignment is then turned into one FDU in VXQT.
    /// </summary>
    public override void VDO(TaskProgress progress, int meshIndex, int meshCount)
    {
        if (AXQT && !MZQT && this.YVV)
        {
            string message = "Preparing for Loaded Tooth Contact Analysis"
                             + " (Mesh " + (meshIndex + 1) + " of " + meshCount + ")";

            using (TaskProgress subTask = progress.CreateNewTask(message, AVV - 1, true, false, false))
                UUGT.UORT(XVV, subTask);
        }

        // Gets one alignment per rotation position; the loop below indexes it up to AVV - 1.
        ZEM[] meshAlignment = DDGT.KDRT(AVV, OBQT, AKW, AXQT);
        VXQT = new RTU[AVV];

        string message2 = "Preparing contact lines for Loaded Tooth Contact Analysis"
                    + " (Mesh " + (meshIndex + 1) + " of " + meshCount + ")";

        using (TaskProgress stripTask = progress.CreateNewTask(message2, AVV - 1, true, false, false))
            for (int i = 0; i < AVV; i++) VXQT[i] = new FDU(this, i, meshAlignment[i], stripTask);
    }

    public override int KVV => UUGT.RVV;

    /// <summary>
    /// Also makes updateStatus skip its UPQT and DPQT checks.
    /// </summary>
    public bool MZQT => AXQT && UUGT != null && UUGT.EORT(OBQT);

    /// <summary>
    /// Collects MT.UT from each alignment in order. JZQT does the same with ET.UT; OVV uses the
    /// first for gear A and the second for the other gear.
    /// </summary>
    public List<double> EZQT
    {
        get
        {
            List<double> angles = new List<double>();
            for (int i = 0; i != AVV; i++) angles.Add(QZQT[i].MT.UT);
            return angles;
        }
    }

    public List<double> JZQT
    {
        get
        {
            List<double> angles = new List<double>();
            for (int i = 0; i != AVV; i++) angles.Add(QZQT[i].ET.UT);
            return angles;
        }
    }

    /// <summary>
    /// Reads OSQT from each FDU, so it depends on VDO having filled VXQT.
    /// </summary>
    public List<ZEM> QZQT => CZQT.Select(t => t.OSQT).ToList();

    public override List<UZP> SVV(PHU side, bool sort = true)
    {
        return this.OVV(FIQT.ToList(), side, sort);
    }

    /// <summary>
    /// Returns the peak-to-peak value ELV whatever gear is passed.
    /// </summary>
    public override double JLV(JCU gear)
    {
        return ELV;
    }

    [YUL]
    public List<UZP> RZQT
    {
        get
        {
            // Uses the first gear in NTGT; an empty list passes null as the side.
            List<UZP> strip = SVV(NTGT.FirstOrDefault(), true);
            return strip;
        }
    }

    public override GFV PVV => SCV.SU;

    /// <summary>
    /// Pairs each of the AVV positions, converted by CGM.PD on the chosen gear, with the matching
    /// rotation value, and sorts by QOA if asked. It then appends one more point: the first point's
    /// position shifted by KTUT, with the first point's ROA, which closes the profile. This needs
    /// AVV to be at least one.
    /// </summary>
    public override List<UZP> OVV(List<double> rotationRadians, PHU side, bool sort = true)
    {
        GDU gear = (GDU)side;
        List<UZP> profile = new List<UZP>();
        List<double> portions = side.MFW == ITGT.MFW ? EZQT : JZQT;

        for (int i = 0; i < AVV; i++) profile.Add(new UZP(CGM.PD(gear.MFW, portions[i]), rotationRadians[i]));

        if (sort) profile = KZQT(profile);

        double closingPosition = CGM.PD(gear.MFW, gear.MFW.LZFT(profile[0].QOA) + gear.MFW.KTUT);
        profile.Add(new UZP(closingPosition, profile[0].ROA));
        return profile;
    }

    /// <summary>
    /// Sorts the given list in place by QOA and returns that same list.
    /// </summary>
    public List<UZP> KZQT(List<UZP> points)
    {
        points.Sort((first, second) => first.QOA.CompareTo(second.QOA));
        return points;
    }

    public override GFV GLV => YDM.LYY.MWXT;

    public override string HLV => YDM.LYY.DWXT;

    public override string TLV => YDM.LYY.GWXT;


    public List<FDU> CZQT => VXQT?.Cast<FDU>().ToList();


    [Description("Maximum tooth stiffness per unit face width (single stiffness) of a tooth pair in transverse plane. Calculated according to ISO 6336-1:2006.")]
    [SFL("ISO 6336:2006 Single Stiffness", "c'", MeasurementType.StiffnessPerUnitFaceWidth)]
    public double FZQT
    {
        get
        {
            // With no assigned value, the result is recomputed from VBQT on each read; the
            // multiplier of 1 leaves it unchanged. Assigning NaN restores this computed path.
            if (double.IsNaN(singleStiffness))
            {
                double multiplier = 1;
                return multiplier * VBQT.YQUT.BHMT(true, true);
            }

            return singleStiffness;
        }
        set { singleStiffness = value; }
    }

    [Description("Mean value of the total single stiffness across the face width in transverse plane. Calculated according to ISO 6336-1:2006.")]
    [SFL("ISO 6336:2006 Single Stiffness Across Face Width", MeasurementType.Stiffness)]
    public double XZQT => FZQT * MFW.UVGT;

    public LBG AZQT => VBQT.YQUT;

    public CWG WVGT => VBQT.WVGT;

    public UWG SQUT => VBQT.SQUT;

    public double OWB => DDGT.OWB;

    [SFL("ISO 6336:2006 Mesh Stiffness", "c<sub>&gamma;</sub>", MeasurementType.StiffnessPerUnitFaceWidth)]
    [Description("Mean value of mesh stiffness per unit face width in the transverse plane. Calculated according to ISO 6336-1:2006.")]
    public override double IVV => VBQT.YQUT.GTMT(true, true);

    [SFL("ISO 6336:2006 Mesh Stiffness Across Face Width", MeasurementType.Stiffness)]
    [Description("Mean value of the total mesh stiffness across the face width in the transverse plane. Calculated according to ISO 6336-1:2006.")]
    public double IZQT => IVV * MFW.UVGT;

    public double PZQT => YXQT.Max;

    [SFL("Strip Loads Minimum", MeasurementType.Force)]
    public double NZQT => YXQT.Min;

    [SFL("Strip Loads Maximum", MeasurementType.Force)]
    public double OZQT => YXQT.Max;

    /// <summary>
    /// Divides the spread of the strip loads by their largest strip load.
    /// </summary>
    [SFL("Strip Loads Deviation", MeasurementType.DimensionlessRatio)]
    public double RTB => YXQT.Spread / YXQT.Max;

    [SFL("Theoretical Total Contact Ratio", MeasurementType.DimensionlessRatio)]
    public double VZQT => MFW.JDDT;

    [SFL("Misalignment", MeasurementType.Angle)]
    public double LZQT => DDGT.UDRT;


    public double WZQT(double s) => DDGT.WZQT(s);


    [SFL("Calculated Face Load Factor (Contact)", "K<sub>H&beta;</sub>", MeasurementType.DimensionlessRatio)]
    public double MCDT => Cache.LT<double>("FaceLoadFactor", () => ((IJG)QCQT).KG(ITGT.MFW, out _, false));

    [SFL("Maximum Edge Pressure", MeasurementType.Pressure)]
    public double YZQT
    {
        get
        {
            double resultMax = double.NegativeInfinity;
            foreach (FDU loadDistribution in CZQT)
            {
                foreach (PDU contactLine in loadDistribution.SPQT.Cast<PDU>())
                {
                    double[] stresses = contactLine.KVQT(ContactResultType.MaxPressure);

                    // Only the first and last entries of each contact line, its two edges, are
                    // taken, even when they have no contact. With no contact lines at all, the
                    // result stays at negative infinity.
                    for (int k = 0; k < stresses.Length; k++)
                        if (k == 0 || k == stresses.Length - 1)
                            if (resultMax < stresses[k])
                                resultMax = stresses[k];
                }
            }

            return resultMax;
        }
    }


    /// <summary>
    /// Rotates the strip list so it starts at TPQT; with AVV 5 and TPQT 2 the order is 2, 3, 4, 0,
    /// 1. The != loops need TPQT to lie between 0 and AVV.
    /// </summary>
    public List<FDU> BZQT
    {
        get
        {
            List<FDU> others = new List<FDU>();
            List<FDU> strips = CZQT;
            int firstPointIndex = TPQT;
            for (int i = firstPointIndex; i != AVV; i++) others.Add(strips[i]);
            for (int i = 0; i != firstPointIndex; i++) others.Add(strips[i]);
            return others;
        }
    }

    public override GFV[] NVV(JCU gear)
    {
        // Returns the same two values whatever gear is passed.
        return [SCV.SD, YDM.LYY.UGV];
    }

    protected override CJG VVV()
    {
        return new IJG(UAQT(), MFW, 1, false);
    }

    /// <summary>
    /// The id and name group is always yielded. Root stress is added only with AXQT, and bending
    /// coefficients are added only when the analysis MFW is also an SDM.
    /// </summary>
    protected override IEnumerable<UVL> ULV()
    {
        yield return UVL.IdAndNameGroup;

        if (AXQT)
        {
            yield return UVL.RootNormalStress;

            if (QTGT.MFW is SDM)
            {
                yield return UVL.BendingCoefficients;
            }
        }
    }

    /// <summary>
    /// Does nothing unless DDGT.ZTRT and JDGT are both true; all writes go to the SDU passed in,
    /// not to DDGT. The face load factor is written only when QTGT.OVQT is false. With AXQT and
    /// OVQT, each tooth's LNQT runs instead. Root stresses are written only under the XJUT setting,
    /// and for each gear only when that gear's flag (RAQT or KAQT) is set.
    /// </summary>
    public void ZZQT(SDU mesh)
    {
        if (DDGT.ZTRT && JDGT)
        {
            // The default member of the enum is used both to look up stresses and in the label
            // text.
            StressResultsType stressResultsType = default;
            CylindricalDataSource dataSource = AXQT ? CylindricalDataSource.AdvancedLTCA : CylindricalDataSource.LTCA;

            if (AXQT && QTGT.OVQT) foreach (RTU tooth in VXQT) tooth.LNQT(true, true);

            if (!QTGT.OVQT)
            {
                mesh.WKUT = true;
                mesh.TRV = dataSource;
                mesh.BKUT = MCDT;
            }

            if (PLG.LYY.XJUT)
            {
                mesh.QCUT = SRGT;
                mesh.RCUT = true;
                mesh.KCUT = dataSource;

                if (RAQT)
                {
                    // The absolute value is stored, so the sign of the looked-up stress is
                    // dropped.
                    mesh.PGRT = Math.Abs(YIQT.LT(ITGT.MFW, PXQT, stressResultsType));
                    mesh.OGRT = JMV.ZT(dataSource) + " (" + JMV.ZT(stressResultsType) + " in Tension)";
                    mesh.NGRT = true;
                }

                if (KAQT)
                {
                    mesh.VGRT = Math.Abs(YIQT.LT(PTGT.MFW, PXQT, stressResultsType));
                    mesh.WGRT = JMV.ZT(dataSource) + " (" + JMV.ZT(stressResultsType) + " in Tension)";
                    mesh.LGRT = true;
                }
            }

            mesh.OCUT = dataSource;
            mesh.VCUT = MinimumResult(ContactResultType.MinimumFilmThickness);
            mesh.LCUT = MaximumResult(ContactResultType.ContactTemperature);
        }
    }

    /// <summary>
    /// Takes each contact line's smallest value, then the smallest of those; LINQ Min throws on an
    /// empty sequence. MaximumResult mirrors this with Max.
    /// </summary>
    private double MinimumResult(ContactResultType dataType)
    {
        return UAQT().Min(ct => ct.KVQT(dataType).Min());
    }

    private double MaximumResult(ContactResultType dataType)
    {
        return UAQT().Max(ct => ct.KVQT(dataType).Max());
    }

    [SFL("Mean TE", MeasurementType.Angle)]
    public override double RLV => base.RLV;

    [SFL("Peak-To-Peak TE", MeasurementType.Angle)]
    public override double ELV => base.ELV;

    [SFL("Utilization Force Per Unit Length Cutoff Value", MeasurementType.Force)]
    [Description("This is Force per unit length below which a particular contact point is considered not in contact. Equal to the Face Utilization" +
                 " Load Cutoff Parameter multiplied by the maximum force per unit length. Not used in the load distribution calculation. Used in " +
                 "the post calculation to calculate utilization of the of potential contact area.")]
    public double TSQT => QTGT.MFW.YQFT.NKXT * WXQT;


    [Description("The total possible area lies between the nominal SAP and EAP across the effective face width.")]
    [SFL("Percentage of Potential Contact Area Loaded", MeasurementType.Percentage)]
    public double GSQT => HAQT(ITGT.MFW, 0, false);

    [Description("The total possible area lies between the nominal SAP and EAP across the effective face width.")]
    [SFL("Percentage of Potential Contact Area Utilized", MeasurementType.Percentage)]
    public double DSQT => HAQT(ITGT.MFW, TSQT, false);

    [Description("The total possible length is across the effective face width. For each face width location if any point in the profile direction has" +
                 " a load greater than the Utilization Force Per Unit Length Cutoff Value then that face width is considered utilized.")]
    [SFL("Percentage of Effective Face Width Utilized", MeasurementType.Percentage)]
    public double USQT => TAQT(ITGT.MFW, TSQT, false);


    [Description("The total length is between the nominal SAP and EAP. For each profile location if any point in the face width direction has a load greater than the Utilization Force Per Unit Length Cutoff Value then that profile location is considered utilized.")]
    [SFL("Percentage of Effective Profile Utilized", MeasurementType.Percentage)]
    public double MSQT => GAQT(ITGT.MFW, TSQT, false);


    /// <summary>
    /// The base checks run first. For AXQT without MZQT, UPQT runs, and DPQT also runs when UUGT
    /// exists. When JDGT holds, BLFT for each gear at the peak-pressure point decides whether that
    /// gear gets the positive sliding warning.
    /// </summary>
    protected override void updateStatus(HAL status)
    {
        base.updateStatus(status);

        if (AXQT && !MZQT)
        {
            UPQT(status);
            if (UUGT != null) DPQT(status);
        }

        if (JDGT)
        {
            double aEtaA = ITGT.MFW.BLFT(MFW, JSQT.GYQT.OXV);
            double aEtaB = PTGT.MFW.BLFT(MFW, JSQT.DYQT.OXV);

            if (aEtaA > 0) PXL.QT(status, PositiveSlidingWarning, ITGT.Name);

            if (aEtaB > 0) PXL.QT(status, PositiveSlidingWarning, PTGT.Name);
        }
    }

    /// <summary>
    /// Lazily walks every FDU, each of its contact lines and each of their points, casting as it
    /// goes.
    /// </summary>
    public IEnumerable<NGU> ESQT
    {
        get
        {
            foreach (FDU stp in CZQT)
                foreach (PDU pt in stp.SPQT.Cast<PDU>())
                    foreach (NGU point in pt.EOQT.Cast<NGU>())
                        yield return point;
        }
    }

    [ExpandableProperty("Point with Maximum Contact Pressure")]
    [Browsable(false)]
    public NGU JSQT => VUV.MT<NGU, double>(ESQT, point => point.SOV(ContactResultType.MaxPressure));

    /// <summary>
    /// Averages the FAQT positions; LINQ Average throws if the list is empty.
    /// </summary>
    public double QSQT => FAQT().Average();

    /// <summary>
    /// Inherited entries come first and BXQT is always added; the remaining results are added only
    /// when JDGT is false.
    /// </summary>
    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
        get
        {
            foreach (Expression<GXL> property in base.invalidReportableProperties)
                yield return property;
            yield return () => BXQT;
            if (JDGT) yield break;
            yield return () => OZQT;
            yield return () => NZQT;
            yield return () => RTB;
            yield return () => MCDT;
            yield return () => WXQT;
            yield return () => LXQT;
            yield return () => GSQT;
            yield return () => YZQT;
            yield return () => TSQT;
            yield return () => USQT;
            yield return () => MSQT;
            yield return () => DSQT;
            yield return () => LZQT;
            yield return () => JSQT;
        }
    }


    /// <summary>
    /// Builds contact points on the chosen gear at its JBFT and at the given position, then
    /// combines them with JZP.NG, which takes both by ref.
    /// </summary>
    public double RSQT(double side, bool useGearA)
    {
        DZU gear = useGearA ? ITGT.MFW : PTGT.MFW;
        QZP profileAngleMM = ContactPointAt(gear, gear.JBFT);
        QZP sideMM = ContactPointAt(gear, side);
        return JZP.NG(ref profileAngleMM, ref sideMM);
    }

    /// <summary>
    /// Uses rotation 0 with the given position and the mesh's OBQT flank.
    /// </summary>
    private QZP ContactPointAt(DZU gear, double position)
    {
        return gear.AZFT(MFW, new UZP(0, position), OBQT);
    }

    /// <summary>
    /// Joins the two names, for example "A" and "B" give "A in B".
    /// </summary>
    public string CHV => Name + " in " + DDGT.QTGT.Name;

    /// <summary>
    /// Returns 1 when DDGT.QDRT.OOXT is false. Under the ISO 6336 1996/2006 method it multiplies
    /// two WVGT factors; under any other method it multiplies three LQUT factors.
    /// </summary>
    private double RatingFactorForTorqueScaling()
    {
        if (!DDGT.QDRT.OOXT) return 1;
        if (PLG.LYY.MJUT == CylindricalGearRatingMethods.ISO_6336_1996_2006)
        {
            return VBQT.WVGT.YBDT * VBQT.WVGT.PUV;
        }

        return VBQT.LQUT.VXTT * VBQT.LQUT.PUV * VBQT.LQUT.YJMT;
    }

    private double ToFaceWidthFraction(double position) => position / MFW.UVGT;
}
