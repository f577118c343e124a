using System;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The main machine setting table row, for roughing the pinion (or wheel) converging curve on just one flank-by-flank machine.
    /// </summary>
    public sealed class GED : NUD
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="P">The gear maker being used to create the machine setting rows.</param>
        public GED(ODD P) : base(P)
        {
        }

        /// <summary>
        /// Shortcut property to cast the maker
        /// </summary>
        private ODD GearMaker
        {
            get
            {
                return (ODD)EG;
            }
        }

        /// <summary>
        /// Shortcut property to get the outside radial orientation (which is shared with the inside radial)
        /// </summary>
        private RNU RadialOrientation
        {
            get
            {
                return GearMaker.MFW;
            }
        }

        /// <summary>
        /// The manufacturing machine being used.
        /// </summary>
        public override DDD GT
        {
            get
            {
                // The rough row uses SLMT, a different machine entry from the finish rows' BLMT.
                return GearMaker.SLMT;
            }
        }

        /// <summary>
        /// The gear on which the cut is being performed.
        /// </summary>
        public override HNU DT
        {
            get
            {
                return LG.MQL;
            }
        }

        /// <summary>
        /// Shortcut to the roughing cut item
        /// </summary>
        public DED LG
        {
            get
            {
                return GearMaker.YLMT;
            }
        }

        /// <summary>
        /// The setting name, "Pinion &lt;br&gt; Rough", no sides.
        /// </summary>
        public override string UT
        {
            get
            {
                return "Pinion<br>Rough";
            }
        }


        /// <summary>
        /// The value of the particular setting that is being considered in the tilt section, i.e. "25.0 deg"
        /// </summary>
        public override string FT
        {
            get
            {
                // Unlike finishing rows, the roughing row fills the tilt column from JLMT.ADET.
                return SCV.SD.CXY(GearMaker.JLMT.ADET, true);
            }
        }

        /// <summary>
        /// Whether this cut is used for a pinion design.
        /// </summary>
        public override bool MT
        {
            get
            {
                // Reads RPMT from SLMT, so the roughing row can be shown or hidden independently
                // of the finishing rows.
                return GT.RPMT;
            }
        }

        /// <summary>
        /// The cutting radius value for the user's toolpoint or the cutter edge radius, i.e. 0.25 in.
        /// </summary>
        public override double XT
        {
            get
            {
                // Cutting radius and tool radius come from the roughing tool SPMT, not from the
                // cut item directly as in finishing.
                return LG.SPMT.ZT;
            }
        }


        /// <summary>
        /// The pressure angle value for the tool, i.e. 20.0 deg.Always zero for roughing cutters.
        /// </summary>
        public override double AT
        {
            get
            {
                // Roughing cutters carry no pressure angle, so this is fixed at zero.
                return 0.0;
            }
        }


        /// <summary>
        /// The offset of the tool point to the right, i.e. 0.123 in.
        /// </summary>
        public override double IT
        {
            get
            {
                return LG.DNMT;
            }
        }

        /// <summary>
        /// The machine tool radius i.e. 5.3 in.
        /// </summary>
        public override double PT
        {
            get
            {
                return LG.SPMT.ST;
            }
        }


        /// <summary>
        /// The angular width of the blade to cut correctly, in radians.
        /// </summary>
        public override double NT
        {
            get
            {
                // Same conversion as the finishing row; LG.CNMT/KG must stay within [-1, 1] or the
                // result is NaN.
                double bladeWidth = 2.0 * Math.Asin(LG.CNMT / KG);

                return bladeWidth;
            }
        }

        /// <summary>
        /// Zero for roughing cuts.
        /// </summary>
        public override double OT
        {
            get
            {
                // Roughing rows have no cutting-radius position on the blade, so OT and VT are
                // fixed at zero.
                return 0.0;
            }
        }

        /// <summary>
        /// Zero for roughing cuts.
        /// </summary>
        public override double VT
        {
            get
            {
                return 0.0;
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
                if (RadialOrientation.YSRT == ORURotations.Clock)
                {
                    // Same rule as the finishing row, using the roughing item's QNMT and the
                    // shared orientation.
                    angle = 0.5 * (Math.PI - NT) + LG.QNMT;
                }
                else
                {
                    angle = 0.5 * (Math.PI - NT) - LG.QNMT;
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
                // Same scaling as the finishing row: JG.SYO times FNMT over 50.
                return (JG.SYO * LG.FNMT) / 50.0;
            }
        }
    }
}
