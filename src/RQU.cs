using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    ///   <para>Represents a pair of gear meshed together in a gear mesh and the supporting finite element (FE) model for the analyses.</para>
    /// </summary>
    [Description("Gear Mesh FE Model")]
    public abstract class RQU : MKG
    {
        public const int FDM = 32;
        [BJV("NumberOfRollAngles")]
        private int XDM = 32;
        private bool ADM;
        private ENN IDM;
        private ENN PDM;
        private ENN NDM;
        private bool ODM;
        private double VDM;
        private YIN LDM;
        [BJV("NumberOfLoadStrips")]
        private int XWU = 30;

        protected RQU(CCU owner, WQU TT) : base(owner, TT)
        {
        }

        protected RQU(System.Xml.XmlElement element, CCU TT, CKG GT) : base(element, TT, GT)
        {
        }

        /// <summary>
        ///   <para>Extracts the mesh data and an XML document containing contact mesh load info from the current FEA data for the mesh.</para>
        /// </summary>
        /// <returns>
        ///   <para>A structure containing the mesh data.</para>
        /// </returns>
        public abstract YIN WBV();

        /// <summary>
        ///   <para>Gives the co-ordinates for the pilot node.</para>
        /// </summary>
        /// <returns>
        ///   <para>The pilot node co-ordinates.</para>
        /// </returns>
        public abstract QZP YBV();

        /// <summary>
        ///   <para>Gives the co-ordinates for the bearing node.</para>
        /// </summary>
        /// <returns>
        ///   <para>The bearing node co-ordinates.</para>
        /// </returns>
        public abstract QZP BBV();

        /// <summary>
        ///   <para>Gets the gear ratio between the wheel and pinion.</para>
        /// </summary>
        /// <returns>
        ///   <para>The gear ratio between the wheel and pinion.</para>
        /// </returns>
        public abstract int ZBV();

        /// <summary>
        ///   <para>Gives the helical rotation angle for the bearing node.</para>
        /// </summary>
        /// <returns>
        ///   <para>The helix angle in radians.</para>
        /// </returns>
        public abstract double SBV();

        public abstract double HZV();

        public abstract string TZV(CALLEMEX.Gears.GearFlanks flanks, CALLEMEX.Gears.GearFlanks TT);

        public PQU ECRT(JCU TT)
        {
            return ReferenceEquals(TT, ITGT.MFW) ? ITGT : PTGT;
        }

        public virtual void VBV()
        {
        }

        public PQU ITGT => (PQU) base.ITGT;

        public PQU PTGT => (PQU) base.PTGT;

        public WQU QTGT => (WQU) base.QTGT;

        /// <summary>
        ///   <para>If true then update stiffness values.</para>
        /// </summary>
        public bool JCRT
        {
            get => ADM;
            set => ADM = value;
        }

        [SFL("Number of Loads per Contact", (MeasurementType) 56, new UVL[] { })]
        public int RVV
        {
            get => XWU;
            set
            {
                if (XWU != value)
                {
                    XWU = value;
                    VBV();
                }
            }
        }

        public CALLEMEX.Gears.GearFlanks QCRT(double TT)
        {
            return ZRGT(TT);
        }

        public CALLEMEX.Gears.GearFlanks RCRT(double TT)
        {
            return ZRGT(TT);
        }

        public CALLEMEX.Gears.GearFlanks ZRGT(double TT)
        {
            // The flank is chosen from the sign of ZBV times the angle; a zero product gives the
            // right flank.
            var gearFlanks = ITGT.MFW.ZBV * TT > 0.0 ? CALLEMEX.Gears.GearFlanks.LeftFlank : CALLEMEX.Gears.GearFlanks.RightFlank;
            return gearFlanks;
        }

        public virtual int LBV(CALLEMEX.Gears.GearFlanks flanks)
        {
            return KCRT;
        }

        /// <summary>
        ///   <para>Get/set the number of rotations for the mesh.</para>
        /// </summary>
        [SFL("Number of Rotations", (MeasurementType) 56, new UVL[] { })]
        public int KCRT
        {
            get => XDM;
            set
            {

                // Values of 0 or less are rejected because OCRT and the solve loops need at least
                // one position.
                if (value < 1)
                {
                    throw new ArgumentException("Specified value must greater than 0");
                }

                // VBV is called only when the value actually changes.
                if (XDM != value)
                {
                    XDM = value;
                    VBV();
                }
            }
        }

        public bool CCRT => ODM;

        protected void FCRT(bool done)
        {
            ODM = done;
        }

        /// <summary>
        ///   <para>Extra mesh data</para>
        /// </summary>
        public YIN XCRT
        {
            get
            {
                ACRT();
                return LDM;
            }
        }

        /// <summary>
        /// The mesh data is computed once and cached; the done flag is set before WBV runs, so a
        /// failure inside WBV still leaves the flag set.
        /// </summary>
        public void ACRT()
        {
            if (CCRT)
            {
                return;
            }

            FCRT(true);
            LDM = WBV();
        }

        /// <summary>
        /// Clearing the cached nodes and the done flag makes the next access rebuild them from the
        /// current geometry.
        /// </summary>
        /// <summary>Discards the mesh's calculated data (IOO), as the set FE model clears its stiffnesses.</summary>
        public void ClearStiffnesses() => IOO();

        public override void IOO()
        {
            base.IOO();
            LDM = null;
            NDM = null;
            IDM = null;
            PDM = null;
            FCRT(false);
        }

        /// <summary>
        ///   <para>Gives true if both gears in the mesh have the same contact stiffness for the specified flank.</para>
        /// </summary>
        /// <param name="flanks">
        ///   <para>Flank.</para>
        /// </param>
        /// <returns>
        ///   <para>True if flanks present with same contact stiffness.</para>
        /// </returns>
        public bool ICRT(CALLEMEX.Gears.GearFlanks flanks)
        {
            return ITGT.TFQT(flanks) && PTGT.TFQT(flanks);
        }

        /// <summary>
        ///   <para>The gear mesh generation functions return an Ansys APDL script (string) to 1) build the gear flank contact pairs, 2) apply nodal edge loads to give the correct tilt tooth ends assumption, 3) applies torque, 4) loops through the bearing load cases to solve for certain cases and generate Ansys jobnames and 5) extracts data from the Ansys runs.</para>
        /// </summary>
        /// <param name="angle">The gear drive angle in radians</param>
        /// <param name="TT">The loop definitions for the bearing loads.</param>
        /// <returns>The generated Ansys commands.</returns>
        public string PCRT(double angle, VQM TT)
        {
            // ERU meshes build their whole script from PTGT alone, so loop definitions have no
            // meaning for them and are rejected.
            if (this is ERU && TT != null)
            {
                throw new InvalidOperationException();
            }

            var flanks = QCRT(angle);
            var drive = RCRT(angle);
            var coupledTeethBefore = QTGT.JSV;

            //First set the number of coupled teeth either side
            if (this is ERU)
            {
                QTGT.HIRT(2);
            }
            else
            {
                QTGT.HIRT(2);
            }

            // Setting this to null discards the cached pilot node, so its location is taken again
            // from YBV() for the current geometry.
            YCRT = null;

            var deckOptions = QTGT.GIRT;
            deckOptions.YT.Clear();

            // When XT is false the stiffness is always refreshed, so HFRT runs further down.
            if (!deckOptions.XT)
            {
                JCRT = true;
            }

            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine("/PREP7");
            stringBuilder.AppendLine("IMMED,0");

            if (this is ERU)
            {
                stringBuilder.Append(((SQU) PTGT).DPRT(deckOptions, drive));
            }
            else
            {
                //Set up the 2 nodes for each flank
                JQM pilotCoordSys1 = (JQM) TT.PCW(ITGT.MFW, MFW.FTGT);
                JQM pilotCoordSys2 = (JQM) TT.PCW(PTGT.MFW, MFW.XTGT);

                //Then the gears, the second's nodes numbered after the first's
                int firstGearNodes = DeckNodes(ITGT);
                ITGT.GART().ForEach(node => node.DeckOffset = 0);
                PTGT.GART().ForEach(node => node.DeckOffset = firstGearNodes);
                stringBuilder.Append(((WRU) ITGT).DPRT(pilotCoordSys1, deckOptions, flanks, false));
                stringBuilder.Append(((WRU) PTGT).DPRT(pilotCoordSys2, deckOptions, drive, false));
            }

            if (!(this is ERU))
            {
                //Try adding the masses
                if (!deckOptions.XT)
                {
                    stringBuilder.Append(PTGT.TART);
                }

                //The pilot nodes and torque
                stringBuilder.Append(YCRT.IJY(deckOptions, false));
                stringBuilder.Append(LCRT.FG());
                stringBuilder.Append(TZV(flanks, drive));

                if (deckOptions.XT)
                {
                    stringBuilder.Append(BCRT.IJY(deckOptions, false));
                    stringBuilder.Append(VCRT.FG());
                }

                //Make contact elements - d must be set before
                stringBuilder.Append(NCRT(flanks, drive, deckOptions));

                if (!deckOptions.XT)
                {
                    stringBuilder.Append(SCRT());
                }

                if (JCRT && !deckOptions.XT)
                {
                    stringBuilder.Append(HFRT(deckOptions));
                }

                stringBuilder.Append(TFRT);
                stringBuilder.Append(OCRT(LBV(flanks), flanks));

                // Leaving PREP7 with IMMED,1 and FINISH makes sure the rotated databases have been
                // saved before the solve, export and cleanup loops resume them by name.
                if (!deckOptions.XT)
                {
                    stringBuilder.AppendLine("/PREP7");
                    stringBuilder.AppendLine("IMMED,1");
                    stringBuilder.AppendLine("FINISH");
                    stringBuilder.Append(DFRT(LBV(flanks)));
                    stringBuilder.Append(UFRT(LBV(flanks), YCRT));
                    stringBuilder.Append(GFRT(LBV(flanks)));
                }
            }

            // coupledTeethBefore holds the number of coupled teeth either side that was in place before the HIRT(2) call above;
            // it is put back only when XT is false.
            if (!deckOptions.XT)
            {
                QTGT.HIRT(coupledTeethBefore);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        ///   <para>Generates the FE connection elements between two gears.</para>
        /// </summary>
        /// <param name="TT">
        ///   <para>Gear drive flank.</para>
        /// </param>
        /// <param name="GT">
        ///   <para>Mesh.</para>
        /// </param>
        /// <returns>
        ///   <para>String giving the APDL connection elements.</para>
        /// </returns>
        public string NCRT(CALLEMEX.Gears.GearFlanks CT, CALLEMEX.Gears.GearFlanks TT, HIN GT)
        {
            var text = "";
            text += FZN.MT(GT, YCRT.CQWT, ITGT.IXRT.KG, false, true);
            if (GT.XT)
            {
                text += FZN.MT(GT, BCRT.CQWT, PTGT.IXRT.KG, false, true);
            }

            // HPCS is the product of the two ZBV values and is +1 or -1 when both are unit signs;
            // it mirrors the wheel's tooth offsets, so pinion tooth k is paired with wheel tooth
            // -k*HPCS.
            var HPCS = PTGT.MFW.ZBV * ITGT.MFW.ZBV;

            // Contact pairs are built for tooth offsets 0, ±1 and ±2, five pairs in all; a tooth
            // that leaves this range during the rotation sweep gets no contact element.
            text += FZN.ET(GT, ITGT.DART(0).ZT(CT), PTGT.DART(0).ZT(TT), !JCRT,
                QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear);
            text += FZN.ET(GT, ITGT.DART(2).ZT(CT), PTGT.DART(HPCS * -2).ZT(TT), !JCRT,
                QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear);
            text += FZN.ET(GT, ITGT.DART(1).ZT(CT), PTGT.DART(HPCS * -1).ZT(TT), !JCRT,
                QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear);
            text += FZN.ET(GT, ITGT.DART(-1).ZT(CT), PTGT.DART(HPCS).ZT(TT), !JCRT,
                QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear);
            text += FZN.ET(GT, ITGT.DART(-2).ZT(CT), PTGT.DART(HPCS * 2).ZT(TT), !JCRT,
                QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear);

            return text;
        }

        /// <summary>
        ///   <para>Generates the APDL script to rotate the gears.</para>
        /// </summary>
        /// <param name="TT">
        ///   <para>Gear drive flank.</para>
        /// </param>
        /// <returns>
        ///   <para>The APDL string for the rotations.</para>
        /// </returns>
        public string OCRT(double angle, CALLEMEX.Gears.GearFlanks TT)
        {
            // Flank index 0 maps to -1 and any other flank maps to +1; the factor flips the sense
            // of both rotation increments together, so the two gears always turn in step for the
            // chosen flank.
            var num = (int) RRG.DT(TT) == 0 ? -1 : 1;
            // The per-step angle is the gear's YYRT split into the given number of positions and
            // converted to degrees, e.g. a YYRT of 0.2 rad over 32 positions gives about 0.358
            // degrees for each step.
            var num2 = num * UnitConversions.ToDegrees(ITGT.MFW.YYRT / angle);
            // The mating gear's step takes the opposite sign and is scaled by ZBV(), so the two
            // sets of nodes rotate against each other as a meshing pair.
            var num3 = -ZBV() * num * UnitConversions.ToDegrees(PTGT.MFW.YYRT / angle);
            var text = "";
            // Position 1 is saved as the untouched model, and the *DO loop then runs from 2 up to
            // angle + 1 and saves one database per further position, so with angle 32 there are 33
            // databases named ZCRT1 to ZCRT33.
            text += string.Format(string.Join(Environment.NewLine, "/PREP7",
                "LOCAL, 51, 1 ,{0},{1},0, , , ,1,1,",
                "LOCAL, 53, 1 ,{2},{3},0, ,{4}, ,1,1,", "", "FINISH", "/FILENAME, {5}1, db", "SAVE, {5}1, db",
                "*DO, N, 2, {6}, 1"), QEV.RT(BBV().QOA), QEV.RT(BBV().ROA), QEV.RT(YBV().QOA), QEV.RT(YBV().ROA),
                QEV.RT(UnitConversions.ToDegrees(HZV())), ZCRT, (angle + 1.0).ToString());
            text += Environment.NewLine;
            text = text + "/PREP7" + Environment.NewLine;
            // Each ngen pass copies the gear's node set in the local cylindrical system by the
            // angle step, so every pass through the loop adds one more increment on top of the
            // previous state.
            text += string.Format(string.Join(Environment.NewLine, "CSYS, 53", "ngen,2,0,{0},,,0, {1},0", "EPLOT", ""),
                ITGT.GXRT, QEV.RT(num2));
            text += string.Format(string.Join(Environment.NewLine, "CSYS, 51", "ngen,2,0,{0},,,0, {1},0", "EPLOT", ""),
                PTGT.GXRT, QEV.RT(num3));
            text = text + "CSYS,0" + Environment.NewLine;
            // %N% is replaced with the loop counter by the solver, which gives each saved database
            // a different file name; DFRT, UFRT and GFRT later open those same names again.
            text += string.Format(string.Join(Environment.NewLine, "FINISH", "/FILENAME, {0}%N%, db", "SAVE, {0}%N%, db",
                "*ENDDO", ""), ZCRT);
            return text;
        }

        public NNN VCRT
        {
            get
            {
                var nnn = new NNN();
                nnn.ET(BCRT);
                nnn.KG = "WheelPilotNode";
                return nnn;
            }
        }

        public NNN LCRT
        {
            get
            {
                var nnn = new NNN();
                nnn.ET(YCRT);
                nnn.KG = "PilotNode";
                return nnn;
            }
        }

        public ENN WCRT
        {
            get
            {
                if (NDM == null)
                {
                    var location = YCRT.FAUG;
                    // WCRT is created at the pilot node's location and is cached until IOO or the
                    // setter clears it. It is numbered after the pilot nodes.
                    NDM = new ENN(ref location) { CQWT = FirstPilotNodeNumber + 2 };
                }

                return NDM;
            }
            set => NDM = value;
        }

        public ENN YCRT
        {
            get
            {
                if (IDM == null)
                {
                    var location = YBV();
                    var enn = new ENN(ref location) { CQWT = FirstPilotNodeNumber };
                    IDM = enn;
                }

                return IDM;
            }
            set => IDM = value;
        }

        public ENN BCRT
        {
            get
            {
                if (PDM == null)
                {
                    var location = BBV();
                    // The wheel pilot node is moved along the axis by half of JRV away from the
                    // bearing node.
                    var distStart = new QZP(0.0, 0.0, PTGT.MFW.JRV / 2.0);
                    var OBJECT = QZP.FUCT(ref location, ref distStart);
                    PDM = new ENN(ref OBJECT) { CQWT = FirstPilotNodeNumber + 1 };
                }

                return PDM;
            }
            set => PDM = value;
        }

        /// <summary>
        /// The number of the first pilot node: the one after both gears' mesh nodes (the second
        /// gear's numbered after the first's), so that no pilot node takes a mesh node's number
        /// in the script.
        /// </summary>
        private int FirstPilotNodeNumber => DeckNodes(ITGT) + DeckNodes(PTGT);

        // The numbers a gear's mesh takes in the script: one past its highest node number.
        private static int DeckNodes(PQU gear) =>
            gear == null ? 0 : gear.JXRT.AT.Where(node => node != null).Select(node => node.CQWT + 1).DefaultIfEmpty(0).Max();

        public double TZO
        {
            get => VDM;
            set => VDM = value;
        }

        /// <summary>
        /// Casting the torque to int drops its fractional part, so torques of 100.4 and 100.9 both
        /// give "Torque100F" and would overwrite each other's files.
        /// </summary>
        public string ZCRT => "Torque" + ((int) TZO).ToString() + "F";

        public string SCRT()
        {
            var tZO = TZO;
            var text = "";
            // Every degree of freedom of the pilot node is held except ROTZ, which leaves it free
            // to turn under the MZ torque applied on the next line.
            // The deck numbers nodes from one (ENN.IJY).
            text = text + "D," + (YCRT.CQWT + 1).ToString() + ",UX,0,,,,UY,UZ,ROTX,ROTY";
            text += Environment.NewLine;
            text = text + "F," + (YCRT.CQWT + 1).ToString() + ",MZ," + QEV.RT(tZO);
            text += Environment.NewLine;
            return text;
        }

        public string HFRT(HIN hIN)
        {
            var text = "";
            text += WCRT.IJY(hIN, false);
            text += WCRT.OEMG(hIN);
            var width = 0.1;
            // The elastic modulus is expressed as a fraction of 2.07E+11, so with that modulus num
            // is 1 and num2 is 0.1 * 1 * 10000 / 2 = 500.
            var num = ITGT.MFW.SDV.ELO / 2.07E+11;
            var num2 = width * num * 10000.0 / 2.0;
            var number = new CALLEMEX.NodalAnalysis.NodalMatrix(2);
            // A matrix with only the 5,5 terms filled is a torsional spring between YCRT and WCRT
            // acting on one rotational degree of freedom, with equal and opposite off-diagonal
            // terms.
            number[0, 0, 5, 5] = num2;
            number[0, 1, 5, 5] = -num2;
            number[1, 0, 5, 5] = -num2;
            number[1, 1, 5, 5] = num2;
            text += FZN.GT(true, number, YCRT, WCRT, hIN);
            return text;
        }

        public string TFRT
        {
            get
            {
                var text = "";
                text += string.Join(Environment.NewLine, "SOL", "ANTYPE,0", "NLGEOM,1", "CNVTOL,F, ,1E-6,2 ,", "DELTIM, 0.1,0,0.1",
                    "OUTRES,ERASE", "OUTRES,NSOL,LAST", "OUTRES,RSOL,LAST", "EQSLV,SPAR", "TIME,1",
                    "RESCONTRL,DEFINE,ALL,NONE,1 ", "");
                return text;
            }
        }

        public string GFRT(int XRV)
        {
            var text = string.Join(Environment.NewLine, "*DO, N, 1, {0}, 1", "/DELETE, {1}%N%,esav",
                "/DELETE, {1}%N%,emat", "/DELETE, {1}%N%,full", "/DELETE, {1}%N%,rdb", "/DELETE, {1}%N%,osav",
                "/DELETE, {1}%N%,stat", "/DELETE, {1}%N%,mntr", "/DELETE, {1}%N%,ldhi", "/DELETE, {1}%N%,BCS", "*ENDDO",
                "");
            // The loop upper bound here is XRV + 1, the same count used by OCRT and DFRT, so the
            // delete pass covers every position that was saved and solved.
            var result = string.Format(text, (XRV + 1).ToString(), ZCRT);
            return result;
        }

        public string DFRT(int XRV)
        {
            var text = string.Join(Environment.NewLine, "*DO, N, 1, {0}, 1", "/FILENAME, {1}%N%", "RESUME, {1}%N%, db", "/SOL",
                "SOLVE", "FINISH", "/DELETE, {1}%N%,esav", "/DELETE, {1}%N%,emat", "/DELETE, {1}%N%,full",
                "/DELETE, {1}%N%,rdb", "/DELETE, {1}%N%,osav", "/DELETE, {1}%N%,stat", "/DELETE, {1}%N%,mntr",
                "/DELETE, {1}%N%,ldhi", "/DELETE, {1}%N%,BCS", "*ENDDO", "");
            // Each position is resumed, solved and then cleared of its scratch files within one
            // pass of the loop, so at most one position's temporary files are on disk at a time.
            var result = string.Format(text, (XRV + 1).ToString(), ZCRT);
            return result;
        }

        public string UFRT(int XRV, ENN NNN)
        {
            // The APPEND option on /OUTPUT collects one ROTZ value per position into a single text
            // file in loop order; a file left over from an earlier run would keep its old lines.
            var text = (XRV + 1).ToString();
            var text2 = string.Join(Environment.NewLine, "", "*DO, N, 1, {0}, 1", "/FILENAME, {1}%N%", "RESUME, {1}%N%, db", "/POST26",
                "NUMVAR,200", "NSOL,4,{2},ROT,Z,ROTZ_4 ", "STORE,MERGE ", "*DIM,_P26_EXPORT,TABLE,1,0 ",
                "VGET,_P26_EXPORT(1),4 ", "/OUTPUT, {1},'txt',,APPEND   ", "*VWRITE,_P26_EXPORT(1)", "%14.5G ",
                "/OUTPUT,TERM", "FINISH", "*ENDDO", "");
            // The exported rotation is read from the node passed in as NNN, which PCRT supplies as
            // the pilot node YCRT.
            var result = string.Format(text2, text, ZCRT, (NNN.CQWT + 1).ToString());
            return result;
        }

        public bool MFRT(JCU hCPS)
        {
            return ECRT(hCPS).EXQT != null;
        }

        public bool MFRT(JCU hCPS, out string error)
        {
            if (ECRT(hCPS).EXQT == null)
            {
                error = GTU.VVU.Format(hCPS.Name);
                return false;
            }

            error = "";
            return true;
        }
    }
}
