namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Removal Of Local Displacements From Bending Stiffness Method
    /// </summary>
    [Description("Removal Of Local Displacements From Bending Stiffness Method")]
    public enum RemovalOfLocalDisplacementsFromBendingStiffnessMethod
    {
        /// <summary>
        /// Other Flank Without Projection to Centre Line
        /// </summary>
        [Description("Other Flank Without Projection to Centre Line")]
        OtherFlankWithoutProjectionToCentreLine,

        /// <summary>
        /// Other Flank With Projection to Centre Line
        /// </summary>
        [Description("Other Flank With Projection to Centre Line")]
        OtherFlankWithProjectionToCentreLine,

        /// <summary>
        /// Compliance With Projection To Centre Line Minus Compliance With Being Jointed to the Gear Centre Line
        /// </summary>
        [Description("Compliance Minus Compliance With Grounded Centre Line")]
        ComplianceMinusComplianceWithGroundedCentreLine,

        /// <summary>
        /// Do Not Do Anything
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// First Flank With Projection to Centre Line
        /// </summary>
        [Description("First Flank With Projection to Centre Line")]
        FirstFlankWithProjectionToCentreLine
    }
}
