namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Cylindrical;
    using CALLEMEX.Geometry.TwoD;
    using CALLEMEX.MathUtility;
    using System;

    /// <summary>
    /// Cylindrical gear geometry calculations.
    /// </summary>
    public static class CGM
    {
        #region Spur
        /// <summary>
        /// Calculate Normal Module
        /// </summary>
        /// <param name="P">Transverse Module</param>
        /// <param name="TT">Transverse Pressure Angle in Radians</param>
        /// <param name="GT">Helix angle in radians</param>
        /// <param name="DT">Base Helix angle in Radians</param>
        /// <returns></returns>
        public static double P(double P, double TT, double GT, double DT)
        {
            // Shifts P by twice the product of TT and the helix angle difference. Example: P=2,
            // TT=0.3, GT=0.1, DT=0.2 gives 2 - 0.06 = 1.94.
            return P - ((DT - GT) * TT * 2.0);
        }


        /// <summary>
        /// The conversion from normal module to transverse module
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Transverse Pressure Angle in Radians</param>
        /// <param name="GT">Helix angle in Radians</param>
        /// <param name="DT">Base Helix angle in Radians</param>
        /// <param name="UT">Reference Module in radians</param>
        /// <returns>transverse module in the same units as the input normal module</returns>
        public static double TT(double P, double TT, double GT, double DT, double UT)
        {
            // All three angles are summed before scaling by 2*TT, so with zero angles the result
            // is P unchanged.
            return ((UT + GT + DT) * TT * 2) + P;
        }
        /// <summary>
        /// Spur Gear Base radius
        /// </summary>
        /// <param name="P">Pitch Diameter</param>
        /// <param name="TT">Transverse Pressure Angle in Radians</param>
        /// <returns>Base Radius</returns>
        public static double GT(double P, double TT)
        {
            // Half the base diameter. Example: pitch diameter 100 at 20° (0.349 rad) gives a base
            // radius of about 46.98.
            return 0.5 * DT(P, TT);
        }
        /// <summary>
        /// Spur Gear Base diameter
        /// </summary>
        /// <param name="P">Pitch Diameter</param>
        /// <param name="TT">Transverse Pressure Angle in Radians</param>
        /// <returns>Base Diameter</returns>
        public static double DT(double P, double TT)
        {
            // Example: 100 * cos(0.349) ≈ 93.97.
            return P * Math.Cos(TT);
        }

        /// <summary>
        /// Helical Gear Transverse Pressure Angle
        /// </summary>
        /// <param name="P">Pressure Angle Normal to the Helix at the Pitch Diameter defined by the Spur.</param>
        /// <param name="TT">Helix Angle in Radians</param>
        /// <returns>in Radians</returns>
        public static double UT(double P, double TT)
        {
            // Example: 20° normal and 30° helix give tan 0.364 / 0.866 = 0.420, so atan ≈ 22.8°. A
            // zero helix angle returns P unchanged.
            return Math.Atan(Math.Tan(P) / Math.Cos(TT));
        }
        /// <summary>
        /// Reciprocal Relationship for the Helical Gear Normal Pressure Angle to Transverse Pressure Angle
        /// </summary>
        /// <param name="P">Helical Gear Normal Pressure Angle [Radians]</param>
        /// <param name="TT">Helical Gear Helix Angle [Radians]</param>
        /// <returns>Helical Gear Transverse Pressure Angle</returns>
        public static double MT(double P, double TT)
        {
            // The product of sine and cosine stays within [-1, 1], so Asin never returns NaN here.
            return Math.Asin(Math.Sin(P) * Math.Cos(TT));
        }


        /// <summary>
        /// Helical Gear Pressure Angle calculated at the Axis of Rotation.
        /// </summary>
        /// <param name="P">Pressure Angle Normal to the Helix at the Pitch Diameter defined by the Spur.</param>
        /// <param name="TT">in Radians</param>
        /// <returns>Helical Gear Pressure Angle</returns>
        public static double ET(double P, double TT)
        {
            // Dividing by the cosine can push the argument above 1, and then Math.Asin returns
            // NaN.
            return Math.Asin(Math.Sin(P) / Math.Cos(TT));
        }
        /// <summary>
        /// Spur Gear Transverse Module Calculation
        /// </summary>
        /// <param name="P">Pressure Angle in [Radians]</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <param name="GT">Base Diameter in [Length Units]</param>
        /// <returns></returns>
        public static double JT(double P, double TT, double GT)
        {
            // A zero GT gives infinity, or NaN when the numerator is also zero.
            return P * Math.Cos(TT) / GT;
        }
        /// <summary>
        /// Number of Teeth on the Helical Gear using the pitch diameter and normal module with respect to the Helix Angle.
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <param name="GT">Pitch Diameter in [Units of Length]</param>
        /// <returns>The integer number of teeth cut by a gear.</returns>
        public static int QT(double P, double TT, double GT)
        {
            // Math.Round rounds midpoints to even, so a quotient of 25.5 gives 26 and 24.5 gives
            // 24. The cast truncates whatever remains.
            return (int)Math.Round(GT / (P / Math.Cos(TT)));
        }
        /// <summary>
        /// Pitch diameter from the normal module, helix angle and number of teeth.
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <param name="GT">Number of Teeth</param>
        /// <returns>Pitch Diameter [LENGTH UNITS]</returns>
        public static double RT(double P, double TT, double GT)
        {
            // Example: module 2, helix 20° (cos 0.9397) and 30 teeth give 2.128 * 30 ≈ 63.85.
            return (P / Math.Cos(TT)) * GT;
        }
        /// <summary>
        /// Pitch diameter from the transverse module and number of teeth.
        /// </summary>
        /// <param name="P">Transverse Module</param>
        /// <param name="TT">Number of Teeth</param>
        /// <returns>Pitch Diameter [LENGTH UNITS]</returns>
        public static double RT(double P, double TT)
        {
            return P * TT;
        }
        public static double KT(this EYM P, double TT)
        {
            // Adds TT on both sides of the pitch diameter, which is why it is doubled.
            return P.RT() + 2 * TT;
        }
        /// <summary>
        /// Transverse module from the normal module.
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <returns>Transverse Module</returns>
        public static double CT(double P, double TT)
        {
            // Inverse of JT(P, TT): CT(JT(m, b), b) returns m.
            return P / Math.Cos(TT);
        }
        /// <summary>
        /// Normal module from the transverse module.
        /// </summary>
        /// <param name="P">Transverse Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <returns>Normal Module</returns>
        public static double JT(double P, double TT)
        {
            // Inverse of CT(P, TT).
            return P * Math.Cos(TT);
        }
        /// <summary>
        /// Complement of the angle, keeping its sign.
        /// </summary>
        /// <param name="P">Angle in [radians]</param>
        /// <returns></returns>
        public static double FT(double P)
        {
            // Zero counts as positive, so FT(0) returns +FT/2. Math.Sign alone would give 0 and
            // lose the magnitude.
            var S = P == 0 ? 1 : Math.Sign(P);
            return S * ((Math.PI / 2) - Math.Abs(P));
        }
        /// <summary>
        /// Lead from the number of teeth, normal module and helix angle.
        /// </summary>
        /// <param name="P">Number of Teeth</param>
        /// <param name="TT">Normal Module</param>
        /// <param name="GT">Helix Angle in [Radians]</param>
        /// <returns>Lead</returns>
        public static double XT(double P, double TT, double GT)
        {
            // A zero helix angle divides by zero and returns infinity.
            return P * TT * Math.PI / Math.Sin(GT);
        }
        /// <summary>
        /// Rotation of the helix per unit of axial length.
        /// </summary>
        /// <param name="P">Helix Angle in [Radians]</param>
        /// <param name="TT">Pitch Diameter</param>
        /// <returns></returns>
        public static double AT(double P, double TT)
        {
            // Divides by the radius, TT/2, not by the diameter.
            return (Math.Tan(P) / ((TT / 2)));
        }
        /// <summary>
        /// The Form Roll Angle for the External Gear Rack Tooth in [RADIANS]
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Reference Position</param>
        /// <returns>The Form Roll Angle for the External Gear Rack Tooth in [RADIANS]</returns>
        public static double IT(this EYM P, double TT)
        {
            // Converts the reference position to a roll distance first, then to a roll angle.
            double S = VT(P, TT);
            return P.PT(S);
        }
        /// <summary>
        /// The Roll Angle measured at the involute kink of the internal rack to form the fillet.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Kink Diameter</param>
        /// <returns>Roll Angle of Internal Gear Kink in Radians</returns>
        public static double PT(this EYM P, double TT)
        {
            // The tangent term is multiplied by 4, and the sum is divided by the tooth count RBO.
            return ((Math.PI + (4 * TT * Math.Tan(P.JBO))) / 2 / P.RBO);
        }
        /// <summary>
        /// The Form Roll Angle for the External Rack Generator Tooth Shape at a Reference Profile Circle.
        /// </summary>
        /// <param name="P">Pinion Gear Parameters</param>
        /// <param name="TT">Reference Position</param>
        /// <returns>The Form Roll Angle for the External Rack Generator Tooth Shape at a Reference Profile Circle.</returns>
        public static double NT(this EYM P, double TT)
        {
            // Adds the sign-adjusted involute offset to the roll angle from IT.
            double VT = IT(P, TT);
            return P.OT(VT);
        }
        /// <summary>
        /// The Form Roll Angle for the external rack generator tooth shape at a reference profile circle
        /// </summary>
        /// <param name="P">Pinion Gear Parameters</param>
        /// <param name="TT">The Form Roll Distance</param>
        /// <returns></returns>
        public static double OT(this EYM P, double TT)
        {
            // IG() flips the sign of the involute term for internal gears. TT is added unchanged.
            var VT = (P.IG() * XBP.NU(P.UT())) + TT;//Radians
            return VT;
        }
        /// <summary>
        /// The Form Roll Distance for the Internal Rack Generating Tooth Shape at a reference Profile Circle.
        /// </summary>
        /// <param name="P">Helical Spline Hub</param>
        /// <param name="TT">Reference Position</param>
        /// <returns>The form Roll Distance for the Internal Rack Generating Tooth Shape at a reference Profile Circle</returns>
        public static double VT(this EYM P, double TT)
        {
            // WT inverts this: WT(P, VT(P, x)) returns x when tan(JBO) is nonzero.
            return ((TT / P.UBO) - (0.5 * Math.PI)) / (2 * Math.Tan(P.JBO));
        }
        /// <summary>
        /// To get the minimum profile radius to avoid undercut for external gear.
        /// </summary>
        /// <param name="P">A helical gear.</param>
        /// <param name="TT">Transverse pitch circle diameter.</param>
        /// <returns></returns>
        public static double LT(this EYM P, double TT)
        {
            // Passes UBO and JBO in place of the helical gear.
            double S1 = LT(TT, P.UBO, P.JBO);
            return S1;
        }
        public static double LT(double P, double TT, double GT)
        {
            return (P - (0.5 * Math.PI * TT)) / (2 * Math.Tan(GT));
        }
        /// <summary>
        /// Reverses the calculation of the minimum profile position.
        /// </summary>
        /// <param name="P">A helical gear.</param>
        /// <param name="TT">Profile position.</param>
        /// <returns></returns>
        public static double WT(this EYM P, double TT)
        {
            // Inverse of VT for the same gear.
            return (((TT * 2 * Math.Tan(P.JBO)) + (0.5 * Math.PI)) * P.UBO);
        }
        /// <summary>
        /// Internal Gear True Profile Involute Start Roll Amount
        /// </summary>
        /// <param name="P">EYM Initial Parameters</param>
        /// <returns>True Profile Involute Start in Radians</returns>
        public static double YT(this EYM P)
        {
            // Divides by the cosine of the base helix angle from MT(P).
            double VT = BT(P) / Math.Cos(MT(P));
            return VT;
        }
        public static double BT(this EYM P)
        {
            // Projects the pitch ZT onto the normal direction using cos(JBO).
            return ZT(P) * Math.Cos(P.JBO);
        }
        public static double ZT(this EYM P)
        {
            return Math.PI * P.UBO;
        }
        /// <summary>
        /// Backlash shift for the given position number.
        /// </summary>
        /// <param name="P">Gear Init</param>
        /// <param name="TT">Any Angle</param>
        /// <param name="GT">The Shift Backlash Position Number</param>
        /// <returns></returns>
        public static double ST(this EYM P, double TT, int GT)
        {
            // The internal and external branches use different formulas, so the sign convention of
            // the result depends on QBO.
            double S3, S4, S5, S6, S7, S8, S9, O;
            if (P.QBO == InternalExternalType.Internal)
            {
                S3 = Math.Cos(P.MBO);
                S4 = CT(P);
                S5 = TT / S3;
                // Absolute values keep signed pitch and base radii from flipping the internal
                // result.
                S6 = Math.Abs(P.RT() / 2);
                S7 = P.UT();
                S8 = YT(P);
                S9 = Math.Abs(CGM.GT(P));
                // GT is a 1-based position number. Position 1 adds no multiple of YT, and each
                // further position adds one YT.
                O = ((GT - 1) * S8) + (S9 * (((Math.PI * S4 - S5)) / S6 + 2 * XBP.NU(S7)));
                O *= Math.Cos(P.MT());
                return O;
            }
            else
            {
                var S = VT(P, TT);
                // Position is offset by half a pitch (GT - 0.5) for external gears. For internal
                // gears it is offset by a whole pitch per step from 1.
                var VE = P.UBO * (Math.Cos(P.JBO) * (Math.PI * (GT - 0.5) + P.RBO * XBP.NU(P.UT())) + 2 * S * Math.Sin(P.JBO));
                return VE;
            }
        }
        /// <summary>
        /// Calculate the Helix Angle at a radius.
        /// </summary>
        /// <param name="P">Helical Gear Properties</param>
        /// <param name="TT">Position</param>
        /// <param name="GT">Backlash Index</param>
        /// <returns></returns>
        public static double HG(this EYM P, double TT, int GT)
        {
            // Removes the (GT - 1) position multiples of YT before converting, which mirrors ST.
            double UG = TT / Math.Cos(P.MT()) - ((GT - 1) * YT(P));
            var EG = Math.Abs(RT(P)) * ((UG / Math.Abs(DT(P)) - XBP.NU(UT(P))) * Math.Cos(P.MBO));
            if (P.QBO == InternalExternalType.Internal)
                EG = Math.PI * P.UBO - EG;
            return EG;
        }
        public static double TG(this EYM P, double TT, double GT)
        {
            double S1 = TT * P.IG();
            // A diameter whose sign does not match the gear type has no valid result, so NaN is
            // returned instead of a number.
            if (S1 < 0)
            {
                return double.NaN;
            }
            // Clamped at zero, so a negative remaining angle never produces a negative span.
            double S2 = Math.Max(0, ((((Math.PI * S1) / P.RBO) - P.QG(TT, GT))));
            // TT must be nonzero. A zero TT passes the sign check and then divides by zero.
            double S4 = S2 / TT;
            double S5 = P.WD(GT).CI(S1);
            double O = CGM.DT(P) * (Math.Tan(S5 + P.IG() * S4) - Math.Tan(S5));
            // The absolute value hides the sign from the tangent difference.
            return Math.Abs(O);
        }
        /// <summary>
        /// Distance from the center to the form diameter for the given backlash.
        /// </summary>
        /// <param name="P">A Helical Gear</param>
        /// <param name="TT">Helical Gear Form Diameter</param>
        /// <param name="GT">Helical Gear Backlash Index</param>
        /// <returns>The Effective Interior Hub Arc Radius in Units of Length.</returns>
        public static double DG(this EYM P, double TT, double GT)
        {
            double S1;
            // Casting RBO to int truncates a fractional tooth count before the NT test. The NT
            // branch skips the cosine correction.
            if (XBP.NT((int)P.RBO))
            {
                S1 = (TT - P.IG() * GT) / 2;
            }
            else
            {
                S1 = (TT - P.IG() * GT) / (2 * Math.Cos(Math.PI / (2 * P.RBO)));
            }
            double S2 = Math.Abs(P.RT()) * Math.Cos(P.UT()) / (2 * S1);
            // If S2 exceeds 1 because S1 falls inside the base radius, Math.Acos returns NaN and
            // that propagates.
            double S3 = Math.Acos(S2);
            // LG is signed by gear type, so the involute difference changes sign for internal
            // gears.
            double S4 = P.UBO * P.LG() * (XBP.NU(S3) - XBP.NU(P.UT())) - GT / Math.Cos(P.JBO) + Math.PI * P.UBO;
            return S4;
        }
        /// <summary>
        /// Used to get the Interior Arc Height.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Arc Span</param>
        /// <param name="GT">Backlash</param>
        /// <returns></returns>
        public static double UG(this EYM P, double TT, double GT)
        {
            double TP = (Math.PI - TT / P.UBO) / P.RBO;
            double S2 = XBP.NU(P.UT()) + GT / (P.UBO * P.LG() * Math.Cos(P.JBO)) - P.IG() * TP;
            double S4 = XBP.LU(S2);
            double E3 = Math.Abs(DT(P)) / Math.Cos(S4);
            // Follows the same NT branching as DG, so UG and DG use matching geometry.
            if (XBP.NT((int)P.RBO))
            {
                return E3 + P.IG() * GT;
            }
            return E3 * Math.Cos(Math.PI / 2 / P.RBO) + P.IG() * GT;
        }
        /// <summary>
        /// Tangent Angle at the Form Point with an angular modification at the specified offset.
        /// </summary>
        /// <param name="P">The Helical Component</param>
        /// <param name="TT">Helical Gear Section Angle</param>
        /// <param name="GT">Helical Gear Angular Spacing Offset</param>
        /// <returns>Tangent Angle at the Form Point with an angular modification at the specified offset.</returns>
        public static double EG(this EYM P, double TT, double GT)
        {
            // The NaN guard comes after this division, so it only affects the returned value.
            double S1 = GT / Math.Cos(P.NG(TT));
            if (P.IG() * TT < 0)
            {
                return double.NaN;
            }
            double S2 = P.JG(TT);
            double S3 = S1 / Math.Abs(TT);
            double S4 = S3 + P.IG() * XBP.NU(S2);
            double S5 = (S4 / P.IG() - XBP.NU(P.UT())) * P.RT();
            double O = S5 * Math.Cos(P.MBO);
            return O;
        }
        /// <summary>
        /// Profile Polar Angle calculated at the Effective Form Point of the Helical Component.
        /// </summary>
        /// <param name="P">A Helical Gear Component</param>
        /// <param name="TT">Profile Polar Angle Calculation Reference</param>
        /// <returns>Gear Profile Polar Angle of the Gear Teeth at the Form Diameter.</returns>
        public static double JG(this EYM P, double TT)
        {
            double S1 = 0;
            // Inside the base diameter the angle is 0, not NaN. A negative TT beyond the base
            // gives an angle above π/2.
            if (Math.Abs(TT) >= Math.Abs(DT(P)))
            {
                S1 = Math.Acos(DT(P) / TT);
            }
            return S1;
        }
        /// <summary>
        /// True Involute Profile Polar Angle calculated at the Effective Form Diameter associated with the Form Profile at a given Diameter for a Helical Gear Component. 
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Profile Polar Angle in Radians </param>
        /// <param name="GT">Angular Modification Amount at Profile Angle</param>
        /// <returns>True Involute Profile Polar Angle [Radians] calculated at the Effective Form Diameter associated with the Form Profile at a given Diameter for a Helical Gear Component.</returns>
        public static double QG(this EYM P, double TT, double GT)
        {
            // Scales the radial result by the cosine of the helix angle at TT.
            return P.RG(TT, GT) * Math.Cos(P.NG(TT));
        }
        /// <summary>
        /// True Involute Profile Radius Polar Angle calculated at the Effective Form Point associated with the Form Profile of a Helical Gear Component. 
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Profile Reference Polar Angle in Radians For the Helical Component Calculation</param>
        /// <param name="GT">Angular Modification to be Applied at the Profile Reference Angle for the Helical Component</param>
        /// <returns> True Involute Profile Radius Polar Angle calculated at the Effective Form Point associated with the Form Profile of a Helical Gear Component.</returns>
        public static double RG(this EYM P, double TT, double GT)
        {
            double S1 = P.KG(TT, GT);
            // Absolute TT keeps the sign set by KG alone.
            return Math.Abs(TT) * S1;
        }
        /// <summary>
        /// True Involute Profile Roll Angle calculated at the effective form point associated with the form profile of a helical gear component.  
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Roll Angle Reference Polar Angle in Radians For the Helical Component Calculation</param>
        /// <param name="GT">Angular Modification to be Applied at the Profile Reference Angle for the Helical Component</param>
        /// <returns>True Involute Profile Roll Angle [Radians] calculated at the effective form point associated with the form profile of a helical gear component.</returns>
        public static double KG(this EYM P, double TT, double GT)
        {
            double S2 = P.NT(GT);
            return P.FG(TT, S2);
        }
        /// <summary>
        /// True Involute Roll Angle calculated at the Effective Diameter Polar Angle associated with the associated Form Profile for a Helical Gear Component. 
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">True Involute Profile Polar Angle in Radians </param>
        /// <param name="GT">True Involute Profile Roll Angle in Radians</param>
        /// <returns> True Involute Roll Angle [Radians] calculated at the Effective Diameter Polar Angle associated with the associated Form Profile for a Helical Gear Component.</returns>
        public static double FG(this EYM P, double TT, double GT)
        {
            // A sign mismatch between the gear type and TT returns NaN. Callers must test for it.
            if (P.IG() * TT < 0)
            {
                return double.NaN;
            }
            double S1 = P.JG(TT);
            // IG() makes the involute subtract for external gears and add for internal gears.
            double S3 = GT - P.IG() * XBP.NU(S1);
            return S3;
        }
        /// <summary>
        /// True Span of Internal Helical Gear Teeth
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Measurement Polar Reference Angle</param>
        /// <param name="GT">True Involute Roll Angle in Radians</param>
        /// <returns>True Span of Internal Helical Gear Teeth</returns>
        public static double XG(this EYM P, double TT, double GT)
        {
            double S2 = P.RG(TT, GT);
            // Converts an arc length S2 on radius TT into a chord: TT * sin(S2 / TT).
            return TT * Math.Sin(S2 / TT);
        }
        /// <summary>
        /// True Helical Backlash evaluated at the effective form diameter of the tooth flank.
        /// </summary>
        /// <param name="P">A Helical Gear Component</param>
        /// <returns>True Helical Gear Backlash calculated at the effective form diameter associated with the respective profile form diameter for the tooth flank.</returns>
        public static double AG(this EYM P)
        {
            // One pitch arc on the pitch radius, projected by the helix cosine.
            return Math.PI * P.RT() / 2 / P.RBO * Math.Cos(P.MBO);
        }
        /// <summary>
        /// Sign multiplier: -1 for an internal gear, 1 otherwise.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <returns></returns>
        public static int IG(this EYM P)
        {
            // Every gear that is not Internal counts as +1.
            if (P.QBO == InternalExternalType.Internal)
                return -1;
            return 1;
        }
        /// <summary>
        /// Is this gear an internal gear?
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <returns>If it is Internal.</returns>
        public static bool PG(this EYM P)
        {
            return P.QBO == InternalExternalType.Internal;
        }
        public static double NG(this EYM P, double TT)
        {
            // Scales the helix angle tangent by the ratio TT / RT().
            double S1 = Math.Atan(TT * Math.Tan(P.MBO) / P.RT());
            return S1;
        }
        public static double GT(this EYM P)
        {
            return GT(P.RT(), P.UT());
        }
        public static double DT(this EYM P)
        {
            return DT(P.RT(), P.UT());
        }
        public static double UT(this EYM P)
        {
            return CGM.UT(P.JBO, P.MBO);
        }
        public static double MT(this EYM P)
        {
            return CGM.MT(P.MBO, P.JBO);
        }
        public static double RT(this EYM P)
        {
            return CGM.RT(P.UBO, P.MBO, P.LG());
        }
        public static double CT(this EYM P)
        {
            return CGM.CT(P.UBO, P.MBO);
        }
        public static double OG(this EYM P)
        {
            // The complement keeps the sign of WG, so hand changes carry through.
            return CGM.FT(P.WG());
        }
        public static double VG(this EYM P)
        {
            // Magnitude only; the hand sign is dropped.
            return Math.Abs(P.OG());
        }
        #endregion

        #region Helical
        /// <summary>
        /// Lead of the helix.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <returns></returns>
        public static double XT(this EYM P)
        {
            // Uses the signed helix MBO, so the lead changes sign with it.
            return XT(P.RBO, P.UBO, P.MBO);
        }

        public static double AT(this EYM P)
        {
            // Uses YG, so the rotation rate follows the hand set by EBO.
            return AT(P.YG(), P.RT());
        }
        public static double LG(this EYM P)
        {
            // A signed tooth count, negative for internal gears.
            return P.IG() * P.RBO;
        }
        /// <summary>
        /// Transverse Pressure Angle Single Point.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <returns>Transverse Pressure Angle</returns>
        public static double WG(this EYM P)
        {
            // EBO reverses the sign of the base helix angle.
            if (P.EBO)
            {
                return -P.MT();
            }
            return P.MT();
        }
        public static double YG(this EYM P)
        {
            // EBO reverses the sign of the helix angle.
            if (P.EBO)
            {
                return -P.MBO;
            }
            return P.MBO;
        }
        /// <summary>
        /// Backlash Percentage of the Base Radius
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Diameter</param>
        /// <returns>The percentage of the backlash to the base circle. (i.e. what percentage of the backlash is measured) Can be greater than 100%</returns>
        public static double BG(this EYM P, double TT)
        {
            double GT = P.GT();
            // Diameters inside the base radius have no involute point, so NaN is returned.
            if (Math.Abs(TT) < Math.Abs(GT))
            {
                return double.NaN;
            }
            // IG() makes the internal result negative.
            return P.IG() * XBP.FM(TT, GT);
        }
        /// <summary>
        /// Backlash Percentage of the Transverse Base Radius
        /// </summary>
        public static double ZG(this EYM P, double TT)
        {
            // Divides by the base radius again, giving a ratio rather than a length.
            return P.BG(TT) / P.GT();
        }
        #endregion
        /// <summary>
        /// Gets the Roll Distance from a Roll Angle
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Angle in Radians</param>
        /// <returns>Roll Distance</returns>
        public static double HD(this EYM P, double TT)
        {
            // Roll distance is the angle times the base radius, signed by IG(). Example: 0.5 rad
            // on a base radius of 40 gives 20 for an external gear.
            return TT * P.IG() * P.GT();
        }
        /// <summary>
        /// Gets the Diameter from a Roll Angle
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Angle in Radians</param>
        /// <returns>Diameter</returns>
        public static double TD(this EYM P, double TT)
        {
            // Goes through roll distance, so the sign applied by HD carries into DD.
            return P.DD(P.HD(TT));
        }
        /// <summary>
        /// Gets the Radius from a Roll Angle
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Angle in Radians</param>
        /// <returns>Radius</returns>
        public static double GD(this EYM P, double TT)
        {
            return P.CD(P.HD(TT));
        }
        /// <summary>
        /// Gets the Radius from a Roll Angle
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Angle in Radians</param>
        /// <returns>Radius</returns>
        public static double GD(this DZU P, double TT)
        {
            return P.CD(P.HD(TT));
        }
        /// <summary>
        /// Gets the Diameter from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Diameter</returns>
        public static double DD(this EYM P, double TT)
        {
            return DiameterFromRollDistance(P.DT(), TT);
        }
        /// <summary>
        /// Gets the Diameter from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Diameter</returns>
        public static double DD(this DZU P, double TT)
        {
            return DiameterFromRollDistance(P.UYO, TT);
        }
        /// <summary>
        /// Gets the Diameter from a Roll Distance
        /// </summary>
        /// <param name="P">Base Diameter</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Diameter</returns>
        private static double DiameterFromRollDistance(double P, double TT)
        {
            // The roll distance is squared, so its sign does not affect the diameter.
            return Math.Sqrt((4 * TT * TT) + KWP.RT(P));
        }
        /// <summary>
        /// Gets the Roll Distance from a Radius
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Radius</param>
        /// <returns>Roll Distance</returns>
        public static double MD(this EYM P, double TT)
        {
            return P.ED(2 * TT);
        }
        /// <summary>
        /// Gets the Roll Distance from a Diameter
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Diameter</param>
        /// <returns>Roll Distance</returns>
        public static double ED(this EYM P, double TT)
        {
            return P.RollDistanceFromDiameter(P.DT(), TT);
        }
        /// <summary>
        /// Gets the Roll Distance from a Diameter
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Diameter</param>
        /// <returns>Roll Distance</returns>
        public static double ED(this DZU P, double TT)
        {
            return P.RollDistanceFromDiameter(P.UYO, TT);
        }
        /// <summary>
        /// Gets the Roll Distance from a Diameter
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Base Diameter</param>
        /// <param name="GT">Diameter</param>
        /// <returns>Roll Distance</returns>
        private static double RollDistanceFromDiameter(this EYM P, double TT, double GT)
        {
            // Diameters below the base diameter make the root negative, and Math.Sqrt returns NaN.
            return 0.5 * (Math.Sqrt((GT * GT) - KWP.RT(TT)));
        }
        /// <summary>
        /// Gets the Roll Angle from a Diameter
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Diameter</param>
        /// <returns>Roll Angle in Radians</returns>
        public static double QD(this EYM P, double TT)
        {
            return P.RD(P.ED(TT));
        }
        /// <summary>
        /// Gets the Roll Angle from a Diameter
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Diameter</param>
        /// <returns>Roll Angle in Radians</returns>
        public static double QD(this DZU P, double TT)
        {
            return P.RD(P.ED(TT));
        }
        /// <summary>
        /// Gets the Roll Angle from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Roll Angle in Radians</returns>
        public static double RD(this EYM P, double TT)
        {
            return P.RollAngleFromRollDistance(P.DT(), TT);
        }
        /// <summary>
        /// Gets the Roll Angle from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Roll Angle in Radians</returns>
        public static double RD(this DZU P, double TT)
        {
            return P.RollAngleFromRollDistance(P.UYO, TT);
        }
        /// <summary>
        /// Gets the Roll Angle from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Base Diameter</param>
        /// <param name="GT">Roll Distance</param>
        /// <returns>Roll Angle in Radians</returns>
        private static double RollAngleFromRollDistance(this EYM P, double TT, double GT)
        {
            // Divides by the signed base radius, so internal gears return a negative angle. This
            // inverts HD.
            return GT / (P.IG() * TT / 2);
        }
        /// <summary>
        /// Gets the Radius from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Radius</returns>
        public static double CD(this EYM P, double TT)
        {
            return P.RadiusFromRollDistance(P.DT(), TT);
        }
        /// <summary>
        /// Gets the Radius from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Roll Distance</param>
        /// <returns>Radius</returns>
        public static double CD(this DZU P, double TT)
        {
            return P.RadiusFromRollDistance(P.UYO, TT);
        }
        /// <summary>
        /// Gets the Radius from a Roll Distance
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Base Diameter</param>
        /// <param name="GT">Roll Distance</param>
        /// <returns>Radius</returns>
        private static double RadiusFromRollDistance(this EYM P, double TT, double GT)
        {
            // The squared roll distance discards its sign. This matches the radius form of DD.
            return Math.Sqrt(GT * GT + 0.25 * KWP.RT(TT));
        }
        public static double XD(this EYM P, double TT, CylindricalGearProfileMeasurementType GT)
        {
            switch (GT)
            {
                // With no RollDistance case the default applies, returning the input as a roll
                // distance unchanged.
                case CylindricalGearProfileMeasurementType.Diameter:
                    return P.ED(TT);
                case CylindricalGearProfileMeasurementType.Radius:
                    return P.MD(TT);
                case CylindricalGearProfileMeasurementType.RollAngle:
                    // A roll angle is converted to a roll distance with the gear-type sign.
                    return P.HD(TT);
                default:
                    return TT;
            }
        }
        public static double AD(this EYM P, double TT, CylindricalGearProfileMeasurementType GT)
        {
            switch (GT)
            {
                // The reverse of XD. Unlisted types return the roll distance unchanged.
                case CylindricalGearProfileMeasurementType.Diameter:
                    return P.DD(TT);
                case CylindricalGearProfileMeasurementType.Radius:
                    return P.CD(TT);
                case CylindricalGearProfileMeasurementType.RollAngle:
                    return P.RD(TT);
                default:
                    return TT;
            }
        }
        public static double PD(this EYM P, double TT)
        {
            // Both use the measurement type held in YDM.LYY.EWXT.
            return P.AD(TT, YDM.LYY.EWXT);
        }
        public static double OD(this EYM P, double TT)
        {
            return P.XD(TT, YDM.LYY.EWXT);
        }

        public static double VD(this EYM P, double TT, CylindricalGearProfileMeasurementType GT)
        {
            // Here a RollAngle input falls through to the default and is returned as is.
            switch (GT)
            {
                case CylindricalGearProfileMeasurementType.Diameter:
                    return P.TD(TT);
                case CylindricalGearProfileMeasurementType.Radius:
                    return P.GD(TT);
                case CylindricalGearProfileMeasurementType.RollDistance:
                    return P.HD(TT);
                default:
                    return TT;
            }
        }
        /// <summary>
        /// Calculates the Range Angular Limits of the Measured Profile on the Helical Mesh Member.
        /// </summary>
        /// <param name="P">Helical Gear Mesh Member</param>
        /// <param name="TT">Diameter</param>
        /// <returns>Returns the polar angle range.</returns>
        public static YHE WD(this EYM P, double TT)
        {
            // The range starts at the base radius and spans half of FT minus the arc height at TT. The involute takes
            // the base circle's radius, an internal gear's too (GT is negative there), and its callers radii as sizes.
            double S2 = Math.PI / 2 - P.YD(TT);
            double S3 = Math.Abs(P.GT());
            YHE PE = new YHE(S3, S2);
            return PE;
        }
        /// <summary>
        /// Calculate the Arc Height of the Gear From Backlash Shift
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">Position Along Diameter</param>
        /// <returns></returns>
        public static double YD(this EYM P, double TT)
        {
            double UG = P.NT(TT);
            if (P.QBO == InternalExternalType.Internal)
            {
                // Internal gears measure the arc height from half of BD.
                UG = P.BD() / 2 - UG;
            }
            return UG;
        }
        /// <summary>
        /// Work out Tooth False Pitch of the True Involute Maximum Initial Depth of the Gear
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <returns>Tooth False Pitch Maximum Initial Involute Depth</returns>
        public static double BD(this EYM P)
        {
            // Twice FT divided by the tooth count.
            return (2 * Math.PI) / P.RBO;
        }
        /// <summary>
        /// Work out the involute range.
        /// </summary>
        /// <param name="P">Gear</param>
        /// <param name="TT">Reference Diameter Polar Angle in Radians </param>
        /// <returns></returns>
        public static DoubleRange ZD(this JYM P, double TT)
        {
            YHE PE = P.WD(TT);
            double S1 = PE.NI(P.LOV);
            double S2 = PE.NI(P.QWO);
            DoubleRange W = new DoubleRange(S1, S2);
            return W;
        }
        /// <summary>
        /// Gets the gear spur profile map
        /// </summary>
        public static EZP SD(this KGM P, double TT, CylindricalFlanks GT)
        {
            var QE = P.TU(TT, GT);
            QE = QE.MQUG(null, null, 0);
            return JZP.HG(ref QE, true);
        }
        public static EZP SD(this KGM P, double TT, double GT, CylindricalFlanks DT)
        {
            var QE = P.TU(TT, GT, DT);
            QE = QE.MQUG(null, null, 0);
            return JZP.HG(ref QE, true);
        }
        /// <summary>
        /// Profile Range
        /// </summary>
        /// <param name="P"></param>
        /// <param name="TT"></param>
        /// <returns></returns>
        public static DoubleRange HU(this EYM P, double TT)
        {
            double UG = P.YD(TT);
            double EG = P.GT();
            // The second bound starts at the base radius and grows only when UG exceeds half of
            // BD.
            double JG = EG / Math.Cos(XBP.LU(UG));
            double TP = EG;
            double XT = UG - P.BD() / 2;
            if (XT > 0)
            {
                TP = EG / Math.Cos(XBP.LU(XT));
            }
            DoubleRange W = new DoubleRange(JG, TP);
            return (W);
        }
        /// <summary>
        /// Calculated the Main Mesh Profile of the Helical Gear Compatible Mesh with the input cylindrical.
        /// </summary>
        /// <param name="P">Mesh Control Geometry Definition</param>
        /// <param name="TT">Profile Reference Angle in Radians</param>
        /// <param name="GT">Profile Plane Direction</param>
        /// <returns>Mesh Interferance Point</returns>
        public static EZP TU(this KGM P, double TT, CylindricalFlanks GT)
        {
            // The cast requires every KGM to be an EYM, or it throws InvalidCastException.
            var G = (EYM)P;
            double S1 = G.RD(TT);
            // XNV is added to the involute function of the transverse pressure angle (tan a - a).
            double S4 = P.XNV / (G.RT() * Math.Cos(G.MBO)) + Math.Tan(G.UT()) - G.UT();
            // Only Right counts as +1. Every other flank value mirrors the x and z components.
            var S6 = GT == CylindricalFlanks.Right ? 1 : -1;
            EZP E3 = new EZP(S6 * Math.Cos(G.MT()) * Math.Cos(S1 - S4), -Math.Cos(G.MT()) * Math.Sin(S1 - S4), S6 * P.IG() * Math.Sin(P.WG()));
            if (G.QBO == InternalExternalType.External)
            {
                return E3;
            }
            // External gears return the point directly. Internal gears pass it through AYDG.
            return EZP.AYDG(E3);
        }
        public static EZP TU(this KGM P, double TT, double GT, CylindricalFlanks DT)
        {
            var EM = P.TU(TT, DT);
            // The twist is proportional to the axial position GT times the rotation per length
            // from AT.
            double TP = ((EYM)P).AT() * GT;
            return JZP.JT(ref EM, TP);
        }
        /// <summary>
        /// Initial Polar Angular Values to Calculate the Involute from the effective profile angle to the form angle.
        /// </summary>
        /// <param name="P">Radius in Units of Length</param>
        /// <returns>Angular Height of the involute form height</returns>
        public static double ZT(double P)
        {
            return Math.PI * P;
        }
        /// <summary>
        /// Minimum Value for Profile Participation.
        /// </summary>
        /// <param name="P">False Pitch</param>
        /// <param name="TT">Helix Angle at Radius</param>
        /// <returns></returns>
        public static double BT(double P, double TT)
        {
            return CGM.ZT(P) * Math.Cos(TT);
        }
        /// <summary>
        /// Transverse module from the normal pitch.
        /// </summary>
        /// <param name="P">Normal Pitch</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <returns></returns>
        public static double GU(double P, double TT)
        {
            return P / ((Math.PI) * Math.Cos(TT));
        }
        /// <summary>
        /// Helix angle from the normal pitch and the transverse module.
        /// </summary>
        /// <param name="P">Normal Pitch</param>
        /// <param name="TT">Transverse Module</param>
        /// <returns></returns>
        public static double DU(double P, double TT)
        {
            return Math.Acos(P / (Math.PI * TT));
        }
        /// <summary>
        /// Axial pitch from the normal module.
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <returns></returns>
        public static double UU(double P, double TT)
        {
            return (Math.PI * (P)) / Math.Sin(TT);
        }
        /// <summary>
        /// Transverse pitch from the normal module.
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle in [Radians]</param>
        /// <returns></returns>
        public static double MU(double P, double TT)
        {
            return (Math.PI) * P / Math.Cos(TT);
        }
        /// <summary>
        /// Angle difference.
        /// </summary>
        /// <param name="P">Helical Gear</param>
        /// <param name="TT">A Map Point Vector</param>
        /// <returns></returns>
        public static double EU(this EYM P, UZP TT)
        {
            // Doubles the polar angle of the point.
            double S2 = 2 * Math.Atan2(TT.QOA, TT.ROA);
            double S4 = TT.XEY;
            if (P.QBO == InternalExternalType.Internal)
            {
                // Internal gears are mirrored against two pitches' worth of angle.
                double X = 2 * Math.PI / P.RBO;
                S2 = X - S2;
            }
            double O = S2 * S4;
            return O;
        }
        /// <summary>
        /// Angle at Zero Backlash
        /// </summary>
        /// <param name="P">Helical Gear</param>
        public static UZP JU(this EYM P, double TT, double GT)
        {
            // The sign of TT is dropped. A zero TT makes UG infinite.
            double PE = Math.Abs(TT);
            double UG = GT / PE;
            if (P.PG())
            {
                double EG = P.BD() / 2;
                UG = EG - UG;
            }
            // Starts on the axis at half of |TT|, then rotates by -UG.
            var S3 = new UZP(0, PE / 2);
            return HZP.PT(S3, -UG);
        }
        /// <summary>
        /// Gets the transverse pressure angle from the helical pressure angle at the base helix angle
        /// </summary>
        /// <param name="P"></param>
        /// <param name="TT"></param>
        /// <returns></returns>
        public static double QU(this EYM P, double TT)
        {
            return Math.Asin(Math.Sin(TT) * Math.Cos(P.MT()));
        }
        /// <summary>
        /// Norm distance from the helix angle of a point.
        /// </summary>
        /// <param name="P">Helical Gear Mesh Member</param>
        /// <param name="TT">Polar Angle</param>
        /// <returns></returns>
        public static double RU(this EYM P, double TT)
        {
            return TT / Math.Cos(P.MBO);
        }
        /// <summary>
        /// Gets the Normal Distance of a Helical Gear Profile Angle.
        /// </summary>
        /// <param name="P">Helical Gear Component</param>
        /// <param name="TT">Profile Angle in Radians</param>
        /// <returns>Normal Distance in [Units of Length]</returns>
        public static double KU(this EYM P, double TT)
        {
            // Built from the base diameter, not the pitch diameter.
            return YHE.VI(P.DT(), TT);
        }
        /// <summary>
        /// The helical shaft Tangential Shaft Arc Length.
        /// </summary>
        /// <param name="P">The Tangential Distance located on the shaft.</param>
        /// <param name="TT">Angular position at a specific diameter.</param>
        /// <returns></returns>
        public static double CU(this EYM P, double TT)
        {
            // FU is its inverse: CU(P, FU(P, x)) returns x.
            return 2 * TT / (P.UBO * P.RBO * Math.Cos(P.JBO));
        }
        public static double FU(this EYM P, double TT)
        {
            return TT * (P.UBO * P.RBO * Math.Cos(P.JBO)) / 2;
        }
        /// <summary>
        /// Calculates the Arc Span of a given Arc Height for a Radius.
        /// </summary>
        /// <param name="P">Helical Gear Mesh Member</param>
        /// <param name="TT">Arc Height</param>
        /// <returns></returns>
        public static double XU(this QYU P, double TT)
        {
            // Divides by the cosines of both angles. A cosine of zero gives infinity.
            return TT / (Math.Cos(P.DDUT) * Math.Cos(P.QTGT.XSGT));
        }
        /// <summary>
        /// Calculates the Arc Span of a given Arc Height for a Radius.
        /// </summary>
        /// <param name="P">Helical Gear Mesh Member</param>
        /// <param name="TT">Arc Height</param>
        /// <returns></returns>
        public static double AU(this QYU P, double TT)
        {
            return TT / (Math.Cos(P.QTGT.JBO) * Math.Cos(P.QTGT.MBO));
        }
        /// <summary>
        /// Calculates the Arc Span of a given Arc Height for a Radius.
        /// </summary>
        /// <param name="P">Helical Gear Mesh Member</param>
        /// <param name="TT">Arc Height</param>
        /// <returns></returns>
        public static double IU(this QYU P, double TT)
        {
            // A zero DDUT divides by zero.
            return P.XU(TT) / (2 * Math.Tan(P.DDUT));
        }
    }
}
