namespace CALLEMEX
{
    using CALLEMEX.Utility.Translation;
    using System;

    /// <summary>
    /// Thrown when a value would fix more quantities than the system leaves free.
    /// </summary>
    public class ArgumentOverConstrainsSystemException : ArgumentException
    {
        public static readonly TranslatableString0Parameters P = "The value over-constrains the system: another value already determines it.";

        public ArgumentOverConstrainsSystemException()
            : base(P.Format())
        {
        }
    }
}
