/*
 * Turns flank-geometry failure-mode results into JRE display values: safety factors (P, TT, DT,
 * UT), scalars for a fixed set of metal-gear modes (QT, JT), and a RIP frame of worst-flank
 * results (CT). Every display path first checks whether the mode is in FlankGeometry.IHV and, if
 * it is not, shows the text from NHV instead. Otherwise it casts the geometry to WJG to read a
 * value, range-checks it, and formats it with CXY on a GFV taken from SCV.
 */
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Class GearStageSafetyFactorExtensions.
    /// </summary>
    public static class HQG
    {
        #region Safety Factor Display Values for STG Output (Numeric)

        /// <summary>
        /// Safety Factors
        /// </summary>
        /// <param name="FlankGeometry">The flank geometry.</param>
        /// <param name="FailureMode">The Failure Mode.</param>
        /// <param name="gearFlank">The Gear Flank selection.</param>
        /// <returns>JRE.</returns>
        public static JRE P(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            // The GearFlanks argument makes this call resolve to the private overload that looks
            // up the value, not to the double overload.
            return FlankGeometry.DisplaySafetyFactor(FailureMode, gearFlank, false);
        }

        public static JRE P(this ZQG FlankGeometry, FailureModes FailureMode, double GearFlank)
        {
            // Here the double is treated as the safety factor itself and goes straight to the
            // range checks and formatting.
            return FlankGeometry.DisplaySafetyFactor(FailureMode, GearFlank, false);
        }

        #endregion Safety Factor Display Values for STG Output (Numeric)

        #region Safety Factor Display Values with Rounding for STG Output

        public static JRE TT(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            // Passing true sets the required value to 0 in the double overload, so the result is
            // never shown in red.
            return DisplaySafetyFactor(FlankGeometry, FailureMode, gearFlank, true);
        }

        private static JRE DisplaySafetyFactor(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank, bool roundInfinity)
        {
            // SF stays 0 only when the mode is not in IHV, and the double overload then returns
            // NHV text before the 0 could be shown as a static failure.
            double SF = 0d;

            if (FlankGeometry.IHV.Contains(FailureMode))
            {
                // The cast throws InvalidCastException if the geometry is not a WJG.
                SF = ((WJG)FlankGeometry).HEO(FailureMode, gearFlank, true).OVZ;
            }

            return FlankGeometry.DisplaySafetyFactor(FailureMode, SF, roundInfinity);
        }

        #endregion Safety Factor Display Values with Rounding for STG Output

        #region Safety Factor Display Values for Images (Numeric)

        private static JRE DisplaySafetyFactor(this ZQG FlankGeometry, FailureModes FailureMode, double GearFlank, bool roundInfinity)
        {
            if (!FlankGeometry.IHV.Contains(FailureMode))
            {
                return new JRE(FlankGeometry.NHV(FailureMode));
            }

            // With roundInfinity the threshold drops to 0. Since negative values are already
            // caught as " - ", no value can fall below it.
            double req = roundInfinity ? 0d : FlankGeometry.PHV(FailureMode);
            string result;
            // The order of checks matters. For example, 150 or a NaN requirement gives " - ",
            // exactly 0 gives "Fail (Static Damage)", and 1.2 against a required 1.4 is formatted
            // and returned in red.
            if (GearFlank < 0 || GearFlank > 100 || double.IsNaN(req)) result = " - ";
            else if (GearFlank == 0) result = "Fail (Static Damage)";
            else
            {
                // The formatter comes from SCV.ZD. This differs from the stage path, which uses
                // KT, and the scalar path, which uses MD.
                result = ((GFV)SCV.ZD).CXY(GearFlank, true);
                if (GearFlank < req) return new JRE(result, Color.Red);
            }

            return new JRE(result);
        }

        #endregion Safety Factor Display Values for Images (Numeric)

        #region Safety Factor Display Values for Images

        /// <summary>
        /// Display Safety Factors
        /// </summary>
        /// <param name="FlankGeometry">The flank geometry.</param>
        /// <param name="FailureMode">The FM.</param>
        /// <param name="gearFlank">The gear flank.</param>
        /// <returns></returns>
        public static JRE DT(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            return DisplayStageSafetyFactor(FlankGeometry, FailureMode, gearFlank, false);
        }

        public static JRE UT(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            return DisplayStageSafetyFactor(FlankGeometry, FailureMode, gearFlank, true);
        }

        private static JRE DisplayStageSafetyFactor(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank, bool roundInfinity)
        {
            string result;
            // Unlike the lookup above, this path uses ESO, does no range or failure check, and
            // passes roundInfinity to the JRE constructor rather than using it to set a threshold.
            if (!FlankGeometry.IHV.Contains(FailureMode)) result = FlankGeometry.NHV(FailureMode);
            else
            {
                double SafetyFactor = ((WJG)FlankGeometry).ESO(FailureMode, gearFlank, true);
                result = ((GFV)SCV.KT).CXY(SafetyFactor, true);
            }

            return new JRE(result, roundInfinity);
        }

        #endregion Safety Factor Display Values for Images

        #region Relaibility Values for Images (Numeric)

        /// <summary>
        /// Gets the possible failure modes.
        /// </summary>
        /// <value>The possible failure modes.</value>
        public static IEnumerable<FailureModes> ET
        {
            get
            {
                // The ten modes below are the only ones QT, JT and the private scalar methods
                // accept. Each Contains call re-runs this iterator.
                yield return FailureModes.MeshMisalignment;
                yield return FailureModes.WearWithin;
                yield return FailureModes.RootNotchingSafety;
                yield return FailureModes.RootFillet;
                yield return FailureModes.RootBending;
                yield return FailureModes.TipBreakage;
                yield return FailureModes.Scuffing;
                yield return FailureModes.MicroPitting;
                yield return FailureModes.PittingMCA;
                yield return FailureModes.Pitting;
            }
        }

        /// <summary>
        /// Displays the scalar for a gear flank failure mode.
        /// </summary>
        /// <param name="FlankGeometry">The flank geometry.</param>
        /// <param name="FailureMode">The failure mode.</param>
        /// <param name="gearFlank">The gear flank to report on.</param>
        public static JRE QT(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            // Throws before any lookup, and the private overload repeats the same check.
            if (!ET.Contains(FailureMode)) throw new System.ArgumentException("Invalid failure mode for metal gears.");
            return DisplayScalar(FlankGeometry, FailureMode, gearFlank);
        }

        private static JRE DisplayScalar(this ZQG FlankGeometry, FailureModes FailureMode, CALLEMEX.Gears.GearFlanks gearFlank)
        {
            if (!ET.Contains(FailureMode)) throw new System.ArgumentException("Invalid failure mode for metal gears.");
            
            double value = 0;
            // The else-if repeats the IHV test, so it is always true when reached.
            if (!FlankGeometry.IHV.Contains(FailureMode))
                return new JRE(FlankGeometry.NHV(FailureMode));
            else if (FlankGeometry.IHV.Contains(FailureMode))
                value = ((WJG)FlankGeometry).HEO(FailureMode, gearFlank, true).OVZ;

            // This check uses OVZ with a 0 to 100 range. The value then shown is ZIDG, which the
            // double overload checks against 0 to 1. For example, OVZ 1.3 passes here and a ZIDG
            // of 0.97 is formatted with MD.
            if (value < 0 || value > 100)
                return new JRE(" - ");

            // HEO is called a second time to read ZIDG from a fresh result.
            return DisplayScalar(FlankGeometry, FailureMode, ((WJG)FlankGeometry).HEO(FailureMode, gearFlank, true).ZIDG);
        }

        /// <summary>
        /// Displays the scalar for a specific gear flank.
        /// </summary>
        /// <param name="FlankGeometry">The flank geometry.</param>
        /// <param name="FailureMode">The failure mode.</param>
        /// <param name="value">The scalar value to report on.</param>
        public static JRE JT(this ZQG FlankGeometry, FailureModes FailureMode, double value)
        {
            if (!ET.Contains(FailureMode)) throw new System.ArgumentException("Invalid failure mode for metal gears.");
            return DisplayScalar(FlankGeometry, FailureMode, value);
        }

        private static JRE DisplayScalar(this ZQG FlankGeometry, FailureModes FailureMode, double value)
        {
            if (!ET.Contains(FailureMode)) throw new System.ArgumentException("Invalid failure mode for metal gears.");

            if (!FlankGeometry.IHV.Contains(FailureMode))
                return new JRE(FlankGeometry.NHV(FailureMode));
            string r;
            // Values outside 0 to 1, such as 1.02, show as " - " instead of being formatted.
            if (value < 0 || value > 1)
                r = " - ";
            else
                r = ((GFV)SCV.MD).CXY(value, true);

            return new JRE(r);
        }

        public static RIP CT(this ZQG FlankGeometry, List<FailureModes> failureModes)
        {
            var frame = new RIP();
            // Adds one HEO result per listed mode, for the Worst flank, in list order. Modes are
            // not filtered by IHV or ET here, and an empty list gives an empty frame.
            foreach (var FM in failureModes) frame.ET(((WJG)FlankGeometry).HEO(FM, CALLEMEX.Gears.GearFlanks.Worst, true));

            return frame;
        }

        #endregion Relaibility Values for Images (Numeric)
    }
}
