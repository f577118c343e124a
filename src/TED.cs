using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// The main machine setting table row, for finish cuts of the converging curves on just one flank-by-flank machine.
    /// </summary>
    public sealed class TED : NUD
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="P">The maker that initialized this machine setting row.</param>
        /// <param name="TT">The active conical flank that is being considered for this machine setting row.</param>
        public TED(ODD P, ActiveConicalFlank TT) : base(P)
        {
            PG = TT;
        }

        /// <summary>
        /// Shortcut property to get the Maker, already cast correctly..
        /// </summary>
        public ODD AG
        {
            get
            {
                return (ODD)EG;
            }
        }

        /// <summary>
        /// Shortcut property to get the MFW property of the maker.
        /// </summary>
        public RNU IG
        {
            get
            {
                return AG.MFW;
            }
        }

        /// <summary>
        /// The finishing cut direction, from one of the enumerations.
        /// </summary>
        private ActiveConicalFlank activeFlank;
        /// <summary>
        /// The finishing cut direction, from one of the enumerations.
        /// </summary>
        public ActiveConicalFlank PG
        {
            get { return activeFlank; }
            set { activeFlank = value; }
        }

        /// <summary>
        /// Shortcut to the finish cut item.
        /// </summary>
        public KDD NG
        {
            get
            {
                // Drive selects the LLMT finish item; every other flank value falls to WLMT.
                if (PG == ActiveConicalFlank.Drive)
                {
                    return AG.LLMT;
                }
                else
                {
                    return AG.WLMT;
                }
            }
        }

        /// <summary>
        /// The gear on which the cut is being performed.
        /// </summary>
        public override HNU DT
        {
            get
            {
                return NG.MQL;
            }
        }

        /// <summary>
        /// The manufacturing machine being used.
        /// </summary>
        public override DDD GT
        {
            get
            {
                return AG.BLMT;
            }
        }

        /// <summary>
        /// The setting name and flank side, i.e. "Pinion&lt;br&gt;Finish&lt;br&gt;Concave".
        /// </summary>
        public override string UT
        {
            get
            {
                // Drive rows are labelled concave and every other flank convex; the markup is kept
                // as literal <br> tags.
                if (PG == ActiveConicalFlank.Drive)
                {
                    return "Pinion<br>Finish<br>Concave";
                }
                else
                {
                    return "Pinion<br>Finish<br>Convex";
                }
            }
        }

        /// <summary>
        /// Whether this cut is used for a pinion design.
        /// </summary>
        public override bool MT
        {
            get
            {
                return GT.RPMT;
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the generate section, i.e. "25.0 deg"
        /// </summary>
        public override string ET
        {
            get
            {
                // ET, QT and KT fill only for Drive, while JT, RT and CT fill only for Coast, so
                // each flank's row shows its own half of the columns and blanks the rest.
                if (PG == ActiveConicalFlank.Drive)
                {
                    return SCV.SD.CXY(DT.EKL, true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the roll section, i.e. "25.0 deg"
        /// </summary>
        public override string JT
        {
            get
            {
                // A flank that is neither Drive nor Coast gets empty strings in both halves.
                if (PG == ActiveConicalFlank.Coast)
                {
                    return SCV.SD.CXY(DT.JKL, true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the direction section, i.e. "25.0 deg"
        /// </summary>
        public override string QT
        {
            get
            {
                if (PG == ActiveConicalFlank.Drive)
                {
                    // The flank is passed through so FMCT returns the value for this side.
                    return SCV.SD.CXY(DT.FMCT(PG), true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the swivel section, i.e. "25.0 deg"
        /// </summary>
        public override string RT
        {
            get
            {
                if (PG == ActiveConicalFlank.Coast)
                {
                    return SCV.SD.CXY(DT.FMCT(PG), true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the cutting depth section, i.e. "0.250 in"
        /// </summary>
        public override string KT
        {
            get
            {
                if (PG == ActiveConicalFlank.Drive)
                {
                    return SCV.TT.CXY(DT.XMCT, true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the ratio of roll section, i.e. "150"
        /// </summary>
        public override string CT
        {
            get
            {
                if (PG == ActiveConicalFlank.Coast)
                {
                    return SCV.TT.CXY(DT.AMCT, true);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The value of the particular setting that is being considered in the tilt section, i.e. "-" for finishing
        /// </summary>
        public override string FT
        {
            get
            {
                // Finishing rows have no tilt, so the column always shows a dash.
                return "-";
            }
        }

        /// <summary>
        /// The nominal number of blades in the cutter.
        /// </summary>
        public override double TG
        {
            get
            {
                return NG.VQL;
            }
        }

        /// <summary>
        /// The string that describes whether the number of blades is increased at the factored outside or mean diameter.
        /// </summary>
        public override string UG
        {
            get
            {
                // The blade-count description from the base class shows only on Coast rows; UG and
                // DG are the mirror of each other by flank.
                if (PG == ActiveConicalFlank.Coast)
                {
                    return base.UG;
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// The string that describes whether the number of blades is increased at the factored outside or mean diameter.
        /// </summary>
        public override string DG
        {
            get
            {
                if (PG == ActiveConicalFlank.Drive)
                {
                    return base.DG;
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// The cutting radius value for the user's toolpoint or the cutter edge radius, i.e. 0.25 in.
        /// </summary>
        public override double XT
        {
            get
            {
                return NG.XNMT;
            }
        }


        /// <summary>
        /// The pressure angle value for the tool, i.e. 20.0 deg.
        /// </summary>
        public override double AT
        {
            get
            {
                return NG.ENMT;
            }
        }


        /// <summary>
        /// The offset of the tool point to the right, i.e. 0.123 in.
        /// </summary>
        public override double IT
        {
            get
            {
                return NG.DNMT;
            }
        }

        /// <summary>
        /// The machine tool radius i.e. 5.3 in.
        /// </summary>
        public override double PT
        {
            get
            {
                return NG.MNMT;
            }
        }


        /// <summary>
        /// The angular width of the blade to cut correctly, in radians.
        /// </summary>
        public override double NT
        {
            get
            {
                // Chord-to-angle conversion: a chord c on radius r spans 2·asin(c/(2r))... here
                // CNMT/KG is used directly, so it must stay within [-1, 1] or Asin returns NaN.
                // Example: CNMT/KG = 0.5 gives 2·asin(0.5) = 1.047 rad.
                double bladeWidth = 2.0 * Math.Asin(NG.CNMT / KG);

                return bladeWidth;
            }
        }

        /// <summary>
        /// The angular distance down the blade where the cutting radius belongs, in radians.
        /// </summary>
        public override double OT
        {
            get
            {
                // The ratio must stay within [-1, 1]; if PPMT's sine is zero the division gives
                // infinity and the result is NaN.
                double angle = 2.0 * Math.Asin(Math.Sin(0.5 * NG.KNMT) / Math.Sin(GT.PPMT));
                if (angle < 0)
                {
                    // A negative angle is moved into the positive range by one full turn, assuming
                    // Math.PI is half a turn.
                    angle += 2 * Math.PI;
                }

                return angle;
            }
        }

        /// <summary>
        /// The angle of the cutter at the cutter installation angle, in radians.  This is defined as the angle from the
        /// center of the insert blade to the middle from where the offset starts, the top of the machine.
        /// </summary>
        public override double VT
        {
            get
            {
                // Starts from FG and backs off half the blade width so the angle is measured to
                // the blade's centre.
                double angle = FG - 0.5 * NT;
                // Clockwise rotation measures RNMT from the opposite side, hence FT minus RNMT
                // instead of plus.
                if (IG.YSRT == ORURotations.Clock)
                {
                    angle += Math.PI - NG.RNMT;
                }
                else
                {
                    angle += NG.RNMT;
                }
                // Wraps a negative result up by one full turn; only one wrap is applied, so values
                // below minus a full turn stay negative.
                if (angle < 0)
                {
                    angle += 2 * Math.PI;
                }

                return angle;
            }
        }

        /// <summary>
        /// The angle from the cutter blade to where the profile angle is. This is either on the up side or the down side of the blade.
        /// </summary>
        public override double LT
        {
            get
            {
                double angle;
                if (IG.YSRT == ORURotations.Clock)
                {
                    // The QNMT correction adds for clockwise rotation and subtracts otherwise; the
                    // 0.5·(FT − NT) base is the same in both.
                    angle = 0.5 * (Math.PI - NT) + NG.QNMT;
                }
                else
                {
                    angle = 0.5 * (Math.PI - NT) - NG.QNMT;
                }

                return angle;
            }
        }


        /// <summary>
        /// The length of this cut setting on the toe of the gear.
        /// </summary>
        public override double WT
        {
            get
            {
                // Scales JG.SYO by FNMT over 50; for example SYO 2.0 and FNMT 25 give 1.0.
                return (JG.SYO * NG.FNMT) / 50.0;
            }
        }
    }
}
