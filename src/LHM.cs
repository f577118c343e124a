/*
 * Profile whose fraction NT is 10 raised to a quadratic in P, with the coefficient pair chosen by
 * heat treatment type; OT maps it back through BT.
 */
using System;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public sealed class LHM : VHM
    {
        double firstCoefficient;
        double secondCoefficient;

        public LHM(double P, double TT, double GT, HeatTreatmentType DT)
            : base(P, TT, GT)
        {
            // Any other heat treatment type throws the exception built by JMV.EG.
            switch (DT)
            {
                case HeatTreatmentType.Carburizing:
                    firstCoefficient = -0.0381;
                    secondCoefficient = -0.2662;
                    break;
                case HeatTreatmentType.Nitriding:
                    firstCoefficient = 0.223;
                    secondCoefficient = -1.0023;
                    break;
                case HeatTreatmentType.InductionOrFlame:
                    firstCoefficient = 0.1737;
                    secondCoefficient = -0.4218;
                    break;
                default:
                    throw JMV.EG(DT);
            }
        }

        public override double NT(double P)
        {
            // At P = 0 the exponent is zero, so NT returns 1 and OT gives the surface value; for
            // carburizing at P = 1 the exponent is -0.3043, giving about 0.496.
            double a = (firstCoefficient + secondCoefficient * P) * P;
            return Math.Pow(10, a);
        }

        public override double OT(double P)
        {
            return BT(P);
        }
    }
}
