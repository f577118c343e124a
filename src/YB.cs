/*
 * Rates one flank of a gear mesh by combining its two gear ratings with the parent mesh rating
 * into contact and bending factors. ZBG reads most inputs from PKGT, its TZG parent, and from the
 * gear ratings ZKGT and SKGT. It chains the zone, elasticity, contact-ratio and helix factors into
 * the nominal contact stress. SBG takes every input at construction and turns a flexibility
 * polynomial into a mesh stiffness scaled by fixed and per-gear corrections. HZG only stores
 * values that callers set; ZBG.SGUT accepts an HZG and returns the matching YBG.
 */
namespace CALLEMEX
{
    using System;
    using System.Linq.Expressions;
    using CALLEMEX.Gears.LTCA;
    using CALLEMEX.Gears.Rating.Cylindrical;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Utility.Property;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Subclasses supply the bending face and transverse load factors and the contact helix factor;
    /// everything else is derived here. Many formulas take ZKGT as the reference gear and use
    /// IJMT(SKGT), the ratio of SKGT.QHTT to ZKGT.QHTT.
    /// </summary>
    [Description("ISO 6336 Abstract Mesh Single Flank Rating")]
    public abstract class ZBG : TLG
    {
        /// <summary>
        /// The parent is handed straight to the base; it is read back later through PKGT, cast to
        /// TZG.
        /// </summary>
        protected ZBG(TZG parent)
            : base(parent)
        {
        }

        [SFL("Face Load Factor (Bending)", "K<sub>F&beta;</sub>", MeasurementType.Number, new UVL[0])]
        public abstract double GKV { get; }

        [SFL("Transverse Load Factor (Bending)", "K<sub>F&alpha;</sub>", MeasurementType.Number, new UVL[0])]
        public abstract double TKV { get; }

        /// <summary>
        /// VJMT uses this as one factor of the nominal contact stress.
        /// </summary>
        [SFL("Helix Angle Factor (Contact)", "Z<sub>&beta;</sub>", MeasurementType.Number, new UVL[0])]
        public abstract double DKV { get; }

        [NamedObjectList("ISO/DIN Cylindrical Gear Single Flank Ratings", new UVL[0])]
        public System.Collections.Generic.IReadOnlyList<YBG> GCGT
        {
            get
            {
                return this.DCGT<YBG>();
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the base holds a gear rating of another type;
        /// the setter writes through to the base.
        /// </summary>
        public new YBG ZKGT
        {
            get
            {
                return (YBG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }

        public new YBG SKGT
        {
            get
            {
                return (YBG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }

        /// <summary>
        /// Cast view of the parent; the factor and source properties below read from it, so a wrong
        /// parent type fails on the first such read.
        /// </summary>
        public new TZG PKGT
        {
            get
            {
                return (TZG)base.PKGT;
            }
            set
            {
                base.PKGT = value;
            }
        }

        /// <summary>
        /// Same lookup as the base, with the result cast to YBG.
        /// </summary>
        public new YBG SGUT(HZG mesh)
        {
            return (YBG)base.SGUT(mesh);
        }
        /// <summary>
        /// Returns the other gear of the mesh: SKGT when given ZKGT, otherwise ZKGT. Any argument
        /// that is not ZKGT, including one outside the mesh, yields ZKGT.
        /// </summary>
        public YBG OTGT(YBG gear)
        {
            if (gear == this.ZKGT)
            {
                return this.SKGT;
            }
            return this.ZKGT;
        }

        /// <summary>
        /// Takes the parent's total contact ratio unless it is NaN; NaN makes it fall back to EDUT
        /// + FYGT. For example, EDUT 0.8 and FYGT 1.6 give 2.4.
        /// </summary>
        [SFL("Total Contact Ratio", "&epsilon;<sub>&gamma;</sub>", MeasurementType.Number, new UVL[0])]
        public double JDDT
        {
            get
            {
                if (!double.IsNaN(this.PKGT.JDDT))
                {
                    return this.PKGT.JDDT;
                }
                return (this.EDUT + this.FYGT);
            }
        }

        public double AJMT
        {
            get
            {
                return this.EDUT;
            }
        }

        /// <summary>
        /// Divides the given gear's QHTT by the other gear's, so the two valid calls are reverse
        /// divisions. With ZKGT.QHTT 20 and SKGT.QHTT 60, IJMT(SKGT) is 3. Any gear that is neither
        /// member of the mesh throws.
        /// </summary>
        public double IJMT(YBG gear)
        {
            if (gear == this.SKGT)
            {
                return (this.SKGT.QHTT / this.ZKGT.QHTT);
            }
            if (gear == this.ZKGT)
            {
                return (this.ZKGT.QHTT / this.SKGT.QHTT);
            }
            throw new InvalidOperationException("Gear is not in this mesh. ");
        }

        [SFL("Application Factor", "K<sub>A</sub>", MeasurementType.Number, new UVL[0])]
        public double VXTT
        {
            get
            {
                return this.PKGT.VXTT;
            }
        }

        [SFL("Dynamic Factor Source", MeasurementType.Text, new UVL[0])]
        public virtual string LKV
        {
            get
            {
                if (this.PKGT.ZKUT)
                {
                    return "User-Specified";
                }
                return "VDI 2736:2014";
            }
        }

        /// <summary>
        /// Unlike LKV, which tests a flag, this compares the parent's TRV value with UserDefined;
        /// every other source is reported as VDI 2736:2014.
        /// </summary>
        [SFL("Face Load Factor Contact Source", new UVL[0])]
        public override string TRV
        {
            get
            {
                if (this.PKGT.TRV == CylindricalDataSource.UserDefined)
                {
                    return "User Specified";
                }
                return "VDI 2736:2014";
            }
        }

        [SFL("Misalignment Contact Pattern Enhancement", new UVL[0]), Description("This determines the equation used by ISO 6336:2006 rating to calculate the equivalent initial misalignment F_βx. The value is set in Design Mode with the top level selected in the Assembly Tree, under the Cylindrical Gears section of the Properties Grid.")]
        public CALLEMEX.Gears.Rating.Cylindrical.MisalignmentContactPatternEnhancements PJMT
        {
            get
            {
                return this.PKGT.GHGT;
            }
        }

        /// <summary>
        /// Multiplies KDUT by the application factor VXTT and by PUV. OJMT uses KDUT alone under
        /// its square root, not this product.
        /// </summary>
        public double NJMT
        {
            get
            {
                return ((this.KDUT * this.VXTT) * this.PUV);
            }
        }

        /// <summary>
        /// Nominal contact stress is sqrt(KDUT) times VJMT, so quadrupling KDUT doubles it, and a
        /// negative KDUT gives NaN.
        /// </summary>
        [SFL("Nominal Contact Stress", "&sigma;<sub>H0</sub>", MeasurementType.Stress, new UVL[0])]
        public double OJMT
        {
            get
            {
                return (System.Math.Sqrt(this.KDUT) * this.VJMT);
            }
        }

        /// <summary>
        /// Multiplies the zone, elasticity, contact-ratio and helix factors by sqrt((u + 1) /
        /// (ZKGT.YDL * UVGT * u)), where u = IJMT(SKGT). For example, u 2, YDL 50 and UVGT 20 give
        /// sqrt(3 / 2000), about 0.0387.
        /// </summary>
        public double VJMT
        {
            get
            {
                return (((((this.MNGT * this.JQV) * this.OQDT) * this.DKV) * System.Math.Sqrt(((this.IJMT(this.SKGT) + ((double) 1)) / ((this.ZKGT.YDL * this.UVGT) * this.IJMT(this.SKGT))))));
            }
        }

        /// <summary>
        /// Angles go straight into Math.Cos and Math.Tan, so they must be in radians. A zero DDUT
        /// makes the tangent, and with it the denominator, zero.
        /// </summary>
        [SFL("Zone Factor", "Z<sub>H</sub>", MeasurementType.Number, new UVL[0])]
        public double MNGT
        {
            get
            {
                return System.Math.Sqrt(((2 * System.Math.Cos(this.ZKGT.XSGT)) / (KWP.RT(System.Math.Cos(this.ZKGT.DVGT)) * System.Math.Tan(this.DDUT))));
            }
        }

        /// <summary>
        /// Overrides only to attach the display attribute; the value comes from the base unchanged.
        /// </summary>
        [SFL("Elasticity Factor", "Z<sub>E</sub>", MeasurementType.SquareRootOfUnitForcePerUnitArea, new UVL[0])]
        public override double JQV
        {
            get
            {
                return base.JQV;
            }
        }

        /// <summary>
        /// Chooses the formula by AJMT, which equals EDUT: at zero it uses sqrt((4 - FYGT) / 3);
        /// below 1, including negative values, it blends that term with AJMT / FYGT; from 1 upward
        /// it uses sqrt(1 / FYGT). For example, FYGT 1.6 and AJMT 0.5 give sqrt(0.8 * 0.5 + 0.3125)
        /// = sqrt(0.7125), about 0.844.
        /// </summary>
        [SFL("Contact Ratio Factor (Contact)", "Z<sub>&epsilon;</sub>", MeasurementType.Number, new UVL[0])]
        public double OQDT
        {
            get
            {
                if (this.AJMT == ((double) 0))
                {
                    // With the static PLG.LYY.BEUT flag on and FYGT below 2, the factor is 1
                    // instead of the square-root term. An FYGT above 4 would otherwise make the
                    // root NaN.
                    if (PLG.LYY.BEUT && this.FYGT < 2)
                    {
                        return 1;
                    }
                    return System.Math.Sqrt(((4 - this.FYGT) / ((double) 3)));
                }
                if (this.AJMT < 1)
                {
                    return System.Math.Sqrt((((4 - this.FYGT) / ((double)3)) * (1 - this.AJMT) + (this.AJMT / this.FYGT)));
                }
                else
                { 
                    return System.Math.Sqrt((1 / this.FYGT));
                }
            }
        }

        /// <summary>
        /// Method C is forced whenever either gear's VHUT is set, whatever PLG.LYY.QJUT says.
        /// Methods A and B, and any other enum value, give 0.25 + 0.75 / SHDT, e.g. 0.75 for SHDT
        /// 1.5; method C gives 1.
        /// </summary>
        [SFL("Contact Ratio Factor for Nominal Root-Root Stress", "Y<sub>&epsilon;</sub>", MeasurementType.Number, new UVL[0])]
        public double LJMT
        {
            get
            {
                RatingMethod method;
                if ((this.ZKGT.VHUT || this.SKGT.VHUT))
                {
                    method = RatingMethod.MethodC;
                }
                else
                {
                    method = PLG.LYY.QJUT;
                }

                switch (method)
                {
                    case RatingMethod.MethodA:
                        return (0.25 + (0.75 / this.SHDT));
                    case RatingMethod.MethodB:
                        return (0.25 + (0.75 / this.SHDT));
                    case RatingMethod.MethodC:
                        return 1;
                }
                return (0.25 + (0.75 / this.SHDT));
            }
        }

        [SFL("Helix Angle Factor (Bending)", "Y<sub>&beta;</sub>", MeasurementType.Number, new UVL[0]), Description("The tooth root stress of a virtual spur gear, is converted by means of the helix factor to that of the corresponding helical gear. By this means, the oblique orientation of the lines of mesh contact is taken into account (less tooth root stress).")]
        public double WJMT
        {
            get
            {
                // Caps EDUT at 1 and ZKGT.MBO at pi/6 before calling AKV. For non-negative inputs
                // this bounds the product that AKV sees by pi/6.
                double beps = System.Math.Min(1, this.EDUT);
                double bBeta = System.Math.Min((double)(3.1415926535897931 / 6), this.ZKGT.MBO);
                return this.AKV(beps, bBeta);
            }
        }

        /// <summary>
        /// The default is 1 - overlapRatio * helixAngle / (2pi/3), with the angle in radians. Under
        /// WJMT's caps, an overlap of 1 and an angle of pi/6 give the smallest value, 0.75.
        /// Subclasses may replace the formula.
        /// </summary>
        protected virtual double AKV(double overlapRatio, double helixAngle)
        {
            return (1 - ((overlapRatio * helixAngle) / 2.0943951023931953));
        }

        /// <summary>
        /// Fixed at 1; nothing in this class varies it.
        /// </summary>
        public double YJMT
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Absolute value of the sum of both gears' BTUT at one position; the velocity-sum
        /// properties below use it.
        /// </summary>
        public double BJMT(double position)
        {
            return System.Math.Abs((this.ZKGT.BTUT(position) + this.SKGT.BTUT(position)));
        }

        /// <summary>
        /// Signed difference, ZKGT minus SKGT, not an absolute value, so the sign shows which
        /// gear's BTUT is larger at that position.
        /// </summary>
        public double ZJMT(double position)
        {
            return (this.ZKGT.BTUT(position) - this.SKGT.BTUT(position));
        }

        [Description("Equal to the difference between gear rolling velocities at the SAP, ISO/TR 15144-1:2014, Equation 81")]
        [SFL("Sliding Velocity at Start of Active Profile", "v<sub>g,Y</sub>", MeasurementType.Velocity, new UVL[0])]
        public override double LQV
        {
            get
            {
                return this.ZJMT(this.DUUT);
            }
        }

        [Description("Equal to the difference between gear rolling velocities at the EAP, ISO/TR 15144-1:2014, Equation 81")]
        [SFL("Sliding Velocity at End of Active Profile", "v<sub>g,Y</sub>", MeasurementType.Velocity, new UVL[0])]
        public override double WQV
        {
            get
            {
                return this.ZJMT(this.TUUT);
            }
        }

        [Description("Equal to the difference between gear rolling velocities at the pitch, ISO/TR 15144-1:2014, Equation 81"), SFL("Sliding Velocity at Pitch Point", "v<sub>g,Y</sub>", MeasurementType.Velocity, new UVL[0])]
        public override double YQV
        {
            get
            {
                return this.ZJMT(this.JUUT);
            }
        }

        /// <summary>
        /// The sums are evaluated at positions offset by DUUT (0, TUUT - DUUT, JUUT - DUUT), while
        /// the sliding velocities above pass DUUT, TUUT and JUUT as they are. For example, DUUT 2,
        /// JUUT 5 and TUUT 9 give sum positions 0, 7 and 3 but sliding positions 2, 9 and 5.
        /// </summary>
        [Description("Equal to the sum of gear rolling velocities at the SAP, ISO/TR 15144-1:2014, Equation 13"), SFL("Sum of Tangential Velocities at Start of Active Profile", "v<sub>&Sigma;,Y</sub>", MeasurementType.Velocity, new UVL[0])]
        public override double BQV
        {
            get
            {
                return this.BJMT(0);
            }
        }

        [Description("Equal to the sum of gear rolling velocities at the EAP, ISO/TR 15144-1:2014, Equation 13"), SFL("Sum of Tangential Velocities at End of Active Profile", "v<sub>&Sigma;,Y</sub>", MeasurementType.Velocity, new UVL[0])]
        public override double ZQV
        {
            get
            {
                return this.BJMT((this.TUUT - this.DUUT));
            }
        }

        [SFL("Sum of Tangential Velocities at Pitch Point", "v<sub>&Sigma;,Y</sub>", MeasurementType.Velocity, new UVL[0]), Description("Equal to the sum of gear rolling velocities at the pitch, ISO/TR 15144-1:2014, Equation 13")]
        public override double SQV
        {
            get
            {
                return this.BJMT((this.JUUT - this.DUUT));
            }
        }

        public override bool ERV
        {
            get
            {
                return WOL.CT(UVL.CylindricalGearRating);
            }
        }

        /// <summary>
        /// Yields all base entries first. Only when AXGT is set does it then add: the bending helix
        /// factor when the parent's FCUT and ICUT both hold, the misalignment pattern in every
        /// case, the contact-stress chain when RCUT holds, and the velocities plus NQV when either
        /// gear's VHUT is set. This is an iterator, so the conditions are read during enumeration,
        /// not when the property is fetched.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (this.AXGT)
                {
                    if (this.PKGT.FCUT && this.PKGT.ICUT)
                    {
                        yield return () => this.WJMT;
                    }
                    yield return () => this.PJMT;
                    if (this.PKGT.RCUT)
                    {
                        yield return () => this.OJMT;
                        yield return () => this.MNGT;
                        yield return () => this.JQV;
                        yield return () => this.OQDT;
                        yield return () => this.DKV;
                    }
                    if (this.ZKGT.VHUT || this.SKGT.VHUT)
                    {
                        yield return () => this.LQV;
                        yield return () => this.WQV;
                        yield return () => this.YQV;
                        yield return () => this.BQV;
                        yield return () => this.ZQV;
                        yield return () => this.SQV;
                        yield return () => this.NQV;
                    }
                }
            }
        }

        /// <summary>
        /// Reading this, KQV or NQV throws NotSupportedException. The iterator above only builds an
        /// expression for NQV and never evaluates it, so enumerating it does not throw.
        /// </summary>
        public override double RQV
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public override double KQV
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        [SFL("Mean Coefficient Of Friction Calculated Constant - Flash Temperature Method", "&mu;<sub>m flmax</sub>", MeasurementType.Number, new UVL[0])]
        public override double NQV
        {
            get
            {
                throw new NotSupportedException();
            }
        }

    }

    /// <summary>
    /// Computes a mesh stiffness from two gears' virtual tooth counts, profile shifts, pressure
    /// angles, dedendum factors and Young's moduli, plus one helix angle and a reference modulus.
    /// All inputs are fixed in readonly fields at construction; XT combines the other members.
    /// </summary>
    public sealed class SBG
    {
        private readonly double virtualTeeth1;
        private readonly double virtualTeeth2;
        private readonly double profileShift1;
        private readonly double profileShift2;
        private readonly double pressureAngle1;
        private readonly double pressureAngle2;
        private readonly double dedendumFactor1;
        private readonly double dedendumFactor2;
        private readonly double youngsModulus1;
        private readonly double youngsModulus2;
        private readonly double referenceYoungsModulus;
        private readonly double helixAngle;
        /// <summary>
        /// When true, IT leaves out the terms that divide by the larger gear's tooth count.
        /// </summary>
        private readonly bool infiniteMatingTeeth;

        public SBG(bool infiniteMatingTeeth, double virtualTeeth1, double virtualTeeth2, double profileShift1, double profileShift2, double helixAngle, double pressureAngle1, double pressureAngle2, double dedendumFactor1, double dedendumFactor2, double youngsModulus1, double youngsModulus2, double referenceYoungsModulus)
        {
            this.virtualTeeth1 = virtualTeeth1;
            this.virtualTeeth2 = virtualTeeth2;
            this.profileShift1 = profileShift1;
            this.profileShift2 = profileShift2;
            this.pressureAngle1 = pressureAngle1;
            this.pressureAngle2 = pressureAngle2;
            this.dedendumFactor1 = dedendumFactor1;
            this.dedendumFactor2 = dedendumFactor2;
            this.youngsModulus1 = youngsModulus1;
            this.youngsModulus2 = youngsModulus2;
            this.referenceYoungsModulus = referenceYoungsModulus;
            this.helixAngle = helixAngle;
            this.infiniteMatingTeeth = infiniteMatingTeeth;
        }

        /// <summary>
        /// Stiffness is AT * OT * PT * cos(helixAngle) * VT. For example, AT 2e10, OT 0.8, PT 1, a
        /// zero helix angle and VT 1 give 1.6e10.
        /// </summary>
        public double XT()
        {
            double stiffness = (this.AT * this.OT * this.PT) * System.Math.Cos(this.helixAngle);
            return (stiffness * this.VT);
        }

        /// <summary>
        /// Reciprocal of the flexibility IT; a zero IT gives infinity.
        /// </summary>
        public double AT
        {
            get
            {
                return (1 / this.IT);
            }
        }

        /// <summary>
        /// Orders the gears by absolute virtual tooth count, with the first gear winning ties, so
        /// smallerTeeth always holds the smaller count; each profile shift stays with its own gear.
        /// The polynomial sum is divided by 1e9. A zero tooth count in any divided term makes the
        /// result infinite or NaN.
        /// </summary>
        public double IT
        {
            get
            {
                bool firstIsSmaller = System.Math.Abs(this.virtualTeeth1) <= System.Math.Abs(this.virtualTeeth2);
                double smallerTeeth = firstIsSmaller ? this.virtualTeeth1 : this.virtualTeeth2;
                double largerTeeth = firstIsSmaller ? this.virtualTeeth2 : this.virtualTeeth1;
                double smallerShift = firstIsSmaller ? this.profileShift1 : this.profileShift2;
                double largerShift = firstIsSmaller ? this.profileShift2 : this.profileShift1;
                double c1 = 0.04723;
                double c2 = 0.15551;
                double c3 = 0.25791;
                double c4 = -0.00635;
                double c5 = -0.11654;
                double c6 = -0.00193;
                double c7 = -0.24188;
                double c8 = 0.00529;
                double c9 = 0.00182;
                if (this.infiniteMatingTeeth)
                {
                    double flexibility = (c1 + (c2 / smallerTeeth) + (c4 * smallerShift) + (c5 * smallerShift / smallerTeeth) + (c6 * largerShift) + (c8 * KWP.RT(smallerShift)) + (c9 * KWP.RT(largerShift))) / 1000000000;
                    return flexibility;
                }
                // Adds the c3 and c7 terms, which divide by the larger tooth count; the branch
                // above omits them.
                double combinedFlexibility = (c1 + (c2 / smallerTeeth) + (c3 / largerTeeth) + (c4 * smallerShift) + (c5 * smallerShift / smallerTeeth) + (c6 * largerShift) + (c7 * largerShift / largerTeeth) + (c8 * KWP.RT(smallerShift)) + (c9 * KWP.RT(largerShift))) / 1000000000;
                return combinedFlexibility;
            }
        }

        /// <summary>
        /// Average of the NT correction for both gears.
        /// </summary>
        public double PT
        {
            get
            {
                return 0.5 * (this.NT(true) + this.NT(false));
            }
        }

        /// <summary>
        /// Correction is (1 + 0.5 * (1.2 - dedendumFactor)) * (1 - 0.02 * (20 - pressure angle in
        /// degrees)). A dedendum factor of 1.2 at 20 degrees gives 1, and 1.25 at 20 degrees gives
        /// 0.975.
        /// </summary>
        public double NT(bool firstGear)
        {
            double dedendumFactor = firstGear ? this.dedendumFactor1 : this.dedendumFactor2;
            double pressureAngle = firstGear ? this.pressureAngle1 : this.pressureAngle2;
            return ((1 + (0.5 * (1.2 - dedendumFactor))) * (1 - (0.02 * (20 - CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(pressureAngle)))));
        }

        /// <summary>
        /// Constant 0.8 that XT multiplies in.
        /// </summary>
        public double OT
        {
            get
            {
                return 0.8;
            }
        }

        /// <summary>
        /// 2 * E1 * E2 / (E1 + E2) is the harmonic mean of the two moduli, so equal moduli matching
        /// the reference give 1. Moduli summing to zero divide by zero.
        /// </summary>
        public double VT
        {
            get
            {
                double meanModulus = ((2 * this.youngsModulus1) * this.youngsModulus2) / (this.youngsModulus1 + this.youngsModulus2);
                return meanModulus / this.referenceYoungsModulus;
            }
        }
    }

    /// <summary>
    /// Holds one mesh's values as set by callers; the backing fields keep their defaults of zero or
    /// null until assigned.
    /// </summary>
    public class HZG : DLG
    {
        private double tqmtValue;
        private double akoValue;
        private IMM sjmtValue;
        private double gqmtValue;
        private double jjmtValue;
        private double qjmtValue;
        private double rjmtValue;
        private double kjmtValue;
        private double dqmtValue;
        private double uqmtValue;
        private double mqmtValue;
        private CALLEMEX.Gears.CylindricalFlanks eqmtValue;

        public HZG(BLG parent)
            : base(parent)
        {
        }
        
        public double AKO
        {
            get
            {
                return this.akoValue;
            }
            set
            {
                this.akoValue = value;
            }
        }
        
        public IMM SJMT
        {
            get
            {
                return this.sjmtValue;
            }
            set
            {
                this.sjmtValue = value;
            }
        }

        /// <summary>
        /// Returns SJMT, so the base view and this property share one stored value.
        /// </summary>
        public override FMM QRV
        {
            get
            {
                return this.SJMT;
            }
        }

        /// <summary>
        /// Builds a new AMM from CMUT.UVGT and CMUT.VAGT on every read, so later changes to CMUT
        /// appear on the next read and two reads give different objects. A null CMUT throws
        /// NullReferenceException.
        /// </summary>
        public AMM HQMT
        {
            get
            {
                return new AMM(this, this.CMUT.UVGT) { WU = this.CMUT.VAGT };
            }
        }

        public override CMM RRV
        {
            get
            {
                return this.HQMT;
            }
        }
            
        public double TQMT
        {
            get
            {
                return this.tqmtValue;
            }
            set
            {
                this.tqmtValue = value;
            }
        }

        public double GQMT
        {
            get
            {
                return this.gqmtValue;
            }
            set
            {
                this.gqmtValue = value;
            }
        }

        public double JJMT
        {
            get
            {
                return this.jjmtValue;
            }
            set
            {
                this.jjmtValue = value;
            }
        }

        public double QJMT
        {
            get
            {
                return this.qjmtValue;
            }
            set
            {
                this.qjmtValue = value;
            }
        }

        public double RJMT
        {
            get
            {
                return this.rjmtValue;
            }
            set
            {
                this.rjmtValue = value;
            }
        }

        public double KJMT
        {
            get
            {
                return this.kjmtValue;
            }
            set
            {
                this.kjmtValue = value;
            }
        }

        public double DQMT
        {
            get
            {
                return this.dqmtValue;
            }
            set
            {
                this.dqmtValue = value;
            }
        }

        public double UQMT
        {
            get
            {
                return this.uqmtValue;
            }
            set
            {
                this.uqmtValue = value;
            }
        }

        public double MQMT
        {
            get
            {
                return this.mqmtValue;
            }
            set
            {
                this.mqmtValue = value;
            }
        }

        public CALLEMEX.Gears.CylindricalFlanks EQMT
        {
            get
            {
                return this.eqmtValue;
            }
            set
            {
                this.eqmtValue = value;
            }
        }
    }
}
