/*
 * Declares a sealed database class over SYD entries. The public constructor passes its base three
 * fixed strings, the protected one copies another instance through the base, and Instance exposes
 * a shared object.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [Description("Cylindrical Formed Wheel Grinder Database")]
    public sealed class BYD : ZRD<SYD>
    {
        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected BYD(BYD P)
            : base(P)
        {
        }
        public BYD()
            : base("New Formed Wheel Grinder", "CylindricalFormedWheelGrinderDatabase", "Cylindrical Formed Wheel Grinder Database")
        {
        }
        /// <summary>
        /// Looked up through XGW.OT.GT on every read; nothing is stored in this class.
        /// </summary>
        public static BYD Instance
        {
            get { return XGW.OT.GT<BYD>(); }
        }
    }
}
