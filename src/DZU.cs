using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Linq.Expressions;

using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Databases;
using CALLEMEX.MathUtility;
using System.Runtime.CompilerServices;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public partial class DZU : JCU,RNV,XYM,CYM,JMM,EYM,KGM,JYM,JLU,OEV,MacroGeometryD1
    {
        [SFL("Transverse Pressure Angle", "&alpha;<sub>t</sub>", MeasurementType.Angle)]
        public double DVGT
        {
            get
            {
                return QTGT.DVGT;
            }
        }
        [SFL("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
        public double JBO
        {
            get
            {
                return QTGT.JBO;
            }
        }
        public string KLFT
        {
            get
            {
                if (MBO == 0)
                    return "-";
                return FLFT.ToString();
            }
        }
        public Hand CLFT
        {
            get
            {
                // With no meshes the hand defaults to Left. Depending on the mesh count from
                // XBP.NT, the set's stored hand is returned either reversed through P() or as
                // stored.
                List<QYU> meshes = PBRT<QYU>();
                if (meshes == null)
                {
                    return Hand.Left;
                }

                int meshCount = meshes.Count;
                if (!XBP.NT(meshCount))
                {
                    return QTGT.OWKT.Opposite();
                }
                else
                {
                    return QTGT.OWKT;
                }
            }
            // Flips the set's stored hand only when the effective hand differs from the requested
            // value. The flip is based on YYTT's hand, not on value, which is correct only because
            // there are exactly two hands.
            set
            {
                if (CLFT != value)
                {
                    QTGT.OWKT = QTGT.YYTT.CLFT == Hand.Right ? Hand.Left : Hand.Right;
                }
            }
        }
        [SFL("Hand")]
        public Hand FLFT
        {
            get
            {
                // For an AGY gear the hand shown is the opposite of CLFT. The setter applies the
                // same inversion, so reading back a value that was just set gives that value.
                if (AGY)
                {
                    if (CLFT != Hand.Left)
                    {
                        return Hand.Left;
                    }
                    return Hand.Right;
                }
                return CLFT;
            }
            set
            {
                if (AGY)
                {
                    CLFT = value != Hand.Left ? Hand.Left : Hand.Right;
                }
                else
                {
                    CLFT = value;
                }
            }
        }

        [SFL("Face Width", "b", MeasurementType.Length)]
        public override double JRV
        {
            get
            {
                return base.JRV;
            }
            set
            {
                base.JRV = value;
            }
        }

        [SFL("Helix Angle", "&beta;", MeasurementType.Angle)]
        public double MBO
        {
            get
            {
                return QTGT.MBO;
            }
        }

        public double BNJT
        {
            get
            {
                // A left hand is reported as a negative signed helix angle. For example, a 20°
                // angle on a left-hand gear is returned as -20°.
                if (CLFT == Hand.Left)
                {
                    return -MBO;
                }
                return MBO;
            }
            set
            {
                // A value that XBP.ZG treats as zero leaves the hand as it was, because a zero
                // angle has no hand. The magnitude is always stored unsigned, and the sign lives
                // only in the hand.
                if (!XBP.ZG(0, value))
                {
                    CLFT = value < 0 ? Hand.Left : Hand.Right;
                }
                QTGT.MBO = Math.Abs(value);

            }
        }
        public double LNJT
        {
            get
            {
                if (EBO)
                {
                    return -XSGT;
                }
                return XSGT;
            }
        }

        public double XSGT
        {
            get { return QTGT.XSGT; }
        }

        public double RBO {

            get {
                return Math.Abs(SYO);
            }
            // The cast truncates toward zero, so 23.7 stores 23. The getter returns the absolute
            // value, which hides the sign of SYO.
            set {
                SYO = (int)value;
            }
        }
        [SFL("Normal Module", "m<sub>n</sub>", MeasurementType.Length)]
        public double UBO
        {
            get { return QTGT.UBO; }
        }

        [Description("Sets the number of teeth of meshing gears to the value that gives the current speed ratio. Adjusts the normal module to maintain the current sum of profile shift.")]
        [TNV("Changes gear set normal module and number of teeth of other gears in gear set.")]
        [Browsable(false)]
        public int XLFT
        {
            get
            {
                return SYO;
            }
            // Derives every gear's tooth count from the value given through the gear set's ratio
            // to this gear, rounding each count to the nearest integer and taking its absolute
            // value. The normal module is then scaled using the smallest gear's first mesh, so the
            // factor returned by BXFT stays in step with the new tooth sum. Example: if that
            // factor rises from 1.0 to 1.1, the module is multiplied by 1.1.
            set
            {


                List<int> teeth = new List<int>();
                foreach (DZU gear in QTGT.NTGT)
                {
                    teeth.Add((int)Math.Abs(Math.Round(value / QTGT.IMFT(gear, this))));
                }

                // When several gears share the lowest count, IndexOf returns the first of them,
                // and that gear's mesh sets the module ratio.
                int minimumTeeth = teeth.Min();
                int minimumIndex = teeth.IndexOf(minimumTeeth);
                DZU smallestGear = QTGT.NTGT[minimumIndex];
                QYU mesh = smallestGear.JTGT.First();
                double currentFactor = mesh.BXFT(MBO, JBO, mesh.MFFT);
                DZU otherGear = mesh.OTGT(smallestGear);
                int otherIndex = QTGT.NTGT.IndexOf(otherGear);
                // ZBV multiplies each count, so the sum is a signed combination of the two gears'
                // counts rather than a plain total.
                double teethSum = smallestGear.ZBV * minimumTeeth + otherGear.ZBV * teeth[otherIndex];
                double newFactor = mesh.BXFT(MBO, JBO, mesh.MFFT, teethSum);
                double moduleRatio = newFactor / currentFactor;
                // KWRT and RWRT wrap the writes to the tooth counts and the module. The counts are
                // set in between, before the module is scaled.
                QTGT.KWRT();
                for (int index = 0; index < QTGT.NTGT.Count; index++)
                {
                    DZU designGear = QTGT.NTGT[index];
                    int gearTeeth = teeth[index];
                    designGear.SYO = gearTeeth;
                }
                QTGT.UBO *= moduleRatio;
                QTGT.RWRT();
            }
        }
        [Description("Changing the number of teeth with this property will adjust the gear set's normal module to maintain the current sum of profile shift. Only available for gear pairs.")]
        [TNV("Changes gear set normal module.")]
        [Browsable(false)]
        public int ALFT
        {
            get
            {
                return SYO;
            }
            set
            {
                // The module is kept in step only when this gear has exactly one mesh and EHGT
                // is false. In every other case only the tooth count changes.
                if (JTGT.GT(1) && !QTGT.EHGT())
                {
                    QYU mesh = JTGT.FirstOrDefault();
                    double currentFactor = mesh.BXFT(MBO, JBO, mesh.MFFT);
                    double newFactor = mesh.BXFT(
                        MBO, JBO, mesh.MFFT, value+mesh.OTGT(this).SYO);
                    double moduleRatio = newFactor / currentFactor;
                    QTGT.UBO *= moduleRatio;
                }
                SYO = value;
            }
        }
        public override IEnumerable<TKG> QGL
        {
            get
            {
                // The gear's details: its micro geometry, and the manufacturing configuration when
                // the thickness is measured from it.
                if (QTGT.YWKT && IKL != null)
                {
                    yield return IKL;
                }
                if (FSFT)
                {
                    yield return KSFT.KGXT;
                }
            }
        }

        public IEnumerable<JQM> BWKT
        {
            get
            {
                if (QTGT.YWKT)
                {
                    foreach (VQM item in QTGT.YDKT)
                    {
                        yield return (JQM)item.PCW(this, -1);
                    }
                }
            }
        }

        [Browsable(false)]
        public JQM IKL
        {
            get
            {
                return (JQM)QTGT.IKL.PCW(this, -1);
            }
        }
        [Browsable(false)]
        public JKD ILFT
        {
            get
            {
                if (!QTGT.CXCT)
                {
                    return null;
                }

                return PLFT();
            }
        }

        public JKD PLFT()
        {
            if (QTGT.SQFT == null)
                return null;
            return (JKD)QTGT.SQFT.PCW(this, -1);
        }

        [Description("ISO 21771 4.4.5 Equation 29")]
        [SFL("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.Length)]
        public double CTUT
        {
            get
            {
                return QTGT.CTUT;
            }
        }
        [Description("ISO 21771 4.4.5 Equation 28")]
        [SFL("Transverse Base Pitch", "p<sub>bt</sub>", MeasurementType.Length)]
        public double KTUT
        {
            get
            {
                return QTGT.KTUT;
            }
        }

        public double DGTT
        {
            get
            {
                // A cached value of zero means "not computed". IOO resets it to zero, so a base
                // radius that truly computes to zero is worked out again on every read.
                double a = CZM;
                if (a == 0)
                {
                    CZM = a = CGM.GT(this);
                }
                return a;
            }
        }
        [SFL("Base Diameter", "d<sub>b</sub>", MeasurementType.Length)]
        public double UYO
        {
            get
            {
                return 2 * DGTT;
            }
        }
        public double NLFT
        {
            get
            {
                return Math.Abs(UYO);
            }
        }

        public double OLFT(QYU P, double TT)
        {
            double diameter;
            double thickness = 0;

            // When DVFT is set, the diameter is taken directly from HWO and the tooth thickness
            // check below is skipped.
            if (DVFT)
            {
                return HWO;
            }
            if (!P.OTGT(this).AGY)
            {
                // Against a mate that is not AGY, the diameter is clamped through XBP.YT and
                // scaled by ZBV, and the normal thickness at that diameter is then measured.
                diameter = ZBV * XBP.YT(UYO, 2 * P.TDUT * Math.Sin(P.DDUT));
                thickness = PWFT(diameter);
            }
            else
            {
                diameter = CGM.HU(this, OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT.ROXT)).Max * 2;
            }
            // If the thickness falls below the limit TT, the diameter is replaced by the one at
            // which the thickness equals TT. On the AGY path the thickness stays 0, so any
            // positive TT always takes this replacement.
            if (thickness < TT)
            {
                diameter = RSFT.PPFT.KMXT(TT);
            }
            return diameter;
        }

        public double VLFT(QYU P)
        {
            return SLFT(P) - QWO;
        }

        public double OLFT(QYU P)
        {
            return 2 * P.TDUT * QHTT / (QHTT + P.OACT(this).QHTT);
        }

        public double LLFT(QYU P)
        {
            double allowance = QTGT.VMFT.HJXT(QTGT.UBO);
            return WLFT(allowance, P);
        }

        public double WLFT(double P, QYU TT)
        {
            // When the available range is smaller than the allowance P, this returns the mate's
            // profile shift coefficient that makes room for it. Otherwise it returns the mate's
            // current value.
            if (VLFT(TT) < P)
            {
                double requiredDiameter = QWO + P;
                // Subtracting 1e-6 moves the target diameter just inside the limit, so the result
                // does not land exactly on the boundary.
                double mateDiameter = RYFT(TT, requiredDiameter) - 0.000001;
                DZU mate = TT.OTGT(this);
                // The mate's diameter is converted to a shift coefficient by dividing by twice its
                // module and subtracting its tip alteration term. For example, with a 0.6
                // difference, a module of 2 and a term of 0, the result is 0.15.
                double shiftCoefficient = (mateDiameter - mate.YDL) / (2 * mate.UBO) - OverridableBase<double>.TGUG((OverridableBase<double>)mate.JSFT.WNJT.JOXT);

                return shiftCoefficient;
            }
            return TT.OTGT(this).RSFT.PPFT.ZYHT;
        }

        [SFL("Tip Form Diameter", "d<sub>Fa</sub>", MeasurementType.Length)]
        public double LOV { get { return WKL.ICL; } }
        public double YLFT
        {
            get
            {
                return Math.Abs(LOV);
            }
        }

        public double BLFT(QYU P, double TT)
        {
            DZU mate = P.OTGT(this);
            double thickness = CGM.BG(this, TT);
            double mateRadius = RYFT(P, 2 * TT) / 2;
            double mateThickness = CGM.BG(mate, mateRadius);
            return 1 - mateThickness / (P.IJMT(mate) * thickness);
        }

        public IEnumerable<UZP> ZLFT(QYU P, int TT)
        {
            DZU mate = P.OTGT(this);
            double tipDiameter = WKL.ICL;
            // The mate's diameters run from its start of active profile in this mesh.
            double mateStart = mate.PMUT(P);
            // TT + 1 points are produced, evenly spaced over the mate's diameters from its start
            // of active profile to this gear's tip. TT must not be zero, because each step
            // divides by it. Each point is this gear's diameter in contact with the mate's on the
            // line of action (RYFT), with the specific sliding there.
            for (int i = 0; i <= TT; i++)
            {
                double mateDiameter = mateStart + i * (tipDiameter - mateStart) / TT;
                double diameter = RYFT(P, mateDiameter);
                yield return new UZP(diameter / 2, BLFT(P, diameter / 2));
            }
        }

        public double SLFT(QYU P)
        {
            DZU mate = P.OTGT(this);
            return mate.RYFT(P, mate.LOV);
        }
        public double HWFT(QYU P)
        {
            return CGM.ED(this, SLFT(P));
        }

        public double IDQT(QYU P)
        {
            return Math.Min(LOV, KYFT(P));
        }

        public double PMUT(QYU P)
        {
            return Math.Max(QWO, SLFT(P));
        }
        [SFL("Root Form Diameter", "d<sub>Ff</sub>", MeasurementType.Length)]
        public double QWO { get { return WKL.PCL; } }
        public double TWFT
        {
            get
            {
                return Math.Abs(QWO);
            }
        }

        [Browsable(false)]
        public STM GWFT
        {
            get
            {
                return STM.EGO(this, GJQT);
            }
        }
        [Description("This is the SAP diameter closest to the root form diameter. For an internal gear this will be the largest diameter.")]
        public double GJQT
        {
            get
            {
                if (!JTGT.Any())
                {
                    return double.NaN;
                }
                // Takes the smallest start of active profile over all meshes. With no meshes the
                // result is NaN, and anything that depends on it becomes NaN too.
                return JTGT.Min(PMUT);
            }

        }

        public double DWFT
        {
            get
            {
                // UBO is the divisor, so a zero module gives infinity or NaN.
                return UWFT / UBO;
            }
        }
        public double UWFT
        {
            get
            {
                return Math.Abs(IQQT - QWO);
            }
        }

        public double MWFT
        {
            get
            {
                return EWFT / UBO;
            }
        }
        public double EWFT
        {
            get
            {
                // For an AGY gear the tip form diameter takes the role of the root form diameter,
                // so the result is measured from the base diameter on either side.
                double formDiameter = AGY ? LOV : QWO;
                return formDiameter - UYO;
            }
        }

        public double IQQT
        {
            get { return GJQT; }
        }
        double KGM.XNV
        {
            get
            {
                return JWFT;
            }
        }
        public double JWFT
        {
            get
            {
                if (FSFT)
                {
                    return KSFT.FGXT.FUQT;
                }
                return
                    OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT[QQG.TT(RSFT.VCL)]);
            }
        }

        [Description("The Normal Thickness at Mean Metal at half way between tip and root diameter")]
        public double QWFT
        {
            get
            {
                return CGM.QG(this, (HWO + TWO) / 2,
                OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT.ROXT));
            }
        }

        [Description("The Normal Thickness at Mean Metal at the Tip Form Diameter")]
        public double RWFT
        {
            get
            {
                return CGM.QG(this,
                         LOV, OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT.ROXT));
            }
        }

        [Description("The Normal Thickness at Mean Metal at the Root Form Diameter")]
        public double KWFT
        {
            get
            {
                return CGM.QG(this,
                         QWO, OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT.ROXT));
            }
        }

        public double CWFT(QYU P)
        {
            return FWFT(P, P.TDUT);
        }

        public double FWFT(QYU P, double TT)
        {
            return ZBV * (TT * Math.Sin(P.WCFT(TT)) - P.OACT(this).LOV / 2 * Math.Sin(CGM.KU(P.OACT(this), P.OACT(this).LOV)));
        }

        public bool ECL
        {
            get { return WKL.ECL; }
        }
        public double JCL
        {
            get { return WKL.JCL; }
        }

        public double ZDL(QYU P)
        {
            if (P.YCFT)
            {
                return FYFT;
            }
            return 2 * P.TDUT * QHTT / (QHTT + P.OACT(this).QHTT);
        }

        public double GOJT
        {
            get { return CGM.NT(this, JWFT); }
        }

        public double XWFT
        {
            get
            {
                return Math.Cos(XSGT) * AWFT;
            }
        }

        public double AWFT
        {
            get
            {
                double baseThickness = IWFT(UYO);
                return baseThickness;
            }
        }

        public double IWFT(double P)
        {
            return CGM.RG(this,P, JWFT);
        }

        public double PWFT(double P)
        {
            return CGM.QG(this, P, JWFT);
        }

        private double NWFT(double P, double TT)
        {
            double pressureAngle = CGM.NG(this, P);
            // Half the base pitch at diameter P, taken from the pressure angle there. SYO must not
            // be zero.
            double halfPitch = Math.Cos(pressureAngle) * Math.Abs(P) * Math.PI / Math.Abs(SYO);
            return halfPitch - CGM.QG(this, P, TT);
        }

        public override void ReplaceItem(object oldItem, object newItem)
        {
            if (newItem is AHD)
            {
                FYUT = (AHD)newItem;
                return;
            }
            if (newItem is JHD)
            {
                JIUT = (JHD)newItem;
                return;
            }
            if (newItem is GSG)
            {
                XYUT = (GSG)newItem;
                return;
            }
        }

        public bool OWFT
        {
            get { return VBM; }
            set
            {
                VBM = value;
                onPropertyChanged();
            }
        }

        [ExpandableProperty("Material")]
        [Browsable(false)]
        public override TTD SDV
        {
            // A plastic gear reports XYUT, while a metal gear picks its material through VWFT
            // using the default rating method. The setter dispatches on the runtime type, and any
            // type other than the three expected ones throws.
            get
            {
                if (VHUT)
                {
                    return XYUT;
                }
                return VWFT(PLG.LYY.MJUT);
            }
            set
            {
                if (value is JHD)
                {
                    JIUT = (JHD)value;
                }
                else if (value is AHD)
                {
                    FYUT = (AHD)value;
                }
                else if (value is GSG)
                {
                    XYUT = (GSG)value;
                }
                else
                {
                    throw new ArgumentException("Unexpected material type");
                }
            }
        }

        private TTD VWFT(CylindricalGearRatingMethods P)
        {
            if (P == CylindricalGearRatingMethods.AGMA)
            {
                return JIUT;
            }
            else
            {
                return FYUT;
            }
        }
        [Category("Material")]
        [Browsable(true)]
        public DatabaseWithSelectedItem PHGT
        {
            get
            {
                return new DatabaseWithSelectedItem(VHD.Instance, (LTW)FYUT);
            }
            set
            {
                FYUT = (AHD)value.SelectedItem;
            }
        }

        public AHD FYUT
        {
            get
            {
                // When OWFT is set, the material is shared from the gear set, and the local field
                // is neither read nor filled.
                if (OWFT)
                {
                    return QTGT.CDGT.AHGT;
                }
                else
                {
                    // On first read a null field is filled from the defaults. The setter's
                    // hadMaterial check then skips LTGT, so a lazy initialisation does not count
                    // as a change.
                    if (ENM == null)
                        FYUT = LDM.LYY.FYUT;
                    return ENM;
                }
            }
            set
            {
                // Recalculation runs only when a material is being replaced, not when one is first
                // assigned.
                bool hadMaterial = ENM != null;
                LWFT(value);
                if (hadMaterial)
                {
                    LTGT();
                }
            }
        }

        public void LWFT(AHD P)
        {
            // The handler is detached from the old material before the new one is checked. A null
            // argument therefore throws only after the old material has already been unhooked.
            if (ENM != null)
            {
                ENM.UNS(this, IHGT);
            }
            if (P == null)
            {
                throw new InvalidOperationException("Attempt to set gear material to null");
            }
            else
            {
                ENM = P;
                ENM.DNS(this, IHGT);
            }
        }

        [Description("Chooses whether the gear material is metal or plastic")]
        [Category("Material")]
        public MetalPlasticType OHUT
        {
            get { return QBM; }
            set
            {
                if (QBM != value)
                {
                    QBM = value;
                    LTGT();
                }
            }
        }
        // Whether the gear is plastic (its rating is VDI 2736's, its material XYUT).
        public bool VHUT
        {
            get { return OHUT == MetalPlasticType.Plastic; }
        }

        public bool WWFT
        {
            get
            {
                PlasticMaterialClasses pMaterialClasses =
                    XYUT.KRMT.PRMT;
                switch (pMaterialClasses)
                {
                    case PlasticMaterialClasses.Unfilled:
                    case PlasticMaterialClasses.Glass:
                    case PlasticMaterialClasses.Graphite:
                    case PlasticMaterialClasses.Aramid:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool FMUT
        {
            get
            {
                PlasticMaterialClasses pMaterialClasses =
                    XYUT.KRMT.PRMT;
                if (pMaterialClasses == PlasticMaterialClasses.PolyamideBlend)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public override double OGL(FailureModes P)
        {
            // Each material kind accepts only its own failure modes, and any other mode throws.
            // The plastic modes without a plastic safety factor of their own (static, scuffing)
            // take the default 1.0.
            if (VHUT)
            {
                if (!ERMT.Contains(P))
                {
                    throw new ArgumentException("Invalid failure mode.");
                }
                switch (P)
                {
                    case FailureModes.Bending:
                        return QTGT.CDGT.YSTT;
                    case FailureModes.Pitting:
                        return QTGT.CDGT.BSTT;
                    case FailureModes.Contact:
                        return QTGT.CDGT.NSTT;
                    default:
                        return 1.0;

                }
            }
            else
            {
                if (!KLRT.Contains(P))
                {
                    throw new ArgumentException("Invalid failure mode.");
                }
                return base.OGL(P);
            }
        }

        public IEnumerable<FailureModes> ERMT
        {
            get
            {
                // The modes the gear rating (ALG) rates for a plastic gear, and those XFG asks of it.
                yield return FailureModes.Bending;
                yield return FailureModes.Pitting;
                yield return FailureModes.Contact;
                yield return FailureModes.StaticBending;
                yield return FailureModes.StaticContact;
                yield return FailureModes.Scuffing;
            }
        }
        public IEnumerable<FailureModes> KLRT
        {
            get
            {
                // The modes the gear rating (ALG) rates for a metal gear, and those XFG and PFG ask
                // of it; JCU.OGL gives their required safety factors.
                yield return FailureModes.Contact;
                yield return FailureModes.Bending;
                yield return FailureModes.StaticContact;
                yield return FailureModes.StaticBending;
                yield return FailureModes.RimBendingStatic;
                yield return FailureModes.Pitting;
                yield return FailureModes.WearMild;
                yield return FailureModes.WearSevere;
                yield return FailureModes.ScuffingIsotherm;
                yield return FailureModes.ScuffingFlashTemp;
                yield return FailureModes.ScuffingFlashTempSoftened;
                yield return FailureModes.Dynamic;
                yield return FailureModes.Fatigue;
                yield return FailureModes.Static;
            }
        }
        [Category("Material")]
        [Browsable(true)]
        public DatabaseWithSelectedItem OHGT
        {
            get
            {
                return new DatabaseWithSelectedItem(CHD.Instance, (LTW)JIUT);
            }
            set
            {
                JIUT = (JHD)value.SelectedItem;
            }
        }

        public JHD JIUT
        {
            get
            {
                if (OWFT)
                {
                    return QTGT.CDGT.NHGT;
                }
                if (MBM == null)
                    JIUT = LDM.LYY.JIUT;
                return MBM;
            }
            set
            {
                bool hadMaterial = MBM != null;
                YWFT(value);
                if (hadMaterial)
                {
                    LTGT();
                }
            }
        }

        public void YWFT(JHD P)
        {
            if (MBM != null)
            {
                MBM.UNS(this, IHGT);
            }
            if (P == null)
            {
                throw new InvalidOperationException("Attempt to set gear material to null");
            }
            else
            {
                MBM = P;
                MBM.DNS(this, IHGT);
            }
        }

        public double TUL
        {
            get
            {
                return Math.Abs(HWO - TWO) / 2;
            }
        }
        public override double DGL(CCU P)
        {
            QYU mesh = P as QYU;
            // The roll length runs from the start of active profile to ZDL, and each end is given
            // as the half chord 0.5·√(d² − db²). Both diameters must be at least the base
            // diameter, or the result is NaN.
            double endLength = 0.5 * Math.Sqrt(ZDL(mesh) * ZDL(mesh) - UYO * UYO);
            double startDiameter = PMUT(mesh);
            double startLength = 0.5 * Math.Sqrt(startDiameter * startDiameter - UYO * UYO);
            double rollLength = ZBV * (endLength - startLength);
            return rollLength;
        }

        public override string CGV(GearFlanks P)
        {
            if (P == GearFlanks.FlankA)
            {
                return "Left";
            }
            if (P == GearFlanks.FlankB)
            {
                return "Right";
            }
            return "Worst";
        }

        // These are use for the VDI Calculations
        [Category("Plastic Tooth Temperature Calculations")]
        [SFL("Root Heat Transfer Coefficient", "k <sub>&theta;,FuB </sub>", MeasurementType.HeatTransferCoefficient)]
        [Description("The Heat Transfer Coefficient of the Tooth Root depends on the lubrication type and the material-pairing i.e. plastic/steel, plastic/plastic, etc. Its values were obtained from Table 3 in VDI 2736-2: 2014.")]
        public Overridable<double> ZYUT
        {
            get
            {
                // The calculated value is refreshed on every read, while an override is kept. Max
                // throws when JTGT is empty.
                double max = JTGT.Max(JHXT);
                ABM.SetCalculatedValue(max);
                return ABM;
            }
            set
            {
                ABM = value;
            }
        }
        [Description("The Heat Transfer Coefficient of the Tooth Flank depends on the lubrication type and the material-pairing i.e. plastic/steel, plastic/plastic, etc. Its values were obtained from Table 3 in VDI 2736-2: 2014.")]
        [SFL("Flank Heat Transfer Coefficient", "k <sub>&theta;,Fla</sub>", MeasurementType.HeatTransferCoefficient)]
        [Category("Plastic Tooth Temperature Calculations")]
        public Overridable<double> SYUT
        {
            get
            {
                double max = JTGT.Max(QHXT);
                IBM.SetCalculatedValue(max);
                return IBM;
            }
            set
            {
                IBM = value;
            }
        }

        // Tooth Area = root or flank
        private double BWFT(QYU P, CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736.ToothArea TT)
        {
            VDI2736LubricantType lubricantType = QTGT.YUB.ZXDG;
            // With no lubricant type specified the coefficient is 0. Otherwise the value depends
            // on the tooth area and on whether both gears in the mesh are metal.
            if (lubricantType == VDI2736LubricantType.Unspecified)
            {
                return 0;
            }
            if (TT == CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736.ToothArea.Flank)
            {
                if (P.ITGT.VHUT && P.PTGT.VHUT)
                {
                    return 2100;
                }
                else
                {
                    return 900;
                }
            }
            else
            {
                if (P.ITGT.VHUT && P.PTGT.VHUT)
                {
                    return 9000;
                }
                else
                {
                    return 6300;
                }
            }
        }

        [SFL("Permissible Linear Wear", "W<sub>zul</sub>", MeasurementType.Length)]
        [Description("VDI 2736-2 states that the permissible linear wear for a plastic gear may be determined as a percentage of its normal module (10% to 20%). The value here was calculated as 15% of the normal module, and it may be overridden by the user.")]
        [Category("Frictional Wear for Plastic Gear")]
        public Overridable<double> RGUT
        {
            get
            {
                // The calculated value is 15% of the normal module, so a module of 2 gives 0.3.
                PBM.SetCalculatedValue(0.15 * UBO);
                return PBM;
            }
            set
            {
                PBM = value;
                LTGT();
            }
        }

        public override void IOO()
        {
            base.IOO();
            WKL.IOO();
            if (QTGT.YWKT && IKL != null)
            {
                ((DynamicReportablePropertyCached)IKL).IOO();
            }
            // Resetting the cache to zero makes DGTT compute the base radius again on its next
            // read.
            CZM = 0;
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                yield return TYH.YPWT(P => P.PWFT(default(double)));
                yield return TYH.ZPWT(P => P.PWFT(default(double)));
                yield return TYH.YPWT(P => P.JCL);
                yield return TYH.YPWT(P => P.LOV);
                yield return TYH.YPWT(P => P.ECL);
                yield return TYH.YPWT(P => P.QWO);
                yield return TYH.YPWT(P => P.GJQT);
                yield return TYH.YPWT(P => P.QHXT);
                yield return TYH.YPWT(P => P.ILFT);
                yield return TYH.YPWT(P => P.IKL);
                yield return TYH.YPWT(P => P.KWHT);
                yield return TYH.YPWT(P => P.CWHT);
                yield return TYH.YPWT(p => p.JHXT(default(QYU)));
                yield return TYH.YPWT(P => P.XSGT);
                yield return TYH.ZPWT(P => P.JCL);
                yield return TYH.ZPWT(P => P.LOV);
                yield return TYH.ZPWT(P => P.ECL);
                yield return TYH.ZPWT(P => P.QWO);
                yield return TYH.ZPWT(P => P.GJQT);
                yield return TYH.ZPWT(P => P.QHXT);
                yield return TYH.ZPWT(P => P.ILFT);
                yield return TYH.ZPWT(P => P.IKL);
                yield return TYH.ZPWT(P => P.KWHT);
                yield return TYH.ZPWT(P => P.CWHT);
                yield return TYH.ZPWT(p => p.JHXT(default(QYU)));
                yield return TYH.ZPWT(P => P.XSGT);
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                yield return TYH.YPWT(P => P.CLFT);
                yield return TYH.YPWT(P => P.DVGT);
                yield return TYH.YPWT(P => P.KLFT);
                yield return TYH.ZPWT(P => P.CLFT);
                yield return TYH.ZPWT(P => P.DVGT);
                yield return TYH.ZPWT(P => P.KLFT);
            }
        }
        public override bool ZTL(JCU P, StringBuilder TT)
        {
            DZU other = (DZU)P;
            bool b = base.ZTL(P, TT);
            b = b && AGV.ET(JSFT.CCXT, other.JSFT.CCXT, TT);
            b = b && AGV.ET(JSFT.KCXT, other.JSFT.KCXT, TT);
            return b;
        }

        public override string LDV
        {
            get
            {
                string b = base.LDV + AGY.ToString();
                if (OTL)
                {
                    b += VTL;
                }
                return b;
            }
        }
        // This will change the unit without changing the value
        public override void RKO(double P, double TT)
        {
            base.RKO(P,TT);
            double scale = Math.Abs(P);
            if (DVFT)
            {
                KWHT = new Overridable<double>(
                    OverridableBase<double>.TGUG((OverridableBase<double>)KWHT) * scale);
            }
            if (UVFT)
            {
                CWHT = new Overridable<double>(
                    OverridableBase<double>.TGUG((OverridableBase<double>)CWHT) * scale);
            }
            foreach (DTM thicknessSpec in
                     new DTM[] { JSFT, HRET })
            {
                if (thicknessSpec.QVB.Overridden)
                {
                    thicknessSpec.QVB = new Overridable<double>(
                        OverridableBase<double>.TGUG(thicknessSpec.QVB) * scale);
                }
                EMM tolerances = thicknessSpec.KCXT;
                foreach (
                    ToleranceMeasurement measurement in EMM.ADE)
                {
                    // Only tolerance kinds that hold a length are scaled. A profile shift
                    // coefficient is dimensionless, and the other kinds carry no value of their
                    // own here. An unknown kind throws, so a new enum member has to be placed in
                    // one of these groups.
                    switch (thicknessSpec.UYTT(measurement))
                    {
                        case ThicknessType.SpecifiedElsewhere:
                        case ThicknessType.SpecifiedExternally:
                        case ThicknessType.Unspecified:
                        case ThicknessType.ProfileShiftCoefficient:
                            break;
                        case ThicknessType.NormalThickness:
                        case ThicknessType.ChordalSpan:
                        case ThicknessType.OverBalls:
                        case ThicknessType.TransverseThickness:
                        case ThicknessType.ProfileShift:
                        case ThicknessType.NormalThicknessAtDiameter:
                        case ThicknessType.TransverseThicknessAtDiameter:
                            tolerances[measurement] *= scale;
                            break;
                        default:
                            throw JMV.EG<ThicknessType>(thicknessSpec.UYTT(measurement));
                    }
                }
                // The tolerances are written back after the loop so the spec receives the whole
                // scaled set at once.
                thicknessSpec.KCXT = tolerances;
            }
            BHM backlash = LJET.OGXT;
            foreach (RelativeMeasurements measurement in
                     BHM.ADE)
            {
                // Don't scale unspecified backlash
                BacklashTypes backlashType =
                    LJET.ZKL.AZO(measurement);
                // An unspecified backlash has no value to keep, so scaling it would only create
                // one. The scaled value is read through the specification for its own backlash
                // type.
                if (backlashType != BacklashTypes.Unspecified)
                {
                    backlash[measurement] = LJET.YKL(backlashType).ROZ(measurement)
                         * scale;
                }
            }
            // The scaled backlash is assigned back as a whole so the change goes through the
            // property setter.
            LJET.OGXT = backlash;
        }

        [Browsable(false)]
        public XMM ZWFT
        {
            get
            {
                if (systemOfFits == null)
                {
                    ZWFT = new XMM(LDM.LYY.VLXT);
                }
                return systemOfFits;
            }

            set
            {
                // The change handler is moved from the old object to the new one, so only the
                // current object can trigger a recalculation. Assigning the same object does
                // nothing, which avoids subscribing twice.
                if (systemOfFits != value)
                {
                    if (systemOfFits != null)
                    {
                        systemOfFits.AU -= SHFT;
                    }

                    systemOfFits = value;

                    if (systemOfFits != null)
                    {
                        systemOfFits.AU += SHFT;
                    }
                }
            }
        }

        private void SHFT(object P, EventArgs TT)
        {
            QTGT.FTL();
        }

        public double SWFT
        {
            get
            {
                return
                    Cache.LT("Tooth Thickness Tolerance Calculated",
                             RHXT);
            }
        }

        private double HYFT(CylindricalGearRatingMethods P)
        {
            if (QTGT.NMFT == GearFitSystems.DIN3967)
            {
                return ZWFT.BSXT(this);
            }
            else
            {
                int grade = P == CylindricalGearRatingMethods.Plastic ?
                    PLUT.QXL : SJMT.QXL;
                // The grade is mapped to a class as 17 − grade. For example, grade 10 gives class
                // 7 and uses the transition-fit roundness table, class 4 or lower the clearance-fit
                // roundness table, and classes 5 and 6 the transition-fit straightness table. The
                // factor of 0.001 scales the result.
                int toleranceClass = 17 - grade;
                if (toleranceClass >= 7)
                {
                    return ((AWP)TransitionMatchFitDinRoundnessToleranceValues).RT(UBO) * 0.001;
                }
                else if (toleranceClass <= 4)
                {
                    return ((AWP)LocationClearanceFitDinRoundnessToleranceValues).RT(UBO) * 0.001;
                }
                else
                {
                    return ((AWP)TransitionMatchFitDinStraightnessToleranceValues).RT(UBO) * 0.001;
                }
            }
        }
        private double CZM;
        private MSU measurement;
        private JHD MBM;
        private bool tipDiameterSpecified;
        private Overridable<double> rootDiameter = new Overridable<double>();
        private Overridable<double> ABM = new Overridable<double>();
        private Overridable<double> IBM = new Overridable<double>();

        // The gear's thickness is taken from its manufacturing configuration's measurement.
        public bool FSFT => KSFT.AGXT;

        public MSU KSFT => measurement ?? (measurement = new MSU(this));

        public KSU RSFT => WKL;

        public bool DVFT
        {
            get => tipDiameterSpecified;
            set
            {
                tipDiameterSpecified = value;
                onPropertyChanged();
            }
        }

        [SFL("Specified Root Diameter", "d<sub>f</sub>", MeasurementType.Length)]
        public Overridable<double> CWHT
        {
            get => rootDiameter;
            set
            {
                rootDiameter = value;
                onPropertyChanged();
            }
        }

        // Operating pitch diameter used where the mesh gives it (QYU.YCFT).
        public double FYFT { get; set; }

        // VDI 2736-2 heat transfer coefficients of the root and of the flank in a mesh.
        public double JHXT(QYU P) => BWFT(P, CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736.ToothArea.Root);

        public double QHXT(QYU P) => BWFT(P, CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736.ToothArea.Flank);

        // Diameter of the mate in contact, on the line of action, with this gear's given diameter
        // (SLFT: the mate's tip gives this gear's start of active profile; BLFT, WLFT). An internal
        // mate's base tangent point lies beyond this gear's, away from the pitch point, so this gear's
        // roll adds to the line of action between them; the diameter is signed as the mate's are.
        public double RYFT(QYU P, double TT)
        {
            DZU mate = P.OTGT(this);
            double lineOfAction = Math.Sqrt(KWP.RT(P.TDUT) - KWP.RT(DGTT + mate.DGTT));
            double roll = Math.Sqrt(Math.Max(0, KWP.RT(TT / 2) - KWP.RT(DGTT)));
            return CGM.IG(mate) * 2 * Math.Sqrt(KWP.RT(lineOfAction - CGM.IG(mate) * roll) + KWP.RT(mate.DGTT));
        }

        // Diameter through a point, about the gear's centre.
        public double RYFT(QYU P, P3 TT, P3 GT) => 2 * (GT - TT).Length;

        // Diameter of this gear in contact with the mate's root form diameter.
        public double KYFT(QYU P) => P.OTGT(this).RYFT(P, P.OTGT(this).QWO);

        private CHM finishThickness;
        private FHM roughThickness;
        private PZU finishStock;
        private KSU cutterSettings;
        private IMM accuracyGrades;
        private KMM plasticAccuracyGrades;
        private Overridable<double> KWHTValue = new Overridable<double>();
        private AHD ENM;
        private bool VBM;
        private Overridable<double> PBM = new Overridable<double>();

        [SFL("Is Left Handed?")]
        public bool EBO => CLFT == Hand.Left;

        [SFL("Root Diameter", MeasurementType.Length)]
        public double TWO => WKL.XCL;

        // The meshes on the way from the main instance of this gear to the root gear.
        public List<P> PBRT<P>() where P : CCU => PBRT<P>(-1);

        [SFL("Tip Diameter", "d<sub>a</sub>", MeasurementType.Length)]
        public double HWO => WKL.FCL;

        [SFL("Reference Diameter", "d", MeasurementType.Length)]
        public double YDL => QHTT * CGM.CT(UBO, MBO);

        [SFL("Initial Clocking Angle", MeasurementType.Angle)]
        public double GYFT { get; set; }

        // The finish tooth thickness specification as loaded; null when none was read.
        public CHM EHUT => finishThickness;

        // Whether the gear's geometry comes from a manufacturing configuration.
        public bool CSFT => PYFT == GeometrySpecificationType.ManufacturingConfiguration;

        // Where the tooth thickness is measured from: the manufacturing configuration or the basic rack/cutter.
        public BZU QSFT => CSFT ? (BZU)KSFT : WKL;

        public CHM JSFT => finishThickness ?? (finishThickness = CHM.EGO(this));

        public FHM HRET => roughThickness ?? (roughThickness = FHM.KQXT(this, QTGT.ZQFT, HYTT));

        public PZU LJET => finishStock ?? (finishStock = PZU.OTXT(this, HRET, JSFT, QTGT.ZQFT, true));

        public KSU WKL => cutterSettings ?? (cutterSettings = new KSU(this));

        public IMM SJMT
        {
            get => accuracyGrades ?? (accuracyGrades = new IMM());
            set => accuracyGrades = value;
        }

        public KMM PLUT
        {
            get => plasticAccuracyGrades ?? (plasticAccuracyGrades = new KMM());
            set => plasticAccuracyGrades = value;
        }

        public GSG XYUT { get; set; }

        [SFL("Specified Tip Diameter", "d<sub>a</sub>", MeasurementType.Length)]
        public Overridable<double> KWHT
        {
            get => KWHTValue;
            set
            {
                KWHTValue = value;
                onPropertyChanged();
            }
        }

        private bool rootDiameterSpecified;

        public bool UVFT
        {
            get => rootDiameterSpecified;
            set
            {
                rootDiameterSpecified = value;
                onPropertyChanged();
            }
        }

        private double RHXT() => HYFT(PLG.LYY.MJUT);

        public DZU TYFT(QYU P)
        {
            return P.OTGT(this);
        }

        // Root fillet radius at the critical section of the rating geometry (rho_F of ISO 6336-3);
        // NaN where the geometry cannot give it.
        public double DJV => RatingGeometry.FT;

        // Whether the gear meshes with planets, so that it meets a tooth of each planet of the
        // planet design once a revolution.
        public bool YOFT => BOFT != null;

        // The planet design this gear meshes with; its VTL is the number of planets.
        public KUM BOFT => JTGT.Select(mesh => mesh.OTGT(this)).OfType<KUM>().FirstOrDefault();

        // ISO 1328 tolerances and grading of the gear, from its ISO accuracy grades (as the
        // rating's gear data does, a new grader on every read).
        public AMM HQMT => new AMM(this);

        // AGMA 2015 tolerances and grading of the gear, from its AGMA accuracy grades.
        public QMM NLUT => new QMM(new AgmaGradedGear(this));

        // The accuracy grader of the gear's own grades (ISO 1328).
        public CMM RRV => HQMT;

        // The surface roughness of the flanks and root.
        public BSU VNFT => SurfaceRoughness;

        // Reference radius.
        public double ZNJT => YDL / 2;

        // Rotation of the helix per unit of axial length, with the hand's sign.
        public double QZFT => CGM.AT(this);

        // Roll distances of the start and end of the active profile in a mesh.
        public double WBFT(QYU P) => CGM.ED(this, PMUT(P));

        public double BBFT(QYU P) => CGM.ED(this, IDQT(P));

        // Roll distances of the root form and tip form circles: the profile without a mesh.
        public double HZFT => CGM.ED(this, QWO);

        public double JBFT => CGM.ED(this, LOV);

        // The helix's turn over the face width.
        public double GHKT => QZFT * JRV;

        // The web thickness: the face width where there is no web.
        public double UOFT => RealWebThickness;

        // The rim thickness, and the diameter inside the rim (root diameter less two rim thicknesses).
        public double DTUT => RimThickness;

        public double AOFT => TWO - 2 * RimThickness;

        // Tip radius.
        public double EBFT => HWO / 2;

        // The tip and root diameters the user fixed on the gear, if any.
        public double? SOFT => DVFT ? OverridableBase<double>.TGUG(KWHT) : (double?)null;

        public double? RVFT => UVFT ? OverridableBase<double>.TGUG(CWHT) : (double?)null;

        // The right flank shape of the rack or cutter (or manufacturing configuration) in force.
        public Proflare KCL => WKL.KCL;

        // Radius of curvature of the flank at the tip, used where contact is at the tip edge.
        public Overridable<double> ESFT
        {
            get => radiiOfCurvatureAtTip;
            set
            {
                radiiOfCurvatureAtTip = value;
                onPropertyChanged();
            }
        }

        // Thermal contact coefficient of the flank (scuffing).
        public Overridable<double> YTUT
        {
            // Unless the user gives it, the thermal contact coefficient is the material's, sqrt(k rho c) (WHD.YTUT).
            get
            {
                if (!thermalContactCoefficient.Overridden && SDV is WHD material)
                    thermalContactCoefficient.SetCalculatedValue(material.YTUT);
                return thermalContactCoefficient;
            }
            set
            {
                thermalContactCoefficient = value;
                onPropertyChanged();
            }
        }

        // The rating geometry (ISO 6336-3 or AGMA) of a rating method, and of the method in force.
        public GSU DNFT(CylindricalGearRatingMethods P) => GetIso6336Geometry(P);

        public GSU GNFT => RatingGeometry;

        // The tolerance extent of the thickness that is rated, and that thickness.
        public ToleranceExtents UNFT => ActualMeasurementValuesToleranceExtent;

        public double MNFT => MeasuredMetalThickness;

        // Tip alteration coefficient k (at most zero shortens the tip), in modules.
        public double TVFT
        {
            get => tipAlteration;
            set
            {
                tipAlteration = value;
                onPropertyChanged();
            }
        }

        // The rack addendum factor that gives the tip diameter P: (d_a - d) / (2 m_n) - x - k.
        public double FVFT(double P) => WKL.PPFT.VDXT(P);

        // The start and end of the active profile in a mesh, as points of the flank.
        public STM VBFT(QYU P) => STM.EGO(this, PMUT(P));

        public STM LBFT(QYU P) => STM.EGO(this, IDQT(P));

        // Radius of curvature of the involute at the active tip diameter.
        public double GVFT(QYU P) => CGM.ED(this, IDQT(P));

        // Sliding factor at the active tip (ISO 21771:2007 (111)): the sliding velocity there over
        // the pitch line velocity, (1 + z / z_mate) (sqrt((d_Na / d_w)^2 - cos^2 alpha_wt) - sin alpha_wt).
        public double GZFT(QYU P)
        {
            DZU mate = P.OTGT(this);
            double pitchDiameter = ZDL(P);
            double cosine = UYO / pitchDiameter;
            double tipRatio = 2 * CGM.ED(this, IDQT(P)) / pitchDiameter;
            return (1 + QHTT / mate.QHTT) * (tipRatio - Math.Sqrt(1 - cosine * cosine));
        }

        // Roll distances of the start of active profile nearest the root form circle, and of the
        // end of active profile nearest the tip form circle, over all meshes.
        public double PBFT() => CGM.ED(this, GJQT);

        public double NBFT() => JTGT.Any() ? CGM.ED(this, JTGT.Max(IDQT)) : double.NaN;

        // The axial position of clone P's teeth (see GetToothAxialCentre).
        public double UYFT(int P) => GetToothAxialCentre(P);

        // Checks that a roll distance lies on the flank, between the root form and the tip form
        // circles.
        public void OZFT(double P)
        {
            double lower = Math.Min(HZFT, JBFT);
            double upper = Math.Max(HZFT, JBFT);
            if (!new DoubleRange(lower, upper).ContainsDistance(P))
            {
                throw new ArgumentException("Value must be between the Root Form " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG(CGM.PD(this, lower), true) + ") and the Tip Form " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG(CGM.PD(this, upper), true) + ")");
            }
        }

        // The name of the kind of tool the geometry is specified by (basic rack, pinion-type
        // cutter or manufacturing configuration), for messages.
        public string NYFT => JMV.ZT(PYFT);

        // The normal tooth thickness at the reference circle that the rack or cutter generates.
        public double ENFT => JWFT;

        // How far the gear's face reaches past the mesh's face width on either side (the root
        // stress face width takes up to a module of each, ISO 6336-3).
        public double ZHUT(QYU P) => P.IXFT(this, 0);

        public double SHUT(QYU P) => Math.Abs(JRV) - P.IXFT(this, P.UVGT);

        // Profile line length of the active flank in a mesh (VDI 2736-2).
        public double XSFT(QYU P) => P.RXFT(this);

        // Multiple mating factor X_mP = (1 + n_p) / 2 of the bulk temperature (ISO/TR 13989-1), n_p
        // the number of gears this gear meets: each planet of a planet design counts.
        public double GQMT
        {
            get
            {
                int mates = JTGT.Sum(mesh => mesh.OTGT(this) is KUM planet && !OTL ? planet.VTL : 1);
                return (1 + mates) / 2.0;
            }
        }

        // Whether the gear has a web (a web thinner than the face width, clear of the shaft).
        public bool GOFT => HasEffectiveWeb;

        // Normal tooth thickness at the tip diameter.
        public double UUJT => PWFT(HWO);

        // The tip thickness in normal modules, s_an / m_n, and the face width over the reference diameter's size, b / |d| (design
        // constraints; an internal gear's diameters are negative).
        public double TipThicknessFactor => UUJT / UBO;
        public double FaceWidthByDiameterRatio => JRV / Math.Abs(YDL);

        // Whether the face width axis of a flank runs the other way (the right flank is seen from
        // the other side, see XGL).
        public bool USFT(CylindricalFlanks P) => XGL(P == CylindricalFlanks.Right ? GearFlanks.FlankB : GearFlanks.FlankA);

        // The drawings of the designed gear and of its tooth, from the involute right flank shape
        // (as the manufactured gear draws its own); cached under the gear's name.
        public ERM GSFT => Cache.GetOrAdd<ERM>("GearShape" + Name, () => ERM.QXAT(InvoluteRightFlankShape, Name + " Gear"));

        public JRM TSFT => Cache.GetOrAdd<JRM>("ToothShape" + Name, () => JRM.QXAT(InvoluteRightFlankShape, Name + " Tooth"));

        // The drawing of the whole gear, every tooth, with the given colouring options.
        public TBM JXB(params string[] P) => GSFT.IXAT(P);

        // A roll distance as the profile position of the chosen measurement (diameter, radius, roll
        // angle or roll distance), and back.
        public double YZFT(double P) => CGM.PD(this, P);

        public double LZFT(double P) => CGM.OD(this, P);

        // The gear's ID in its set, as the optimisation data name it.
        public int DBFT => HYTT;

        // Takes a clone's place from the optimisation data.
        public void MSFT(GZM P) => PNFT(P.XT, P.Position);

        // Whether the gear's form comes from a manufacturing configuration, which changes to the
        // set's macro geometry do not mend.
        public bool OSFT() => CSFT;

        // The gear's manufacturing configurations, one for each of the set's.
        public IEnumerable<JKD> KSV => QTGT.KSV.Select(configuration => (JKD)configuration.PCW(this, -1));

        // The roll distance of this gear in contact with the mate's roll distance P: the two add
        // up to the length of the line of action between the base circle tangent points.
        public double XZFT(double P, QYU TT)
        {
            DZU mate = TT.OTGT(this);
            double lineOfAction = Math.Sqrt(KWP.RT(TT.TDUT) - KWP.RT(DGTT + mate.DGTT));
            return lineOfAction - P;
        }

        // Transverse module m_t = m_n / cos(beta) (ISO 21771 (8)).
        public double PSGT => QTGT.PSGT;

        // The fix the set offers for a problem found on this gear.
        public AOV BBRT => QTGT.BBRT;

        // The root form diameter the meshes require: the lowest start of active profile (the
        // mates' tips, SLFT), less the set's smallest clearance to the root form diameter. Only
        // the mates' tips are used, so it does not depend on this gear's own root.
        public double TLFT
        {
            get
            {
                if (!JTGT.Any())
                {
                    return double.NaN;
                }
                return JTGT.Min(SLFT) - Math.Max(0, QTGT.VMFT.HJXT(UBO));
            }
        }

        // The automatic edge radius factor of the rack or cutter in force: the largest edge
        // radius (over the normal module) that still leaves the involute down to the required
        // root form diameter.
        public double SVFT => WKL.PPFT.RUXT(TLFT);

        // A point of the flank at roll distance TT and face position GT (from the start of the
        // gear's face), in the gear's own frame: the involute helicoid whose normals CGM.TU gives
        // at the same arguments. The tooth stands on the y axis; the right flank's involute leaves
        // the base circle at the half base tooth thickness angle past the axis and unwinds towards
        // it, the left flank is its mirror in x, and the section turns by tan(beta) / r per length
        // of face (ISO 21771 4.3). The mesh P names where the point is asked for; the face
        // position is already the gear's own.
        public QZP IZFT(QYU P, double TT, double GT, CylindricalFlanks DT)
        {
            double rollAngle = CGM.RD(this, TT);
            double transverseAngle = CGM.UT((EYM)this);
            double halfBaseThicknessAngle = JWFT / (CGM.RT((EYM)this) * Math.Cos(MBO)) + Math.Tan(transverseAngle) - transverseAngle;
            double tangentAngle = Math.PI / 2 + halfBaseThicknessAngle - rollAngle;
            double baseRadius = Math.Abs(DGTT);
            double x = baseRadius * (Math.Cos(tangentAngle) - rollAngle * Math.Sin(tangentAngle));
            double y = baseRadius * (Math.Sin(tangentAngle) + rollAngle * Math.Cos(tangentAngle));
            QZP point = new QZP(DT == CylindricalFlanks.Right ? x : -x, y, GT);
            return JZP.JT(ref point, CGM.AT((EYM)this) * GT);
        }

        // The same point at a face position of the mesh P (from the start of the mesh's face
        // width): the mesh's face is centred on the overlap of the gears' faces (QYU.IXFT, PXFT).
        public QZP AZFT(QYU P, double TT, double GT, CylindricalFlanks DT) => IZFT(P, TT, P.IXFT(this, GT) + P.PXFT(this), DT);

        // A contact point given as (face position of the mesh, roll distance).
        public QZP AZFT(QYU P, UZP TT, CylindricalFlanks GT) => AZFT(P, TT.ROA, TT.QOA, GT);

        // Readable name of AZFT, as the mesh FE model asks for it.
        public QZP GetPosition(QYU P, double TT, double GT, CylindricalFlanks DT) => AZFT(P, TT, GT, DT);

        // The position of the mesh P's face start on the gear TT, from the middle of TT's face:
        // the face position that the roll of the mesh is referred to.
        public double ABFT(QYU P, DZU TT, CylindricalFlanks GT) => P.PXFT(TT) - 0.5 * P.UVGT;

        // How far the rotation of clone P is scaled against the gear's own: every clone turns with
        // the gear.
        public double XNFT(int P) => 1.0;

        // The angle of clone TT's reference tooth, phased with the set, after the gear has turned
        // by P.
        public double DYFT(double P, int TT) => QTGT.PhasedAngle(this, TT) + P;

        public double GetReferenceAngle(double P, int TT) => DYFT(P, TT);

        // The roll position of clone TT in the mesh GT on flank DT when the gear has turned by P,
        // at face position UT of the mesh (the helix turns the section by tan(beta) / r per
        // length), with the offset angle MT of a carrier and the roll settings ET.
        public BEM CGRT(double P, int TT, QYU GT, CylindricalFlanks DT, double UT, double MT, FTM ET)
            => new YUM(this, TT, GT, DT, MT, ET).Calculate(P, -UT * QZFT);

        public BEM GetRollPosition(double P, int TT, QYU GT, CylindricalFlanks DT, double UT, double MT, FTM ET) => CGRT(P, TT, GT, DT, UT, MT, ET);

        // Roll angle at the tip form diameter: the far end of this gear's flank.
        public double QBFT => CGM.RD(this, JBFT);

        // Whether a roll distance lies off the active flank in the mesh P (between the start and
        // the end of active profile, to within rounding: 1e-9).
        public bool ZBFT(QYU P, double TT)
        {
            double start = WBFT(P);
            double end = BBFT(P);
            return !new DoubleRange(Math.Min(start, end), Math.Max(start, end)).ContainsApproximately(TT, 1e-9);
        }

        // The roll distances of the lowest and highest points of fewest tooth pairs in contact in
        // the mesh P (ISO 6336-2 points B and D where one pair carries the load): with n the whole
        // part of the transverse contact ratio, n base pitches in from the end and from the start
        // of active profile.
        public double KBFT(QYU P)
        {
            double start = WBFT(P);
            double end = BBFT(P);
            return end - Math.Sign(end - start) * P.DXFT(P.FYGT) * Math.Abs(QTGT.KTUT);
        }

        public double FBFT(QYU P)
        {
            double start = WBFT(P);
            double end = BBFT(P);
            return start + Math.Sign(end - start) * P.DXFT(P.FYGT) * Math.Abs(QTGT.KTUT);
        }

        // Load direction angle alpha_Fen at the outer point of single pair tooth contact of the
        // virtual spur gear (ISO 6336-3:2006 method B, (29) to (34)).
        public double IMUT(QYU P)
        {
            double cosBaseHelix = Math.Cos(XSGT);
            double virtualTeeth = QHTT / (cosBaseHelix * cosBaseHelix * Math.Cos(MBO));
            double virtualDiameter = UBO * virtualTeeth;
            double virtualBaseDiameter = virtualDiameter * Math.Cos(JBO);
            double virtualTipDiameter = virtualDiameter + HWO - YDL;
            double virtualContactRatio = P.SHDT;
            double tipRoll = Math.Sqrt(KWP.RT(virtualTipDiameter / 2) - KWP.RT(virtualBaseDiameter / 2));
            double roll = tipRoll - Math.PI * YDL * Math.Cos(MBO) * Math.Cos(JBO) / Math.Abs(QHTT) * (virtualContactRatio - 1);
            double loadDiameter = 2 * Math.Sign(QHTT) * Math.Sqrt(roll * roll + KWP.RT(virtualBaseDiameter / 2));
            double loadPressureAngle = Math.Acos(virtualBaseDiameter / loadDiameter);
            double shift = OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WNJT.JOXT);
            double gamma = (0.5 * Math.PI + 2 * shift * Math.Tan(JBO)) / virtualTeeth + XBP.NU(JBO) - XBP.NU(loadPressureAngle);
            return loadPressureAngle - gamma;
        }

        // The diameter at which the load line (the flank normal, tangent to the base circle) at
        // diameter P meets the tooth centre line: rb / cos(roll angle - half base thickness angle).
        public double DSFT(double P)
        {
            double baseRadius = Math.Abs(DGTT);
            double rollAngle = CGM.ED(this, P) / baseRadius;
            return 2 * baseRadius / Math.Cos(rollAngle - CGM.YD(this, JWFT));
        }

        // The radius below which the bending model's nodes lie in the root: the root form radius.
        public double FPJT => 0.5 * QWO;

        // Roll distance of the reference diameter: where bias relief is zero by default.
        public double CBFT => CGM.ED(this, YDL);

        // The start of involute check in the mesh P: the profile control diameter where the flank
        // micro geometry specifies one, else the start of active profile.
        public STM YBFT(QYU P) => IKL.HJAT ? IKL.SEAT : VBFT(P);

        // Whether the gear's material, and so the data of its FE model, differs between the rating
        // methods P and TT: a metal gear takes its material by rating method.
        public bool OYFT(CylindricalGearRatingMethods P, CylindricalGearRatingMethods TT) => !VHUT && VWFT(P) != VWFT(TT);

        // Normal tooth thickness at the tip diameter (mean metal): a mate whose tip is pointed
        // (zero or less) does not reach its tip diameter, so the root of an annulus ignores it.
        public double NVFT => CGM.QG(this, HWO, OverridableBase<double>.TGUG((OverridableBase<double>)JSFT.WTXT.ROXT));

        // Drawing of the gear body: the diameter the rim sits on, whether it has a web, the web's
        // offset, and the diameter of the rim on the web side.
        public double BRL => VOFT;

        public bool MOFT => HasEffectiveWeb;

        public double JOFT => ThinnedWebOffset;

        public double IOFT => Math.Abs(AOFT);

        // Whether the rack or cutter in force chamfers the tip.
        public bool NCL => WKL.NCL;

        // The settings of the tooth interior fatigue (TIFF) analysis of the gear.
        public SHM UZFT => tiffAnalysisSettings ?? (tiffAnalysisSettings = new SHM());

        private SHM tiffAnalysisSettings;

        // Factor of the yield point under compression against tension (the static factor of an
        // annulus root in compression); 1 unless the user specifies one.
        public Overridable<double> TQMT
        {
            get => new Overridable<double>(1.0, userSpecifiedFactorForYeildPointUnderCompression, useUserSpecifiedFactorForYeildPointUnderCompression);
            set
            {
                if (value.OYRG(ref useUserSpecifiedFactorForYeildPointUnderCompression, ref userSpecifiedFactorForYeildPointUnderCompression, false))
                {
                    onPropertyChanged();
                }
            }
        }

        // An existing cutter of an older file: the gear is put into a manufacturing configuration
        // that finishes it by shaping with that cutter.
        public sealed class CBU
        {
            private readonly System.Xml.XmlElement element;
            private readonly DZU gear;
            private YYD cutter;

            public CBU(System.Xml.XmlElement P, DZU TT)
            {
                element = P;
                gear = TT;
            }

            // Reads the cutter from its element.
            public void MT()
            {
                cutter = new YYD();
                KUL.JT(cutter, element, null);
            }

            // Puts the gear into the configuration named P (made when the set has none of that
            // name), finished by shaping with the cutter, and takes the gear's geometry from it.
            public void ET(string P)
            {
                PWU set = gear.QTGT;
                KKD configuration = set.KSV.FirstOrDefault(c => c.Name == P) ?? set.HRFT(P);
                set.SQFT = configuration;
                JKD manufacturing = (JKD)configuration.PCW(gear, -1);
                manufacturing.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Shaping;
                manufacturing.KJET = cutter;
                gear.PYFT = GeometrySpecificationType.ManufacturingConfiguration;
            }
        }
    }
}
