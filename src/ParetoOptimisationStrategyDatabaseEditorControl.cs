namespace CALLEMEX
{
    using System;

    /// <summary>
    /// The editor of a database of Pareto optimisation strategies for designs of type DesignType
    /// rated by AnalysisType.
    /// </summary>
    public class ParetoOptimisationStrategyDatabaseEditorControl : NTW
    {
        public Type DesignType { get; private set; }

        public Type AnalysisType { get; private set; }

        public static ParetoOptimisationStrategyDatabaseEditorControl Create<T, U>() =>
            new ParetoOptimisationStrategyDatabaseEditorControl { DesignType = typeof(T), AnalysisType = typeof(U) };
    }
}
