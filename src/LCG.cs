using System;
using System.Diagnostics;
using System.Linq;

using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// One load bin of a gear's duty cycle: the stress the gear sees in one mesh of one load case,
    /// the cycles it sees it for, and the S-N curve it is rated against.
    /// </summary>
    public sealed class LCG
    {
        /// <summary>
        /// Construct a one load cycle from the given load case data
        /// </summary>
        /// <param name="failureModes">Failure modes</param>
        /// <param name="flank">Flank under consideration</param>
        /// <param name="usePositiveLoad">Whether to use positive load or negative load</param>
        /// <param name="loadCase">The gear rating and the mesh rating of the load case</param>
        public LCG(CALLEMEX.Materials.FailureModes failureModes, GearFlanks flank, bool usePositiveLoad,
                    XFG.RFG loadCase)
        {
            // Worst does not name a single flank, so load bins must be built for FlankA or FlankB
            // explicitly.
            Trace.Assert(flank != GearFlanks.Worst, "Load Bins only available for a specified flank.");

            m_failureModes = failureModes;
            m_flank = flank;
            // The gear's single flank rating in this mesh gives the stress, the cycles and the
            // S-N curve; a mesh that rates no flank of the gear, or not this flank, gives an
            // invalid bin.
            GearSingleFlankRating rating = loadCase.GT?.UUV(loadCase.DT);
            if (rating == null || !loadCase.GT.IDV(m_flank))
            {
                m_stress = double.NaN;
                return;
            }

            m_loadState = rating.SNCurve(failureModes);
            m_stress = rating.GetStress(failureModes);
            m_cyclesToFailure = rating.CyclesToFailure(failureModes, true, 1.0);
            // A bin counts as valid only when the stress is a number strictly above zero. Zero,
            // negative and NaN stresses all mark the bin invalid, but the cycle count is still
            // read.
            m_isValid = m_loadState != null && !double.IsNaN(m_stress) && m_stress > 0.0;
            CycleCount = rating.NumberOfLoadCycles;
        }

        /// <summary>
        /// Combine the cycles from another load case with this object
        /// </summary>
        /// <param name="other">Other load case to combine cycles with</param>
        public void ET(LCG other)
        {
            // Combining is meant only for bins of the same flank, failure mode, validity and
            // exactly equal stress. The stress check uses exact double equality, so stresses that
            // differ in the last bit do not match.
            Trace.Assert(m_flank == other.m_flank, "Flanks must match to combine cycles");
            Trace.Assert(QT == other.QT, "Stresses must match to combine cycles");
            Trace.Assert(m_failureModes == other.m_failureModes, "Failure mode must match to combine cycles");
            Trace.Assert(m_isValid == other.m_isValid, "Both load cases must be successfully loaded to combine cycles");

            // Cycles accumulate, for example 1,000,000 + 250,000 = 1,250,000 cycles at the shared
            // stress.
            CycleCount += other.CycleCount;
        }

        /// <summary>
        /// Representation of the load cycle
        /// </summary>
        /// <returns>String containing stress, Cycles</returns>
        public override string ToString()
        {
            return string.Format("({0}, {1})", QT, CycleCount);
        }

        /// <summary>
        /// Valid bool
        /// </summary>
        public bool JT => m_isValid;

        /// <summary>
        /// Stress for this load cycle
        /// </summary>
        public double QT => m_stress;

        /// <summary>
        /// S-N curve this load cycle is rated against
        /// </summary>
        public XIP RT => m_loadState;

        /// <summary>
        /// Amount of cycles at this stress
        /// </summary>
        public double KT => CycleCount;

        private double CycleCount { get; set; }

        private readonly double m_stress;
        private readonly GearFlanks m_flank;
        private readonly CALLEMEX.Materials.FailureModes m_failureModes;
        private readonly XIP m_loadState;
        private readonly bool m_isValid;
        private readonly double m_cyclesToFailure = double.NaN;

        /// <summary>
        /// The number of cycles to failure (N) at this bin's stress.
        /// </summary>
        public double FT()
        {
            return m_cyclesToFailure;
        }

        /// <summary>
        /// The fatigue damage of this bin: its cycles over the cycles to failure (Miner's rule);
        /// call this after all combining is done.
        /// </summary>
        public double CT()
        {
            return CycleCount / m_cyclesToFailure;
        }

        /// <summary>
        /// Add the data purely for the stress/cycles points to the casefile
        /// </summary>
        public void XT(CEN casefile, double startRangeIndex)
        {
            // Each bin adds a flat step at its stress running from startRangeIndex to
            // startRangeIndex + CycleCount. For example, start 1000 with 500 cycles gives points
            // (1000, S) and (1500, S). The caller advances the start by CycleCount so the steps
            // join up.
            casefile.AddPoint(startRangeIndex, QT);
            casefile.AddPoint(startRangeIndex + CycleCount, QT);
        }

        /// <summary>
        /// The allowed stress-cycles line: flat at this stress from zero out to the last cycles of
        /// the S-N curve.
        /// </summary>
        public CEN AT()
        {
            CEN attstres = new CEN();
            attstres.AddPoint(0, QT);
            attstres.AddPoint(m_loadState.UPDG.Count == 0 ? double.NaN : m_loadState.UPDG.Max(p => p.QOA), QT);
            return attstres;
        }
    }
}
