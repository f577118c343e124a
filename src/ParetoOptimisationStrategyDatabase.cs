using CALLEMEX.Utility.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// A database of Pareto optimisation strategies for one kind of design and rating.
    /// </summary>
    public abstract class ParetoOptimisationStrategyDatabase : Database<ParetoOptimisationStrategy>
    {
        protected ParetoOptimisationStrategyDatabase()
        {
        }

        protected ParetoOptimisationStrategyDatabase(ParetoOptimisationStrategyDatabase other) : base(other)
        {
        }

        /// <summary>The readable name of the items.</summary>
        public abstract string ItemReadableName { get; }
    }
}
