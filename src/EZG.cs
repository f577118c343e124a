/*
 * Supplies the lubricant-dependent factor for the UZG calculation. The factor is the specific load
 * from EG raised to an exponent chosen by lubricant type. QG lists the lubricant types that have
 * their own exponent.
 */
using System;
using System.Collections.Generic;

using CALLEMEX.Materials;

namespace CALLEMEX
{
    public sealed class EZG : UZG
    {
        private readonly ISOLubricantType lubricantType;

        public EZG(ISOLubricantType lubricantType, double surfaceRoughness, double faceWidth, double radiusOfCurvature, double curvatureHelixAngle, double loadHelixAngle, double pressureAngle)
            : base(surfaceRoughness, faceWidth, radiusOfCurvature, curvatureHelixAngle, loadHelixAngle, pressureAngle)
        {
            this.lubricantType = lubricantType;
        }

        /// <summary>
        /// EG never returns less than 150, so with Oil1 at that floor this gives 150^0.0651 ≈
        /// 1.386, and with OilFF1 150^0.1055 ≈ 1.697.
        /// </summary>
        protected override double UG(double tangentialForce) { return Math.Pow(EG(tangentialForce), LubricantExponent); }

        private double LubricantExponent
        {
            get
            {
                switch (lubricantType)
                {
                    case ISOLubricantType.Oil1:
                        return 0.0651;
                    case ISOLubricantType.OilFF1:
                        return 0.1055;
                    // Any other lubricant gets exponent 0, which makes UG return 1 and leaves TG's
                    // value unscaled.
                    default:
                        return 0;
                }
            }

        }

        /// <summary>
        /// Yields exactly the two types that have a nonzero exponent in LubricantExponent.
        /// </summary>
        public static IEnumerable<ISOLubricantType> QG
        {
            get
            {
                yield return ISOLubricantType.Oil1;
                yield return ISOLubricantType.OilFF1;
            }
        }
    }
}
