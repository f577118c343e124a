/*
 * Builds a conventional and a plunge GOD configuration from one JKD parameter set. Each BOD
 * analysis is created lazily from its configuration the first time it is read. The exists
 * properties report whether an analysis has been created without triggering creation. UT and MT
 * are aliases over the same two properties.
 */
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;

namespace CALLEMEX
{
    [Description("Shaving Dynamics Configuration")]
    public sealed class ShavingDynamicsConfiguration
    {
        /// <summary>
        /// Both configurations are fixed at construction. Later re-creation of an analysis always
        /// uses these, even after a setter replaced it.
        /// </summary>
        private readonly GOD<SND> configurationConventional;
        private readonly GOD<FOD> configurationPlunge;

        private BOD<SND> mConventionalShavingDynamics;
        private BOD<FOD> mPlungeShavingDynamics;

        public ShavingDynamicsConfiguration(JKD parameters)
        {
            configurationConventional = new GOD<SND>(parameters);
            configurationPlunge = new GOD<FOD>(parameters);
        }

        /// <summary>
        /// Creating a new instance of the conventional shaving dynamics
        /// </summary>
        [ExpandableProperty("Conventional Shaving Dynamics")]
        [Browsable(false)]
        public BOD<SND> ConventionalAnalysis
        {
            get
            {
                // Assigning null through the setter clears the cache, so the next read builds a
                // fresh analysis from configurationConventional.
                if (!conventionalAnalysisExists)
                {
                    ConventionalAnalysis = ShavingDynamicsGearCalculation.Create(configurationConventional);
                }
                return mConventionalShavingDynamics;
            }
            set
            {
                mConventionalShavingDynamics = value;
            }
        }

        /// <summary>
        /// Creating a new instance of the plunge shaving dynamics
        /// </summary>
        [ExpandableProperty("Plunge Shaving Dynamics")]
        [Browsable(false)]
        public BOD<FOD> PlungeAnalysis
        {
            get
            {
                // Follows the same lazy pattern as ConventionalAnalysis, but uses the plunge
                // configuration.
                if (!plungeExists)
                {
                    PlungeAnalysis = ShavingDynamicsGearCalculation.Create(configurationPlunge);
                }
                return mPlungeShavingDynamics;
            }
            set
            {
                mPlungeShavingDynamics = value;
            }
        }

        /// <summary>
        /// Checks the field directly, because reading ConventionalAnalysis instead would create the
        /// analysis.
        /// </summary>
        public bool conventionalAnalysisExists
        {
            get
            {
                return mConventionalShavingDynamics != null;
            }
        }

        /// <summary>
        /// Goes through ConventionalAnalysis, so reading UT or MT also triggers lazy creation.
        /// </summary>
        public BOD<SND> UT { get => ConventionalAnalysis; set => ConventionalAnalysis = value; }

        public BOD<FOD> MT { get => PlungeAnalysis; set => PlungeAnalysis = value; }

        public bool plungeExists
        {
            get
            {
                return mPlungeShavingDynamics != null;
            }
        }
    }
}
