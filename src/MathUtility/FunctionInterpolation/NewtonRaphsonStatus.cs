/*
 * Outcomes of a Newton-Raphson run. Completed and ConvergedToSolutionAfterIteration are aliases
 * with the same value as Success.
 */
namespace CALLEMEX.MathUtility.FunctionInterpolation
{
    public enum NewtonRaphsonStatus
    {
        Success,
        Failed,
        MaximumIterationsReached,
        Completed = Success,
        ConvergedToSolutionAfterIteration = Success
    }
}
