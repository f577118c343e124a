/*
 * Models a cylindrical gear lead modification on top of ACG. Evaluation limits, relief starts,
 * crown and slope live in inherited fields as relative face-width values, and public properties
 * convert them to lengths through REGT.QGV and REGT.RGV after checking them with REGT.IZO.VZFT.
 * The slope SUGT is exposed under several sign and scaling conventions and also drives the
 * modified helix angle properties. JMAT picks the lead polynomial from measured data, from
 * REGT.UUAT, or builds it with KMAT from crown and slope. JDTT loads the design from XML, and the
 * reporting properties choose what to hide or mark invalid by input mode and convention.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Charts;
using CALLEMEX.Utility.Report;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Lead Modification")]
    public class SJM : ACG
    {
        /// <summary>
        /// Label for the re-orient action that KHAT wraps in an FOV.
        /// </summary>
        internal const String HIE = "Click to re-orient...";

        internal const String TIE = "Switch Measured Data Direction With Respect to Face Width";

        /// <summary>
        /// Backing store for QMAT; both constructors fill it with an IEM built from REGT.RIV.
        /// </summary>
        private IEM measurementData;

        public SJM(CCG owner) : base(owner)
        {
            this.QMAT = new IEM(this.REGT.RIV);
        }

        /// <summary>
        /// ZUGT runs after the base XML constructor and before QMAT is created, so it only sees
        /// state the base has already read.
        /// </summary>
        public SJM(XmlElement element, CCG owner) : base(element, owner)
        {
            this.ZUGT();
            this.QMAT = new IEM(this.REGT.RIV);
        }

        /// <summary>
        /// Reads percent limits and DesignedTopology values from XML; when reverseDirection is true
        /// the design is mirrored across the face width. Example: Lower 10 and Upper 80 reversed
        /// give a lower limit of 100 − 80 = 20 (KMGT 0.2) and an upper of 100 − 10 = 90 (CMGT 0.9);
        /// the slope is negated and the upper and lower end reliefs swap places. A missing element
        /// makes the explicit Double cast throw ArgumentNullException.
        /// </summary>
        public void JDTT(XElement element, Boolean reverseDirection)
        {
            XElement designedTopology = element.Element("DesignedTopology");
            Double lowerLimitPercent = !reverseDirection ? (Double)element.Element("LowerLeadLimitPercent") : 100.0 - (Double)element.Element("UpperLeadLimitPercent");

            // The lower limit also seeds the left linear and parabolic relief starts, DMGT and
            // JMGT.
            this.KMGT = 0.01 * lowerLimitPercent;
            this.DMGT = this.KMGT;
            this.JMGT = this.KMGT;
            Double upperLimitPercent = !reverseDirection ? (Double)element.Element("UpperLeadLimitPercent") : 100.0 - (Double)element.Element("LowerLeadLimitPercent");

            // The upper limit likewise seeds the right relief starts, MMGT and RMGT.
            this.CMGT = 0.01 * upperLimitPercent;
            this.MMGT = this.CMGT;
            this.RMGT = this.CMGT;
            Double crown = (Double)designedTopology.Element("LeadCrown");

            this.TMGT = crown;
            Int32 slopeSign = reverseDirection ? -1 : 1;
            Double slope = (Double)designedTopology.Element("LeadSlope");
            this.SUGT = slopeSign * slope;
            Double firstLinearEndRelief = reverseDirection ? (Double)designedTopology.Element("UpperLinearEndRelief") : (Double)designedTopology.Element("LowerLinearEndRelief");

            this.GMGT = firstLinearEndRelief;
            Double firstParabolicEndRelief = reverseDirection ? (Double)designedTopology.Element("UpperParabolicEndRelief") : (Double)designedTopology.Element("LowerParabolicEndRelief");

            this.EMGT = firstParabolicEndRelief;
            Double secondLinearEndRelief = reverseDirection ? (Double)designedTopology.Element("LowerLinearEndRelief") : (Double)designedTopology.Element("UpperLinearEndRelief");

            this.UMGT = secondLinearEndRelief;
            Double secondParabolicEndRelief = reverseDirection ? (Double)designedTopology.Element("LowerParabolicEndRelief") : (Double)designedTopology.Element("UpperParabolicEndRelief");

            this.QMGT = secondParabolicEndRelief;
        }

        public new YJM REGT
        {
            get
            {
                // Throws InvalidCastException if the base owner is not a YJM.
                return (YJM)base.REGT;
            }
        }

        [Description("Sets both the Linear Left and Right Relief. If the values are different it will show a blank.")]
        [Browsable(false)]
        public Double? EUAT
        {
            get
            {
                // Returns JUAT only when XBP.WG accepts DMGT and 1 − MMGT with tolerance 1.0E-06
                // (left start mirrors right start, e.g. 0.1 and 0.9); otherwise null, which shows
                // as a blank.
                Double? result =
                    XBP.WG(this.DMGT, 1.0 - this.MMGT, 1.0E-06) ? this.JUAT : (Double?)null;
                return result;
            }
            set
            {
                // The value is doubled before VZFT, so it is accepted only up to half the face
                // width; a null value throws InvalidOperationException at .Value.
                if (!this.REGT.IZO.VZFT((Double)value.Value * 2.0))
                {
                    throw new ArgumentException("Start Of Linear Side Relief must be between 0 and half of the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV / 2, true) + ")");
                }

                // ZCG takes the relative start and HFG its complement, so both sides get the same
                // distance from their own edge before PGV runs.
                this.ZCG = this.REGT.RGV((Double)value.Value);
                this.HFG = 1.0 - this.ZCG;
                this.PGV();
            }
        }

        [Category("Left Side")]
        public Double JUAT
        {
            get
            {
                return this.REGT.QGV(this.DMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Start Of Linear Left Relief must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                // Stores the relative value and then calls PGV.
                this.DMGT = this.REGT.RGV(value);
                this.PGV();
            }
        }

        [Category("Right Side")]
        public Double QUAT
        {
            get
            {
                return this.REGT.QGV(this.MMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Start Of Linear Right Relief must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                this.MMGT = this.REGT.RGV(value);
            }
        }

        [Description("Sets both the Parabolic Left and Right Relief. If the values are different it will show a blank.")]
        [Browsable(false)]
        public Double? RUAT
        {
            get
            {
                Double? result =
                    XBP.WG(this.JMGT, 1.0 - this.RMGT, 1.0E-06) ? this.KUAT : (Double?)null;
                return result;
            }
            set
            {
                if (!this.REGT.IZO.VZFT((Double)value.Value * 2.0))
                {
                    throw new ArgumentException("Start Of Parabolic Side Relief must be between 0 and half of the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV / 2, true) + ")");
                }

                // Same symmetric pattern as EUAT, applied to GFG and UFG.
                this.GFG = this.REGT.RGV((Double)value.Value);
                this.UFG = 1.0 - this.GFG;
                this.PGV();
            }
        }

        [Category("Left Side")]
        public Double KUAT
        {
            get
            {
                return this.REGT.QGV(this.JMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Start Of Parabolic Left Relief must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                this.JMGT = this.REGT.RGV(value);
            }
        }

        [Category("Right Side")]
        public Double CUAT
        {
            get
            {
                return this.REGT.QGV(this.RMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Start Of Parabolic Right Relief must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                this.RMGT = this.REGT.RGV(value);
            }
        }

        [Description("Sets both the Evaluation Left and Right Limit. If the values are different it will show a blank.")]
        [Browsable(false)]
        public Double? FUAT
        {
            get
            {
                Double? result =
                    XBP.WG(this.KMGT, 1.0 - this.CMGT, 1.0E-06) ? this.XUAT : (Double?)null;
                return result;
            }
            set
            {
                if (!this.REGT.IZO.VZFT((Double)value.Value * 2.0))
                {
                    throw new ArgumentException("Start Of Parabolic Side Relief must be between 0 and half of the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV / 2, true) + ")");
                }

                // Same symmetric pattern, applied to WCG and YCG.
                this.WCG = this.REGT.RGV((Double)value.Value);
                this.YCG = 1.0 - this.WCG;
                this.PGV();
            }
        }

        [Category("Central")]
        public Double XUAT
        {
            get
            {
                return this.REGT.QGV(this.KMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Evaluation Left Limit must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                // Checked against the current upper limit, so moving the window up from [10, 20]
                // to [30, 40] needs AUAT set first; setting XUAT to 30 first throws.
                if (value >= this.AUAT)
                {
                    throw new ArgumentException("Evaluation lower limit must be less than upper limit");
                }

                this.KMGT = this.REGT.RGV(value);
            }
        }

        [Category("Central")]
        public Double AUAT
        {
            get
            {
                return this.REGT.QGV(this.CMGT);
            }
            set
            {
                if (!this.REGT.IZO.VZFT(value))
                {
                    throw new ArgumentException("Evaluation Right Limit must be between 0 and the face width of the gear (" + ((GFV)SCV.SD).TEQG(this.REGT.JRV, true) + ")");
                }

                // Mirror of the XUAT check; moving the window down needs XUAT set first.
                if (value <= this.XUAT)
                {
                    throw new ArgumentException("Evaluation upper limit must be greater than lower limit");
                }

                this.CMGT = this.REGT.RGV(value);
            }
        }

        /// <summary>
        /// Linear slope part of the relief, zero at the upper limit CMGT and −SUGT at KMGT.
        /// Example: KMGT 0.2, CMGT 0.8, SUGT 0.01, position 0.2 gives 0.01 × (−0.6) / 0.6 = −0.01.
        /// Returns 0 for measured input (XMGT) or an empty or inverted evaluation window.
        /// </summary>
        public override Double NGV(Double position)
        {
            if (this.XMGT)
            {
                return 0.0;
            }

            if (this.CMGT - this.KMGT <= 0)
            {
                return 0.0;
            }

            return this.SUGT * (position - this.CMGT) / (this.CMGT - this.KMGT);
        }

        [VKL(-0.001, 0.001)]
        [Browsable(false)]
        public Double IUAT
        {
            get
            {
                // Rescales the slope from the evaluation span SUAT to the full face width JRV:
                // SUGT 0.01 over a span of 20 with JRV 40 gives 0.02. A zero span yields infinity
                // or NaN, since double division does not throw.
                return this.SUGT / this.SUAT * this.REGT.JRV;
            }
            set
            {
                this.SUGT = value / this.REGT.JRV * this.SUAT;
            }
        }

        public Boolean FDAT
        {
            get
            {
                return this.REGT.FDAT;
            }
        }

        public Boolean XDAT
        {
            get
            {
                return this.REGT.XDAT;
            }
        }

        [Description(
            "This is the modified reference normal pressure angle, due to the helix angle modification, assuming that the base radius and the normal module are left unmodified. This value does not include the contribution from the profile relief. This means that the modified gear using the modified helix angle also has e.g. a modified reference diameter.")]
        [Category("Helix Angle Modification")]
        public Double PUAT
        {
            get
            {
                // Math.Acos returns NaN if the ratio leaves [−1, 1].
                Double angle = Math.Acos(Math.Abs(this.REGT.IZO.UYO) * Math.Cos(this.LUAT) /
                    (this.REGT.IZO.SYO * this.REGT.ZHET.UBO));
                return angle;
            }
        }

        [Description(
            "This is the modified reference helix angle assuming that the base radius and the normal module are left unmodified. This means that the modified gear using the modified helix angle also has e.g. a modified reference diameter.")]
        [Category("Helix Angle Modification")]
        public Double NUAT
        {
            get
            {
                // Math.Asin returns NaN if the ratio leaves [−1, 1]; the setter below is the
                // inverse and writes through LUAT.
                Double angle = Math.Asin(this.REGT.IZO.SYO * this.REGT.ZHET.UBO * Math.Tan(this.LUAT) /
                    Math.Abs(this.REGT.IZO.UYO));
                return angle;
            }
            set
            {
                this.LUAT = Math.Atan(Math.Abs(this.REGT.IZO.UYO) * Math.Sin(value) /
                    (this.REGT.IZO.SYO * this.REGT.ZHET.UBO));
            }
        }

        [Description(
            "This is the modified normal pressure angle, due to the helix angle modification, assuming that the base radius and the reference diameter are left unmodified. This value does not include the contribution from the profile relief. This means that the modified gear using the modified helix angle also has e.g. a modified normal module.")]
        [Category("Helix Angle Modification")]
        public Double OUAT
        {
            get
            {
                // Transverse angle from UYO over SYO times PSGT, then converted to normal using
                // the modified helix angle VUAT.
                Double transverseAngle = Math.Acos(Math.Abs(this.REGT.IZO.UYO) / (this.REGT.IZO.SYO * this.REGT.ZHET.PSGT));
                Double normalAngle = Math.Atan(Math.Tan(transverseAngle) * Math.Cos(this.VUAT));
                return normalAngle;
            }
        }

        [Description(
            "This is the modified reference helix angle assuming that the base radius and the reference diameter are left unmodified. This means that the modified gear using the modified helix angle also has e.g. a modified normal module.")]
        [Category("Helix Angle Modification")]
        public Double VUAT
        {
            get
            {
                // Uses ZHET.MBO as the base angle, while WUAT measures its offset from IZO.MBO.
                return this.REGT.ZHET.MBO + this.WUAT;
            }
            set
            {
                this.WUAT = value - this.REGT.ZHET.MBO;
            }
        }

        [Description("This is the modified base helix angle due to lead relief.")]
        [Category("Helix Angle Modification")]
        public Double LUAT
        {
            get
            {
                Double tangent;
                // The sign of the slope term depends on hand: it is subtracted for right hand with
                // FDAT or left hand with XDAT, and added otherwise.
                if ((this.BUAT && this.FDAT) || (this.YUAT && this.XDAT))
                {
                    tangent = Math.Tan(this.REGT.ZHET.XSGT) - this.SUGT / this.SUAT;
                }
                else
                {
                    tangent = this.SUGT / this.SUAT + Math.Tan(this.REGT.ZHET.XSGT);
                }

                return Math.Atan(tangent);
            }
            set
            {
                // Inverse of the getter. The slope is scaled by the evaluation span SUAT and
                // snapped to exactly 0 when XBP.NG holds with tolerance 1.0E-10.
                Double tangent = Math.Tan(value);
                Double slope;
                if ((this.BUAT && this.FDAT) || (this.YUAT && this.XDAT))
                {
                    slope = this.SUAT * (Math.Tan(this.REGT.ZHET.XSGT) - tangent);
                }
                else
                {
                    slope = this.SUAT * (tangent - Math.Tan(this.REGT.ZHET.XSGT));
                }

                this.SUGT = XBP.NG(slope, 1.0E-10) ? 0.0 : slope;
            }
        }

        [Description(
            "This is a modification of the reference helix angle assuming that the base radius and the reference diameter are left unmodified. This means that the modified gear using the modified helix angle also has e.g. a modified normal module.")]
        [Category("Helix Angle Modification")]
        public Double WUAT
        {
            get
            {
                // Converts the modified base helix angle to a reference helix angle by dividing
                // its tangent by cos(DVGT), then reports the difference from IZO.MBO.
                Double baseTangent = Math.Tan(this.LUAT);
                Double referenceTangent = baseTangent / Math.Cos(this.REGT.IZO.DVGT);
                Double referenceAngle = Math.Atan(referenceTangent);
                Double modification = referenceAngle - this.REGT.IZO.MBO;
                return modification;
            }
            set
            {
                // Inverse path: reference angle to base tangent via cos(DVGT), stored through LUAT
                // and so through SUGT.
                Double referenceAngle = this.REGT.IZO.MBO + value;
                Double baseTangent = Math.Tan(referenceAngle) * Math.Cos(this.REGT.IZO.DVGT);
                this.LUAT = Math.Atan(baseTangent);
            }
        }

        public Boolean YUAT
        {
            get
            {
                // True only for Hand.Left; BUAT is its negation, so any other Hand value counts as
                // right.
                return this.REGT.IZO.CLFT == Hand.Left;
            }
        }

        public Boolean BUAT
        {
            get
            {
                return !this.YUAT;
            }
        }

        public Double ZUAT
        {
            get
            {
                // Midpoint of the evaluation window; XUAT 10 and AUAT 30 give 20.
                return 0.5 * (this.XUAT + this.AUAT);
            }
        }

        public Double SUAT
        {
            get
            {
                // Length of the evaluation window (20 in the same example); several slope
                // conversions divide by it.
                return this.AUAT - this.XUAT;
            }
        }

        [WUL(ApiName = "ReliefOf")]
        public Double HMAT(Double faceWidthPosition)
        {
            // Converts an absolute face-width position to the relative value that the inherited
            // BTV expects.
            Double relativePosition = this.REGT.RGV(faceWidthPosition);
            return this.BTV(relativePosition);
        }

        /// <summary>
        /// Decides whether MMAT flips the sign of SUGT. When YZU.MT accepts IZO, the flip applies
        /// for the left flank without AGY or the right flank with AGY; otherwise for the right
        /// flank with EBO or the left flank without it.
        /// </summary>
        private Boolean IsHelixSlopeSignReversed
        {
            get
            {
                Boolean result;
                if (YZU.MT(this.REGT.IZO))
                {
                    result = (!this.REGT.IZO.AGY && this.REGT.ZRGT == CylindricalFlanks.Left) ||
                        (this.REGT.IZO.AGY && this.REGT.ZRGT == CylindricalFlanks.Right);
                }
                else
                {
                    result = ((this.REGT.IZO.EBO && this.REGT.ZRGT == CylindricalFlanks.Right) ||
                        (!this.REGT.IZO.EBO && this.REGT.ZRGT == CylindricalFlanks.Left));
                }

                return result;
            }
        }

        [VKL(-0.001, 0.001)]
        [Browsable(false)]
        public Double GMAT
        {
            get
            {
                // Same face-width rescaling as IUAT, applied to DMAT.
                return this.DMAT / this.SUAT * this.REGT.JRV;
            }
            set
            {
                this.DMAT = value / this.REGT.JRV * this.SUAT;
            }
        }

        [VKL(0.0, 0.001)]
        public Double DMAT
        {
            get
            {
                // Exposes the slope with the opposite sign to SUGT.
                return -this.SUGT;
            }
            set
            {
                this.SUGT = -value;
            }
        }

        [VKL(-0.001, 0.001)]
        [Browsable(false)]
        public Double UMAT
        {
            get
            {
                // Same face-width rescaling as IUAT, applied to MMAT.
                return this.MMAT / this.SUAT * this.REGT.JRV;
            }
            set
            {
                this.MMAT = value / this.REGT.JRV * this.SUAT;
            }
        }

        [VKL(0.0, 0.001)]
        [Description("The ISO/AGMA/VDI/VDE option refers to the now common definition between the active versions of the their respective flank deviation standards. In particular:ISO 1328-1:2013, ANSI/AGMA ISO 1328-1-B14, DIN 21772:2012, VDI/VDE 2612 Blatt 1:2016. Helix slope deviations are deemed positive when the absolute values of the helix angles are larger than their nominal values. The helix slope deviations of spur gears are deemed positive if right hand and negative if left hand.")]
        [Category("Central")]
        public Double MMAT
        {
            get
            {
                // Equals SUGT or its negation depending on IsHelixSlopeSignReversed, so the value
                // changes sign if flank or hand changes while SUGT stays the same.
                return this.IsHelixSlopeSignReversed ? -this.SUGT : this.SUGT;
            }
            set
            {
                if (this.IsHelixSlopeSignReversed)
                {
                    this.SUGT = -value;
                }
                else
                {
                    this.SUGT = value;
                }
            }
        }

        private WYP CreateMeasuredPolynomial()
        {
            // ZTUG positions are treated as face-width fractions and moved to a centred length
            // axis, then paired with STUG values.
            List<Double> positions = this.AMGT.ZTUG
                .Select(this.ToCentredFaceWidthPosition)
                .ToList();
            WYP polynomial = new WYP(positions, this.AMGT.STUG.ToList(), 2);
            return polynomial;
        }

        public WYP JMAT()
        {
            WYP polynomial;
            // Priority order: measured data first, then REGT.UUAT when REGT.GUAT is set, and only
            // otherwise a polynomial built from crown and slope.
            if (this.XMGT)
            {
                polynomial = this.CreateMeasuredPolynomial();
            }
            else if (this.REGT.GUAT)
            {
                polynomial = this.REGT.UUAT.AHAT();
            }
            else
            {
                DoubleRange evaluationRange = new DoubleRange(this.XUAT, this.AUAT);
                polynomial = SJM.KMAT(this.REGT.IZO.JRV, true, evaluationRange, this.TMGT, this.SUGT);
            }

            return polynomial;
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                // Base entries come first; those below are added on top of them.
                foreach (System.Linq.Expressions.Expression<GXL> property in base.hiddenReportableProperties)
                {
                    yield return property;
                }

                yield return () => this.AUAT;

                yield return () => this.JUAT;

                yield return () => this.QUAT;

                yield return () => this.KUAT;

                yield return () => this.CUAT;

                if (this.REGT.IGV == MicroGeometryInputTypes.Measurements)
                {
                    yield return () => this.XUAT;
                }

                // Each convention hides the slope forms that belong to the other conventions and
                // keeps its own visible.
                if (YDM.LYY.XWXT != MicroGeometryConvention.ISOAGMADINVDIVDE)
                {
                    yield return () => this.MMAT;

                    yield return () => this.UMAT;
                }

                if (YDM.LYY.XWXT != MicroGeometryConvention.Material)
                {
                    yield return () => this.SUGT;

                    yield return () => this.IUAT;
                }

                if (YDM.LYY.XWXT != MicroGeometryConvention.LDP)
                {
                    yield return () => this.DMAT;

                    yield return () => this.GMAT;
                }
            }
        }

        [Browsable(false)]
        public IEM QMAT
        {
            get
            {
                return this.measurementData;
            }
            set
            {
                this.measurementData = value;
            }
        }

        [RWV]
        public Chart2dDefinition TAY
        {
            get
            {
                // Builds a new chart on every read, so nothing is cached between reads.
                return this.RMAT();
            }
        }

        public Chart2dDefinition RMAT()
        {
            Chart2dDefinition chart = new Chart2dDefinition(this.REGT.RIV.Name + " - Lead Modification - " + this.REGT.CGV);
            chart.XAxis.Measurement = MeasurementType.Length;
            chart.YAxis.Title = "Relief";
            chart.YAxis.Measurement = MeasurementType.RadiusOrTolerance;
            chart.XAxis.Title = this.REGT.RIV.Name + " Face Width";
            // Plotting is handed to REGT.RIV.RMAT for flank ZRGT in green; this method only sets
            // the title, axes and legend.
            this.REGT.RIV.RMAT(chart, this.REGT.RIV, null, this.REGT.ZRGT, System.Drawing.Color.Green);
            chart.ChartLegendDefinition.EWQG = false;
            return chart;
        }

        /// <summary>
        /// Builds the lead polynomial in centred coordinates with coefficients ordered constant,
        /// linear, quadratic. The quadratic term always uses the evaluation spread; only the linear
        /// term switches to faceWidth when useEvaluationRange is false. Example: faceWidth 40,
        /// range [10, 30], slope 0.02 gives linear 0.02 / 20 = 0.001, constant −0.01 and offset 20
        /// − 20 = 0.
        /// </summary>
        public static WYP KMAT(Double faceWidth, Boolean useEvaluationRange, DoubleRange evaluationRange, Double crown, Double slope)
        {
            Double slopeLength = useEvaluationRange ? evaluationRange.Spread : faceWidth;
            Double quadraticCoefficient = -4.0 * crown / KWP.RT(evaluationRange.Spread);
            Double linearCoefficient = slope / slopeLength;
            Double constantTerm = -slope / 2;
            WYP centredPolynomial = new WYP(new List<Double>
            {
                constantTerm,
                linearCoefficient,
                quadraticCoefficient
            });
            // Gap between the face centre and the window centre; range [5, 25] on faceWidth 40
            // gives 20 − 15 = 5, passed with the centred polynomial to WYP.
            Double offset = faceWidth / 2 - evaluationRange.Middle;
            WYP shiftedPolynomial = new WYP(centredPolynomial, offset);
            return shiftedPolynomial;
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // With measured input the design-entry properties are reported as invalid;
                // otherwise only the re-orient action is.
                if (this.XMGT)
                {
                    yield return () => this.EUAT;

                    yield return () => this.JUAT;

                    yield return () => this.QUAT;

                    yield return () => this.RUAT;

                    yield return () => this.KUAT;

                    yield return () => this.CUAT;

                    yield return () => this.FUAT;

                    yield return () => this.XUAT;

                    yield return () => this.AUAT;

                    yield return () => this.IUAT;

                    yield return () => this.PUAT;

                    yield return () => this.NUAT;

                    yield return () => this.VUAT;

                    yield return () => this.VUAT;

                    yield return () => this.LUAT;

                    yield return () => this.WUAT;

                    yield return () => this.DMAT;

                    yield return () => this.DMAT;

                    yield return () => this.UMAT;

                    yield return () => this.MMAT;

                    yield return () => this.TAY;
                }
                else
                {
                    yield return () => this.KHAT;
                }
            }
        }

        public FOV KHAT
        {
            get
            {
                // A new FOV wrapping Reorient is built on each read; assigned values are
                // discarded.
                return new FOV(this.Reorient, HIE);
            }
            set
            {
            }
        }

        internal void CMAT(Boolean refresh = true)
        {
            // Runs QNUG and then CNUG on AMGT, followed by PGV unless refresh is false.
            this.AMGT.QNUG();
            this.AMGT.CNUG();
            if (refresh)
            {
                this.PGV();
            }
        }

        public Double FMAT(Double position)
        {
            // Linear term proportional to position with factor REGT.ONET;
            // ReliefWithHelixSlopeDeviation adds it to BTV.
            return this.REGT.ONET * position;
        }

        public Double XMAT
        {
            get
            {
                // Computed once through this.Cache.LT under the given key rather than on every
                // read.
                return this.Cache.LT("MaximumReliefWithHelixSlopeDeviation", this.CalculateMaximumReliefWithHelixSlopeDeviation);
            }
        }

        private Double ToCentredFaceWidthPosition(Double fraction)
        {
            // Maps a fraction to a length centred on mid-face: JRV 40 and fraction 0.25 give 10 −
            // 20 = −10.
            return this.REGT.JRV * fraction - 0.5 * this.REGT.JRV;
        }

        private void Reorient()
        {
            this.CMAT();
        }

        private Double CalculateMaximumReliefWithHelixSlopeDeviation()
        {
            // Takes the largest relief over positions gridded between 0 and 1 by
            // DoubleRange.GriddedValues with count setting YDM.LYY.WWXT; Max throws
            // InvalidOperationException if the grid is empty.
            return DoubleRange.GriddedValues(0.0, 1.0, YDM.LYY.WWXT, false, false, 1.0, 0.0).Max(this.ReliefWithHelixSlopeDeviation);
        }

        private Double ReliefWithHelixSlopeDeviation(Double position)
        {
            return this.BTV(position) + this.FMAT(position);
        }
    }
}
