using System;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A position on the involute profile of a gear, given as a diameter and read as diameter,
    /// radius, roll angle or roll distance. A position made by RNXT passes every change of its
    /// diameter back to its owner.
    /// </summary>
    public sealed class STM
    {
        private readonly Action<double> setter;
        private double diameter;

        private STM(EYM gear, double diameter, Action<double> setter)
        {
            RIV = gear;
            this.diameter = diameter;
            this.setter = setter;
        }

        /// <summary>
        /// The position at the given diameter.
        /// </summary>
        public static STM EGO(EYM gear, double diameter) => new STM(gear, diameter, null);

        /// <summary>
        /// The position at the given diameter; changing it calls setter with the new diameter.
        /// </summary>
        public static STM RNXT(EYM gear, double diameter, Action<double> setter) => new STM(gear, diameter, setter);

        public EYM RIV { get; }

        public double EEW
        {
            get => diameter;
            set
            {
                diameter = value;
                setter?.Invoke(value);
            }
        }

        public double OXV
        {
            get => EEW / 2;
            set => EEW = 2 * value;
        }

        public double CNXT
        {
            get => RIV.ED(EEW);
            set => EEW = RIV.DD(value);
        }

        public double NSDT
        {
            get => RIV.RD(CNXT);
            set => CNXT = RIV.HD(value);
        }

        [SFL("Diameter", MeasurementType.LengthShort)]
        public double ANXT => EEW;

        [SFL("Radius", MeasurementType.LengthShort)]
        public double FNXT => OXV;

        [SFL("Roll Angle", MeasurementType.Angle)]
        public double XNXT => NSDT;

        [SFL("Roll Distance", MeasurementType.LengthShort)]
        public double INXT => CNXT;
    }
}
