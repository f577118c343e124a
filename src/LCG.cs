using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using CALLEMEX.Gears;
using CALLEMEX.Gears.Rating;

namespace CALLEMEX
{
    /// <summary>
    /// Utility functions useful to gears libraries and clients
    /// </summary>
    public sealed class LCG
    {
        /// <summary>
        /// Construct a one load cycle from the given load case data
        /// </summary>
        /// <param name="failureModes">Failure modes</param>
        /// <param name="flank">Flank under consideration</param>
        /// <param name="usePositiveLoad">Whether to use positive load or negative load</param>
        /// <param name="loadCase">The normal load case data</param>
        public LCG(CALLEMEX.Materials.FailureModes failureModes, GearFlanks flank, bool usePositiveLoad,
                    XFG.RFG loadCase)
        {
            // Worst does not name a single flank, so load bins must be built for FlankA or FlankB
            // explicitly.
            Trace.Assert(flank != GearFlanks.Worst, "Load Bins only available for a specified flank.");

            m_failureModes = failureModes;
            m_flank = flank;
            // The positive branch recalculates the gear load state and derives a load bin stress
            // from the results stress and mean stress. The negative branch takes both straight
            // from the results and the gear.
            if (usePositiveLoad)
            {
                m_loadState = loadCase.Gear.LoadState.CalculatedAt(failureModes, 1.0, 1.0);
                var stress = loadCase.Results.DataAt(loadCase.Gear).StressAt(failureModes, true, 1.0);
                m_stress = m_loadState.LoadBinStress(stress, loadCase.Results.DataAt(loadCase.Gear).MeanStress, true, 1.0);
            }
            else // Symmetric condition so just use the negative values
            {
                m_loadState = loadCase.Results.DataAt(loadCase.Gear).CalculatedAt(failureModes);
                m_stress = loadCase.Gear.LoadStressAt(loadCase.Results, failureModes);
            }

            // A bin counts as valid only when the flank has results, the stress is a number and
            // the stress is strictly above zero. Zero, negative and NaN stresses all mark the bin
            // invalid, but the cycle count is still read.
            m_isValid = loadCase.Results.IsDefinedAt(m_flank) && !double.IsNaN(m_stress) && m_stress > 0.0;
            // This is the only place the count is set apart from CombineCycles, which only adds to
            // it.
            CycleCount = loadCase.Results.CyclesAt(loadCase.Gear);
        }

        /// <summary>
        /// Combine the cycles from another load case with this object
        /// </summary>
        /// <param name="other">Other load case to combine cycles with</param>
        public void CombineCycles(LCG other)
        {
            // Combining is meant only for bins of the same flank, failure mode, validity and
            // exactly equal stress. The stress check uses exact double equality, so stresses that
            // differ in the last bit do not match.
            Trace.Assert(m_flank == other.m_flank, "Flanks must match to combine cycles");
            Trace.Assert(Stress == other.Stress, "Stresses must match to combine cycles");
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
            return string.Format("({0}, {1})", Stress, CycleCount);
        }

        /// <summary>
        /// Valid bool
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_isValid;
            }
        }

        /// <summary>
        /// Stress for this load cycle
        /// </summary>
        public double Stress
        {
            get
            {
                return m_stress;
            }
        }

        /// <summary>
        /// Load state for this load cycle
        /// </summary>
        public XIP LoadState
        {
            get
            {
                return m_loadState;
            }
        }

        /// <summary>
        /// Amount of cycles at this stress
        /// </summary>
        public double CycleCount
        {
            get
            {
                return m_cycles;
            }
            private set
            {
                m_cycles = value;
            }
        }

        private readonly double m_stress;
        private readonly GearFlanks m_flank;
        private readonly CALLEMEX.Materials.FailureModes m_failureModes;
        private readonly XIP m_loadState;
        private readonly bool m_isValid;
        private double m_cycles;

        /// <summary>
        /// Calculate the GDC's number of cycles to failure (N) for this cycle
        /// </summary>
        /// <returns>The N value</returns>
        public double GDC_N()
        {
            // Life allowed depends on both the stress and the accumulated cycle count, so call
            // this after all combining is done.
            return m_loadState.FatigueLifeAllowed(Stress, CycleCount, true, 1.0);
        }

        /// <summary>
        /// Calculate the GDC's Quadratic damage (fatigue damage) for this cycle
        /// </summary>
        public double GDC_Damage()
        {
            // Damage here is taken from stress alone, with the same fixed flags as the life
            // calculation.
            return m_loadState.FatigueDamageAllowed(Stress, true, 1.0);
        }

        /// <summary>
        /// Add the data purely for the stress/cycles points to the casefile
        /// </summary>
        public void AddToCASFile(CEN casefile, double startRangeIndex)
        {
            // Each bin adds a flat step at its stress running from startRangeIndex to
            // startRangeIndex + CycleCount. For example, start 1000 with 500 cycles gives points
            // (1000, S) and (1500, S). The caller advances the start by CycleCount so the steps
            // join up.
            casefile.AddPoint(startRangeIndex, Stress);
            casefile.AddPoint(startRangeIndex + CycleCount, Stress);
        }
        public CEN AttStressCyclesData()
        {
            CEN attstres = new CEN();
            var li = LoadState;
            // The allowed curve is a flat line at this stress from zero out to the load state's
            // TGDC value.
            attstres.AddPoint(0, Stress);
            attstres.AddPoint(li.TGDC, Stress);
            return attstres;
        }
    }
}
