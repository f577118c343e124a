/*
 * Builds the finite element model of a cylindrical gear's teeth for stress analysis, and writes a
 * script that moves flank nodes by a modification. The central tooth's 2D mesh is rotated by the
 * angular pitch once per modelled tooth, and each copy is joined to its neighbour. A rim mesh
 * covers the arc that the modelled teeth leave when there are fewer of them than MFW.SYO. PD turns
 * the 2D mesh into a BIN. When OPRT is set, a separate web mesh is joined to the gear mesh at
 * nodes tagged 21 and 22. The 2D meshes, the web builder and the section model are kept in QUM
 * under fixed names. After KART analyses FlankA, each stress node's results are mirrored onto the
 * other flank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CALLEMEX.Gears;
using CALLEMEX.Gears.FEModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// This class contains a version of the gear teeth finite element model used for stress analysis
    ///  </summary>
    [Description("Cylindrical Gear FE Model")]
    public sealed class WRU : PQU
    {
        /// <summary>
        /// Read and written through ANRT; when true, QZV returns TNRT ahead of every other rule.
        /// </summary>
        private bool useSpecifiedInnerRadius = false;
        /// <summary>
        /// Used by QZV only while useSpecifiedInnerRadius is true; it has no default, so it reads 0
        /// until TNRT is set.
        /// </summary>
        private double specifiedInnerRadius;
        /// <summary>
        /// Added to the status by updateStatus when the configuration status reports EHGT.
        /// </summary>
        private static readonly TranslatableString0Parameters manufacturingConfigurationErrorStatus = (TranslatableString0Parameters)"Manufacturing configuration has errors.  Please correct your design.";
        /// <summary>
        /// Thrown by IZV in the same configuration case that updateStatus reports with the status
        /// text above.
        /// </summary>
        private static readonly TranslatableString0Parameters manufacturingConfigurationErrorMessage = (TranslatableString0Parameters)"Cannot create FE Model for manufacturing configuration with errors.  Please correct your design.";
        /// <summary>
        /// The stored choice defaults to true, but OPRT still reports false whenever the gear
        /// cannot take a web.
        /// </summary>
        [BJV("UseSpecifiedWeb")]
        private bool useSpecifiedWeb = true;
        /// <summary>
        /// Defaults to AverageThickness, and WHV resets it to that value when the XML has no
        /// matching attribute.
        /// </summary>
        [BJV("TolerancedMetalMeasurement")]
        private Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements tolerancedMetalMeasurement = Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness;

        public new GroundingLocationForComplianceMinusComplianceWithGrounded XXRT { get; set; }

        /// <summary>
        /// Created on first use of MUM with this model passed in, and then reused for the rest of
        /// the model's life.
        /// </summary>
        private EQU meshingElementOptions;

        /// <summary>Element counts of this gear's mesh, linked to this model.</summary>
        public EQU MUM => meshingElementOptions ?? (meshingElementOptions = new EQU(this));

        /// <summary>Meshes and builders of this model, built once by name.</summary>
        private readonly MGV<string, object> QUM = new MGV<string, object>();

        /// <summary>Whether an FE script is being built (set by DPRT while it runs).</summary>
        public bool TXRT { get; set; }

        /// <summary>
        /// Both arguments go to the base constructor; MFW and QTGT later read them back through
        /// casts to DZU and RKU.
        /// </summary>
        public WRU(DZU P, RKU TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// Loads and imports the xml data doc into this object.
        /// </summary>
        public WRU(System.Xml.XmlElement P, DZU TT, RKU GT)
          : base(P, TT, GT)
        {
            // Runs this class's attribute handling on the same element after the base constructor
            // has run.
            WHV(P);
        }

        public override void WHV(System.Xml.XmlElement P)
        {
            // The base reads the shared attributes first, and the checks below only patch what is
            // absent or specific to this class.
            base.WHV(P);
            // When an older element has no UseSpecifiedWeb attribute, the web element option is
            // marked not overridden.
            if (!P.HasAttribute("UseSpecifiedWeb"))
            {
                MUM.YKRT.Overridden = false;
            }
            if (!P.HasAttribute("TolerancedMetalMeasurement"))
            {
                // Reset explicitly so that a missing attribute does not leave any value that the
                // base read may have set.
                tolerancedMetalMeasurement = Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness;
            }
            if (P.HasAttribute("NumberOfElementsForWeb"))
            {
                // Web and rim element counts are read as Overridable values only when present;
                // otherwise the values in MUM stay as they are.
                MUM.HCRT = HRV.ReadAttribute<CALLEMEX.Utility.Property.Overridable<Int32>>(P, "NumberOfElementsForWeb");
            }
            if (P.HasAttribute("NumberOfElementsForRim"))
            {
                MUM.DCRT = HRV.ReadAttribute<CALLEMEX.Utility.Property.Overridable<Int32>>(P, "NumberOfElementsForRim");
            }
        }

        /// <summary>
        /// The web is usable only when MFW.GOFT holds and VPRT is false; in any other case this
        /// reads false, whatever is stored.
        /// </summary>
        [SFL("Use Specified Web?", new UVL[] { })]
        public Boolean OPRT
        {
            get
            {
                if (!MFW.GOFT || VPRT)
                {
                    return false;
                }
                return useSpecifiedWeb;
            }
            set
            {
                // LTV runs only on a real change, so setting the same value again triggers
                // nothing.
                if (useSpecifiedWeb != value)
                {
                    useSpecifiedWeb = value;
                    LTV();
                }
            }
        }

        /// <summary>
        /// The base's web flag follows OPRT, so it also turns false when the web is not possible.
        /// </summary>
        public override bool BZV
        {
            get
            {
                return OPRT;
            }
        }

        /// <summary>
        /// True when AOFT - VOFT is below 5% of UBO. For example, AOFT 50, VOFT 48 and UBO 50 give
        /// 2 &lt; 2.5, so this is true, and OPRT then reads false.
        /// </summary>
        internal bool VPRT
        {
            get
            {
                return (MFW.AOFT - MFW.VOFT < MFW.UBO * 0.05);
            }
        }

        /// <summary>
        /// Weights a node by where its PSDT falls between VUV.DG(YPRT) and VUV.WT(YPRT). With n = 1
        /// - (PSDT - DG)/(WT - DG), the weight is sin(nπ - π/2)/2 + 0.5, which runs smoothly from 0
        /// at n = 0 to 1 at n = 1, and is 0.5 at n = 0.5.
        /// </summary>
        protected override double LZV(FHU P)
        {
            // When QTGT.USV holds, every node gets weight 1 and the roll position is ignored.
            if (QTGT.USV)
            {
                return 1;
            }
            // The cast assumes every node passed in is a YGU; any other node type gives null and
            // then fails on PSDT.
            YGU node = P as YGU;
            Double normalizedRollDistance = 1d - (node.PSDT - VUV.DG(YPRT)) / (VUV.WT(YPRT) - VUV.DG(YPRT));
            Double weight = Math.Sin(normalizedRollDistance * Math.PI - Math.PI / 2) / 2 + 0.5;
            return weight;
        }

        /// <summary>
        /// Web element count, stored as HCRT on the shared MUM options.
        /// </summary>
        public Overridable<System.Int32> LPRT
        {
            get
            {
                return MUM.HCRT;
            }
            set
            {
                MUM.HCRT = value;
            }
        }

        /// <summary>Rim elements: the element options' count, which the user may override.</summary>
        public override Overridable<System.Int32> FFRT => MUM.DCRT;

        /// <summary>
        /// Rim element count; reads the same MUM.DCRT as FFRT but also allows it to be set.
        /// </summary>
        public Overridable<System.Int32> WPRT
        {
            get
            {
                return MUM.DCRT;
            }
            set
            {
                MUM.DCRT = value;
            }
        }

        /// <summary>
        /// Gives the number of web elements along UZV by scaling UZV by UOFT / JRV. For example,
        /// UOFT 10, JRV 40 and UZV 20 give 5. The count is capped at UZV - ZZV(); with ZZV() = 18
        /// it becomes 2.
        /// </summary>
        public override int SZV()
        {
            if (OPRT)
            {
                Int32 webElementCount = (int)Math.Round(MFW.UOFT / MFW.JRV * UZV, 0);
                // A result that rounds to 0 is raised to 1 so that a nonzero UOFT still gets an
                // element; only UOFT = 0 gives 0.
                if (webElementCount == 0)
                {
                    if (MFW.UOFT == 0)
                    {
                        return 0;
                    }
                    return 1;
                }
                if (webElementCount > UZV - ZZV()) 
                {
                    return UZV - ZZV();
                }
                return webElementCount;
            }
            return 0;
        }

        /// <summary>
        /// Reads UNRT, which is null when OPRT is false; every caller in this class reaches it only
        /// inside an OPRT branch.
        /// </summary>
        public override int ZZV()
        {
            return UNRT.FT();
        }

        /// <summary>
        /// True either when the manufacturing configuration status reports EHGT or when the rim
        /// element count WPRT resolves to 0.
        /// </summary>
        public override Boolean HSV
        {
            get
            {
                if (QTGT.CORT)
                {
                    if (QTGT.FORT.LPFT.Status.EHGT)
                    {
                        return true;
                    }
                }
                return (Overridable<Int32>.TGUG(WPRT) == 0);
            }
        }

        protected override void YGO(System.Xml.XmlElement P)
        {
            base.YGO(P);
            // Writes the MaterialRatingType attribute after the base has written its own
            // attributes.
            HRV.NT(P, "MaterialRatingType", PLG.LYY.MJUT);
        }

        public new DZU MFW
        {
            get
            {
                return (DZU)base.MFW;
            }
        }

        public new RKU QTGT
        {
            get
            {
                return (RKU)base.QTGT;
            }
        }

        /// <summary>
        /// Runs the base checks, then refuses to go on when the manufacturing configuration reports
        /// errors.
        /// </summary>
        public override void IZV()
        {
            base.IZV();
            if (QTGT.CORT)
            {
                if (QTGT.FORT.LPFT.Status.EHGT)
                {
                    throw new GearAnalysisException(manufacturingConfigurationErrorMessage.ToString());
                }
            }
        }

        public override EZP JZV(Double P, Double TT, GearFlanks GT)
        {
            // Hands MFW, both values and the flank, converted by RRG.DT, to CGM.TU.
            return CGM.TU(MFW, P, TT, RRG.DT(GT));
        }

        /// <summary>
        /// Builds a new PRU array from base.VFRT on every read, so callers that loop over it read
        /// it again on each access.
        /// </summary>
        public PRU[] VFRT
        {
            get
            {
                PRU[] teeth = new PRU[base.VFRT.Length];
                for (Int32 i = 0; i < base.VFRT.Length; i++)
                {
                    teeth[i] = (PRU)base.VFRT[i];
                }
                return teeth;
            }
        }

        /// <summary>
        /// Roll distances of the central tooth profile, kept in Cache under "RollDistances" after
        /// the first calculation. The point count matches the element order: DZV 10 gives 11 points
        /// for Quadratic and 21 for Linear.
        /// </summary>
        public List<double> YPRT
        {
            get
            {
                List<double> rollDistances;
                if (!Cache.FT("RollDistances", out rollDistances))
                {
                    Int32 pointCount = (QSV == ElementOrder.Quadratic) ? DZV + 1 : 2 * DZV + 1;
                    List<double> calculatedRollDistances = CalculateRollDistances(pointCount);
                    Cache["RollDistances"] = rollDistances = calculatedRollDistances;
                }
                return rollDistances;
            }
        }

        /// <summary>
        /// Samples the central tooth's main profile at P grid positions between the XEY values of
        /// ER and JR, then converts each point to a roll distance with CGM.MD.
        /// </summary>
        private List<Double> CalculateRollDistances(Int32 P)
        {
            List<Double> rollDistances = new List<Double>();
            Proflare rootGeometry = CentralTooth.GD;
            // When GSM.XC holds for the root geometry against null, an empty list is returned;
            // CalculateContactLineLength checks for this case.
            if (GSM.XC(rootGeometry, null))
            {
                return rollDistances;
            }
            GSM profile = rootGeometry.MainProfile;
            UZP PointAtParameter(Double parameter) { return profile.VQ(profile.BD(parameter)); }
            UZP startPoint = profile.ER;
            IEnumerable<Double> parameters = new DoubleRange(startPoint.XEY, profile.JR.XEY).GriddedValues(P - 1, false);
            IEnumerable<UZP> profilePoints = parameters.Select(PointAtParameter);
            CEN points = new CEN();
            foreach (UZP item in profilePoints)
            {
                // When MFW.AGY is set, each point first passes through HZP.PT with MFW.WYRT, and
                // the list then gets an extra INUG step after VPUG.
                points.FGO((MFW.AGY) ? HZP.PT(item, MFW.WYRT) : item);
            }
            points.VPUG();
            if (MFW.AGY)
            {
                points.INUG();
            }
            foreach (UZP point in points)
            {
                Double rollDistance = CGM.MD(MFW, point.XEY);
                rollDistances.Add(rollDistance);
            }
            return rollDistances;
        }

        /// <summary>
        /// Range from 0 to MFW.JRV; CalculateContactLineLength passes it to the contact line.
        /// </summary>
        public DoubleRange ZPRT
        {
            get
            {
                DoubleRange range = new DoubleRange(0, MFW.JRV);
                return range;
            }
        }

        private PRU LeftTooth
        {
            get { return (PRU)base.LFRT; }
        }

        private PRU RightTooth
        {
            get { return (PRU)base.WFRT; }
        }

        /// <summary>
        /// The tooth whose meshes, root nodes and profile feed the 2D meshes, the roll distances
        /// and SPRT.
        /// </summary>
        private PRU CentralTooth
        {
            get
            {
                return (PRU)base.BFRT;
            }
        }

        public Proflare SPRT
        {
            get
            {
                return CentralTooth.DD;
            }
        }

        /// <summary>
        /// Takes both diameters from the central tooth's YG when QTGT.CORT holds, and from MFW
        /// otherwise, then passes them with the PFRT value to YZU.CT.
        /// </summary>
        public Double HNRT
        {
            get
            {
                Double firstDiameter;
                Double secondDiameter;
                if (QTGT.CORT)
                {
                    firstDiameter = CentralTooth.YG.OUQT;
                    secondDiameter = CentralTooth.YG.QWO;
                }
                else
                {
                    firstDiameter = MFW.TWO;
                    secondDiameter = MFW.QWO;
                }
                return YZU.CT(MFW, firstDiameter, secondDiameter, OverridableBase<Double>.TGUG(PFRT));
            }
        }

        public Double TNRT
        {
            get
            {
                return specifiedInnerRadius;
            }
            set
            {
                specifiedInnerRadius = value;
            }
        }

        /// <summary>
        /// Picks the inner radius in this order: the user's TNRT when ANRT is set; -1.2 × TWO when
        /// MFW.AGY is set; with a web, the larger of AOFT/2 and VOFT; otherwise AOFT/2. For
        /// example, AOFT 60 and VOFT 35 with a web give 35.
        /// </summary>
        public override Double QZV()
        {
            if (ANRT)
            {
                return TNRT;
            }
            if (MFW.AGY)
            {
                return -MFW.TWO * 1.20;
            }
            if (OPRT)
            {
                return Math.Max(MFW.AOFT / 2, MFW.VOFT);
            }
            return MFW.AOFT / 2;
        }

        /// <summary>
        /// After the base check, a web model rejects any P above AOFT - 0.05 × UBO. For example,
        /// AOFT 60 and UBO 40 allow up to 58.
        /// </summary>
        protected override void EZV(Double P)
        {
            base.EZV(P);
            if (OPRT)
            {
                Double maximumRadius = MFW.AOFT - MFW.UBO * 0.05;
                if (maximumRadius < P)
                {
                    throw new ArgumentException(PQU.HUM.Format(SCV.SD.TEQG(maximumRadius)));
                }
            }
        }

        /// <summary>
        /// Creates SFRT teeth with indices centred on 0 through integer division. SFRT 5 gives
        /// -2..2, and SFRT 4 gives -2..1.
        /// </summary>
        protected override QQU[] RZV()
        {
            Int32 teethCount = SFRT;
            QQU[] teeth = new QQU[teethCount];
            for (Int32 i = 0; i < teeth.Length; i++)
            {
                teeth[i] = new PRU(this, i - SFRT / 2);
            }
            return teeth;
        }

        /// <summary>
        /// Without a web, the whole 2D gear mesh goes through PD with UZV and JRV. With a web,
        /// CreateMeshWithWeb joins separate gear and web parts. Both results get the material SDV
        /// and the name GXRT.
        /// </summary>
        protected override BIN CZV(TaskProgress P)
        {
            BIN mesh;
            if (!OPRT)
            {
                HPN mesh2D = DNRT(P);
                mesh = mesh2D.PD(UZV, EZP.ZVOT, MFW.JRV, EZP.ZVOT, MFW.GHKT);
            }
            else
            {
                mesh = CreateMeshWithWeb(P);
            }
            mesh.PT = MFW.SDV;
            mesh.AT.KG = GXRT;
            return mesh;
        }

        /// <summary>
        /// Web-model 2D mesh, made from the central tooth's TD mesh and RD root nodes and stored as
        /// "WebMesh2D". A null progress is replaced before any use.
        /// </summary>
        internal HPN GNRT(TaskProgress P = null)
        {
            return QUM.LT("WebMesh2D", () =>
            {
                if (P == null)
                {
                    P = TaskProgress.NullTaskProgress;
                }

                HPN toothMesh = CentralTooth.TD(P);
                NNN rootNodes = CentralTooth.RD;
                return CreateTeethMesh(P, toothMesh, rootNodes);
            }
            );
        }

        /// <summary>
        /// The plane strain model of the gear's section (DNRT) in its material, on which its
        /// tooth stresses are analysed; made once.
        /// </summary>
        public THO UTRT => QUM.LT<THO>("SectionModel", () => new THO(DNRT(), MFW.SDV));

        /// <summary>
        /// Gear 2D mesh, made from the central tooth's HD mesh and KD root nodes and stored as
        /// "GearMesh2D". DNRT and GNRT therefore share CreateTeethMesh but start from different
        /// tooth meshes.
        /// </summary>
        public HPN DNRT(TaskProgress P = null)
        {
            return QUM.LT<HPN>("GearMesh2D",
              () => CreateGearMesh2D(P ?? TaskProgress.NullTaskProgress));
        }

        /// <summary>
        /// Web builder stored as "Builder"; CreateWebMeshBuilder returns null for it when OPRT is
        /// false.
        /// </summary>
        public ARU UNRT
        {
            get
            {
                return QUM.LT<ARU>("Builder", CreateWebMeshBuilder);
            }
        }

        /// <summary>
        /// Turns the gear and web 2D meshes into BIN meshes with the builder's values. When UNRT.KT
        /// is positive, the web is moved along the Z direction by KT. The gear nodes tagged 21 are
        /// then joined with the web nodes tagged 22.
        /// </summary>
        private BIN CreateMeshWithWeb(TaskProgress P)
        {
            HPN gearMesh2D = DNRT(P);
            BIN gearMesh = gearMesh2D.PD(EZP.ZVOT, UNRT.JT, EZP.ZVOT, MFW.GHKT);
            HPN webMesh2D = GNRT(P);
            BIN webMesh = webMesh2D.PD(EZP.ZVOT, UNRT.QT, EZP.ZVOT, UNRT.RT);
            if (UNRT.KT > 0)
            {
                webMesh.OT(UNRT.CT, EZP.ZVOT, new EZP(0, 0, UNRT.KT));
            }

            var gearNodesToMerge = gearMesh.AT.Where(x => (x.REMG.Contains(21))).ToList();
            var webNodesToMerge = webMesh.AT.Where(x => (x.REMG.Contains(22))).ToList();
            gearMesh.CT(webMesh, gearNodesToMerge, false, webNodesToMerge);
            return gearMesh;
        }

        /// <summary>
        /// Same PD call as the no-web case of CZV, but starting from the MXRT 2D mesh.
        /// </summary>
        protected override BIN FZV(CALLEMEX.MastaAPIUtility.TaskProgress P)
        {
            HPN mesh2D = MXRT(P);
            int radialCount = UZV;
            BIN mesh = mesh2D.PD(radialCount, EZP.ZVOT, MFW.JRV, EZP.ZVOT, MFW.GHKT);
            return mesh;
        }

        protected override HPN KZV(TaskProgress P, Boolean TT)
        {
            return CentralTooth.ZG(P, TT);
        }

        protected HPN CreateGearMesh2D(TaskProgress P)
        {
            HPN toothMesh = CentralTooth.HD(P);
            NNN rootNodes = CentralTooth.KD;
            return CreateTeethMesh(P, toothMesh, rootNodes);
        }

        /// <summary>
        /// Rotates the tooth mesh TT by each tooth's RT × pitch and adds it to one mesh. From the
        /// second tooth on, the previous tooth's nodes are passed to CT. The tooth at index SYO - 1
        /// also gets the first tooth's nodes, which closes a full ring.
        /// </summary>
        private HPN CreateTeethMesh(TaskProgress P, HPN TT, NNN GT)
        {
            HPN teethMesh = new HPN();
            TaskProgress progress = P.CreateNewTask("Creating Teeth", VFRT.Length, true, false, false);
            Double angularPitch = MFW.YYRT;
            {
                HPN previousToothMesh = TT;
                Int32 toothIndex = 0;
                HPN firstToothMesh = null;
                foreach (PRU tooth in VFRT)
                {
                    // An aborting task skips the rest of the mesh work but still counts progress,
                    // so the count stays consistent.
                    if (!progress.IsAborting)
                    {
                        Double rotationAngle = tooth.RT * angularPitch;
                        HPN toothMesh = TT.WD(rotationAngle, EZP.ZVOT);
                        if (toothIndex == 0)
                        {
                            teethMesh.CT(toothMesh, null, false, null);
                            firstToothMesh = toothMesh;
                        }
                        else
                        {
                            if (toothIndex == MFW.SYO - 1)
                            {
                                teethMesh.CT(toothMesh, (previousToothMesh.AT).Concat(firstToothMesh.AT).ToList(), true, null);
                            }
                            else
                            {
                                teethMesh.CT(toothMesh, previousToothMesh.AT, true, null);
                            }
                        }
                        previousToothMesh = toothMesh;
                        toothIndex++;
                    }
                    progress.IncrementProgress(1);
                }
            }
            // Fewer modelled teeth than MFW.SYO leave a gap, and a rim mesh built from the root
            // nodes GT fills it.
            if (VFRT.Length < MFW.SYO)
            {
                HPN rimMesh = CreateRimMesh(GT);
                teethMesh.CT(rimMesh, null, false, null);
            }
            progress.Complete();
            return teethMesh;
        }

        /// <summary>
        /// Builds one segment of elements between root nodes and a copy rotated by step = (2π -
        /// SFRT × pitch) / FFRT, then places FFRT copies around the gap. For example, a gap of 4
        /// rad with FFRT 8 gives segments 0.5 rad wide.
        /// </summary>
        private HPN CreateRimMesh(NNN P)
        {
            Double angularPitch = MFW.YYRT;
            HPN rimMesh = new HPN();
            HPN rimSegment = new HPN();
            for (Int32 i = 0; i < P.Count - 1; i++)
            {
                var startNode = new ENN(P[i].FAUG);
                var rotatedStartNode = new ENN();
                // Start nodes and their rotated copies get tag 21 and end nodes get tag 22;
                // CreateMeshWithWeb later selects nodes by these tags.
                startNode.REMG.Add(21);
                rotatedStartNode.REMG.Add(21);
                rotatedStartNode.FAUG = JZP.JT(startNode.FAUG, -(2 * Math.PI - SFRT * angularPitch) / OverridableBase<Int32>.TGUG(FFRT));
                Int32 endIndex;
                // For Quadratic the end node is the next root node. For Linear it is two along,
                // and the loop later skips one more index.
                endIndex = (QSV == ElementOrder.Quadratic) ? i + 1 : i + 2;

                var endNode = new ENN(P[endIndex].FAUG);
                endNode.REMG.Add(22);
                var rotatedEndNode = new ENN();
                rotatedEndNode.REMG.Add(22);
                rotatedEndNode.FAUG = JZP.JT(endNode.FAUG, -(2 * Math.PI - SFRT * angularPitch) / OverridableBase<Int32>.TGUG(FFRT));

                var ElementNode = new List<ENN>();
                // When MFW.AGY is set, the four corners are added in reverse order, starting from
                // the end node.
                if (!MFW.AGY)
                {
                    ElementNode.Add((startNode));
                    ElementNode.Add((rotatedStartNode));
                    ElementNode.Add((rotatedEndNode));
                    ElementNode.Add((endNode));
                    if (QSV == ElementOrder.Linear)
                    {
                        ElementNode.Add(HPN.BD(startNode, rotatedStartNode, 0.5d));
                        ElementNode.Add(HPN.ZD(rotatedStartNode, rotatedEndNode, 0.5d));
                        ElementNode.Add(HPN.BD(rotatedEndNode, endNode, 0.5d));
                        ElementNode.Add(HPN.ZD(endNode, startNode, 0.5d));
                    }
                }
                else
                {
                    ElementNode.Add(endNode);
                    ElementNode.Add(rotatedEndNode);
                    ElementNode.Add(rotatedStartNode);
                    ElementNode.Add(startNode);
                    if (QSV == ElementOrder.Linear)
                    {
                        ElementNode.Add(HPN.BD(endNode, rotatedEndNode, 0.5d));
                        ElementNode.Add(HPN.ZD(rotatedEndNode, rotatedStartNode, 0.5d));
                        ElementNode.Add(HPN.BD(rotatedStartNode, startNode, 0.5d));
                        ElementNode.Add(HPN.ZD(startNode, endNode, 0.5d));
                    }
                }
                // Places 4 to 7 of ElementNode are the Linear midpoints added at 0.5; they are
                // flagged QEMG.
                if (QSV == ElementOrder.Linear)
                {
                    for (Int32 J = 4; J != 8; J++)
                    {
                        ElementNode[J].QEMG = true;
                    }
                    i++;
                }
                OIN element = new OIN(ElementNode, QSV);
                rimSegment.ET(element);
            }
            for (Int32 i = 0; i != OverridableBase<Int32>.TGUG(FFRT); i++)
            {
                // Copy i is turned by i × step, plus one extra pitch YYRT when MFW.AGY is set, and
                // all copies are offset by -(SFRT - 1) / 2 pitches.
                Double rotationAngle = i * (2 * Math.PI - SFRT * angularPitch) / OverridableBase<Int32>.TGUG(FFRT);
                if (MFW.AGY)
                {
                    rotationAngle += MFW.YYRT;
                }
                HPN rotatedSegment = rimSegment.WD(-(SFRT - 1) / 2 * angularPitch - rotationAngle, EZP.ZVOT);
                rimMesh.CT(rotatedSegment, null, false, null);
            }
            return rimMesh;
        }

        /// <summary>
        /// Result of the configuration's RGGT for MFW.HYTT, cast to JKD; FNRT reads its VJET.
        /// </summary>
        public JKD YAET
        {
            get
            {
                return (JKD)QTGT.FORT.LPFT.RGGT(MFW.HYTT);
            }
        }

        /// <summary>
        /// Collects the non-null CEMG neighbours of each 2D node for which XBP.WG holds between
        /// JZP.YT of the node and half of the first tooth's FT. The web mesh is used when OPRT is
        /// set, and the gear mesh otherwise.
        /// </summary>
        protected override NNN XZV()
        {
            NNN boreNodes = new NNN();

            HPN mesh2D = OPRT ? GNRT() : DNRT();

            foreach (ENN node in mesh2D.AT)
            {
                if (XBP.WG(JZP.YT(node.FAUG), VFRT[0].FT / 2))
                {
                    IEnumerable<ENN> connectedNodes = node.CEMG.Where(x => x != null);
                    foreach (ENN item in connectedNodes)
                    {
                        boreNodes.ET(item);
                    }
                }
            }

            boreNodes.KG = GXRT + "BORE";
            return boreNodes;
        }

        /// <summary>
        /// For Quadratic, every index P gets the central tooth's CD nodes. For Linear, odd P gets
        /// (CD - 1)/2 + 1; for example, CD 9 gives 5.
        /// </summary>
        public override int NZV(int P)
        {
            Int32 nodeCount = CentralTooth.CD;
            if (QSV == ElementOrder.Quadratic)
            {
                return nodeCount;
            }
            else
            {
                if (P % 2 == 0)
                {
                    //then it's not at a mid point
                    return nodeCount;
                }
                else
                {
                    return (nodeCount - 1) / 2 + 1;
                }
            }
        }

        public override RHU GZV(System.Xml.XmlElement P)
        {
            return new WGU(this, P);
        }
        public override RHU GZV(KFV P, KFV TT, TaskProgress GT)
        {
            return new WGU(this, P, TT, GT);
        }

        /// <summary>
        /// ceil(JRV × 15 / (2 × contact line length × cos XSGT)), kept between 6 and 15. For
        /// example, JRV 20, length 10 and XSGT 0 give 15.
        /// </summary>
        public override int WZV()
        {
            return Math.Max(6, Math.Min(15, (int)Math.Ceiling(MFW.JRV * 15 / (CalculateContactLineLength() * 2 * Math.Cos(MFW.XSGT)))));
        }

        /// <summary>
        /// Box starting at (-width, |TSJT|, 0), with size width, EBFT - TSJT and JRV, where width
        /// is twice the ROXT value.
        /// </summary>
        public override PNM OZV
        {
            get
            {
                Double radialExtent = MFW.EBFT - MFW.TSJT;
                Double width = OverridableBase<Double>.TGUG(MFW.JSFT.WTXT.ROXT) * 2;
                QZP origin = new QZP(-width, Math.Abs(MFW.TSJT), 0);
                EZP size = new EZP(width, radialExtent, MFW.JRV);
                return new PNM(origin, size);
            }
        }

        /// <summary>
        /// TXRT stays true while the parts are appended and is reset before returning. UART is
        /// added only for a single flank, not for Worst. The node modifications from RNRT come
        /// last.
        /// </summary>
        public String DPRT(JQM P, HIN TT, GearFlanks GT, Boolean DT)
        {
            TXRT = DT;
            StringBuilder script = new StringBuilder();
            script.Append(FZN.QT);
            script.Append(JXRT.LT(TT));
            script.Append(GART().FG());
            if (GT != GearFlanks.Worst)
            {
                script.Append(UART(GT));
            }
            script.Append(HART);
            script.Append(ZXRT);
            script.Append(RNRT(P, TT));
            TXRT = false;
            return script.ToString();
        }

        /// <summary>
        /// Adds the VT of each HXRT entry, in order, to a node set created from IXRT, named
        /// "CentreLine".
        /// </summary>
        public override NNN PZV
        {
            get
            {
                NNN centreLine = new NNN(IXRT);
                centreLine.QT(HXRT[0].VT);
                for (Int32 i = 1; i < HXRT.Count; i++)
                {
                    centreLine.QT(HXRT[i].VT);
                }
                centreLine.KG = "CentreLine";
                return centreLine;
            }
        }

        /// <summary>
        /// For both flanks and every tooth, each flank node's roll distance and axial position,
        /// rounded to 13 places, give a modification from P.TZQT. The node is moved against its
        /// flank normal, rotated to the tooth's angle, by that amount in X and Y; Z is unchanged.
        /// </summary>
        public String RNRT(JQM P, HIN TT)
        {
            StringBuilder script = new StringBuilder();
            script.Append("/PREP7");
            script.Append(Environment.NewLine);
            Double scale = 1;
            List<CylindricalFlanks> flanks = new List<CylindricalFlanks>();
            flanks.Add(CylindricalFlanks.Left);
            flanks.Add(CylindricalFlanks.Right);
            foreach (CylindricalFlanks flank in flanks)
            {
                for (Int32 toothIndex = 0; toothIndex != VFRT.Length; toothIndex++)
                {
                    PRU tooth = VFRT[toothIndex];
                    NNN flankNodes = (flank == CylindricalFlanks.Left) ? tooth.WT : tooth.YT;
                    Boolean isLeftFlank = flank == CylindricalFlanks.Left;
                    foreach (ENN node in flankNodes)
                    {
                        // Rounding to 13 places removes tiny floating-point noise before the
                        // position is used to look up the modification.
                        Double axialPosition = Math.Round(node.FAUG.IOA, 13);
                        Double rollDistance = CGM.MD(MFW, JZP.YT(node.FAUG));
                        Double modification = P.TZQT(isLeftFlank, axialPosition, rollDistance);
                        EZP normal = CGM.SD(MFW, rollDistance, axialPosition, flank);
                        // The normal comes from the reference tooth, so it is turned by tooth RT ×
                        // YYRT to match this copy's rotation.
                        EZP rotatedNormal = normal.SYDG(EZP.ZVOT, tooth.RT * MFW.YYRT);
                        String line = "";
                        // The node, defined unmodified with its mesh, is modified (NMODIF) under its
                        // deck number.
                        line += "NMODIF,";
                        line += LJV.AG(16, node.DeckNumber) + ",";
                        line += LJV.AG(16, TT.IT.QXY(node.FAUG.QOA - scale * rotatedNormal.QOA * modification)) + ",";
                        line += LJV.AG(16, TT.IT.QXY(node.FAUG.ROA - scale * rotatedNormal.ROA * modification)) + ",";
                        line += LJV.AG(16, TT.IT.QXY(node.FAUG.IOA));
                        line += Environment.NewLine;
                        script.Append(line);
                    }
                }
            }
            script.Append("EPLOT");
            script.Append(Environment.NewLine);
            return script.ToString();
        }

        /// <summary>
        /// Length of a line at angle XSGT starting at the first roll distance, or the last one when
        /// MFW.AGY is set. The line is 1e11 long, and DJ gets ZPRT and the range of the two roll
        /// distances. Returns 0 when the profile gave no roll distances.
        /// </summary>
        private Double CalculateContactLineLength()
        {
            UZP direction = new UZP(Math.Cos(MFW.XSGT), Math.Sin(MFW.XSGT));
            List<Double> rollDistances = CalculateRollDistances(2);
            if (rollDistances.Count == 0)
            {
                return 0;
            }
            Double startRollDistance = MFW.AGY ? rollDistances[rollDistances.Count - 1] : rollDistances[0];
            UZP startPoint = new UZP(0, startRollDistance);
            UZP endPoint = UZP.FUCT(startPoint, UZP.SOIT(1e+11, direction));
            EBM line = new EBM(startPoint, endPoint);
            line.DJ(ZPRT, new DoubleRange(rollDistances));
            return line.BM;
        }

        /// <summary>
        /// Fills the matching node on the other flank from this node's two stress arrays. Row i
        /// takes row UZV - i, so with UZV 10 row 3 takes row 7, and the column order is reversed. A
        /// and B swap roles in the result.
        /// </summary>
        private void MirrorStressesToOtherFlank(YGU P)
        {
            if (P.LFQT == null || P.WFQT == null)
            {
                throw new InvalidOperationException("Stresses Not Ready for nodeOnFlankA");
            }

            WGU results = (WGU)EXQT;
            ODU flankResults = (ODU)results.UFQT(0);
            Vector6D[,] stressesA = P.LFQT;
            Vector6D[,] stressesB = P.WFQT;
            YGU mirroredNode = flankResults.IG(P);
            // The mirrored node's stress storage is prepared with XFQT and FFQT before its entries
            // are written.
            mirroredNode.XFQT();
            mirroredNode.FFQT();

            for (Int32 i = 0; i < stressesA.GetLength(0); i++)
            {
                Double axialPosition = NXRT[i, 0].FAUG.IOA;
                Int32 mirroredIndex = UZV - i;
                Double mirroredAxialPosition = NXRT[mirroredIndex, 0].FAUG.IOA;
                // Each stress is turned back by the mirrored row's helix angle, QZFT × axial
                // position, flipped by π about BVOT, then turned to this row's angle.
                Double mirroredRotation = MFW.QZFT * mirroredAxialPosition;
                Double rotation = MFW.QZFT * axialPosition;
                for (Int32 j = 0; j < stressesA.GetLength(1); j++)
                {
                    Int32 mirroredColumn = stressesA.GetLength(1) - 1 - j;
                    Vector6D stressB = stressesB[mirroredIndex, mirroredColumn];
                    Vector6D stressA = stressesA[mirroredIndex, mirroredColumn];
                    // Only entries whose B stress passes the VectorND.TRGT check against null are
                    // written; the others keep what the preparation left.
                    if (VectorND.TRGT(stressB, null))
                    {
                        Vector6D transformedB = stressB.JRUG(EZP.ZVOT, -mirroredRotation).JRUG(EZP.BVOT, Math.PI).JRUG(EZP.ZVOT, rotation);
                        Vector6D transformedA = stressA.JRUG(EZP.ZVOT, -mirroredRotation).JRUG(EZP.BVOT, Math.PI).JRUG(EZP.ZVOT, rotation);
                        mirroredNode.LFQT[i, j] = transformedB;
                        mirroredNode.WFQT[i, j] = transformedA;
                    }
                }
            }
        }

        public override void VZV(GearFlanks P, TaskProgress TT)
        {
            if (TT == null)
            {
                TT = TaskProgress.NullTaskProgress;
            }
            // The argument is replaced, so only FlankA is analysed; the other flank's results come
            // from MirrorStressesToOtherFlank.
            P = GearFlanks.FlankA; 
            KART(P, TT, QXRT.LTYT);
            if (!TT.IsAborting)
            {
                // With DoNotPerformAnalysis there are no results to mirror, and ZCQT and SCQT are
                // left as they were.
                if (RFRT.ILJG != CALLEMEXDevTools.VfxTools.VfxEnums.ActionWhenPerformingAnalysis.DoNotPerformAnalysis)
                {
                    foreach (YGU stressNode in EXQT.UFQT(0).DG(P).Cast<YGU>())
                    {
                        if (stressNode != null)
                        {
                            MirrorStressesToOtherFlank(stressNode);
                        }
                    }
                    ZCQT = true;
                    SCQT = true;
                }
            }
        }

        public override String AZV(GearFlanks P)
        {
            return AZV(RRG.DT(P));
        }

        /// <summary>
        /// Combines GXRT with the flank name, for example GXRT followed by "Left".
        /// </summary>
        public String AZV(CylindricalFlanks P)
        {
            return GXRT + P.ToString();
        }
        /// <summary>
        /// Adds to the base list: OPRT when a web is not possible, KFRT for Tiff2D usage, and FNRT
        /// when there is no manufacturing configuration.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                if (!this.MFW.GOFT ||
                  this.VPRT)
                {
                    yield return () => this.OPRT;
                }
                if (this.QTGT.NSV == Gears.FEModel.FEModelUsage.Tiff2D)
                {
                    yield return () => this.KFRT;
                }
                if (!this.QTGT.CORT)
                {
                    yield return () => this.FNRT;
                }
            }
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // With a web, the status checks UZV against the web count LPRT plus ZZV(), the same
            // minimum that the UZV setter enforces.
            if (OPRT)
            {
                // Mesh web radially
                PXL.P(status, this, me => me.UZV).NT(Overridable<Int32>.TGUG(LPRT) + ZZV(), 0);
            }

            if (QTGT.CORT)
            {
                if (QTGT.FORT.LPFT.Status.EHGT)
                {
                    PXL.ET(status, manufacturingConfigurationErrorStatus);
                }
            }
        }

        /// <summary>
        /// With a web, values below LPRT + ZZV() are rejected. For example, LPRT 4 and ZZV() 3
        /// reject 6 and accept 7.
        /// </summary>
        public override int UZV
        {
            get
            {
                return base.UZV;
            }
            set
            {
                if (OPRT)
                {
                    Int32 minimumCount = Overridable<Int32>.TGUG(LPRT) + ZZV();
                    if (value < minimumCount)
                    {
                        throw new System.ArgumentException("Specified value must greater than " + minimumCount);
                    }
                }
                base.UZV = value;
            }
        }

        /// <summary>
        /// Setting it raises onPropertyChanged, so both FNRT and direct writers notify listeners.
        /// </summary>
        internal Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements XNRT
        {
            get
            {
                return tolerancedMetalMeasurement;
            }
            set
            {
                tolerancedMetalMeasurement = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Options and the current selection come from OZU, depending on whether a configuration
        /// exists and YAET.VJET holds; the setter maps the selected text back with OZU.RT.
        /// </summary>
        [SFL("Thickness for Analyses", new UVL[] { })]
        public ListWithSelectedItem<string> FNRT
        {
            get
            {
                KKD configuration = QTGT.FORT.LPFT;
                bool flag = configuration != null && YAET.VJET;
                string selectedItem = OZU.JT(XNRT, flag);
                return new ListWithSelectedItem<string>(selectedItem, OZU.QT(flag));
            }
            set
            {
                XNRT = OZU.RT(value.SelectedItem);
            }
        }
        /// <summary>
        /// If true, then the value set in TNRT is used.
        /// </summary>
        public Boolean ANRT
        {
            get
            {
                return useSpecifiedInnerRadius;
            }
            set
            {
                useSpecifiedInnerRadius = value;
            }
        }

        /// <summary>
        /// Number of points along the web for the element order. For example, LPRT 4 gives 5 for
        /// Quadratic and 9 for Linear, the same rule YPRT uses with DZV.
        /// </summary>
        public Int32 INRT
        {
            get
            {
                if (QSV == ElementOrder.Quadratic)
                {
                    return Overridable<Int32>.TGUG(LPRT) + 1;
                }
                else
                {
                    return 2 * Overridable<Int32>.TGUG(LPRT) + 1;
                }
            }
        }

        /// <summary>
        /// Returns null without a web, so UNRT is null in that case and only OPRT paths read it.
        /// </summary>
        private ARU CreateWebMeshBuilder()
        {
            if (!OPRT)
            {
                return null;
            }
            return new ARU(this);
        }
    }
}
