using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Specification For The Effect Of Oil Kinematic Viscosity
    /// </summary>
    [Description("Specification For The Effect Of Oil Kinematic Viscosity")]
    public sealed class UQG : EHV<UQG>, OEV
    {
        #region Slope of Linear Equation

        /// <summary>
        /// The slope of linear equation
        /// </summary>
        [BJV("SlopeOfLinearEquationDefiningTheEffectOfOilKinematicViscosity")]
        double SlopeOfLinearEquationNumber = 1E6;

        /// <summary>
        /// Gets or sets the slope of the linear equation.
        /// </summary>
        [SFL("Slope of Linear Equation", MeasurementType.ConductionPerMeterPerKelvin)]
        public double ZWTT
        {
            get
            {
                return SlopeOfLinearEquationNumber;
            }
            set
            {
                SlopeOfLinearEquationNumber = value;
                // MSW runs after every assignment, even when the value is unchanged, so anything
                // that depends on it is told each time.
                MSW();
            }
        }

        #endregion Slope of Linear Equation

        #region Intercept of Linear Equation

        /// <summary>
        /// The intercept of linear equation
        /// </summary>
        [BJV("InterceptOfLinearEquationDefiningTheEffectOfOilKinematicViscosity")]
        double InterceptOfLinearEquationNumber = 0.1;

        /// <summary>
        /// Gets or sets the intercept of the linear equation.
        /// </summary>
        [SFL("Intercept of Linear Equation", MeasurementType.ConductionPerMeterPerKelvin)]
        public double SWTT
        {
            get
            {
                return InterceptOfLinearEquationNumber;
            }
            set
            {
                InterceptOfLinearEquationNumber = value;
                MSW();
            }
        }

        #endregion Intercept of Linear Equation

        #region Additional

        /// <summary>
        /// The name
        /// </summary>
        [BJV("Name")]
        string nameString;

        /// <summary>
        /// Gets the name
        /// </summary>
        /// <value>The name.</value>
        [SFL("Condition")]
        public string Name
        {
            get
            {
                return nameString;
            }
        }

        #endregion Additional

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UQG"/> class.
        /// </summary>
        [Obsolete("This constructor should only be called through reflection by CALLEMEXUtility.ReadPersistentFields")]
        public UQG() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UQG"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public UQG(string name)
        {
            this.nameString = name;
        }

        #endregion Constructor

        public override string ToString()
        {
            // The text is fixed and does not include Name, so two specifications show the same in
            // lists.
            return "Specification For The Effect Of Oil Kinematic Viscosity";
        }
    }
}
