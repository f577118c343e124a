/*
 * Models one member of a hypoid gear set: the pinion when NAGT holds, the wheel otherwise. It
 * gives that member's geometry, its geometry factor J and strength factor Q, and its cutter
 * edge-radius limits. Many geometric properties pick a source in a fixed order. A set with
 * QTGT.GTL reads QTGT.SHL data and gives NaN when SHL.EHGT holds. A set with QTGT.DTL reads OHFT
 * and gives NaN when QTGT.HTL is null. Any other set reads per-member slots of QTGT.RJKT or values
 * held on the set. Pinion values often come through the partner members DAGT and GAGT. A chain
 * from LVKT through JWKT feeds QWKT and RWKT, which VWGT and KWKT expose. GGL and ALO import
 * values from documents and keep the edge radii within MQL.AXV, and updateValidityMessage warns
 * when they do not fit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using Overridable = CALLEMEX.Utility.Property.Overridable<double>;

namespace CALLEMEX
{
    #region Gear class
    /// <summary>
    /// Sealed; it builds on AGMAGleasonConicalGearDesign and overrides many of its geometry
    /// members. Some overrides (GQL, ARL, SDL, HUL, IRL, PRL, NRL) only return the base value under
    /// this class's display attributes.
    /// </summary>
    [Description("Hypoid Gear Design")]
    public sealed class OAU : AGMAGleasonConicalGearDesign
    {
        /// <summary>
        /// Picks the starting manufacture method from isGenerating: GeneratingTilt when true,
        /// FormateTilt otherwise. The early return keeps the second assignment from overwriting the
        /// first.
        /// </summary>
        public OAU(UAU gearSet, bool isGenerating) : base(gearSet, isGenerating)
        {
            // The Gleason default material under the Gleason hypoid rating; under ISO 10300 its database (EEL, the
            // ISO one) holds no Gleason material, so the gear takes that database's default, as other bevel gears do.
            SDV = EEL == UHD.Instance ? UHD.Instance.VCMT : EEL.QFV;
            if (isGenerating)
            {
                QQL = ConicalManufactureMethods.GeneratingTilt;
                return;
            }
            QQL = ConicalManufactureMethods.FormateTilt;
        }

        /// <summary>
        /// Loads from XML, then applies an optional user point width. The settings flag sits on the
        /// element two levels above this one, so the cast requires that grandparent to be an
        /// XmlElement. The width goes to QTGT.GRL only when the flag is present and true, the value
        /// is not NaN, and VRL holds. In every other case GRL keeps what the base constructor left.
        /// </summary>
        public OAU(UAU gearSet, XmlElement element) : base(gearSet, element)
        {
            XmlElement settingsElement = (XmlElement)element.ParentNode.ParentNode;
            if (settingsElement.HasAttribute("UseUserSpecifiedFinishCutterPointWidth"))
            {
                bool useUserSpecified = HRV.ReadAttribute<bool>(settingsElement, "UseUserSpecifiedFinishCutterPointWidth");
                if (useUserSpecified)
                {
                    double pointWidth = HRV.ReadAttribute<double>(element, "UserSpecifiedFinishCutterPointWidth");
                    if (!double.IsNaN(pointWidth) && VRL)
                    {
                        QTGT.GRL = pointWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Warning text that UVKT raises when the two edge-radius widths exceed MQL.AXV. It is cast
        /// from a plain string to a translatable string with no parameters.
        /// </summary>
        private static readonly TranslatableString0Parameters IncompatibleEdgeRadiiMessage = (TranslatableString0Parameters)"Wheels cutter point width and edge radii are not compatible. Either increase point width or decrease edge radii.";

        /// <summary>
        /// Largest edge radius allowed for this member. It starts at positive infinity so Math.Min
        /// keeps the real bound: CMUT.MaximumCutterEdgeRadius for the pinion, YTKT for the wheel.
        /// GGL writes it into both edge radii when VRL is false.
        /// </summary>
        public double XVJT
        {
            get
            {
                double maximum = double.PositiveInfinity;
                if (NAGT)
                {
                    maximum = Math.Min(CMUT.MaximumCutterEdgeRadius, maximum);
                }
                else
                {
                    maximum = Math.Min(YTKT, maximum);
                }

                return maximum;

            }
        }
        /// <summary>
        /// Edge radius that, used on both sides, exactly fills MQL.AXV. Each side's width is radius
        /// times tan(pi/4 - |angle|/2), with QKL paired with the concave side and RKL with the
        /// convex side, as in MVKT. Example: QKL = RKL = 20 degrees gives tan(35 degrees) ≈ 0.700
        /// per side, so AXV = 2.0 yields 2.0 / 1.400 ≈ 1.428. With both angles at 90 degrees the
        /// tangents are zero and the result is infinite.
        /// </summary>
        public double YTKT
        {
            get
            {
                double maximumEdgeRadius = MQL.AXV/(Math.Tan(Math.PI/4 - Math.Abs(MQL.QKL)/2) + Math.Tan(Math.PI/4 - Math.Abs(MQL.RKL)/2));
                return maximumEdgeRadius;
            }
        }

        /// <summary>
        /// Sets both edge radii to 99% of YTKT, so the summed widths come to 0.99 times AXV and
        /// MVKT then holds with a 1% margin. Continuing the YTKT example, each radius becomes about
        /// 1.414 and the widths sum to about 1.98, below 2.0. GGL calls this when MVKT fails, and
        /// UVKT offers it as one of its actions.
        /// </summary>
        public void DVKT()
        {
            double maximumEdgeRadius = YTKT;
            MQL.EKL = maximumEdgeRadius*0.99;
            MQL.JKL = maximumEdgeRadius * 0.99;
        }


        /// <summary>
        /// Adds the width/edge-radius warning to status. It does nothing for GTL or DTL sets, and
        /// nothing unless VRL holds and MVKT fails. The two widths are computed here and captured
        /// by the YBRG lambda. The offered WCKT value therefore reflects the radii at warning time,
        /// even though the action array is built only when YBRG is invoked.
        /// </summary>
        protected void UVKT(HAL status)
        {
            if (QTGT.GTL || QTGT.DTL)
            {
                return;
            }
            if (VRL && !MVKT)
            {
                WXL warning = PXL.ET(status, IncompatibleEdgeRadiiMessage);
                double concaveWidth = MQL.JKL * Math.Tan(Math.PI / 4d - Math.Abs(MQL.QKL) / 2d);
                double convexWidth = MQL.EKL * Math.Tan(Math.PI / 4d - Math.Abs(MQL.RKL) / 2d);
                // Two offered actions. The first overrides the set's WCKT with the summed widths
                // plus 1%, so 1.98 becomes about 2.0. The second runs DVKT to shrink both radii.
                warning.YBRG = () => new AOV[]
                {
                    PropertyFixes.Create<UAU, Overridable, Overridable>(QTGT, x => x.WCKT, new Overridable((concaveWidth + convexWidth)*1.01, true)), 
                    new FOV(DVKT, "changing concave and convex edge radii.")
                };
            }
        }
        /// <summary>
        /// True when MQL.AXV is at least the concave width (JKL with QKL) plus the convex width
        /// (EKL with RKL). Each width is radius times tan(pi/4 - |angle|/2), and equality passes. A
        /// NaN in any input makes the comparison false.
        /// </summary>
        public bool MVKT
        {
            get
            {
                double concaveWidth = MQL.JKL * Math.Tan(Math.PI / 4d - Math.Abs(MQL.QKL) / 2d);
                double convexWidth = MQL.EKL * Math.Tan(Math.PI / 4d - Math.Abs(MQL.RKL) / 2d);
                bool ret = (MQL.AXV >= (concaveWidth + convexWidth));
                return ret;
            }
        }

        /// <summary>
        /// Hides the base QTGT with the same object cast to UAU; the cast throws if the base set is
        /// of another type.
        /// </summary>
        public new UAU QTGT
        {
            get { return (UAU)base.QTGT; }
        }

        #region Gear Terminology
        /// <summary>
        /// Face width. DTL sets read OHFT.JT, or NaN when QTGT.HTL is null. The pinion reads
        /// RJKT[207], and only the wheel uses the base value. The setter throws for the pinion,
        /// matching readOnlyProperties, which lists JRV as read-only for it.
        /// </summary>
        [Browsable(false)]
        [SFL("Face Width", "F", MeasurementType.Length)]
        public override double JRV
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.JT;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[207];
                }
                return base.JRV;
            }
            set
            {
                if (NAGT)
                {
                    throw new InvalidOperationException("Pinion's face width cannot be modified. ");
                }
                base.JRV = value;
            }
        }

        /// <summary>
        /// Mean pitch diameter. GTL and DTL sets derive it as twice the mean cone distance times
        /// sin of the pitch angle; KVKT = 100 and GQL = 30 degrees give 100. Other sets take twice
        /// a table radius. The wheel's slot 12 is the one QVKT returns, so there QEL = 2 * QVKT.
        /// </summary>
        [SFL("Mean Pitch Diameter", "d<sub>m</sub> | D<sub>m</sub>", MeasurementType.Length)]
        public double QEL
        {
            get
            {
                if (QTGT.GTL || QTGT.DTL)
                {
                    double diameter = 2d * KVKT * Math.Sin(GQL);
                    return diameter;
                }
                if(NAGT)
                {
                    return QTGT.RJKT[202] * 2;
                }
                return this.QTGT.RJKT[12] * 2;
            }
        }
        /// <summary>
        /// Half of QEL. CQL and FQL below return QEL itself, so callers of either see the full
        /// diameter.
        /// </summary>
        public double YDKT
        {
            get { return QEL / 2;}
        }
        public override double CQL
        {
            get { return QEL; }
        }

        public override double FQL
        {
            get { return QEL; }
        }

        /// <summary>
        /// Addendum angle. For GTL sets it is NaN when SHL.EHGT holds. When tip and root angles
        /// were specified directly it is the SHL value: XYIT for the pinion, YPKT for the wheel.
        /// Otherwise it is face angle minus pitch angle. Every other set also takes ARL - GQL, for
        /// example 32 - 30 = 2 degrees.
        /// </summary>
        [SFL("Addendum Angle", "&alpha;", MeasurementType.Angle)]
        public override double WEL
        {
            get
            {

                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (QTGT.SHL.VYIT == ToothProportionsSpecificationMethods.Specify_Tip_Angle_and_Root_Angle)
                    {
                        if (NAGT)
                        {
                            return QTGT.SHL.XYIT;
                        }
                        return QTGT.SHL.YPKT;
                    }
                    return ARL - GQL;
                }
                return ARL - GQL;
            }
        }

        /// <summary>
        /// Dedendum angle, built like WEL. Under the tip-and-root specification it takes the SHL
        /// values VDL or ODL; otherwise it is pitch angle minus CRCT. GQL = 30 and CRCT = 27.5
        /// degrees give 2.5 degrees.
        /// </summary>
        [SFL("Dedendum Angle", "&delta;", MeasurementType.Angle)]
        public override double YEL
        {
            get
            {

                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (QTGT.SHL.VYIT == ToothProportionsSpecificationMethods.Specify_Tip_Angle_and_Root_Angle)
                    {
                        if (NAGT)
                        {
                            return QTGT.SHL.VDL;
                        }
                        return QTGT.SHL.ODL;
                    }
                    return GQL - CRCT;
                }
                return GQL - CRCT;
            }
        }

        /// <summary>
        /// Outer tip diameter. DTL sets read OHFT.FG; other sets read a different RJKT slot for
        /// pinion and wheel. The pinion's KJL uses half of this value as its radial coordinate.
        /// </summary>
        [SFL("Outer Tip Diameter", "d<sub>o</sub> | D<sub>o</sub>", MeasurementType.Length)]
        public override double XEL
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.FG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[135];
                }
                return QTGT.RJKT[105];            
            }
        }


        /// <summary>
        /// Pitch apex to crown is DJL plus EJL for table-driven sets. DTL sets return OHFT.AG
        /// instead, the same field RVKT returns, not a sum.
        /// </summary>
        [SFL("Pitch Apex to Crown", "G<sub>o</sub> | X<sub>o</sub>", MeasurementType.Length)]
        public double EVKT
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.AG;
                }
                return DJL + EJL;
            }
        }

        /// <summary>
        /// OEL and VEL read the same two set values, DFKT and UFKT, with the roles swapped between
        /// pinion and wheel. The pinion's OEL therefore equals the wheel's VEL.
        /// </summary>
        public override double OEL
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.DFKT;
                }
                return QTGT.UFKT;
            }
        }

        public override double VEL
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.UFKT;
                }
                return QTGT.DFKT;
            }
        }

        /// <summary>
        /// Lists the supported manufacture methods. With includeModifiedRoll the two modified-roll
        /// methods come first, giving four entries; without it only the two tilt methods are
        /// returned.
        /// </summary>
        public override List<ConicalManufactureMethods> JQL(bool includeModifiedRoll)
        {
            var result = new List<ConicalManufactureMethods>();
            if (includeModifiedRoll)
            {
                result.Add(ConicalManufactureMethods.FormateModifiedRoll);
                result.Add(ConicalManufactureMethods.GeneratingModifiedRoll);
            }
            result.Add(ConicalManufactureMethods.FormateTilt);
            result.Add(ConicalManufactureMethods.GeneratingTilt);
            return result;


        }


        /// <summary>
        /// Reads VUW from CMUT.GAGT cast to OAU; the cast throws if that member is another design
        /// type.
        /// </summary>
        public sealed override double NEL
        {
            get { return ((OAU)CMUT.GAGT).VUW; }
        }

        /// <summary>
        /// Flank that PLKT evaluates through HLKT: concave for the pinion, convex for the wheel. In
        /// HLKT both choices map to the Drive side of OUL.
        /// </summary>
        public ConicalFlanks FSGT
        {
            get
            {
                if (NAGT)
                {
                    return ConicalFlanks.Concave;
                }
                return ConicalFlanks.Convex;
            }
        }
        
        /// <summary>
        /// Returns the base pitch angle unchanged; the override only carries the display
        /// attributes.
        /// </summary>
        [Browsable(false)]
        [SFL("Pitch Angle", "&gamma;<sub>1</sub>/&Gamma;<sub>1</sub>", MeasurementType.Angle)]
        public override double GQL
        {
            get
            {
                double pitchAngle = base.GQL;

                return pitchAngle;

            }
        }

        /// <summary>
        /// Source order matters here. A GTL set uses OCCT.TG (NaN when SHL.EHGT) before any DTL
        /// check. A DTL set uses OHFT.XG. Only then is the table value used, passed through XBP.TM.
        /// VVKT reads the wheel's slot 48 raw, without XBP.TM.
        /// </summary>
        protected override double REL()
        {

            if (QTGT.GTL)
            {
                if (QTGT.SHL.EHGT)
                {
                    return double.NaN;
                }
                return OCCT.TG;
                
            }
            if (QTGT.DTL)
            {
                if (QTGT.HTL == null) return double.NaN;
                return OHFT.XG;
            }
            double tm;
            if (NAGT)
            {
                tm = QTGT.RJKT[36];
            }
            else
            {
                tm = QTGT.RJKT[48];
            }
            return XBP.TM(tm);
        }

        [SFL("Face Angle", "&gamma;<sub>0</sub>/&Gamma;<sub>0</sub>", MeasurementType.Angle)]
        public override double ARL
        {
            get
            {
                double faceAngle = base.ARL;

                return faceAngle;

            }

        }


        /// <summary>
        /// DTL sets return OHFT.MT, or NaN when HTL is null. All other sets, GTL ones included,
        /// read a table slot per member.
        /// </summary>
        protected override double SEL
        {
            get
            {
                double angle;
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.MT;
                }
                
                if (!NAGT)
                {
                    angle = QTGT.RJKT[98];
                }
                else
                {
                    angle = QTGT.RJKT[117];
                }
                return angle;

            }

        }

        /// <summary>
        /// Same shape as SEL with different slots. The pinion's slot 143 is also what VVKT returns
        /// for the pinion.
        /// </summary>
        public override double RJL()
        {
            double angle;
            if (QTGT.DTL)
            {
                if (QTGT.HTL == null) return double.NaN;
                return OHFT.NG;
            }
            
            if (!NAGT)
            {
                angle = QTGT.RJKT[101];
            }
            else
            {
                angle = QTGT.RJKT[143];
            }

            return angle;
        }

        /// <summary>
        /// The mean spiral angle is taken as the mean pitch spiral angle JVKT; the
        /// equivalent-radius chain below reads it through KDL.
        /// </summary>
        [SFL("Mean Spiral Angle", MeasurementType.Angle)]
        public override double KDL
        {
            get
            {
                return JVKT;
            }

        }

        /// <summary>
        /// DTL sets read OHFT.NT. Otherwise the per-member table value passes through XBP.TM, as in
        /// REL.
        /// </summary>
        [TJL]
        [SFL("Mean Pitch Spiral Angle", "&psi;<sub>P1</sub>/&psi;<sub>G1</sub>", MeasurementType.Angle)]
        public double JVKT
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.NT;
                }
                
                double tm;
                if (NAGT)
                {
                    tm = QTGT.RJKT[42];
                }
                else
                {
                    tm = QTGT.RJKT[44];
                }
                return XBP.TM(tm);

            }
        }


        /// <summary>
        /// Pitch diameter. The wheel reads QTGT.NQL, which GGL sets from the imported mean pitch
        /// diameter. The pinion reads table slot 210, and readOnlyProperties marks MYO read-only
        /// for it. JEL and IQL both return this value.
        /// </summary>
        [SFL("Pitch Diameter", "d/D", MeasurementType.Length)]
        [Category("")]
        public double MYO 
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.JG;
                }
                
                if (NAGT)
                {
                    return QTGT.RJKT[210];
                }
                return QTGT.NQL;

            }
        }

        public override double JEL
        {
            get { return MYO; }

        }
        public override double IQL
        {
            get { return MYO; }

        }

        [Description("The addendum at the outer section of the gear")]
        [SFL("Addendum", "a<sub>0P</sub>/a<sub>0G</sub>", MeasurementType.Length)]
        public override double SDL
        {
            get { return base.SDL; }
        }


        /// <summary>
        /// GTL sets read SHL blank data cast to LUE (the cast throws for another type): VZIT for
        /// the pinion, LZIT for the wheel, NaN when SHL.EHGT. DTL sets read OHFT.HG, and table sets
        /// read a slot per member. LEL below follows the same order with ZT, OHFT.DG and other
        /// slots.
        /// </summary>
        protected override double UQL
        {
            get
            {
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (NAGT)
                    {
                        return ((LUE)QTGT.SHL.PBIT.VZIT).BT;
                    }
                    return ((LUE)QTGT.SHL.PBIT.LZIT).BT;
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.HG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[204];
                }
                return QTGT.RJKT[93];
            }
        }

        [SFL("Dedendum", "b<sub>0P</sub>/b<sub>0G</sub>", MeasurementType.Length)]
        public override double HUL
        {
            get
            {
                double dedendum = base.HUL;

                return dedendum;

            }
        }

        protected override double LEL
        {
            get
            {
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (NAGT)
                    {
                        return ((LUE)QTGT.SHL.PBIT.VZIT).ZT;
                    }
                    return ((LUE)QTGT.SHL.PBIT.LZIT).ZT;
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.DG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[205];
                }
                return QTGT.RJKT[94];

            }
        }


        /// <summary>
        /// Mean addendum. GTL sets step in from the outer addendum: SDL minus (CWGT - KVKT) *
        /// sin(WEL). SDL = 5, CWGT = 110, KVKT = 100 and WEL = 2 degrees give 5 - 10 * 0.0349 ≈
        /// 4.65. The pinion's table value is QTGT.DEL minus DAGT's BEL, read through that member on
        /// every call.
        /// </summary>
        [SFL("Mean Addendum", "a<sub>P</sub>/a<sub>G</sub>", MeasurementType.Length)]
        public override double BEL
        {
            get
            {
                if (QTGT.GTL)
                {
                    return SDL - (CWGT - KVKT)*Math.Sin(WEL);
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.KT;
                }
                if (NAGT)
                {
                    return QTGT.DEL - this.QTGT.DAGT.BEL;
                }
                return QTGT.RJKT[87];

            }
        }
        [SFL("Mean Dedendum", "b<sub>P</sub>/b<sub>G</sub>", MeasurementType.Length)]
        public override double IRL
        {
            get
            {
                double meanDedendum = base.IRL;
                return meanDedendum;
            }
        }

        /// <summary>
        /// GTL sets mirror BEL, using HUL and YEL. For table sets the pinion's value is DAGT's BEL
        /// plus DAGT's IRL minus GAGT's BEL, read through those members on every call. The wheel
        /// reads slot 88.
        /// </summary>
        protected override double ZEL
        {
            get
            {
                if (QTGT.GTL)
                {
                    return HUL - (CWGT - KVKT) * Math.Sin(YEL);
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.XT;
                }


                double result;
                if (NAGT)
                {
                    result = this.QTGT.DAGT.BEL + this.QTGT.DAGT.IRL - this.QTGT.GAGT.BEL;
                }
                else
                {
                    result = QTGT.RJKT[88];
                }
                return result;
            }
        }

        /// <summary>
        /// Reading this property always throws InvalidOperationException.
        /// </summary>
        public double BWHT
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Mean radius. DTL sets use KVKT * sin(GQL) with no HTL check here, so a NaN from KVKT
        /// carries through. The pinion uses SHL blank data for GTL sets (NaN when SHL.EHGT), and
        /// the same KVKT formula otherwise. The wheel reads slot 12 in every non-DTL case, GTL sets
        /// included.
        /// </summary>
        [SFL("Mean Radius", "R", MeasurementType.Length)]
        public double QVKT
        {
            get
            {
                if (QTGT.DTL)
                {
                    return KVKT*Math.Sin(GQL);
                }
                if (NAGT)
                {
                    if (QTGT.GTL)
                    {
                        if (QTGT.SHL.EHGT)
                        {
                            return double.NaN;
                        }
                        return Math.Sin(((LUE)QTGT.SHL.PBIT.VZIT).TG) * QTGT.SHL.PBIT.BZIT.HG;
                    }
                    return KVKT * Math.Sin(GQL);
                }
                
                return QTGT.RJKT[12];

            }
        }

        /// <summary>
        /// Offset angle. GTL and DTL sets call TFKT for the pinion and HFKT for the wheel. Table
        /// sets read the wheel's angle directly but pass the pinion's through Math.Asin, so the
        /// stored pinion value is a sine. Outside [-1, 1], Asin returns NaN. NEL reads CMUT.GAGT's
        /// VUW.
        /// </summary>
        [SFL("Offset Angle in Axial Plane", "&epsilon;<sub>1</sub> | &eta;<sub>1</sub>", MeasurementType.Angle)]
        [Description("Note that offset angle can often be stated, e.g. by Gleason, in the plane of rotation. Then the pinion offset angle in plane of rotation is equal to the wheel offset angle in axial plane and vice versa.")]
        public double VUW
        {
            get
            {
                if (QTGT.GTL || QTGT.DTL)
                {
                    if (NAGT)
                    {
                        return QTGT.TFKT();
                    }
                    return QTGT.HFKT();
                }

                if (!NAGT)
                {
                    return QTGT.RJKT[23];
                }
                return Math.Asin(QTGT.RJKT[33]);
            }
        }

        /// <summary>
        /// Crown to crossing point. The wheel's slot 107 is also the starting term of the wheel's
        /// UJL, and the pinion's KJL uses DJL as its axial coordinate.
        /// </summary>
        [SFL("Crown To Crossing Point", "B<sub>0</sub>/X<sub>0</sub>", MeasurementType.Length)]
        public override double DJL
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.TG;
                }
                if (!NAGT)
                {
                    return QTGT.RJKT[107];
                }
                return QTGT.RJKT[131];

            }
        }

        /// <summary>
        /// The GTL shortcut applies only to the pinion: it returns SHL.PBIT.BZIT.TG, or NaN when
        /// SHL.EHGT holds. A GTL wheel goes on to the DTL and table branches. The wheel's table
        /// value is its DJL slot minus QRKT * cos(DAGT.ARL) / cos(YPKT). HJL and the pinion's CJL
        /// use DJL - UJL.
        /// </summary>
        [SFL("Front Crown To Crossing Point", "B<sub>i</sub>/X<sub>i</sub>", MeasurementType.Length)]
        public override double UJL
        {
            get
            {
                if (QTGT.GTL && NAGT)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (!NAGT)
                    {
                        return 0;
                    }
                    return QTGT.SHL.PBIT.BZIT.TG;
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.QT;
                }
                if (!NAGT)
                {
                    return QTGT.RJKT[107] - (QTGT.QRKT * Math.Cos(QTGT.DAGT.ARL))/(Math.Cos(QTGT.YPKT));
                }
                return QTGT.RJKT[133];

            }
        }

        /// <summary>
        /// Half the mean pitch diameter over tan(GQL) is the axial distance from the pitch apex to
        /// the mean point; EJL is then subtracted. CQL = 100, GQL = 45 degrees and EJL = 20 give 50
        /// - 20 = 30. A zero pitch angle makes the first term infinite.
        /// </summary>
        [Browsable(false)]
        [SFL("Mean Point To Crossing Point", "Z<sub>G</sub>/Z<sub>P</sub>", MeasurementType.Length)]
        public override double MJL
        {
            get
            {
                var ret = (CQL / (2d * Math.Tan(GQL))) - EJL;
                return ret;
            }
        }
        
        /// <summary>
        /// Pitch apex to crossing point. EJL returns it, and both MJL and EVKT build on it.
        /// </summary>
        [SFL("Pitch Apex To Crossing Point", "G/Z", MeasurementType.Length)]
        public double RVKT
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.AG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[206];
                }
                return QTGT.RJKT[71];

            }
        }

        public override double EJL
        {
            get { return RVKT; }

        }

        [SFL("Root Apex To Crossing Point", "G<sub>R</sub>/Z<sub>R</sub>", MeasurementType.Length)]
        public override double PRL
        {
            get
            {
                double distance = base.PRL;

                return distance;

            }

        }

        /// <summary>
        /// DTL sets read OHFT.OG, otherwise a slot per member. JJL below has the same shape with
        /// OHFT.ET and other slots.
        /// </summary>
        protected override double QJL
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.OG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[141];
                }
                return QTGT.RJKT[111];

            }
        }

        [SFL("Face Apex To Crossing Point", "G<sub>0</sub>/Z<sub>0</sub>", MeasurementType.Length)]
        public override double NRL
        {
            get
            {
                double distance = base.NRL;

                return distance;

            }

        }

        protected override double JJL
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.ET;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[121];
                }
                return QTGT.RJKT[110];

            }
        }

        /// <summary>
        /// Outer cone distance: the wheel reads QTGT.GXCT, the pinion table slot 209. BEL, ZEL and
        /// the wheel's points all use the difference CWGT - KVKT.
        /// </summary>
        [SFL("Outer Cone Distance", "A<sub>0</sub>", MeasurementType.Length)]
        public double CWGT
        {
            get
            {   
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.EG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[209];
                }

                return QTGT.GXCT;

            }
        }

        public override double AQL
        {
            get { return CWGT; }
        }
        /// <summary>
        /// Mean cone distance: the wheel reads QTGT.UXCT, the pinion slot 208. It feeds QEL, QVKT,
        /// CML and MeanBackConeDistance, so a NaN here reaches all of them.
        /// </summary>
        [SFL("Mean Cone Distance", "A'", MeasurementType.Length)]
        public double KVKT
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.PT;
                }
                
                if (NAGT)
                {
                    return QTGT.RJKT[208];
                }

                return QTGT.UXCT;

            }
        }

        /// <summary>
        /// Inner cone distance is the mean cone distance less half the face width, for example 100
        /// - 0.5 * 30 = 85.
        /// </summary>
        [SFL("Inner Cone Distance", "A<sub>i'</sub>", MeasurementType.Length)]
        public double CML
        {
            get
            {
                var ret = KVKT - 0.5d*JRV;
                return ret;

            }
        }

        public override double XQL
        {
            get { return KVKT; }
        }

        /// <summary>
        /// Mean root spiral angle. GTL sets take SHL.PBIT values (LZIT.FG for the wheel, BZIT.UG
        /// for the pinion), or NaN when SHL.EHGT holds. All others read the table, DTL sets
        /// included; invalidReportableProperties lists KEL for those. LVKT, GLKT, BLKT and JWKT all
        /// use its cosine.
        /// </summary>
        [SFL("Mean Root Spiral Angle", "&Psi;<sub>P</sub>/&Psi;<sub>G</sub>", MeasurementType.Angle)]
        public override double KEL
        {
            get
            {
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (!NAGT)
                    {
                        return QTGT.SHL.PBIT.LZIT.FG;
                    }
                    return QTGT.SHL.PBIT.BZIT.UG;
                }
                if (NAGT)
                {
                    return QTGT.RJKT[172];
                }
                return QTGT.RJKT[167];

            }
        }

        /// <summary>
        /// CEL and FEL swap ZCKT and SCKT between pinion and wheel, like OEL and VEL.
        /// </summary>
        public override double CEL
        {
            get { if (NAGT)
            {
                return QTGT.ZCKT;
            } 
            return QTGT.SCKT; }
        }

        public override double FEL
        {
            get { if (NAGT)
            {
                return QTGT.SCKT;
            } return QTGT.ZCKT; }
        }

        public double GCDT
        {
            get { return LVKT; }
        }

        /// <summary>
        /// Adds to the base list: VWGT and KWKT unless both QHL and JHL hold on the set, FVKT when
        /// the set's manufacturing method is HFT, and KEL for DTL sets. This is an iterator, so the
        /// conditions are read while the caller enumerates, not when the getter is called.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                
                if (!(QTGT.QHL && QTGT.JHL))
                {
                    yield return () => VWGT;
                    yield return () => KWKT;
                }
                if (QTGT.ManufacturingMethod == CutterMethod.HFT)
                {
                    yield return () => FVKT;
                }
                if (QTGT.DTL)
                {
                    yield return () => KEL;
                }
            }
        }
        /// <summary>
        /// Yields the base entries, then CVKT.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> ORL
        {
            get
            {
                foreach (var item in base.ORL)
                {
                    yield return item;
                }

                yield return () => CVKT;

            }
        }



        /// <summary>
        /// Mean normal circular thickness. The pinion's value is DAGT's MQL.AXV plus DAGT's IRL
        /// times the difference of slots 185 and 187. The wheel's value is KYGT minus GAGT's CVKT,
        /// so the two split KYGT: KYGT = 10 with GAGT at 5.2 leaves 4.8. SVKT divides this by GBO.
        /// </summary>
        [SFL("Mean Normal Circular Thickness", "t", MeasurementType.Length)]
        public double CVKT
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.DAGT.MQL.AXV + QTGT.DAGT.IRL * (QTGT.RJKT[185] - QTGT.RJKT[187]);
                }
                return QTGT.KYGT - QTGT.GAGT.CVKT;

            }
        }


        /// <summary>
        /// Outer whole depth. The wheel reads QTGT.VFKT; the pinion reads table slot 201, which SQL
        /// also uses.
        /// </summary>
        [SFL("Outer Whole Depth", "h<sub>tP</sub>/h<sub>tG</sub>", MeasurementType.Length)]
        public override double TJL
        {
            get
            {
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.RG;
                }
                if (!NAGT)
                {
                    return QTGT.VFKT;
                }
                return QTGT.RJKT[201];

            }
        }

        /// <summary>
        /// For the pinion only, a GTL set reads WT from SHL blank data cast to LUE. For table sets
        /// the wheel reads slot 97, and the pinion reads slot 201 minus slot 95.
        /// </summary>
        [SFL("Outer Working Depth", "h<sub>kP</sub>/h<sub>kG</sub>", MeasurementType.Length)]
        public double SQL
        {
            get
            {
                if (QTGT.GTL && NAGT)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    return ((LUE)QTGT.SHL.PBIT.VZIT).WT;
                }
                if (QTGT.DTL)
                {
                    if (QTGT.HTL == null) return double.NaN;
                    return OHFT.KG;
                }


                if (!NAGT)
                {
                    return QTGT.RJKT[97];
                }
                return QTGT.RJKT[201] - QTGT.RJKT[95];

            }
        }


        /// <summary>
        /// GTL sets take OCCT.HG, or NaN when SHL.EHGT holds. Otherwise the value comes from CMUT
        /// cast to QAU: QIGT for the wheel, EIGT for the pinion. The cast throws if CMUT is another
        /// type. invalidReportableProperties lists this property when the set uses HFT.
        /// </summary>
        [SFL("Mean Normal Topland", MeasurementType.Length)]
        public double FVKT
        {
            get
            {
                if (QTGT.GTL)
                {
                    if(QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    return OCCT.HG;

                }
                if (!NAGT)
                {
                    return ((QAU)CMUT).QIGT.FVKT;
                }
                return ((QAU)CMUT).EIGT.FVKT;


            }
        }

        /// <summary>
        /// Starts from the outer addendum plus dedendum and subtracts (DJL - UJL) * tan(ARL - CRCT)
        /// / cos(ARL). Take SDL + HUL = 10, DJL - UJL = 30, ARL - CRCT = 5 degrees and ARL = 32
        /// degrees. Then 30 * 0.0875 / 0.848 ≈ 3.1, leaving about 6.9.
        /// </summary>
        protected override double HJL
        {
            get
            {
                double toplandHeight = this.SDL + this.HUL - (DJL - UJL) * Math.Tan(ARL - CRCT) / Math.Cos(ARL);
                return toplandHeight;

            }
        }

        /// <summary>
        /// KVKT * tan(GQL), the first link of the equivalent-radius chain that NVKT and OVKT use.
        /// KVKT = 100 and GQL = 30 degrees give about 57.7.
        /// </summary>
        private double MeanBackConeDistance
        {
            get { return KVKT*Math.Tan(GQL); }
        }

        /// <summary>
        /// Depends on KDL, and so for table sets on JVKT and XBP.TM; a NaN spiral angle reaches
        /// every radius built on this one.
        /// </summary>
        private double EquivalentPitchRadius
        {
            get
            {
                
                return MeanBackConeDistance / KWP.RT(Math.Cos(KDL));

            }
        }

        /// <summary>
        /// Scales the equivalent pitch radius by cos of the set's SML. GGL sets SML from
        /// NormalPressureAngle; ALO sets it from the mean of the two flank pressure angles.
        /// </summary>
        private double EquivalentBaseRadius
        {
            get { return EquivalentPitchRadius*Math.Cos(QTGT.SML); }
        }

        /// <summary>
        /// Uses the mean addendum BEL, so GTL, DTL and table sets each reach it through their own
        /// BEL source.
        /// </summary>
        private double EquivalentOutsideRadius
        {
            get { return EquivalentPitchRadius + this.BEL; }
        }

        /// <summary>
        /// Combines the outside and base radii through XBP.FM, then subtracts the pitch radius
        /// times sin(SML).
        /// </summary>
        public double NVKT
        {
            get
            {
                return XBP.FM(EquivalentOutsideRadius, EquivalentBaseRadius) - EquivalentPitchRadius*Math.Sin(QTGT.SML);

            }
        }

        /// <summary>
        /// Math.Acos returns NaN if cos(SML) times the XBP.YT result falls outside [-1, 1]. OVKT
        /// passes its cosine through KWP.RT.
        /// </summary>
        public double ZGDT
        {
            get { return Math.Acos(Math.Cos(QTGT.SML)*XBP.YT(Math.Cos(KDL), Math.Tan(QTGT.SML))); }
        }

        public double OVKT
        {
            get {
                
                return (MeanBackConeDistance*Math.Sin(QTGT.SML))/KWP.RT(Math.Cos(ZGDT));
            }
        }

        /// <summary>
        /// Raw table angle with no XBP.TM. The pinion's slot 143 is RJL's pinion slot, and the
        /// wheel's slot 48 is the one REL passes through XBP.TM. TLKT takes its cosine.
        /// </summary>
        public double VVKT
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.RJKT[143];
                }
                return QTGT.RJKT[48];


            }
        }

        /// <summary>
        /// KYGT over pi times cos(KEL); KYGT = 10 and KEL = 0 give about 3.18. It is one factor of
        /// QWKT's numerator, and GCDT returns it.
        /// </summary>
        public double LVKT
        {
            get { return QTGT.KYGT/(Math.PI*Math.Cos(KEL)); }
        }

        /// <summary>
        /// WVKT and YVKT repeat BEL and IRL. BVKT and ZVKT divide them by GBO, which GGL loads from
        /// the module node, so 4.0 over a 4.0 module gives 1.0.
        /// </summary>
        public double WVKT
        {
            get { return BEL; }
        }

        public double YVKT
        {
            get { return IRL; }
        }

        public double BVKT
        {
            get { return BEL/QTGT.GBO; }
        }

        public double ZVKT
        {

            get { return IRL/QTGT.GBO; }

        }

        /// <summary>
        /// CVKT over GBO, with 0.04 taken off for the pinion only. For example, 6.4 / 4 gives 1.6
        /// for the wheel and 1.56 for the pinion.
        /// </summary>
        public double SVKT
        {

            get
            {
                if (NAGT)
                {
                    return (CVKT/QTGT.GBO)-0.04;
                }
                return CVKT/QTGT.GBO;
            }
        }

        /// <summary>
        /// Maps a flank to a side of OUL per member: concave is Drive on the pinion and Coast on
        /// the wheel, convex is the reverse. The result is divided by GBO. PLKT calls this with
        /// FSGT and ALKT calls it with Concave; for the pinion both give the Drive value.
        /// </summary>
        public double HLKT(ConicalFlanks flank)
        {
            if (flank == ConicalFlanks.Concave)
            {
                if (NAGT)
                {
                    return OUL(ActiveConicalFlank.Drive)/QTGT.GBO;
                }
                return OUL(ActiveConicalFlank.Coast)/QTGT.GBO;
            }
            if (NAGT)
            {
                return OUL(ActiveConicalFlank.Coast)/QTGT.GBO;
            }
            return OUL(ActiveConicalFlank.Drive)/QTGT.GBO;
        }

        /// <summary>
        /// QVKT over GBO times cos(VVKT). GLKT divides it again by cos squared of KEL, and KLKT and
        /// XLKT reuse it.
        /// </summary>
        public double TLKT
        {
            get { return QVKT/(QTGT.GBO*Math.Cos(VVKT)); }
        }

        public double GLKT
        {
            get { return TLKT/(Math.Cos(KEL)*Math.Cos(KEL)); }
        }

        /// <summary>
        /// DLKT, ULKT, MLKT, ELKT and JLKT each pick one of a pair of set values, the first for the
        /// wheel and the second for the pinion. QLKT takes the tangent of JLKT.
        /// </summary>
        public double DLKT
        {
            get
            {
                if (!NAGT)
                {
                    return QTGT.LAKT;
                }
                return QTGT.XAKT;
            }
        }

        public double ULKT
        {
            get
            {
                if (!NAGT)
                {
                    return QTGT.WAKT;
                }
                return QTGT.AAKT;
            }
        }

        public double MLKT
        {
            get
            {
                if (!NAGT)
                {
                    return QTGT.YAKT;
                }
                return QTGT.IAKT;
            }
        }

        public double ELKT
        {
            get
            {
                if (!NAGT)
                {
                    return QTGT.BAKT;
                }
                return QTGT.PAKT;
            }
        }

        public double JLKT
        {
            get
            {
                if (!NAGT)
                {
                    return QTGT.ZAKT;
                }
                return QTGT.NAKT;
            }
        }

        public double QLKT
        {
            get { return Math.Tan(JLKT); }
        }

        /// <summary>
        /// Ratio (DAGT's KVKT + offset) / DAGT's KVKT, adding TIKT for the pinion and GIKT for the
        /// wheel; both use DAGT's cone distance. KVKT = 100 with TIKT = 5 gives 1.05. A zero cone
        /// distance on DAGT makes it infinite or NaN.
        /// </summary>
        public double RLKT
        {
            get
            {
                if (NAGT)
                {
                    return (this.QTGT.DAGT.KVKT + QTGT.TIKT) / this.QTGT.DAGT.KVKT;
                }
                return (this.QTGT.DAGT.KVKT + QTGT.GIKT) / this.QTGT.DAGT.KVKT;
            }
        }

        /// <summary>
        /// (RLKT * TLKT + DLKT) scaled back up by GBO; XLKT divides by it.
        /// </summary>
        public double KLKT
        {
            get { return ((RLKT*TLKT) + DLKT)*QTGT.GBO; }
        }

        /// <summary>
        /// CLKT, FLKT and XLKT chain into XLKT = TLKT * (1/ULKT - tan(JLKT)/(3 * MLKT)) / KLKT. A
        /// zero ULKT or MLKT gives infinite terms.
        /// </summary>
        public double CLKT
        {
            get { return QLKT/(3*MLKT); }
        }

        public double FLKT
        {
            get { return (1/ULKT) - CLKT; }
        }

        public double XLKT
        {
            get { return (TLKT*FLKT)/KLKT; }
        }

        /// <summary>
        /// Nonzero only for the pinion, where it is ZVKT minus the concave-flank HLKT. For the
        /// wheel it is 0, so ILKT equals GLKT and PLKT reduces to HLKT(FSGT).
        /// </summary>
        public double ALKT
        {
            get
            {
                if (NAGT)
                {
                    return ZVKT - HLKT(ConicalFlanks.Concave);
                }
                return 0;
            }
        }

        public double ILKT
        {
            get { return GLKT + ALKT; }
        }

        /// <summary>
        /// ALKT squared over ILKT, plus the HLKT of FSGT. ALKT = 0.2, ILKT = 4 and HLKT = 0.3 give
        /// 0.01 + 0.3 = 0.31. An ILKT of zero makes the first term infinite, or NaN if ALKT is also
        /// zero.
        /// </summary>
        public double PLKT
        {
           
            get
            {
                var offsetTerm = ALKT*ALKT/ILKT;
                var flankTerm = HLKT(FSGT);
                double sum = (offsetTerm+flankTerm);

                return sum;

            }
        }

        /// <summary>
        /// 2 * MLKT / PLKT. OLKT and LLKT take base-10 logs of NLKT and VLKT: NaN for negative
        /// ratios, negative infinity at zero.
        /// </summary>
        public double NLKT
        {
            get { return 2*MLKT/PLKT; }
        }

        public double OLKT
        {
            get { return Math.Log10(NLKT); }
        }

        public double VLKT
        {
            get { return 2*MLKT/ELKT; }
        }

        public double LLKT
        {
            get { return Math.Log10(VLKT); }
        }

        /// <summary>
        /// DIKT plus NLKT to the power UIKT times VLKT to the power MIKT. Math.Pow of a negative
        /// base with a non-integer exponent is NaN. YLKT is 1/(XLKT * WLKT) and enters QWKT's
        /// numerator.
        /// </summary>
        public double WLKT
        {
            get { return QTGT.DIKT + (Math.Pow(NLKT, QTGT.UIKT)*Math.Pow(VLKT, QTGT.MIKT)); }
        }

        public double YLKT
        {
            get { return 1/(XLKT*WLKT); }
        }

        /// <summary>
        /// ELKT * cos(KEL). Times GBO, this is the length that DWKT and MWKT divide by and that
        /// JWKT multiplies back.
        /// </summary>
        public double BLKT
        {
            get { return ELKT*Math.Cos(KEL); }
        }

        /// <summary>
        /// Face width less an IGDT-dependent share of DAGT's face width times HNKT. At or below 2
        /// the share factor is 2 * sqrt(c - 1) / c squared; above 2 it is 1/c. Both give 0.5 at c =
        /// 2, so the switch is continuous. For c = 1.5 the factor is 2 * 0.707 / 2.25 ≈ 0.629.
        /// Below 1 the square root is NaN.
        /// </summary>
        public double ZLKT
        {
            get
            {
                double clkt = QTGT.IGDT;
                if (clkt <= 2)
                {
                    return this.JRV - (2*this.QTGT.DAGT.JRV*QTGT.HNKT*Math.Sqrt(clkt - 1))/(clkt*clkt);
                }
                return this.JRV - (this.QTGT.DAGT.JRV*QTGT.HNKT)/clkt;

            }
        }

        /// <summary>
        /// SLKT and HWKT split ZLKT around the member's offset (TIKT for the pinion, GIKT for the
        /// wheel) and always sum to ZLKT. ZLKT = 20 with an offset of 4 gives 14 and 6.
        /// </summary>
        public double SLKT
        {
            get
            {
                if (NAGT)
                {
                    return (0.5*ZLKT) + QTGT.TIKT;
                }
                return (0.5*ZLKT) + QTGT.GIKT;

            }
        }

        public double HWKT
        {
            get
            {
                if (NAGT)
                {
                    return (0.5*ZLKT) - QTGT.TIKT;
                }
                return (0.5*ZLKT) - QTGT.GIKT;


            }
        }

        /// <summary>
        /// TWKT and GWKT clamp that split. Both halves positive: they return SLKT and HWKT. Only
        /// SLKT positive: ZLKT and 0. Only HWKT positive: 0 and ZLKT. Each case sums to ZLKT. With
        /// offset 12 and ZLKT = 20, SLKT = 22 and HWKT = -2, so TWKT = 20 and GWKT = 0. If neither
        /// half is positive, NaN included, both throw.
        /// </summary>
        public double TWKT
        {
            get
            {
                if (SLKT > 0)
                {
                    if (HWKT > 0)
                    {
                        return SLKT;
                    }
                    return ZLKT;

                }
                if (HWKT > 0)
                {
                    return 0;
                }
                throw new InvalidOperationException("");

            }
        }

        /// <summary>
        /// Uses the same two tests as TWKT, so the two properties always land in the same case.
        /// </summary>
        public double GWKT
        {
            get
            {
                if (SLKT > 0)
                {
                    if (HWKT > 0)
                    {
                        return HWKT;
                    }
                    return 0;

                }
                if (HWKT > 0)
                {
                    return ZLKT;
                }
                throw new InvalidOperationException("");

            }
        }

        /// <summary>
        /// DWKT and MWKT divide each clamped part by BLKT * GBO; UWKT and EWKT turn those ratios
        /// into angles with Math.Atan, and JWKT multiplies their sum back by the same length.
        /// </summary>
        public double DWKT
        {
            get { return TWKT/(BLKT*QTGT.GBO); }
        }

        public double UWKT
        {
            get { return Math.Atan(DWKT); }
        }

        public double MWKT
        {
            get { return GWKT/(BLKT*QTGT.GBO); }
        }

        public double EWKT
        {
            get { return Math.Atan(MWKT); }
        }

        /// <summary>
        /// ELKT * cos(KEL) * GBO equals BLKT * GBO, so the first term is that length times the sum
        /// of the two arctangents. For small ratios atan x ≈ x, so it approaches TWKT + GWKT =
        /// ZLKT. Adding back the share ZLKT subtracted brings the total near JRV. The test is c
        /// &lt; 2 where ZLKT uses c &lt;= 2; at c = 2 both formulas give the same value.
        /// </summary>
        public double JWKT
        {
            get
            {
                double clkt = QTGT.IGDT;
                if (clkt < 2)
                {
                    return (ELKT*(UWKT + EWKT)*Math.Cos(KEL)*QTGT.GBO) + ((2*this.QTGT.DAGT.JRV*QTGT.HNKT*Math.Sqrt(clkt - 1))/(clkt*clkt));
                }
                return (ELKT*(UWKT + EWKT)*Math.Cos(KEL)*QTGT.GBO) + ((this.QTGT.DAGT.JRV*QTGT.HNKT)/clkt);

            }
        }

        /// <summary>
        /// Always throws InvalidOperationException.
        /// </summary>
        public double EIKT
        {
            get { throw new InvalidOperationException("Size factor?"); }
        }

        public double QWKT
        {
            // Geometry factor J: JWKT*LVKT*YLKT over 1.5*SAKT*F*m^2*HIKT. Any of these at zero
            // makes it infinite or NaN. The set's J inputs come with its dimension sheet, so without the
            // sheet J gives the sheet's reason (the wheel's inputs read nothing else of it).
            get { _ = QTGT.RJKT; return (JWKT*LVKT*YLKT)/(1.5*QTGT.SAKT*this.JRV*QTGT.GBO*QTGT.GBO*QTGT.HIKT); }
        }

        /// <summary>
        /// Converts GBO and JRV from metres to inches, takes the reciprocal of the module in inches
        /// as P, and returns 2P squared over SYO * F * QWKT. GBO = 0.00508 m (0.2 in, P = 5), F =
        /// 0.0254 m (1 in), SYO = 20 and QWKT = 0.25 give 50 / 5 = 10. A zero QWKT makes it
        /// infinite.
        /// </summary>
        public double RWKT
        {
            get
            {
                double diametralPitch = 1/CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(this.QTGT.GBO);
                double faceWidthInches = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(this.JRV);
                double strengthFactor = 2*diametralPitch*diametralPitch/(SYO*faceWidthInches*QWKT);

                return strengthFactor;

            }
        }

        /// <summary>
        /// GTL sets take ACCT.BT (wheel) or ACCT.YT (pinion), or NaN when SHL.EHGT holds. DTL sets
        /// give NaN when Status.EHGT holds. Every other case computes QWKT.
        /// </summary>
        [SFL("Geometry Factor J", "J<sub>P</sub>/J<sub>G</sub>", MeasurementType.AreaLengthCubedReciprocal)]
        public double VWGT
        {
            get
            {
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (!NAGT)
                    {
                        return ACCT.BT;
                    }
                    return ACCT.YT;
                }
                if (QTGT.DTL && Status.EHGT)
                {
                    return double.NaN;
                }
                return QWKT;
            }

        }

        /// <summary>
        /// Same source order as VWGT, with ACCT.WT and ACCT.LT for GTL sets and RWKT as the
        /// computed value.
        /// </summary>
        [SFL("Strength Factor Q", "Q<sub>P</sub>/Q<sub>G</sub>", MeasurementType.AreaLengthCubedReciprocal)]
        [Description("The Strength Factor Q with unit Size Factor")]
        public double KWKT
        {
            get
            {
                if (QTGT.GTL)
                {
                    if (QTGT.SHL.EHGT)
                    {
                        return double.NaN;
                    }
                    if (!NAGT)
                    {
                        return ACCT.WT;
                    }
                    return ACCT.LT;
                }
                if (QTGT.DTL && Status.EHGT)
                {
                    return double.NaN;
                }
                return RWKT;
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty TBM when EHGT() holds. Otherwise three point sets are added in order:
        /// the set's collection after MU with the positive offset, the first GU() result as
        /// returned, and the second GU() result after MU with the negative offset. VRL selects BOKT
        /// and COKT, otherwise ZOKT and FOKT. Both GU() calls run before either MU call.
        /// </summary>
        public TBM JXB
        {
            get
            {
                var ret = new TBM();
                if(EHGT())
                {
                    return ret;
                }
                if(VRL)
                {
                    var internalPoints = QTGT.BOKT;
                    var middlePoint = internalPoints.GU() as TBM;
                    var finalPoint = internalPoints.GU() as TBM;
                    internalPoints.MU(QTGT.COKT);
                    finalPoint.MU(-QTGT.COKT);

                    ret.EM(internalPoints);
                    ret.EM(middlePoint);
                    ret.EM(finalPoint);
                }
                else
                {
                    var internalPoints = QTGT.ZOKT;
                    var middlePoint = internalPoints.GU() as TBM;
                    var finalPoint = internalPoints.GU() as TBM;
                    internalPoints.MU(QTGT.FOKT);
                    finalPoint.MU(-QTGT.FOKT);
                    ret.EM(internalPoints);
                    ret.EM(middlePoint);
                    ret.EM(finalPoint);

                }
                return ret;
            }

        }

        /// <summary>
        /// AJL and ZJL both return MJL; AJL ignores its argument.
        /// </summary>
        public override double AJL(RNU other)
        {
            return MJL;
        }
        public override double ZJL()
        {
            return MJL;
        }

        /// <summary>
        /// Multiplies the pair (QOA, ROA - IRL) by the matrix [[ARCT, -XRCT], [XRCT, ARCT]] and
        /// adds (MJL, QVKT), giving axial and radial coordinates. A point (0, IRL) therefore lands
        /// at (MJL, QVKT). Only the wheel's points go through it.
        /// </summary>
        private UZP TransformToGearAxes(UZP point)
        {
            double axial = MJL +
                       (point.QOA*ARCT - point.ROA*XRCT +
                        (IRL*XRCT));
            double radial = point.QOA*XRCT + point.ROA*ARCT + QVKT - IRL*ARCT;
            return new UZP(axial,radial);
        }

        /// <summary>
        /// Where the pinion's profile is checked from (a pinion setting; the wheel's is read-only).
        /// </summary>
        [SFL("Location of Profile Checking Datum")]
        public new LocationOfProfileCheckingDatum DQL { get; set; }

        #region Points

        /// <summary>
        /// Pinion: (DJL, half of XEL), given directly. Wheel: (CWGT - KVKT) * cos(YEL) along the
        /// axis and SDL + HUL up, passed through TransformToGearAxes.
        /// </summary>
        public override UZP KJL
        {
            get
            {
                if (NAGT)
                {

                    var point = new UZP(DJL, 0.5*XEL);
                    return point;

                }
                return TransformToGearAxes(new UZP((CWGT - KVKT)*Math.Cos(YEL), SDL + HUL));

            }
        }

        /// <summary>
        /// Pinion: steps SDL + HUL from KJL at face angle ARL, by sin axially and by cos radially
        /// inward. A depth of 10 with ARL = 30 degrees moves +5 axially and -8.66 radially. Wheel:
        /// KJL's axial term at height 0, transformed.
        /// </summary>
        public override UZP FJL
        {
            get
            {
                if (NAGT)
                {
                    return new UZP(KJL.QOA + ((SDL + HUL) * Math.Sin(ARL)), (KJL.ROA - ((SDL + HUL) *Math.Cos(ARL))));
                }
                return TransformToGearAxes(new UZP((CWGT - KVKT)*Math.Cos(YEL), 0));

            }
        }


        /// <summary>
        /// Pinion: sits at UJL axially, lowering KJL's radius by (DJL - UJL) * tan(ARL). Wheel:
        /// moves back by JRV - CWGT + KVKT and lowers the height by JRV * cos(YEL) * tan(ARL -
        /// CRCT), then transforms.
        /// </summary>
        public override UZP CJL
        {
            get
            {
                if (NAGT)
                {
                    return new UZP(UJL, KJL.ROA - (DJL-UJL) * Math.Tan(ARL));
                }
                return TransformToGearAxes(new UZP(-(this.JRV - CWGT + KVKT)*Math.Cos(YEL), SDL + HUL - this.JRV * Math.Cos(YEL)*Math.Tan(ARL - CRCT)));
            }
        }

        /// <summary>
        /// For the pinion, DQL decides the location. At Theoretical_Crown_Point the point sits at
        /// UJL on the line from FJL with slope tan(CRCT). Otherwise it is CJL moved BQCT along the
        /// face angle, as FJL moves from KJL. The wheel ignores DQL and uses CJL's axial term at
        /// height 0.
        /// </summary>
        public override UZP XJL
        {
            get
            {
                if (NAGT)
                {
                    if (DQL == LocationOfProfileCheckingDatum.Theoretical_Crown_Point)
                    {
                        return new UZP(UJL,FJL.ROA - (FJL.QOA - UJL)*Math.Tan(CRCT));
                    }
                    return new UZP(CJL.QOA + (BQCT*Math.Sin(ARL)),
                                   CJL.ROA - (BQCT*Math.Cos(ARL)));
                }
                return TransformToGearAxes(new UZP(-(this.JRV - CWGT + KVKT)*Math.Cos(YEL), 0));
            }
        }

        #endregion

        /// <summary>
        /// Runs the PXL.P check on GQL against status and returns true when HG() on its result is
        /// false; updateValidityMessage discards the returned bool.
        /// </summary>
        public bool FWKT(HAL status)
        {
            return (!PXL.P<OAU, double>(status, this, x => x.GQL).HG());
        }

        /// <summary>
        /// Base checks run first, then the edge-radius warning (only under VRL), then the
        /// pitch-angle check, all writing into the same status.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            if (VRL)
            {
                UVKT(status);
            }
            FWKT(status);
        }
        #region DisplayUnits

        /// <summary>
        /// For the pinion, JRV and MYO are added and then yield break ends the sequence, so DQL is
        /// listed only for the wheel. This matches the JRV setter throwing for the pinion.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var item in base.readOnlyProperties)
                {
                    yield return item;
                }

                if (NAGT)
                {
                    yield return () => JRV;
                    yield return () => MYO;
                    yield break;
                }
                yield return () => DQL;

            }
        }

        #endregion

        #region Cutter Piont Width Metrics

        /// <summary>
        /// First JIGT entry cast to WAU; the cast throws if that entry is another type.
        /// </summary>
        public WAU XWKT
        {
            get { return ((WAU)JIGT[0]); }
        }

        /// <summary>
        /// Pinion reads SHL.PBIT.BZIT, wheel SHL.PBIT.YZIT.
        /// </summary>
        public XUE AWKT
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.SHL.PBIT.BZIT;
                }
                return QTGT.SHL.PBIT.YZIT;
            }
            
        }
        #endregion


        /// <summary>
        /// Imports geometry from an RRV document. Lookups use a GearGeometry child when present,
        /// else the whole document, and MeshDetail falls back the same way. NumberOfTeeth is read
        /// without a null check, so it must exist. Under VRL the face width is read first because
        /// the mean pitch diameter step uses it. NormalPressureAngle comes after the flank angles,
        /// so it overrides both. The edge radii are checked last, after every cutter input.
        /// </summary>
        public override void GGL(RRV document)
        {

            RRV node = document.QT("GearGeometry");
            if (node == null)
            {
                node = document;
            }

            SYO = node.JT("NumberOfTeeth").QT;

            // Outside VRL the spiral angle comes from spiralAngle when present, else from the
            // absolute value of HelixAngle; with neither, RFKT keeps its value.
            if (!VRL)
            {
                
                if (node.JT("spiralAngle") != null)
                {
                    QTGT.RFKT = node.JT("spiralAngle").ET;
                }
                else if (node.JT("HelixAngle") != null)
                {
                    QTGT.RFKT = Math.Abs(node.JT("HelixAngle").ET);
                }
            }

            if (node.JT("spiralHand") != null)
            {
                // Only the exact text #right gives Hand.Right; any other text gives Left, and a
                // missing node leaves YSRT unchanged.
                YSRT = node.JT("spiralHand").MT == "#right" ? Hand.Right : Hand.Left;
            }
            

            if (VRL)
            {
                this.JRV = node.JT("FaceWidth").ET;



                if (node.JT("ConvexPressureAngle") != null)
                {
                    MQL.TMCT = node.JT("ConvexPressureAngle").ET;
                }

                if (node.JT("ConcavePressureAngle") != null)
                {
                    MQL.GMCT = node.JT("ConcavePressureAngle").ET;
                }

                if (node.JT("NormalPressureAngle") != null)
                {
                    QTGT.SML = node.JT("NormalPressureAngle").ET;
                    MQL.GMCT = QTGT.SML;
                    MQL.TMCT = QTGT.SML;
                }



                if (node.JT("MeanPitchDiameter") != null)
                {
                    // Adds JRV * sin of an estimated pitch angle, atan(SYO / (1.2 * GAGT.SYO)), to
                    // the imported mean pitch diameter to get NQL. With 40 and 10 teeth the
                    // estimate is atan(3.33) ≈ 73.3 degrees, so 200 + 30 * 0.958 ≈ 228.7.
                    double pitchAngleEstimate = Math.Atan(SYO / (1.2 * QTGT.GAGT.SYO));
                    var ret = node.JT("MeanPitchDiameter").ET + this.JRV * Math.Sin(pitchAngleEstimate);
                    QTGT.NQL = ret;
                }

                var meshDetail = document.QT("MeshDetail");
                if (meshDetail == null)
                {
                    meshDetail = document; //No MeshDetail node, then look through the whole xml document. 
                }

                if (meshDetail.JT("module") != null)
                {
                    QTGT.GBO = meshDetail.JT("module").ET;
                }

                if (meshDetail.JT("hypoidOffset") != null)
                {
                    QTGT.LJL = meshDetail.JT("hypoidOffset").ET;
                    
                }
                
                if (meshDetail.JT("cutterRadius") != null)
                {
                    MQL.OXV = meshDetail.JT("cutterRadius").ET;

                }
                else
                {
                    // Without a cutterRadius, the radius comes from QTGT.GetStandardCutterRadius().
                    MQL.OXV = QTGT.GetStandardCutterRadius();
                }

                // Shrinks both edge radii through DVKT when they no longer fit. With finite inputs
                // and a positive AXV, MVKT then holds.
                if (!MVKT)
                {
                    DVKT();
                }

            }
            else
            {
                // Outside VRL both edge radii take XVJT: CMUT's limit for the pinion, YTKT for the
                // wheel.
                MQL.EKL = XVJT;
                MQL.JKL = XVJT;
            }
  
            
        }
        /// <summary>
        /// Reads extra values after the base load. When SML is still 0 and VRL is false, SML
        /// becomes the mean of the two flank angles (20 and 22 give 21), and RFKT takes HelixAngle.
        /// The explicit double casts throw ArgumentNullException if any of those three elements is
        /// missing. A ToolEdgeRadius element sets both edge radii to the same value.
        /// </summary>
        internal override void ALO(XElement element)
        {
            base.ALO(element);

            if (QTGT.SML == 0 && !VRL)
            {
               
            double concave = (double)element.Element("ConcavePressureAngle");
            double convex = (double)element.Element("ConvexPressureAngle"); 
            QTGT.SML = 0.5 * (concave + convex);
            QTGT.RFKT = (double)element.Element("HelixAngle");
            }

            if (element.Element("ToolEdgeRadius") != null)
            {
                MQL.EKL = (double) element.Element("ToolEdgeRadius");
                MQL.JKL = (double) element.Element("ToolEdgeRadius");

            }
        }
    }
    #endregion
}
