using System;

namespace CALLEMEX
{
    /// <summary>
    /// The stiffness equations of an FE model could not be solved.
    /// </summary>
    public class StiffnessSolveException : Exception
    {
        public StiffnessSolveException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
