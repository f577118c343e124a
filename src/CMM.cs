/*
 * Base for gear accuracy graders. It keeps the JMM gear passed to the constructor, an optional
 * face-width override and a flag, and gives subclasses scaled inputs: XU, AU and PU are gear
 * values times 1000. Derived graders supply KT, CT, FT, XT and the label AT from those inputs and
 * the grades in NU. OU and VU convert between a grade number and its tolerance multiplier.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description( "Cylindrical Accuracy Grader" )]
    public abstract class CMM
    {
        private JMM gear;
        private bool flag;

        [PropertyDescription( "Single Pitch Deviation", "f<sub>pt</sub>", MeasurementType.Length )]
        public abstract double KT { get; }

        public abstract double CT { get; }
        public abstract double FT { get; }
        public abstract double XT { get; }
        protected abstract string AT { get; }

        private double faceWidth = double.NaN;

        protected CMM(JMM P)
        {
            FU = P;
        }

        protected CMM(JMM P, double TT) : this(P)
        {
            IU = TT;
        }

        protected JMM FU
        {
            get { return gear; }
            private set { gear = value; }
        }

        protected double XU
        {
            get { return FU.UBO*1000; }
        }

        protected double AU
        {
            get { return Math.Abs( CGM.RT(FU) )*1000; }
        }

        /// <summary>
        /// NaN in faceWidth means there is no override, so the gear's JRV is used; assigning NaN
        /// brings that fallback back.
        /// </summary>
        public double IU
        {
            get { return double.IsNaN( faceWidth ) ? FU.JRV : faceWidth; }
            set { faceWidth = value; }
        }

        protected double PU
        {
            get { return IU*1000; }
        }

        [ExpandableProperty( "Accuracy Grades", Promotable = true )]
        public FMM NU
        {
            get { return FU.QRV; }
        }

        /// <summary>
        /// Multiplier for grade P, which grows by √2 per grade: OU(5) = 1, OU(7) = 2 and OU(3) =
        /// 0.5.
        /// </summary>
        public static double OU(int P)
        {
            return Math.Pow( 2, 0.5*(P - 5) );
        }

        /// <summary>
        /// Inverse of OU. 2.885390082·ln r equals 2·log2 r, so the result is the smallest grade g
        /// with OU(g) ≥ P/TT, clamped to 3..12. A ratio of 1.5 gives 6.17, which rounds up to 7.
        /// Ratios below OU(0) ≈ 0.177 return 0.
        /// </summary>
        public static int VU(double P, double TT)
        {
            double ratio = P/TT;
            if (ratio < OU(0))
            {
                return 0;
            }
            double grade = 2.885390082*Math.Log(ratio) + 5;
            return Math.Max(3, Math.Min(12, (int)Math.Ceiling(grade)));
        }

        // Profile form deviation f_fα for rating; a grader without its own formula takes the given value.
        public virtual double PG => NU.AHMT;

        public string LU
        {
            get { return AT; }
        }

        public bool WU
        {
            get { return flag; }
            set { flag = value; }
        }
    }
}
