namespace CALLEMEX
{
    /// <summary>
    /// A Pareto optimisation strategy held by a strategy database: the ZDN of the face gear databases.
    /// </summary>
    public class ParetoOptimisationStrategy : ZDN
    {
    }
}
