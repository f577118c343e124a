/*
 * Builds rows of a machine-setting report for a bevel gear member and picks the EED
 * machine-setting object for a manufacturing and calculation method. UED turns the LT and WT
 * values of a JUD or FUD setting into the quantities GD, DD, UD, MD and ED, with one set of
 * formulas for the G17 machine type and another for the rest, and formats them as text. MED and
 * JED supply finish and rough variants that differ mainly in PT. EED holds member, tool and a ZJD,
 * and fills flank points from the tool in TU, GU and DU.
 */
using System;
using System.Xml;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.Manufacturing.Bevel;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public abstract class UED : NUD
    {
        protected UED(YDD P) : base(P) { }

        /// <summary>
        /// WG, Member and Setting read through EG on every access and are not cached.
        /// </summary>
        protected YDD WG { get { return (YDD)EG; } }

        private RNU Member { get { return WG.MFW; } }

        private EED Setting { get { return WG.LWMT; } }

        public override bool MT
        {
            get
            {
                // Which settings must be known before results are valid depends on the design flag
                // YTET; the extra KPMT check applies only to the CALLEMEX calculation method with
                // WWMT set.
                if (EG.QTGT.YTET)
                {
                    if (!GT.QPMT) return false;
                }
                else
                {
                    if (!GT.RPMT) return false;
                    if (EG.QTGT.WTET == ConicalMachineSettingCalculationMethods.CALLEMEX && WG.WWMT && !GT.KPMT) return false;
                }
                return true;
            }
        }
        public double ZG
        {
            get
            {
                // ZG and HD accept only JUD or FUD settings and throw otherwise, so every formula
                // that uses them throws too.
                var jud = Setting as JUD;
                if (jud != null) return jud.LT;
                var fud = Setting as FUD;
                if (fud != null) return fud.LT;
                throw new InvalidOperationException();
            }
        }
        public double HD
        {
            get
            {
                var jud = Setting as JUD;
                if (jud != null) return jud.WT;
                var fud = Setting as FUD;
                if (fud != null) return fud.WT;
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Used only in the non-G17 DD and UD formulas.
        /// </summary>
        private double BaseDistance { get { return 0.3048 + DT.BUCT; } }

        public double GD
        {
            get
            {
                // Example for non-G17 machines: HD = 0.05 gives GD = 0.2032 - 0.05 = 0.1532. The
                // G17 branch divides by XD, the sine of FD, so FD = 0 gives an infinite or NaN
                // result.
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    return 0.5334 - (this.ZG + 0.3683) / Setting.XD + (this.PT + 0.2794) / Setting.XD * Setting.AD;
                }
                else
                {
                    return 0.2032 - this.HD;
                }

            }
        }
        public double DD
        {
            get
            {
                // Member hand sets the sign of the adjustment. Non-G17 example with FD = 90
                // degrees (XD = 1, AD = 0) and ZG = 0.1: right hand gives 0.20955 + 0.1 = 0.30955,
                // left hand gives 0.40005 - 0.1 = 0.30005.
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    return Member.YSRT == Hand.Right ? 0.2921 + this.HD : 0.2921 - this.HD;
                }
                else
                {
                    return Member.YSRT == Hand.Right ? 0.20955 + (this.ZG * Setting.XD + this.BaseDistance * Setting.AD) : 0.40005 - (this.ZG * Setting.XD + this.BaseDistance * Setting.AD);
                }
            }
        }

        public double UD
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    // PT comes from MED or JED, so finish and rough rows differ here and in the
                    // G17 GD formula through their PT.
                    return (this.PT + (double)0.2794) / Setting.XD - (this.ZG + (double)0.3683) / Setting.XD * Setting.AD - 0.041275;
                }
                else return -ZG * Setting.AD + BaseDistance * Setting.XD - 0.295275 + this.PT;
            }
        }

        public double MD
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    // 12 * 2.54 / 100 is 0.3048 and 4.3125 * 2.54 / 100 is 0.1095375, so MD =
                    // 0.3048 * AD + 0.1095375; other machine types get NaN, which ST shows as "-".
                    return 12 * 2.54 / 100.0 * Setting.AD + 4.3125 * 2.54 / 100.0;
                }
                else return double.NaN;                
            }
        }
        public double ED
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    return double.NaN;
                }
                else return 0.70485 * Math.Sin(this.Setting.FD / 2.0 - UnitConversions.ToRadians(20));
            }
        }


        public override string YT
        {
            get
            {
                // An unknown machine type falls back to the base text, as in BT, ZT, ST and HG.
                if (GT.CPMT == WheelFormatMachineTypes.Unknown) return base.YT;
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {

                    // For G17 the text is GD plus a TD coefficient of 1/tan(FD) formatted with
                    // SCV.VU; FD = 45 degrees gives a coefficient of 1.
                    var qoa = 1 / Math.Tan(Setting.FD);
                    return "" + SCV.SD.CXY(GD, true) + " + " + SCV.VU.CXY(qoa, true) + " TD";
                }
                else
                    return SCV.SD.CXY(GD, true);
            }
        }

        public override string BT
        {
            get
            {
                // Both machine-type branches produce the same DD text.
                if (GT.CPMT == WheelFormatMachineTypes.Unknown) return base.BT;
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    return SCV.SD.CXY(DD, true);
                }
                else
                {
                    return SCV.SD.CXY(DD, true);
                }
            }
        }

        public override string ZT
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.Unknown) return base.ZT;
                if (GT.CPMT == WheelFormatMachineTypes.G17)
                {
                    // G17 uses 1/XD as the TD coefficient; other types print a plain "+ TD".
                    var qob = 1 / Setting.XD;
                    return "" + SCV.SD.CXY(UD, true) + " + " + SCV.VU.CXY(qob, true) + " TD";
                }
                else
                    return SCV.SD.CXY(UD, true) + " + TD";
            }
        }

        public override string ST
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.Unknown) return base.ST;
                if (double.IsNaN(MD)) return "-";
                return SCV.SD.CXY(MD, true);
            }
        }

        public override string HG
        {
            get
            {
                if (GT.CPMT == WheelFormatMachineTypes.Unknown) return base.HG;
                if (double.IsNaN(ED)) return "-";
                return SCV.SD.CXY(ED, true);
            }
        }

        public override double XT { get { return Setting.FD; } }

        public override double NT
        {
            get
            {
                // With YTET the distance is the hypotenuse of ZG and HD; otherwise it is OT of the
                // KUD setting. Example: distance = KG / 2 gives 2 * asin(0.5) = pi/3; a distance
                // above KG makes Math.Asin return NaN.
                var distance = EG.QTGT.YTET ?
                    Math.Sqrt(ZG * ZG + HD * HD) :
                    ((KUD)Setting).OT;
                var angle = 2.0 * Math.Asin(distance / KG);
                return angle;
            }
        }

        public override double TG { get { return Setting.RD.OXV; } }

        public override string DG { get { return SCV.TT.CXY(Setting.RD.GMCT, true); } }

        public override string UG { get { return SCV.TT.CXY(Setting.RD.TMCT, true); } }

        public override double VT { get { return 0; } }

        /// <summary>
        /// Example: NT = pi/3 and VT = 0.1 give pi/3 + 0.1 for a right-hand member and pi/3 - 0.1
        /// otherwise.
        /// </summary>
        public override double LT
        {
            get
            {
                // Half of (Math.PI - NT), shifted by VT, with the sign of VT set by the member
                // hand.
                var result = Member.YSRT == Hand.Right
                    ? .5 * (Math.PI - this.NT) + ((KUD)Setting).VT
                    : .5 * (Math.PI - this.NT) - ((KUD)Setting).VT;
                return result;
            }
        }

        public override double WT { get { return JG.SYO * ((KUD)Setting).JG / 50.0; } }

        public override double OT { get { return 0; } }

        public override double AT { get { return Setting.OD; } }
    }

    /// <summary>
    /// Row labelled as wheel finish: HYMT and IWMT come from WG, four text columns are blank, and
    /// PT is the setting's BD.
    /// </summary>
    public sealed class MED : UED
    {
        public MED(YDD P) : base(P) { }

        public override DDD GT { get { return WG.HYMT; } }

        public override HNU DT { get { return WG.IWMT; } }

        public override string UT { get { return "Wheel<br> Finish"; } }

        public override string QT { get { return "-"; } }

        public override string RT { get { return "-"; } }

        public override string KT { get { return "-"; } }

        public override string CT { get { return "-"; } }

        public override string FT { get { return SCV.SD.CXY(WG.IWMT.AXV, true); } }

        /// <summary>
        /// Negated QG of the KUD setting.
        /// </summary>
        public override double IT { get { return -((KUD)WG.LWMT).QG; } }

        public override double PT { get { return WG.LWMT.BD; } }
    }

    /// <summary>
    /// Row labelled as wheel rough: PT adds JG.PRL to the setting's PD, and IT is zero.
    /// </summary>
    public sealed class JED : UED
    {
        public JED(YDD P) : base(P) { }

        public override DDD GT { get { return WG.GYMT; } }

        public override HNU DT { get { return WG.AWMT; } }

        public override string UT { get { return "Wheel <br>Rough"; } }

        public override string FT { get { return SCV.SD.CXY(WG.AWMT.ADET, true); } }

        public override double IT { get { return 0; } }

        public override double PT { get { return WG.LWMT.PD + JG.PRL; } }
    }

    /// <summary>
    /// Base for machine-setting objects; the factory SD picks the concrete type.
    /// </summary>
    public abstract class EED
    {
        protected double DT;
        private readonly RNU mMember;
        private readonly HNU mTool;
        /// <summary>
        /// Set through ZD; CD, FD, OD, VD and BD read and write its fields through NT.
        /// </summary>
        protected ZJD ET;

        public abstract ZJD KT();

        public abstract EED CT();

        public abstract void QT();

        protected abstract void FT(RJD point);

        public abstract void XT(RJD point);

        public abstract void AT(MMD mesh, TOM options, double amount, bool first, bool second, int count);

        protected HGV GT = new HGV();

        protected EED(RNU member, HNU tool)
        {
            mMember = member;
            mTool = tool;
        }

        /// <summary>
        /// Static, so GU calls on all EED instances run one at a time.
        /// </summary>
        private static readonly XYO sLock = new XYO();

        public RNU QD { get { return mMember; } }

        public HNU RD { get { return mTool; } }

        public LNU KD { get { return QD.QTGT; } }

        public ZJD NT { get { return ET; } }

        public double CD { get { return NT.BT; } set { NT.BT = value; } }

        public double FD { get { return NT.ZT; } set { NT.ZT = value; } }

        /// <summary>
        /// XD and AD are the sine and cosine of FD, and WD and YD the cosine and sine of VD,
        /// recomputed on every read.
        /// </summary>
        public double XD { get { return Math.Sin(FD); } }

        public double AD { get { return Math.Cos(FD); } }

        public double PD { get { return DT; } }

        public double OD { get { return NT.HG; } set { NT.HG = value; } }

        public double VD { get { return NT.YT; } set { NT.YT = value; } }

        public double WD { get { return Math.Cos(VD); } }

        public double YD { get { return Math.Sin(VD); } }

        public double BD { get { return NT.ST; } set { NT.ST = value; } }

        public void ZD(ZJD settings)
        {
            ET = settings;
        }

        /// <summary>
        /// Creates the object through the virtual RT and, when element is non-null, passes both to
        /// HRV.UG before returning.
        /// </summary>
        public LJD RT(TMD setting, XmlElement element)
        {
            var result = RT(setting);
            if (element != null)
                HRV.UG<LJD>(element, result);
            return result;
        }

        public virtual LJD RT(TMD setting)
        {
            return new BJD(setting);
        }

        /// <summary>
        /// flag reaches only the types built for the CALLEMEX method. A calculation value outside
        /// the three cases returns null. For Gleason, an OAU member supports four methods, while
        /// any other member is cast to YOU and supports only GeneratingTilt and
        /// GeneratingModifiedRoll.
        /// </summary>
        public static EED SD(RNU member, ConicalManufactureMethods method, ConicalMachineSettingCalculationMethods calculation, bool flag, HNU tool)
        {
            EED setting = null;
            switch (calculation)
            {
                case ConicalMachineSettingCalculationMethods.Specified:
                    if (method == ConicalManufactureMethods.FormateModifiedRoll || method == ConicalManufactureMethods.FormateTilt)
                        setting = new RUD(member, tool);
                    else
                        setting = new STD(member, tool);
                    break;
                case ConicalMachineSettingCalculationMethods.CALLEMEX:
                    if (method == ConicalManufactureMethods.FormateTilt)
                        setting = new QUD(member, tool, flag);
                    else if (method == ConicalManufactureMethods.GeneratingTilt || method == ConicalManufactureMethods.GeneratingTiltWithOffset)
                        setting = new CUD(member, tool, method, flag);
                    else if (method == ConicalManufactureMethods.Helixform)
                        setting = new FUD(member, tool, flag);
                    else
                        throw new InvalidOperationException();
                    break;
                case ConicalMachineSettingCalculationMethods.Gleason:
                    var bevelMember = member as OAU;
                    if (bevelMember != null)
                    {
                        if (method == ConicalManufactureMethods.FormateTilt)
                            setting = new AUD(member, tool);
                        else if (method == ConicalManufactureMethods.FormateModifiedRoll)
                            setting = new XUD(member, tool);
                        else if (method == ConicalManufactureMethods.GeneratingTiltWithOffset)
                            setting = new PUD(bevelMember, tool);
                        else if (method == ConicalManufactureMethods.GeneratingModifiedRoll)
                            setting = new IUD(bevelMember, tool);
                        else
                            throw new InvalidOperationException();
                    }
                    else
                    {
                        if (method == ConicalManufactureMethods.FormateTilt)
                            throw new NotImplementedException("Gleason method not implemented");
                        if (method == ConicalManufactureMethods.FormateModifiedRoll)
                            throw new NotImplementedException("Gleason method not implemented");
                        if (method == ConicalManufactureMethods.GeneratingTilt)
                            setting = new EUD((YOU)member, tool);
                        else if (method == ConicalManufactureMethods.GeneratingModifiedRoll)
                            setting = new MUD((YOU)member, tool);
                        else
                        {
                            if (method == ConicalManufactureMethods.GeneratingTiltWithOffset)
                                throw new InvalidOperationException("Not a valid manufacturing method for bevel gears");
                            throw new InvalidOperationException("Gleason method not implemented");
                        }
                    }
                    break;
            }
            return setting;
        }

        /// <summary>
        /// Always 0.
        /// </summary>
        public double HU { get { return 0; } }

        /// <summary>
        /// Location and normal come from the closed-form formula in UU, then FT runs.
        /// </summary>
        public void TU(CJD point, double rotation, HNU tool)
        {
            UU(point, rotation, tool);
            FT(point);
        }

        /// <summary>
        /// IT fills the point from the tool and FT follows, both under the static lock.
        /// </summary>
        public void GU(RJD point)
        {
            lock (sLock)
            {
                IT(point);
                FT(point);
            }
        }

        /// <summary>
        /// Unlike GU, neither DU nor TU takes the lock.
        /// </summary>
        public void DU(EJD point)
        {
            PT(point);
            FT(point);
        }

        protected virtual void IT(RJD point)
        {
            // The property setters store directly and don't trigger QED.PM; the drive test picks
            // the flank for each tool call.
            point.JE = RD.VECT(point.YQ, point.RR, point.RM == ActiveConicalFlank.Drive);
            point.EE = RD.LECT(point.YQ, point.RR, point.RM == ActiveConicalFlank.Drive, QD.YSRT);
            point.KE = RD.GJCT(point.YQ, point.RR, point.RM == ActiveConicalFlank.Drive, QD.YSRT);
            point.QE = RD.TJCT(point.RM == ActiveConicalFlank.Drive, point.YQ);
            point.AE = RD.DJCT;
            point.XE = RD.UJCT(point.RR, point.RM == ActiveConicalFlank.Drive);
        }

        protected virtual void PT(EJD point)
        {
            // Only location and normal are filled, from DX instead of RR.
            point.JE = RD.YECT(point.YQ, point.DX, point.RM == ActiveConicalFlank.Drive);
            point.EE = RD.ZECT(point.YQ, point.DX, point.RM == ActiveConicalFlank.Drive, QD.YSRT);
        }

        public void UU(CJD point, double rotation, HNU tool)
        {
            // The offset comes from the tool passed in, for the point's flank, while OXV and AXV
            // come from RD; sign is +1 on drive and -1 otherwise.
            var offset = tool.SUCT(point.RM);
            var sign = point.KM;
            var sine = point.GE;
            var cosine = point.UE;
            // At rotation = 0, cos(rotation + sign * HE) equals cos HE and sin(sign * HE) equals
            // sign * sin HE, so both offset terms vanish: radius = OXV - sign * AXV / 2 - RR * sin
            // HE and z = -RR * cos HE.
            var radius = RD.OXV - sign * 0.5 * RD.AXV - point.RR * sine - sign * offset * (cosine - Math.Cos(rotation + sign * point.HE));
            var location = new QZP(radius * point.DA, radius * point.GA, -point.RR * cosine - offset * (Math.Sin(rotation + sign * point.HE) - sign * sine));
            // The normal uses HE + sign * rotation while the location uses rotation + sign * HE;
            // the two agree at rotation zero.
            var normal = new EZP(-Math.Cos(point.HE + sign * rotation) * point.DA, -Math.Cos(point.HE + sign * rotation) * point.GA, Math.Sin(point.HE + sign * rotation));
            point.JE = location;
            point.EE = normal;
        }
    }
}
