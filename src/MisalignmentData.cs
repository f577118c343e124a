/*
 * NJG holds shaft data under BJV names: inner and outer diameter, a has-shaft flag and a maximum
 * web range. Its diameters start as NaN, meaning not given. UT compares two such records. PJG
 * supplies a display label for a misalignment data source.
 */
using System;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    public static class PJG
    {
        /// <summary>
        /// Calculated shows PLG.LYY.DUC; any other source shows its JMV.ZT text.
        /// </summary>
        public static string P(this Gears.CylindricalMisalignmentDataSource source) => source == Gears.CylindricalMisalignmentDataSource.Calculated ? PLG.LYY.DUC : JMV.ZT<Gears.CylindricalMisalignmentDataSource>(source);
    }

    public sealed class NJG
    {
        [BJV("ShaftInnerDiameter")]
        double innerDiameter;

        [BJV("ShaftOuterDiameter")]
        double outerDiameter;

        [BJV("HasShaft")]
        bool hasShaft;

        [BJV("MaximumWebRange")]
        DoubleRange maximumWebRange;

        #region Methods

        public NJG()
        {
            this.ET = double.NaN;
            this.JT = double.NaN;
            this.QT = false;
            this.RT = null;
        }

        /// <summary>
        /// A record with no outer diameter matches anything. Otherwise diameters match when both
        /// are NaN or both hold the same number, and the shaft flag and web range must also match.
        /// For example, NaN inner on both sides passes, while NaN against 5 fails.
        /// </summary>
        public bool UT(NJG other)
        {
            if (double.IsNaN(outerDiameter))
                return true;
            if ((!double.IsNaN(outerDiameter) || !double.IsNaN(other.outerDiameter)) && outerDiameter != other.outerDiameter || ((!double.IsNaN(innerDiameter) || !double.IsNaN(other.innerDiameter)) && innerDiameter != other.innerDiameter || hasShaft != other.hasShaft))
                return false;
            if (maximumWebRange != other.maximumWebRange)
                return false;
            return !(maximumWebRange != null) || maximumWebRange.Equals((object)other.maximumWebRange);
        }

        #endregion Methods

        #region Properties
        /// <summary>
        /// False while the outer diameter is still the constructor's NaN.
        /// </summary>
        public bool MT => !(Double.IsNaN(this.outerDiameter));

        public double ET { get => this.innerDiameter; set => this.innerDiameter = value; }

        public double JT { get => this.outerDiameter; set => this.outerDiameter = value; }

        public bool QT { get => this.hasShaft; set => this.hasShaft = value; }

        public DoubleRange RT { get => maximumWebRange; set => maximumWebRange = value; }
        #endregion Properties
    }
}
