/*
 * Splits a gear's face width into a front section, a web and a back section, and gives each
 * element an axial length. It then derives the web's and the front section's share of the gear
 * mass. The front element count and the full length array are read through _cache under string
 * keys, built by X and O. O reads ET, so X runs first. The web and front properties slice that
 * array by index, so NumberOfElements, WebElementCount and the face-width inputs must agree.
 */
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Calculates element lengths and weights of the gear body
    /// </summary>
    public sealed class SfyGearWebGeometry
    {
        private readonly SfyGearWebParameterRecord _sfyWinData;
        private readonly PropertyCache _cache = new PropertyCache();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sfyWinData">gear body inputs</param>
        public SfyGearWebGeometry(SfyGearWebParameterRecord sfyWinData)
        {
            _sfyWinData = sfyWinData;
        }

        private CALLEMEX.GearParameters2020 GearParameters => _sfyWinData.GearParameters2020;
        /// <summary>
        /// Front section is half the non-web width, shifted by WebOffset. Example: FaceWidth 20,
        /// WebThickness 4 and WebOffset 1 give 8 + 1 = 9.
        /// </summary>
        private double FrontLength => GearParameters.WebOffset + (GearParameters.FaceWidth - GearParameters.WebThickness) / 2d;
        /// <summary>
        /// Back section is the remainder, so front + web + back always equals FaceWidth; with the
        /// example above this is 20 - (9 + 4) = 7.
        /// </summary>
        private double BackLength => GearParameters.FaceWidth - (FrontLength + GearParameters.WebThickness);
        /// <summary>
        /// Elements outside the web, shared between the front and back sections.
        /// </summary>
        private int MT => _sfyWinData.NumberOfElements - (int)_sfyWinData.WebElementCount;
        private int ET => ((MGV<string, object>)_cache).LT<int>("numberOfElementsAtTheFrontOfWeb", () => X());
        public double[] LengthOfElementsInWG => ((MGV<string, object>)_cache).LT<double[]>("ElementLengths", () => O());

        public double[] WebElementLengths
        {
            get
            {
                // Web elements sit directly after the front elements, at indices ET to ET +
                // WebElementCount - 1.
                var range = new IndexRange(ET, (int)_sfyWinData.WebElementCount + ET - 1);
                return SequenceExtensions.Slice<double>(LengthOfElementsInWG, range);
            }
        }

        /// <summary>
        /// Mass scaled by the web's share of the face width; a 4 web on a 20 face gives 0.2 × Mass.
        /// </summary>
        public double Weight => WebElementLengths.Sum() / GearParameters.FaceWidth * GearParameters.Mass;

        /// <summary>
        /// Thickness at beginning before webbing starts
        /// </summary>
        public double FrontThickness
        {
            get
            {
                // With no front elements the slice IndexRange(0, -1) is never built.
                if (ET == 0)
                {
                    return 0;
                }
                return SequenceExtensions.Slice<double>(LengthOfElementsInWG, new IndexRange(0, ET - 1))
                    .Sum();
            }
        }

        public double FrontWeight => FrontThickness / GearParameters.FaceWidth * GearParameters.Mass;

        /// <summary>
        /// Counts how many of the two side sections have a nonzero length (tolerance 1e-08), giving
        /// 0, 1 or 2.
        /// </summary>
        public int TotalThickness()
        {
            var count = 0;
            if (System.Math.Abs(FrontLength) > 1e-08)
            {
                count++;
            }
            if (System.Math.Abs(BackLength) > 1e-08)
            {
                count++;
            }
            return count;
        }

        public void ClearCache()
        {
            ((MGV<string, object>)_cache).AT();
        }

        private int X()
        {
            var i = MT;
            double d = FrontLength;
            double d1 = BackLength;
            // When OuterForcesAreConstant is false, all non-web elements go behind the web.
            if (!_sfyWinData.OuterForcesAreConstant)
            {
                return 0;
            }
            // Example: front 9, back 7, MT 8 gives round(9 / 16 × 8) = round(4.5); Math.Round
            // rounds half to even, so the result is 4.
            var num = (int) System.Math.Round(d / (GearParameters.FaceWidth - GearParameters.WebThickness) * i);
            // A nonzero front section never gets zero elements, and a nonzero back section keeps
            // at least one, because a result of 0 or MT is moved by one.
            if (num == 0)
            {
                var flag = System.Math.Abs(d) < 1e-08;
                if (!flag)
                {
                    return num + 1;
                }
            }
            else if (num == i)
            {
                var flag = System.Math.Abs(d1) < 1e-08;
                if (!flag)
                {
                    return num - 1;
                }
            }
            return num;
        }

        private double[] O()
        {
            double[] d = new double[_sfyWinData.NumberOfElements];
            int n = ET;
            var num = MT - n;
            // Quotients for an empty front or back section are computed but never stored, because
            // the branches below check n and num first.
            var num1 = FrontLength / n;
            var num2 = GearParameters.WebThickness / (int)_sfyWinData.WebElementCount;
            var num3 = BackLength / num;

            for (var i = 0; i < _sfyWinData.NumberOfElements; i++)
            {
                if (n != 0 && (i < n))
                {
                    d[i] = num1;
                }
                else if (i >= n &&
                         i < n + (int)_sfyWinData.WebElementCount)
                {
                    d[i] = num2;
                }
                else if (num != 0 &&
                         i >= n + (int)_sfyWinData.WebElementCount)
                {
                    d[i] = num3;
                }
            }
            return d;
        }
    }
}
