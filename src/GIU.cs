using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using static CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType;
using CALLEMEX.Utility.Property;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;


namespace CALLEMEX
{
    [Description("Face Gear Mesh Design")]
    public sealed class GIU : CCU
    {

        internal GIU(EIU P, EIU TT, int GT = -1, int DT = -1) : base(P, TT, GT, DT) { }

        public GIU(TIU P) : base(P) { }

        [Browsable(false)]
        [NamedObjectList("Face Gears", Interleave = true)]
        public IReadOnlyList<EIU> NTGT => base.NTGT.Cast<EIU>().ToList();

        [Browsable(false)]
        [ExpandableProperty("Face Gear Set")]
        public new TIU QTGT => (TIU)base.QTGT;

        /// <summary>
        /// The ITGT member is preferred when it is a JIU; otherwise PTGT is cast, which throws if
        /// it is not a JIU either.
        /// </summary>
        public JIU GAGT => ITGT as JIU ?? (JIU)PTGT;
        public RIU DAGT => ITGT as RIU ?? (RIU)PTGT;
        /// <summary>
        /// The cast to double avoids integer division, so a count of 40 against 20 gives 2.0 and 15
        /// against 20 gives 0.75 rather than 0.
        /// </summary>
        public override double WGL(JCU P) => (double)P.SYO / base.OTGT(P).SYO;

        [SFL("Working Normal Pressure Angle", PressureAngle)]
        public double UDUT => DAGT.QZKT;

        /// <exclude>
        [SFL("Offset", MeasurementType = Length)]
        public double LJL => 0;

        //useful for setting to use offset. Creating a signed version
        public double YJL => (QTGT.OWKT==Hand.Right) ? LJL : -LJL;

        //3/7/17 - distance from pinion hub to middle of contact path that we're utilizing
        public double DYKT(bool P, bool TT) //So hub faces are P true, opposite hub faces are P false
        {
            // Starts from WYRT and steps back half of FT, so WYRT 30 with FT 10 gives 25.
            double tempDistance = GAGT.WYRT - System.Math.PI / 2;
            // A second WYRT is added only when OT holds for DAGT and the two flags differ, for
            // example a hub face against an opposite-hub face.
            if (XBP.OT(DAGT.SYO) && P != TT)
            {
                tempDistance += GAGT.WYRT;
            }
            return tempDistance;
        }

        //5/16/17 - These are used to calculate transverse/normal pressure angles for another transient loaded TCA run
        //I don't use the _normal_ versions, I'll need to use transverse versions
        //https://khkgears.net/new/straight_bevel_gear_data/straight_bevel_gear_geometry_basic_gears.html
        /// <summary>
        /// The calculation is slightly different from KHK's because we allow not only for the RGG to be offset so that the axes don't meet,
        /// but also VJG to be nonzero. 
        /// </summary>
        public double UYKT
        {
            get
            {

                double tempNumerator = System.Math.Sin(MYKT);
                double tempDenominator = System.Math.Tan(((EIU)PTGT).GQL);

                // With MYKT at 0 the numerator is 0, so the result is 0 unless GQL is 0, where 0/0
                // gives NaN.
                return System.Math.Atan(tempNumerator / tempDenominator);
            }
        }
        public double MYKT
        {
            get
            {
                //KHK Expression: beta_fg (Transverse pressure angle at mean? point on face gear) = ASIN(2 * offset / ( DP1 + D2 * COS(gammaf) / COS(beta_p2) ))
                //Their variables:  beta_fg = ws=wg transverse pressure angle at the face gear mesh point, offset = a some offset value, DP1 = pinion pitch diameter, D2= DP2 face gear pitch diameter, gammaf = rf normal pressure angle on the pinion, beta_p2 = yf = beta_p_n transverse pressure angle on the pinion side.
                double tempAsin = System.Math.Asin(2 * LJL / (((EIU)PTGT).ZDL + ((EIU)ITGT).ZDL * System.Math.Cos(((EIU)PTGT).GQL) / System.Math.Cos(((EIU)ITGT).GQL)));

                // Asin returns NaN when its argument leaves [-1, 1], which happens if twice the
                // offset exceeds the denominator. With LJL at 0 the result is 0.
                return tempAsin;
            }
        }

        public EIU OTGT(EIU P) => (EIU)base.OTGT(P);

    }

    public sealed class DIU : LKU
    {
        public DIU() { }
    }
}
