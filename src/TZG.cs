/*
 * Holds the settings of a rateable cylindrical mesh with two HZG sides, WAGT and YAGT. The
 * constructor creates both sides and passes each this mesh. Most members are plain stored
 * settings: four specified-flag and value pairs, three further flags, a numeric setting, a flanks
 * choice and a contact-pattern enhancement choice. GQMT is the only derived member and reads both
 * sides.
 */
using System;
using System.ComponentModel;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    [Description("ISO 6336 Rateable Mesh")]
    public class TZG : BLG
    {
        private double numericSetting;
        private MisalignmentContactPatternEnhancements misalignmentContactPatternEnhancement;
        /// <summary>
        /// Each ...Specified flag is stored next to its value. JQMT/QQMT, RQMT/KQMT, CQMT/FQMT and
        /// XQMT/VHMT expose the four pairs. Nothing here links a flag to its value, so setting a
        /// value does not set its flag.
        /// </summary>
        private bool firstValueSpecified;
        private double firstValue;
        private bool secondValueSpecified;
        private double secondValue;
        private bool thirdValueSpecified;
        private double thirdValue;
        private bool fourthValueSpecified;
        private double fourthValue;
        private CylindricalFlanks flanks;
        private bool firstOption;
        private bool secondOption;
        private bool thirdOption;

        /// <summary>Constructor</summary>
        public TZG() { WAGT = new HZG(this); YAGT = new HZG(this); }

        /// <summary>
        /// Typed view over the base property. The getter casts base.WAGT, so a base-typed value
        /// that is not an HZG would throw InvalidCastException here.
        /// </summary>
        public new HZG WAGT { get { return (HZG)base.WAGT; } set { base.WAGT = value; } }

        /// <summary>
        /// Same typed view for the second side.
        /// </summary>
        public new HZG YAGT { get { return (HZG)base.YAGT; } set { base.YAGT = value; } }

        public double VXTT
        {
            get { return numericSetting; }
            set { numericSetting = value; }
        }

        [SFL("Misalignment Contact Pattern Enhancement")]
        public MisalignmentContactPatternEnhancements GHGT
        {
            get { return misalignmentContactPatternEnhancement; }
            set { misalignmentContactPatternEnhancement = value; }
        }

        public bool JQMT
        {
            get { return firstValueSpecified; }
            set { firstValueSpecified = value; }
        }

        public double QQMT
        {
            get { return firstValue; }
            set { firstValue = value; }
        }

        public bool RQMT
        {
            get { return secondValueSpecified; }
            set { secondValueSpecified = value; }
        }

        public double KQMT
        {
            get { return secondValue; }
            set { secondValue = value; }
        }

        public bool CQMT
        {
            get { return thirdValueSpecified; }
            set { thirdValueSpecified = value; }
        }

        public double FQMT
        {
            get { return thirdValue; }
            set { thirdValue = value; }
        }

        public bool XQMT
        {
            get { return fourthValueSpecified; }
            set { fourthValueSpecified = value; }
        }

        public double VHMT
        {
            get { return fourthValue; }
            set { fourthValue = value; }
        }

        public CylindricalFlanks XVV
        {
            get { return flanks; }
            set { flanks = value; }
        }

        public bool AQMT
        {
            get { return firstOption; }
            set { firstOption = value; }
        }

        /// <summary>
        /// Computed on every read, with no setter. For example, sides with GQMT 0.8 and 1.2 give
        /// 1.2. It needs both WAGT and YAGT to be non-null.
        /// </summary>
        public double GQMT
        {
            get { return Math.Max(WAGT.GQMT, YAGT.GQMT); }
        }

        public bool IQMT
        {
            get { return secondOption; }
            set { secondOption = value; }
        }

        public bool DHGT
        {
            get { return thirdOption; }
            set { thirdOption = value; }
        }

    }
}
