/*
 * Adapts GearOptimiserBase to short names, in the same way as HNU. Every base member a subclass
 * may change is overridden here to forward to a short member. Abstract short members (XD, JD, QD,
 * RD, PD) must be implemented. Virtual ones (ED, FD, KD, AD) default to the base implementation
 * through base. The remaining members are plain aliases for base properties and methods.
 */
using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Gear set optimiser under its short names; the optimisers (GUM, KNG, SAG) override these.
    /// </summary>
    public abstract class HRG : GearOptimiserBase
    {
        /// <summary>
        /// Passes the UXG straight to GearOptimiserBase.
        /// </summary>
        protected HRG(UXG P) : base(P)
        {
        }

        public DCU AU => OriginalDesign;

        public DCU RU => CurrentDesign;

        // The rating of the design being optimised.
        public PFG KU { get => CurrentRating; set => CurrentRating = value; }

        /// <summary>
        /// NU and OU are the two CreateRating overloads: one for a given design, the other with no
        /// argument.
        /// </summary>
        public PFG NU(DCU P) => CreateRating(P);

        public PFG OU() => CreateRating();

        public List<FailureModes> CU { get => SelectedFailureModes; set => SelectedFailureModes = value; }

        /// <summary>
        /// Forwards to PerformStrengthOptimisation; the second argument is false when omitted.
        /// </summary>
        public LJG VU(int P, bool TT = false) => PerformStrengthOptimisation(P, TT);

        /// <summary>
        /// Every optimiser must supply these, because the overrides below route the base class's
        /// calls to them.
        /// </summary>
        public abstract List<DCU> XD(int P);

        public abstract List<string> JD { get; }

        public abstract bool QD(string P);

        public abstract void RD(string P, bool TT);

        public abstract List<SFL> PD { get; }

        /// <summary>
        /// base calls bind to GearOptimiserBase, so the defaults do not loop back. An AD override
        /// that calls PrepareDesign would, however, recurse without end, and the same holds for the
        /// other pairs.
        /// </summary>
        public virtual List<FailureModes> ED => base.ExcludedFailureModes;

        public virtual bool FD => base.IsAdvancedOptimiser;

        public virtual string KD => base.AdditionalErrorMessage;

        public virtual void AD(DCU P) => base.PrepareDesign(P);

        /// <summary>
        /// These overrides are not sealed, unlike HNU's. A subclass that overrides
        /// GetInitialDesigns or the other base members directly would bypass XD and the matching
        /// short member.
        /// </summary>
        public override List<DCU> GetInitialDesigns(int count) => XD(count);

        public override List<string> BooleanVariableNames => JD;

        public override bool IsVariableActive(string variableName) => QD(variableName);

        public override void SetVariableActive(string variableName, bool active) => RD(variableName, active);

        public override List<SFL> VariableProperties => PD;

        public override List<FailureModes> ExcludedFailureModes => ED;

        public override bool IsAdvancedOptimiser => FD;

        public override string AdditionalErrorMessage => KD;

        public override void PrepareDesign(DCU design) => AD(design);
    }
}
