/*
 * Conical single flank rating that exposes the base class's load cycle count and power under two
 * more names, both read straight through with no value of their own.
 */
using System;
using System.ComponentModel;
using CALLEMEX;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Single flank rating
    /// </summary>
    [Description("Conical Gear Single Flank Rating")]
    public abstract class GOG : JFG
    {
        #region Constructors

        /// <summary>
        /// Standard constructor
        /// </summary>
        protected GOG(UOG P, DOG TT) : base(P, TT)
        {
        }
        #endregion

        public double OKGT => NumberOfLoadCycles;

        public double NKGT => Power;
    }
}
