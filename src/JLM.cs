using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A surface swept by a plane curve along Z from 0 to the length, turning by the twist angle
    // on the way, as a helical tooth flank does.
    public class JLM : COM
    {
        public JLM(CEN curve, double length, double twist)
        {
            Curve = curve;
            Length = length;
            Twist = twist;
        }

        public CEN Curve { get; }

        public double Length { get; }

        public double Twist { get; }

        // The curve at the far end, Z = length.
        public List<QZP> UXIT()
        {
            double c = Math.Cos(Twist), s = Math.Sin(Twist);
            return Curve.Select(p => new QZP(p.QOA * c - p.ROA * s, p.QOA * s + p.ROA * c, Length)).ToList();
        }

        // The curve at the near end, Z = 0.
        public List<QZP> DXIT() => Curve.Select(p => p.WOIT()).ToList();
    }
}
