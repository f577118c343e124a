/*
 * Extension helpers that answer per-failure-mode questions about ratings, combining flank values
 * or building labels.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using System;

namespace CALLEMEX
{
    public static class YJG
    {
        /// <summary>
        /// True for five contact, pitting and micro-pitting modes; the rating itself is never read.
        /// </summary>
        public static bool P(this ZQG rating, Materials.FailureModes failureMode) => failureMode == Materials.FailureModes.ContactFatigue || failureMode == Materials.FailureModes.ContactPitting || failureMode == Materials.FailureModes.MicroPittingThermal || failureMode == Materials.FailureModes.MicroPittingInitiationLambda || failureMode == Materials.FailureModes.MicroSurfaceFatigue;
        /// <summary>
        /// Takes the larger of the two flank values. For example, flank A at 0.8 and flank B at 1.1
        /// give 1.1.
        /// </summary>
        public static double TT(this WJG rating, Materials.FailureModes failureMode) => Math.Max(rating.ESO(failureMode, Gears.GearFlanks.FlankA, true), rating.ESO(failureMode, Gears.GearFlanks.FlankB, true));
        /// <summary>
        /// The label is JSO's text for the mode, a comma, then the mode's display name.
        /// </summary>
        public static string GT(this WJG rating, Materials.FailureModes failureMode) => rating.JSO(failureMode) + ", " + JMV.ZT<Materials.FailureModes>(failureMode);

        /// <summary>The service factor of a mode (the rating's ServiceFactors.For).</summary>
        public static string For(WJG rating, Materials.FailureModes failureMode) => GT(rating, failureMode);

        /// <summary>The factor a mode requires of a duty cycle (the rating's name of PHV).</summary>
        public static double EffectivePowerFor(this ZQG rating, Materials.FailureModes failureMode) => rating.PHV(failureMode);
    }
}
