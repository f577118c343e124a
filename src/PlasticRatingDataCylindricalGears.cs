/*
 * Holds two yes/no options for rating cylindrical plastic gears. Each option lives in a private
 * field tagged with a BJV key and is exposed through a property. Every setter that changes a value
 * calls ZFY with DefaultUpdateRequirement, which this class fixes at Self. Shared access goes
 * through the static Instance property.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using System.Windows.Forms;

namespace CALLEMEX
{
    [Description("Cylindrical Plastic Gear Rating Settings")]
    public sealed class PlasticRatingDataCylindricalGears : YJV
    {
        #region Constructor

        public PlasticRatingDataCylindricalGears() : base() { }
        /// <summary>
        /// Copy constructor; the base YJV constructor decides what is carried over from P.
        /// </summary>
        public PlasticRatingDataCylindricalGears(PlasticRatingDataCylindricalGears P) : base(P) { }

        #endregion

        #region Property

        #region static

        public static PlasticRatingDataCylindricalGears Instance
        {
            get
            {
                // No instance is stored in this class, so every read of Instance repeats the GT
                // call for this type.
                return HQV.AHQG.GT<PlasticRatingDataCylindricalGears>();
            }
        }

        #endregion

        /// <summary>
        /// 是否使用齿形线齿顶点有效啮合长度的近似值2×mn？
        /// </summary>
        [BJV("UseApproximateValueForProfileLineLengthOfTheActiveToothFlank")]
        private bool useApproximateProfileLineLength;

        [SFL("Use Approximate Value of Double the Normal Module for Profile Line Length of the Active Tooth Flank?")]
        public bool UseApproximateProfileLineLength { get { return useApproximateProfileLineLength; } set { if (useApproximateProfileLineLength != value) { useApproximateProfileLineLength = value; ZFY(DefaultUpdateRequirement); } } }

        /// <summary>
        /// 是否使用近似的螺旋角系数1.0？
        /// </summary>
        [BJV("UseApproximateValueForSpiralAngleFactorForContactRating")]
        private bool useApproximateSpiralAngleFactor;

        [SFL("Use Approximate Value of 1.0 for Spiral (Helix) Angle Factor for Contact Rating?")]
        public bool UseApproximateSpiralAngleFactor
        {
            get { return useApproximateSpiralAngleFactor; }
            set
            {
                // Guards against re-assigning the current value, so ZFY runs only on an actual
                // change; setting true twice triggers it once.
                if (useApproximateSpiralAngleFactor != value)
                {
                    useApproximateSpiralAngleFactor = value;
                    ZFY(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Both setters pass this value to ZFY, so changing it changes what every edit to these
        /// options requests.
        /// </summary>
        public override UpdateRequirements DefaultUpdateRequirement => UpdateRequirements.Self;
        /// <summary>
        /// The base class receives this name through fileName, and it differs from the class name.
        /// </summary>
        protected override string fileName => "PlasticRatingSettings";

        #endregion
    }
}
