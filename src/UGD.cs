using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    ///     Manufacturing (tooth contact) analysis of a conical mesh: the pinion and wheel flanks as
    ///     their machines generate them, set in the mesh by the machine-independent kinematics of the
    ///     pair.
    ///     Frames: a gear's local frame has the gear axis along x. The wheel mesh frame has the wheel axis ZD along x through the origin; z is
    ///     the common perpendicular of the axes, and the pinion axis BD, in the x-y plane at the
    ///     supplement of the shaft angle ED to the wheel axis, passes through (0, 0, -(JD + ΔE)), JD
    ///     being the hypoid offset. The wheel turns by the roll angle about ZD, the pinion by the roll
    ///     angle times the ratio LBZ about BD: their relative angular velocity LBZ BD - ZD has the
    ///     wheel-axial part -(LBZ cos ED + 1), as the equations of meshing of the TCA take it.
    /// </summary>
    public abstract class UGD
    {
        /// <summary>
        ///     Raised when the machine setting search (V-H check) gives up; its parameter is the flank.
        /// </summary>
        public static readonly TranslatableString1Parameter DT = "The V-H check found no pinion position (Delta E, Delta Xp) that moves the mean contact point of the {0} flank to the requested place; the contact is analysed at the nominal position.";

        private static readonly TranslatableString1Parameter noContact = "The tooth contact analysis of the {0} flank found no contact lines.";

        protected readonly HGV JT = new HGV();

        protected UGD(ActiveConicalFlank flank, WIU mesh, UJG pinionData, UJG wheelData, PPU settings)
        {
            GD = flank;
            DD = mesh;
            ZG = pinionData;
            HD = wheelData;
            SD = settings;
        }

        #region Inputs

        /// <summary>The active flank of the pair.</summary>
        public ActiveConicalFlank GD { get; }

        /// <summary>The conical mesh.</summary>
        public WIU DD { get; }

        /// <summary>The pinion flank surface, in pinion local coordinates.</summary>
        public UJG ZG { get; }

        /// <summary>The wheel flank surface, in wheel local coordinates.</summary>
        public UJG HD { get; }

        /// <summary>The analysis settings.</summary>
        public PPU SD { get; }

        /// <summary>The pinion finish machine settings that generate the pinion flank.</summary>
        public HQD MachineSettings => ((KDD)ZG).SPMT;

        /// <summary>The wheel of the mesh.</summary>
        public RNU MD => DD.DAGT;

        /// <summary>The pinion of the mesh.</summary>
        public RNU UD => DD.GAGT;

        /// <summary>The conical FE model of the mesh, whose position constant QPRT places the pinion along the wheel axis.</summary>
        public ERU TD => DD.QTGT.UUGT == null ? null : (ERU)DD.QTGT.UUGT.PCW(DD, -1);

        /// <summary>Shaft angle.</summary>
        public double ED => DD.DWET;

        /// <summary>Hypoid offset.</summary>
        public double JD => DD.LJL;

        /// <summary>Wheel axis in the wheel mesh frame (and in the wheel local frame).</summary>
        public EZP ZD => new EZP(1.0, 0.0, 0.0);

        /// <summary>Pinion axis in the wheel mesh frame: at the supplement of the shaft angle to the wheel axis, so that both turn positively with the roll.</summary>
        public EZP BD => new EZP(-Math.Cos(ED), Math.Sin(ED), 0.0);

        /// <summary>Wheel roll angle the analysis starts from.</summary>
        public double QD { get; set; }

        /// <summary>Requested shift of the mean contact point along the wheel u, as a fraction of its range.</summary>
        public double IT { get; set; }

        /// <summary>Requested shift of the mean contact point along the wheel v, as a fraction of its range.</summary>
        public double PT { get; set; }

        /// <summary>Multiplier of the number of roll angles: contact lines per roll step of the wheel.</summary>
        public int CD { get; set; } = 1;

        /// <summary>Whether the pinion position is searched that moves the mean contact point (V-H check).</summary>
        public bool FD { get; set; }

        /// <summary>Progress of the running analysis.</summary>
        public TaskProgress YG { get; set; }

        #endregion

        #region State and results

        /// <summary>Mean contact point (wheel u, v) at the nominal position, before the settings search.</summary>
        public double VT { get; set; }

        public double LT { get; set; }

        /// <summary>Current pinion offset change ΔE (the V-H check's horizontal movement).</summary>
        public double NT { get; set; }

        /// <summary>Current pinion axial change ΔXp (the V-H check's vertical movement).</summary>
        public double OT { get; set; }

        /// <summary>True once the pinion position (NT, OT) is settled.</summary>
        public bool WT { get; set; }

        /// <summary>True once the contact grids have been asked for.</summary>
        public bool QT { get; set; }

        /// <summary>The contact grids, one for each roll angle, in order of rotation.</summary>
        public List<GGD> ET { get; set; } = new List<GGD>();

        /// <summary>Status of the analysis.</summary>
        public HAL RD { get; } = new HAL();

        #endregion

        #region Analysis

        /// <summary>Runs the analysis if it has not run.</summary>
        public abstract void FG();

        /// <summary>Calculates the contact grids ET.</summary>
        public abstract void XG();

        /// <summary>Settles the pinion position NT, OT.</summary>
        public abstract void NG();

        /// <summary>Pinion offset change in use.</summary>
        public abstract double LG { get; }

        /// <summary>Pinion axial change in use.</summary>
        public abstract double WG { get; }

        /// <summary>Search range of the pinion offset change.</summary>
        public abstract MathUtility.DoubleRange IG { get; }

        /// <summary>Search range of the pinion axial change.</summary>
        public abstract MathUtility.DoubleRange PG { get; }

        /// <summary>Mean contact point in wheel (u, v).</summary>
        public abstract UZP VG { get; }

        public abstract double OG { get; }

        public abstract void AG(TOM renderer, double rollAngle, bool showGears, bool showEaseOff, int alpha);

        /// <summary>The contact grids of the teeth in mesh at a roll angle: the grid at that roll angle and those one pitch before and after it on the surface of action.</summary>
        public abstract List<GGD> OE(double rollAngle, bool withConjugate = true);

        /// <summary>Checks the contact grids found: no grid at all is an error of the analysis.</summary>
        protected void FU()
        {
            ET.RemoveAll(grid => grid == null);
            if (ET.Count == 0)
            {
                RD.ET(noContact, GD.ToString());
            }
        }

        #endregion

        #region Gears

        /// <summary>The wheel flank.</summary>
        public UJG GearFlank => HD;

        /// <summary>The pinion flank.</summary>
        public UJG PinionFlank => ZG;

        /// <summary>Root angle of the wheel.</summary>
        public double RootAngle => MD.RJL();

        #endregion

        #region Active regions

        /// <summary>The wheel flank's active region in its (u, v): the quadrilateral of its corners, tip to fillet-flank boundary.</summary>
        public OBM OU => JT.LT("WheelActiveRegion", () => ActiveRegion(HD));

        /// <summary>The pinion flank's active region in its (u, v).</summary>
        public OBM NU => JT.LT("PinionActiveRegion", () => ActiveRegion(ZG));

        /// <summary>The wheel flank's active region.</summary>
        public OBM GearActiveRegion => OU;

        /// <summary>The pinion flank's active region.</summary>
        public OBM PinionActiveRegion => NU;

        private static OBM ActiveRegion(UJG flank) => new OBM(flank.XWTT.Select(corner => new UZP(corner.LU, corner.WU)));

        #endregion

        #region Frames

        /// <summary>Wheel local to wheel mesh frame, the wheel turned by the roll angle.</summary>
        public BBP YD(double rollAngle) => BBP.SMUG(rollAngle);

        /// <summary>Wheel mesh to wheel local frame, the wheel turned by the roll angle.</summary>
        public BBP WD(double rollAngle) => YD(rollAngle).Inverse();

        /// <summary>Pinion local frame to the pinion frame set on its axis: turned by the pinion angle, moved along its axis by the axial change.</summary>
        public BBP OD(double pinionAngle, double axialChange) => BBP.SOIT(BBP.DEUG(new QZP(axialChange, 0.0, 0.0)), BBP.SMUG(pinionAngle));

        public BBP OD(double pinionAngle) => OD(pinionAngle, WG);

        /// <summary>Inverse of OD.</summary>
        public BBP VD(double pinionAngle, double axialChange) => OD(pinionAngle, axialChange).Inverse();

        /// <summary>Pinion frame on its axis to the wheel mesh frame: its axis x turned onto BD, moved by the offset plus its change.</summary>
        public BBP AD(double offsetChange) => BBP.SOIT(BBP.DEUG(new QZP(0.0, 0.0, -(JD + offsetChange))), BBP.TEUG(Math.PI - ED));

        public BBP AD() => AD(LG);

        /// <summary>Pinion local to wheel local frame with the pinion turned by the pinion angle and the wheel by the roll angle, at the pinion position in use.</summary>
        public BBP TransformAt(double pinionAngle, double rollAngle) => BBP.SOIT(BBP.SOIT(WD(rollAngle), AD(LG)), OD(pinionAngle, WG));

        /// <summary>A move along the common perpendicular of the axes (z of the wheel mesh frame).</summary>
        public BBP OffsetTransform(double offset) => BBP.DEUG(new QZP(0.0, 0.0, offset));

        /// <summary>A turn about the gear axis (x of the local frames).</summary>
        public BBP RotationTransform(double angle) => BBP.SMUG(angle);

        /// <summary>Inverse of AD.</summary>
        public BBP PD(double offsetChange) => AD(offsetChange).Inverse();

        #endregion
    }
}
