/*
 * Holds the control parameters and machine settings for conical gear manufacturing and turns them
 * into report tables. YJD and BJD are parameter sets built on LJD: each setter stores its value
 * and then calls GT.LTV(). BJD also checks four of its values in ZT and attaches fix methods that
 * reset them to defaults. ZJD is the base for machine settings, and its factory OT picks the
 * formate SJD or the generated HQD variant and fills it from an XML element. Setters in that
 * branch raise ET through WT only when a value really changes, unless VT suppresses events. NT and
 * the static KG build YQE reports from the values and from the sign conventions.
 */
namespace CALLEMEX
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.Utility.Translation;
    using CALLEMEX.Utility.UnitsAndMeasurements;
    using MeasurementType = CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType;

    /// <summary>
    /// Four parameters, each kept in a private field and exposed through a property. Every setter
    /// stores the value and then calls GT.LTV(). There is no equality check, so assigning the
    /// current value again still makes that call.
    /// </summary>
    [Description("Conical Manufacturing SGT Control Parameters")]
    public sealed class YJD : LJD
    {
        [BJV("DDelta")]
        private double rootAngleChange;
        [BJV("DeltaAX")]
        private double coneDistanceChange;
        [BJV("DeltaGammaM")]
        private double deltaGammaM = -UnitConversions.ToRadians(4);
        [BJV("DeltaGammaX")]
        private double deltaGammaX = -UnitConversions.ToRadians(4);

        public YJD(TMD P)
            : base(P)
        {
        }

        /// <summary>
        /// Read-only pass-through to the inherited ST value. YJD stores nothing of its own for it.
        /// </summary>
        public double TG
        {
            get { return this.ST; }
        }

        [SFL("Root Angle of the Pinion", "DDelta", MeasurementType.AngleSmall)]
        [Description("Controls the root angle of the pinion, use 0 unless experience dictates otherwise")]
        public double JG
        {
            get { return rootAngleChange; }
            set
            {
                rootAngleChange = value;
                this.GT.LTV();
            }
        }

        [SFL("Delta Gamma M", MeasurementType.AngleSmall)]
        [Description(
            "Third order root angle change, used to control the length and width of the contact pattern at the toe and heel of the tooth."
            )]
        public double QG
        {
            get { return deltaGammaM; }
            set
            {
                deltaGammaM = value;
                this.GT.LTV();
            }
        }

        [Description(
            "Assumed change in pitch angle of the generating gear used to control the profile width of the contact pattern"
            )]
        [SFL("Delta Gamma X", MeasurementType.AngleSmall)]
        public double RG
        {
            get { return deltaGammaX; }
            set
            {
                deltaGammaX = value;
                this.GT.LTV();
            }
        }

        [SFL("Delta A X", MeasurementType.Length)]
        [Description("Assumed change in the cone distance of the generating gear, use 0 unless experience dictates otherwise"
            )]
        public double KG
        {
            get { return coneDistanceChange; }
            set
            {
                coneDistanceChange = value;
                this.GT.LTV();
            }
        }
    }

    /// <summary>
    /// Parameters for the mean contact point, the expected misalignments, root clearance, angular
    /// acceleration, path-of-contact angle and initial workhead offset. Every setter stores the
    /// value and then calls GT.LTV(). PG also rejects values that are not positive. ZT checks PG,
    /// NG, IG and AG against bounds and attaches the fix methods VG, LG, WG, YG and BG. OG computes
    /// the default workhead offset from the state reached through GT.
    /// </summary>
    [Description("Conical Manufacturing CALLEMEX Control Parameters")]
    public sealed class BJD : LJD
    {
        [BJV("ExpectedDeltaSigma")]
        private double deltaSigma;
        [BJV("ExpectedDeltaE")]
        private double deltaE;
        [BJV("ExpectedDeltaXP")]
        private double deltaXP;
        [BJV("ExpectedDeltaXW")]
        private double deltaXW;
        [BJV("DeltBp")]
        private double rootClearance;
        [BJV("Hba")]
        private double meanContactPointH;
        [BJV("Vba")]
        private double meanContactPointV;
        /// <summary>
        /// The 0.01 initializer is overwritten by OG in the constructor body. After construction,
        /// AG therefore holds the computed offset and not 0.01.
        /// </summary>
        [BJV("Ep0")]
        private double initialWorkheadOffset = 0.01;
        /// <summary>
        /// The default of 0.002 lies inside the 0.001 to 0.01 band that ZT tests and that PG's
        /// description recommends.
        /// </summary>
        [BJV("AngularAcceleration")]
        private double angularAcceleration = 0.002; // radians per second^2
        /// <summary>
        /// The default is 35 degrees, about 0.611 radians, which lies inside the 0 to 50 degree
        /// band that ZT checks for NG.
        /// </summary>
        [BJV("DirectionAngleOfPOC")]
        private double directionAngleOfPathOfContact = UnitConversions.ToRadians(35); // radians

        /// <summary>
        /// Field initializers run before base(P), and the body then replaces initialWorkheadOffset
        /// with OG. OG reads through this.GT, so the offset is worked out once here and is not
        /// recalculated later unless AG is set or the BG fix is applied. V starts from P.DAGT.IRL,
        /// while H stays at zero.
        /// </summary>
        public BJD(TMD P)
            : base(P)
        {
            this.initialWorkheadOffset = this.OG;
            meanContactPointV = P.DAGT.IRL;
        }

        [SFL("Mean Contact Point H", MeasurementType.Length)]
        [Description(
            "Specifies the location of the mean contact point on the wheel in (H,V) coordinate system. At the mean contact point the instantaneous ratio is given by the designed ratio. At this point the unloaded transmission error is 0."
            )]
        public double FG
        {
            get { return meanContactPointH; }
            set
            {
                meanContactPointH = value;
                this.GT.LTV();
            }
        }

        [Description(
            "Specifies the location of the mean contact point on the wheel in (H,V) coordinate system. At the mean contact point the instantaneous ratio is given by the designed ratio. At this point the unloaded transmission error is 0."
            )]
        [SFL("Mean Contact Point V", MeasurementType.Length)]
        public double XG
        {
            get { return meanContactPointV; }
            set
            {
                meanContactPointV = value;
                this.GT.LTV();
            }
        }

        [SFL("Initial Workhead Offset", "Ep0", MeasurementType.Length)]
        [Description(
            "The initial value of workhead offset. The default value provided by MASTA is usually adequate, although in certain cases it is necessary to fine tune it manually."
            )]
        public double AG
        {
            get { return initialWorkheadOffset; }
            set
            {
                initialWorkheadOffset = value;
                this.GT.LTV();
            }
        }

        [Description(
            "The specified misalignment is used in the calculation of machine settings such that under this misalignment the mean contact point is located as specified via the Mean Contact Point H, Mean Contact Point V, properties"
            )]
        [SFL("Delta Sigma", MeasurementType.AngleSmall)]
        public override double BT
        {
            get { return deltaSigma; }
            set
            {
                deltaSigma = value;
                this.GT.LTV();
            }
        }

        [SFL("Delta E", MeasurementType.MisalignmentPerLength)]
        [Description(
            "The specified misalignment is used in the calculation of machine settings such that under this misalignment the mean contact point is located as specified via the Mean Contact Point H, Mean Contact Point V, properties"
            )]
        public override double LT
        {
            get { return deltaE; }
            set
            {
                deltaE = value;
                this.GT.LTV();
            }
        }

        [Description(
            "The specified misalignment is used in the calculation of machine settings such that under this misalignment the mean contact point is located as specified via the Mean Contact Point H, Mean Contact Point V, properties"
            )]
        [SFL("Delta XP", MeasurementType.MisalignmentPerLength)]
        public override double YT
        {
            get { return deltaXP; }
            set
            {
                deltaXP = value;
                this.GT.LTV();
            }
        }

        [Description(
            "The specified misalignment is used in the calculation of machine settings such that under this misalignment the mean contact point is located as specified via the Mean Contact Point H, Mean Contact Point V, properties"
            )]
        [SFL("Delta XW", MeasurementType.MisalignmentPerLength)]
        public override double WT
        {
            get { return deltaXW; }
            set
            {
                deltaXW = value;
                this.GT.LTV();
            }
        }

        [SFL("Clearance Between Finish Root and Rough Root", "Delta Bp", MeasurementType.Length)]
        [Description(
            "This specifies the clearance between the root generated by the rough cutter and the root generated by the finish cutter. In order to achieve a smooth transition between the profile generated by the finish cutter and the root generated by the rough cutter, it is sometimes necessary to make the rough cutter generating a lower root than the finish cutter. A positive value here would increase the root diameter generated by the finish cutter."
            )]
        public double IG
        {
            get { return rootClearance; }
            set
            {
                rootClearance = value;
                this.GT.LTV();
            }
        }

        [Description("Affects the transmission error of the gear pair. A value between 0.001 and 0.01 radians per second^2 is recommended."
            )]
        [SFL("Angular Acceleration", MeasurementType.AngularAcceleration)]
        public double PG
        {
            get { return angularAcceleration; }
            set
            {
                // The check runs before the store. A zero or negative value throws, keeps the
                // previous acceleration and skips the GT.LTV() call.
                if (value <= 0)
                {
                    throw new System.InvalidOperationException("Angular Acceleration must have a positive value. ");
                }

                angularAcceleration = value;
                this.GT.LTV();
            }
        }

        [Description(
            "Determines the angle of the path of contact. An angle of 0 defines a path of contact perpendicular to the root line of the gear tooth. The parameter affects the bias of the ease off surface at the mean contact point."
            )]
        [SFL("Direction Angle Of POC", MeasurementType.Angle)]
        public double NG
        {
            get { return directionAngleOfPathOfContact; }
            set
            {
                directionAngleOfPathOfContact = value;
                this.GT.LTV();
            }
        }

        /// <summary>
        /// Default initial workhead offset, which the constructor and the BG fix both use. When
        /// GT.QTGT.YFCT is true, it scales GT.CMUT.LJL by 0.75 for Hand.Left and by 1.255 for any
        /// other hand. With LJL = 4, that gives 3 or 5.02.
        /// </summary>
        public double OG
        {
            get
            {
                double offset;
                if (this.GT.QTGT.YFCT)
                {
                    if (this.GT.GAGT.YSRT == Hand.Left)
                    {
                        offset = 0.75 * this.GT.CMUT.LJL;
                    }
                    else
                    {
                        offset = 1.255 * this.GT.CMUT.LJL;
                    }
                }
                else
                {
                    // The sign flips both hand cases when GT.CAMT.YTET is true. With GBO = 0.02
                    // and YTET false, Left gives 0.01 and any other hand gives -0.01. With YTET
                    // true, these become -0.01 and 0.01.
                    double sign = this.GT.CAMT.YTET ? -1 : 1;

                    if (this.GT.GAGT.YSRT == Hand.Left)
                    {
                        offset = sign * 0.5 * this.GT.QTGT.GBO;
                    }
                    else
                    {
                        offset = sign * -0.5 * this.GT.QTGT.GBO;
                    }
                }

                return offset;
            }
        }

        /// <summary>
        /// Builds a check object through PXL for each of PG, NG, IG and AG. When a check's
        /// condition holds, one of the fix methods below is assigned to its QT.YBRG. Assigning a
        /// method group defers the fix, so its value is computed only when the fix is invoked. The
        /// method returns true on every path, whatever the checks find.
        /// </summary>
        public override bool ZT(HAL P)
        {
            ISV<BJD, double> AngularAccelerationSpecify = PXL.P<BJD, double>(P, this, x => x.PG);

            // If NT(0, 0) holds on the PG check, VG becomes the fix and GT.PZMT and GT.VAMT are
            // cleared. Only otherwise is a second check, from PXL.TT, tested against 0.001 to
            // 0.01, the range given in PG's description. Both paths fix PG to 0.004, which is
            // positive and so passes PG's setter.
            if (AngularAccelerationSpecify.NT(0, 0))
            {
                AngularAccelerationSpecify.QT.YBRG = this.VG;
                this.GT.PZMT = false;
                this.GT.VAMT = false;
            }
            else
            {
                ISV<BJD, double> AngularAccelerationSpecify2 = PXL.TT<BJD, double>(P, this, x => x.PG);

                if (AngularAccelerationSpecify2.BT(0.001, 0.01))
                {
                    AngularAccelerationSpecify2.QT.YBRG = this.LG;
                }
            }

            // The variable is reused for NG. The bounds run from 0 to 50 degrees, about 0.873
            // radians, and the fix WG sets 25 degrees, about 0.436 radians.
            AngularAccelerationSpecify = PXL.P<BJD, double>(P, this, x => x.NG);

            if (AngularAccelerationSpecify.BT(0, UnitConversions.ToRadians(50)))
            {
                AngularAccelerationSpecify.QT.YBRG = this.WG;
            }

            AngularAccelerationSpecify = PXL.P<BJD, double>(P, this, x => x.IG);
            // The upper bound scales with GT.QTGT.GBO. For example, GBO = 0.02 gives a band from 0
            // to 0.001. The fix YG sets IG back to zero.
            if (AngularAccelerationSpecify.BT(0, 0.05 * this.GT.QTGT.GBO))
            {
                AngularAccelerationSpecify.QT.YBRG = this.YG;
            }

            AngularAccelerationSpecify = PXL.P<BJD, double>(P, this, x => x.AG);
            // The bounds come from GT.NZMT. Because BG is only referenced here, OG is evaluated
            // when the fix runs, not when ZT runs.
            if (AngularAccelerationSpecify.BT(this.GT.NZMT.Min, this.GT.NZMT.Max))
            {
                AngularAccelerationSpecify.QT.YBRG = this.BG;
            }

            return true;
        }

        /// <summary>
        /// Returns one fix that sets PG to 0.004. LG below builds the same fix for the second PG
        /// check.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SPV> VG()
        {
            return new AOV[] { PropertyFixes.Create<BJD, double, double>(this, x => x.PG, 0.004) };
        }

        private System.Collections.Generic.IEnumerable<SPV> LG()
        {
            return new AOV[] { PropertyFixes.Create<BJD, double, double>(this, x => x.PG, 0.004) };
        }

        /// <summary>
        /// Returns one fix that sets NG to 25 degrees in radians. This is below the 35 degree field
        /// default and within the 0 to 50 degree band.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SPV> WG()
        {
            return new AOV[] { PropertyFixes.Create<BJD, double, double>(this, x => x.NG, UnitConversions.ToRadians(25)) };
        }

        /// <summary>
        /// Returns one fix that sets IG to zero, the value the field starts with.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SPV> YG()
        {
            return new AOV[] { PropertyFixes.Create<BJD, double, double>(this, x => x.IG, 0d) };
        }

        /// <summary>
        /// Returns one fix that sets AG to OG as computed from the current state, matching what the
        /// constructor assigns.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SPV> BG()
        {
            return new AOV[] { PropertyFixes.Create<BJD, double, double>(this, x => x.AG, this.OG) };
        }
    }

    /// <summary>
    /// Base for machine settings. It holds five protected values shared by both variants and raises
    /// ET through WT when a property setter changes one of them. Subclasses supply PT and the NT
    /// report.
    /// </summary>
    [Description("Basic Conical Gear Machine Settings")]
    public abstract class ZJD
    {
        [BJV("SlidingBase")]
        protected double P;
        [BJV("MachineRootAngle")]
        protected double TT;
        [BJV("MachineCenterToBack")]
        protected double GT;
        [BJV("TiltAngle")]
        protected double DT;
        [BJV("SwivelAngle")]
        protected double UT;
        /// <summary>
        /// While this is true, WT raises nothing. Values set in the meantime are still stored, but
        /// clearing the flag does not announce them afterwards.
        /// </summary>
        private bool changeEventsSuppressed;

        /// <summary>
        /// SJD derives PT from two settings and refuses assignment, while HQD stores it.
        /// </summary>
        public abstract double PT { get; set; }

        public abstract YQE NT(string P);

        protected ZJD()
        {
        }

        /// <summary>
        /// Copies five values from P straight into the fields, bypassing the setters, so no ET is
        /// raised during construction. The parameter named P hides the field named P, which is why
        /// this.P is needed.
        /// </summary>
        protected ZJD(YDE P)
        {
            this.P = P.AT;
            UT = P.LT;
            DT = P.VT;
            GT = P.IT;
            TT = P.PT;
        }

        /// <summary>
        /// Factory. FormateModifiedRoll and FormateUnModifiedRoll give an SJD, and every other
        /// method gives an HQD. When TT is present, it is applied to the new object through HRV.UG.
        /// A "ModifiedRollCoefficientC" entry read from TT is then stored in QG, and the out flag
        /// DT reports whether its sign was flipped.
        /// </summary>
        public static ZJD OT(ConicalManufactureMethods P, XmlElement TT, bool GT, out bool DT)
        {
            DT = false;
            ZJD settings;
            if (P == ConicalManufactureMethods.FormateModifiedRoll || P == ConicalManufactureMethods.FormateUnModifiedRoll)
            {
                settings = new SJD();
            }
            else
            {
                settings = new HQD();
            }

            // With a null TT, HRV.UG is skipped and the settings keep their field defaults. HRV.VT
            // is still called with the null element.
            if (TT != null)
            {
                HRV.UG(TT, settings);
            }

            double modifiedRollC;
            if (HRV.VT(TT, "ModifiedRollCoefficientC", out modifiedRollC))
            {
                // The sign is flipped only when GT is true and the value is non-zero. For example,
                // 0.02 becomes -0.02 and DT becomes true. A value of 0 is stored unchanged and DT
                // stays false.
                if (GT && modifiedRollC != 0)
                {
                    DT = true;
                    ((HQD)settings).QG = -modifiedRollC;
                }
                else
                {
                    ((HQD)settings).QG = modifiedRollC;
                }
            }

            return settings;
        }

        public bool VT
        {
            get { return changeEventsSuppressed; }
            set { changeEventsSuppressed = value; }
        }

        /// <summary>
        /// Scans the properties named by SFL.QD(this, true) and reads each double-typed one through
        /// reflection. It returns true at the first value for which XBP.SU holds. Properties of
        /// other types are skipped, and an empty list gives false.
        /// </summary>
        public bool LT
        {
            get
            {
                foreach (string propertyName in SFL.QD(this, true))
                {
                    SFL attribute = SFL.ED(this, propertyName);

                    if (attribute.PropertyInfo.PropertyType == typeof(double))
                    {
                        object value = attribute.PropertyInfo.GetValue(this, null);
                        double number = System.Convert.ToDouble(value);

                        if (XBP.SU(number))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public event EventHandler ET;

        /// <summary>
        /// Raises ET with fresh EventArgs, but only while events are not suppressed and at least
        /// one handler is attached.
        /// </summary>
        protected void WT()
        {
            if (!changeEventsSuppressed)
            {
                if (this.ET != null)
                {
                    this.ET(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The VKL bounds of -π to π and the 0.10472 radian step, about 6 degrees, are attribute
        /// data only, and the setter does not enforce them. The comparison is exact, so a changed
        /// value raises ET. Because NaN never equals itself, assigning NaN raises ET every time.
        /// </summary>
        [SFL("Tilt Angle", MeasurementType.Angle)]
        [VKL(-Math.PI, Math.PI, DeltaStep = 0.10472, Scale = 1)]
        public double YT
        {
            get { return DT; }
            set
            {
                if (DT != value)
                {
                    DT = value;
                    this.WT();
                }
            }
        }

        [SFL("Swivel Angle", MeasurementType.Angle)]
        [VKL(-2 * Math.PI, 2 * Math.PI, DeltaStep = 0.10472, Scale = 1)]
        public double BT
        {
            get { return UT; }
            set
            {
                if (UT != value)
                {
                    UT = value;
                    this.WT();
                }
            }
        }

        [VKL(-2 * Math.PI, 2 * Math.PI, DeltaStep = 0.10472, Scale = 1)]
        [SFL("Machine Root Angle", MeasurementType.Angle)]
        public double ZT
        {
            get { return TT; }
            set
            {
                if (TT != value)
                {
                    TT = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// Length settings carry -1 to 1 bounds with a 0.001 step and Scale 100 in VKL, and here
        /// too the setter only compares and stores.
        /// </summary>
        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        [SFL("Machine Centre to Back", MeasurementType.Length)]
        public double ST
        {
            get { return GT; }
            set
            {
                if (GT != value)
                {
                    GT = value;
                    this.WT();
                }
            }
        }

        [SFL("Sliding Base", MeasurementType.Length)]
        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        public double HG
        {
            get { return P; }
            set
            {
                if (P != value)
                {
                    P = value;
                    this.WT();
                }
            }
        }
    }

    /// <summary>
    /// Formate machine settings, which add a horizontal and a vertical setting to the shared five.
    /// PT is derived from these two and cannot be set.
    /// </summary>
    [Description("Basic Conical Gear Machine Settings Formate")]
    public sealed class SJD : ZJD
    {
        [BJV("HorizontalSetting")]
        private double horizontalSetting;
        [BJV("VerticalSetting")]
        private double verticalSetting;

        public SJD()
        {
        }

        /// <summary>
        /// The base constructor copies the five shared values first. Horizontal and vertical then
        /// come from P.YT and P.WT, also without raising ET.
        /// </summary>
        public SJD(YDE P)
            : base(P)
        {
            horizontalSetting = P.YT;
            verticalSetting = P.WT;
        }

        /// <summary>
        /// Distance formed by the horizontal and vertical settings. For example, TG = 0.03 and DG =
        /// 0.04 give 0.05. The setter always throws, so assigning PT through a ZJD reference works
        /// for HQD but fails for SJD.
        /// </summary>
        public override double PT
        {
            get { return System.Math.Sqrt(TG * TG + DG * DG); }
            set { throw new InvalidOperationException(); }
        }

        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        [SFL("Horizontal Setting", MeasurementType.Length)]
        public double TG
        {
            get { return horizontalSetting; }
            set
            {
                if (horizontalSetting != value)
                {
                    horizontalSetting = value;
                    this.WT();
                }
            }
        }

        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        [SFL("Vertical Setting", MeasurementType.Length)]
        public double DG
        {
            get { return verticalSetting; }
            set
            {
                if (verticalSetting != value)
                {
                    verticalSetting = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// Builds a one-table report titled with P. Through QEV.HG, it lists DG, TG, ST, ZT, YT and
        /// HG, in that order.
        /// </summary>
        public override YQE NT(string P)
        {
            YQE report = new YQE();
            PRE table = new PRE();
            table.AXPT(P, 3);

            QEV.HG<SJD>(table, x => x.DG, this);
            QEV.HG<SJD>(table, x => x.TG, this);
            QEV.HG<SJD>(table, x => x.ST, this);
            QEV.HG<SJD>(table, x => x.ZT, this);
            QEV.HG<SJD>(table, x => x.YT, this);
            QEV.HG<SJD>(table, x => x.HG, this);
            report.FGO(table);

            return report;
        }
    }

    /// <summary>
    /// Generated machine settings, which add blank offset, radial setting, basic cradle angle,
    /// ratio of roll and the modified roll coefficients C and D. Here, PT is the stored radial
    /// setting.
    /// </summary>
    [Description("Basic Conical Gear Machine Settings Generated")]
    public sealed class HQD : ZJD
    {
        /// <summary>
        /// The three placeholders are filled in the order named by ParameterDescription: gear set,
        /// gear, then manufacturing configuration.
        /// </summary>
        [ParameterDescription("Gear Set Name", "Gear Name", "Manufacturing Configuration Name")]
        public static readonly TranslatableString3Parameters RT = "Gear Set: {0}, Gear: {1}, Manufacturing Configuration: {2}. Due to an error in the interpretation of the Modified Roll C parameter for right handed gears in the version the file was saved in, the Modified Roll C parameter has been given the opposite sign during loading. The results should not be affected by this change.";

        [BJV("BlankOffset")]
        private double blankOffset;
        [BJV("RadialSetting")]
        private double radialSetting;

        [BJV("BasicCradleAngle")]
        private double basicCradleAngle;
        [BJV("RatioOfRoll")]
        private double ratioOfRoll;
        [BJV("ModifiedRollCoefficientD")]
        private double modifiedRollCoefficientD;
        /// <summary>
        /// OT reads a separate "ModifiedRollCoefficientC" entry, which is distinct from this
        /// field's tag, and stores it here through QG. That step may negate the value.
        /// </summary>
        [BJV("ModifiedRollCoefficientCNew")] // This is the new interpretation.
        private double modifiedRollCoefficientC;

        public HQD()
        {
        }

        /// <summary>
        /// Fills the cradle angle, blank offset, radial setting and ratio of roll from P. The
        /// modified roll coefficients C and D stay at zero.
        /// </summary>
        public HQD(YDE P)
            : base(P)
        {
            basicCradleAngle = P.FT;
            blankOffset = P.NT;
            radialSetting = P.OT;
            ratioOfRoll = P.XT;
        }

        /// <summary>
        /// Uses the parameterless base constructor and copies all eleven values straight into the
        /// fields, so no ET is raised. Event handlers and the suppression flag are not copied,
        /// which leaves the copy with no handlers and with events enabled.
        /// </summary>
        public HQD(HQD P)
        {
            this.P = P.P;
            blankOffset = P.blankOffset;
            radialSetting = P.radialSetting;
            basicCradleAngle = P.basicCradleAngle;
            ratioOfRoll = P.ratioOfRoll;
            modifiedRollCoefficientC = P.modifiedRollCoefficientC;
            modifiedRollCoefficientD = P.modifiedRollCoefficientD;
            TT = P.ZT;
            this.GT = P.ST;
            DT = P.YT;
            UT = P.BT;
        }

        /// <summary>
        /// The ratio of roll has wider VKL bounds, -10 to 10, and a finer 0.0001 step than the
        /// length settings. The setter raises ET only on a real change.
        /// </summary>
        [VKL(-10, 10, DeltaStep = 0.0001, Scale = 1)]
        [SFL("Ratio of Roll", MeasurementType.MachineSettingConstant)]
        public double UG
        {
            get { return ratioOfRoll; }
            set
            {
                if (ratioOfRoll != value)
                {
                    ratioOfRoll = value;
                    this.WT();
                }
            }
        }

        [SFL("Basic Cradle Angle", MeasurementType.Angle)]
        [VKL(-Math.PI, Math.PI, DeltaStep = 0.10472, Scale = 1)]
        public double EG
        {
            get { return basicCradleAngle; }
            set
            {
                if (basicCradleAngle != value)
                {
                    basicCradleAngle = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// Unlike SJD, this PT is a stored value whose setter raises ET on change.
        /// </summary>
        [SFL("Radial Setting", MeasurementType.Length)]
        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        public override double PT
        {
            get { return radialSetting; }
            set
            {
                if (radialSetting != value)
                {
                    radialSetting = value;
                    this.WT();
                }
            }
        }

        /// <summary>The height of the work above the machine centre: the blank offset JG.</summary>
        public double GrindingHeight => JG;

        [VKL(-1, 1, DeltaStep = 0.001, Scale = 100)]
        [SFL("Blank Offset", MeasurementType.Length)]
        public double JG
        {
            get { return blankOffset; }
            set
            {
                if (blankOffset != value)
                {
                    blankOffset = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// The value is half of the tabulated 2C form, so a tabulated 2C of 0.03 is entered as
        /// 0.015. OT can negate it while loading.
        /// </summary>
        [SFL("Modified Roll Coefficient C", MeasurementType.MachineSettingConstant)]
        [Description(
            "Note that in Gleason terminology the modified roll coefficient 2C is usually given. Modified Roll Coefficient C = 2C/2."
            )]
        [VKL(-1, 1, DeltaStep = 0.0001, Scale = 1)]
        public double QG
        {
            get { return modifiedRollCoefficientC; }
            set
            {
                if (modifiedRollCoefficientC != value)
                {
                    modifiedRollCoefficientC = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// The value is one sixth of the tabulated 6D form, so 6D = 0.012 is entered as 0.002.
        /// </summary>
        [Description(
            "Note that in Gleason terminology the modified roll coefficient 6D is usually given. Modified Roll Coefficient D = 6D/6."
            )]
        [SFL("Modified Roll Coefficient D", MeasurementType.MachineSettingConstant)]
        [VKL(-1, 1, DeltaStep = 0.0001, Scale = 1)]
        public double RG
        {
            get { return modifiedRollCoefficientD; }
            set
            {
                if (modifiedRollCoefficientD != value)
                {
                    modifiedRollCoefficientD = value;
                    this.WT();
                }
            }
        }

        /// <summary>
        /// Builds a new report on every read. It has four sections: the sign conventions by hand of
        /// gear, the gear coordinate axes, the flank and fillet grid indexing, and the ease-off
        /// sign.
        /// </summary>
        public static YQE KG
        {
            get
            {
                YQE report = new YQE();
                PRE table = new PRE();
                table.AXPT("Machine Settings Conventions", 3);

                table.XXPT(new[]
                { string.Empty, "Right Handed", "Left Handed" });
                table.ONB(new BRE("Blank Offset +ive", "Above Machine Centre", "Below Machine Centre"));
                table.ONB(new BRE("Cradle Angle +ive", "Anticlockwise", "Clockwise"));
                table.ONB(new BRE("Sliding Base +ive", "Work Withdrawal", "Work Withdrawal"));
                table.ONB(new BRE("Machine Centre to Cross Point +ive", "Work Withdrawal", "Work Withdrawal"));
                table.JXPT();

                table.AXPT("Gear Coordinate Conventions", 3);
                table.ONB(new[] { new WRE("Origin", 1, 1), new WRE("Cross point", 2, 1) });
                table.ONB(new[] { new WRE("X-Axis", 1, 1), new WRE("Gear axis pointing from toe to heel", 2, 1) });
                table.ONB(new[] { new WRE("Normals", 1, 1), new WRE("Point out of tooth", 2, 1) });
                table.JXPT();

                table.AXPT("Flank and Fillet Grid Conventions", 3);
                table.ONB(new[] { new WRE("Increasing row index", 1, 1), new WRE("From root to tip", 2, 1) });
                table.ONB(new[] { new WRE("Increasing column index", 1, 1), new WRE("From toe to heel", 2, 1) });
                table.JXPT();

                table.AXPT("Ease Off Convention", 3);
                table.ONB(new[] { new WRE("Positive Ease Off", 1, 1), new WRE("Material removed", 2, 1) });

                report.FGO(table);

                return report;
            }
        }

        /// <summary>
        /// Builds a one-table report titled with P, listing nine settings in order: PT, YT, BT, JG,
        /// ZT, ST, HG, UG and EG. The modified roll coefficients QG and RG are not among the rows.
        /// </summary>
        public override YQE NT(string P)
        {
            YQE report = new YQE();
            PRE table = new PRE();
            table.AXPT(P, 4);

            QEV.HG<HQD>(table, x => x.PT, this);
            QEV.HG<HQD>(table, x => x.YT, this);
            QEV.HG<HQD>(table, x => x.BT, this);
            QEV.HG<HQD>(table, x => x.JG, this);
            QEV.HG<HQD>(table, x => x.ZT, this);
            QEV.HG<HQD>(table, x => x.ST, this);
            QEV.HG<HQD>(table, x => x.HG, this);
            QEV.HG<HQD>(table, x => x.UG, this);
            QEV.HG<HQD>(table, x => x.EG, this);
            report.FGO(table);

            return report;
        }
    }
}
