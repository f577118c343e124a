/*
 * Profile whose fraction NT is an exponential in depth, with outerDecay fitted so that BT at P = 1
 * returns the constructor's DT argument, the value at case depth WT.
 */
using System;

namespace CALLEMEX
{
    public sealed class HTM : VHM
    {
        double offset;
        double outerDecay;
        double innerDecay;
        public HTM(double P, double TT, double GT, double DT)
            : base(P, TT, GT)
        {
            offset = 0;
            double b = VT;
            outerDecay = -System.Math.Log((DT - LT) / (b - LT)) / KWP.RT(WT - offset);
            innerDecay = -System.Math.Log((VT - LT) / (b - LT)) / KWP.RT(offset);
        }

        public override double NT(double P)
        {
            double e = P * WT;
            // With offset fixed at zero, innerDecay applies only when P * WT is negative.
            double c = (e < offset) ? innerDecay : outerDecay;
            double exponent = -c * KWP.RT(e - offset);
            return Math.Pow(Math.E, exponent);
        }

        public override double OT(double P)
        {
            return BT(P);
        }
    }
}
