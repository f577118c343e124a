using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Gear mesh rating.
    /// </summary>
    [System.ComponentModel.Description("Abstract Gear Mesh Rating")]
    public abstract class AFG : ORG
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="P">Teeth being rated.</param>
        /// <param name="TT">The tooth Rating property value bag.</param>
        protected AFG(CCU P, PFG TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="P">XML Element containing saved data.</param>
        /// <param name="TT">Teeth being rated.</param>
        /// <param name="GT">The rating factor settings for the rating process.</param>
        protected AFG(XmlElement P, CCU TT, PFG GT)
            : base(P, TT, GT)
        {
        }

        /// <summary>
        /// Gets the cast list of gear within this rating.
        /// </summary>
        public List<XFG> NTGT
        {
            get
            {
                // Every call builds a new list. Cast throws InvalidCastException if any gear
                // rating is not an XFG.
                return base.NTGT.Cast<XFG>().ToList<XFG>();
            }
        }

        /// <summary>
        /// Gets the minimum normalised safety factor.
        /// </summary>
        [SFL("Normalized Safety Factor for Fatigue", MeasurementType.NormalisedSafetyFactor)]
        [System.ComponentModel.Description("The minimum of contact and bending safety factors normalised against the requirement for fatigue failure")]
        public double ADGT
        {
            get
            {
                // The mesh is only as good as its weakest gear. Enumerable.Min throws on an empty
                // gear list and returns NaN if any gear's value is NaN.
                return this.NTGT.Min(gear => gear.ADGT);
            }
        }

        /// <summary>
        /// Gets the minimum normalised safety factor.
        /// </summary>
        [System.ComponentModel.Description("The minimum of contact and bending safety factors normalised against the requirement for static failure")]
        [SFL("Normalized Safety Factor for Static", MeasurementType.NormalisedSafetyFactor)]
        public double IDGT
        {
            get
            {
                // This follows the same rule as ADGT, using each gear's static normalised factor.
                // An empty list throws.
                return this.NTGT.Min(gear => gear.IDGT);
            }
        }

        /// <summary>
        /// Gets the mesh efficiency.
        /// </summary>
        [SFL("Mesh Efficiency", MeasurementType.Percentage)]
        public abstract double NDV
        {
            // Derived meshes supply the efficiency, which is reported as a percentage.
            get;
        }

        /// <summary>
        /// Gets the surface speed for the given gear flank of a gear in this mesh.
        /// </summary>
        /// <param name="P">The gear to perform the calculation for.</param>
        /// <returns>The surface speed for the given gear.</returns>
        public abstract double EDV(XFG P);

        /// <summary>
        /// Determines if one of the gear flanks considered in the rating is the
        /// given flank.
        /// </summary>
        /// <param name="P">The flank to evaluate.</param>
        /// <returns>TRUE if the flank is considered in the rating, else FALSE.</returns>
        public abstract bool IDV(GearFlanks P);

        /// <summary>
        /// When overridden, this function is called right after any
        /// fatigue analysis performed.
        /// </summary>
        /// <param name="P">TRUE if the fatigue analysis was successful, else FALSE.</param>
        public virtual void PDV(bool P)
        {
        }
    }
}
