using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
namespace CALLEMEX
{
    /// <seealso cref="SOU" />
    [Description("Straight Bevel Diff Meshed Gear Design")]
    public sealed class StraightBevelDiffMeshedGear : SOU
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StraightBevelDiffMeshedGear"/> class.
        /// </summary>
        public StraightBevelDiffMeshedGear(StraightBevelDiffGearMeshDesign P, StraightBevelDiffGear TT) : base(P, TT)
        { }

        #region Properties
        #region Override Properties

        /// <summary>
        /// Gets a collection of parameters in Gear Design used by reports.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries come first, followed by this design's three.
                foreach (Expression<GXL> prop in base.invalidReportableProperties)
                    yield return prop;

                yield return (Expression<GXL>)(() => LGFT);
                yield return (Expression<GXL>)(() => YWCT);
                yield return (Expression<GXL>)(() => FVKT);

            }

        }
        #endregion
        #region Bevel Gear Geometry

        /// <summary>
        /// Gets the CalculationVariablesAndRanges Geometry of the bevel gear design.
        /// </summary>
        public new StraightBevelDiffGearSet QTGT => (StraightBevelDiffGearSet)base.QTGT;

        /// <summary>
        /// Gets the WheelCalculatedValues that are calculated during calculation.
        /// </summary>
        public new StraightBevelDiffGearMeshDesign CMUT => (StraightBevelDiffGearMeshDesign)base.CMUT;

        /// <summary>
        /// Gets the user entered values.
        /// </summary>
        public new StraightBevelDiffGear RIV => (StraightBevelDiffGear)base.RIV;

        /// <summary>
        /// The gear's outer pitch diameter d_e.
        /// </summary>
        public double OuterPitchDiameter => RIV.JEL;
        #endregion
        public override double VUL => XLCT;
        #region Calculations


        #region Strength Calculations

        #region Permissable Bending Stress

         
        /// <summary>
        /// Gets the strength factor Q.
        /// </summary>
        [Summary("Strength Factor", "Q", MeasurementType.General)]
        public override double KUL
        {
            get => base.KUL;

        }
        #endregion

        #region Geometry factor J

        /// <summary>
        /// Gets the geometry factor J
        /// </summary>
        [Summary("Geometry Factor J", "J", MeasurementType.General)]
        public override double CUL => base.CUL;

        #endregion

        public double KTKT(ConicalFlanks P)
        {

            // Only the drive flank uses KUL; every other flank uses HYCT.
            double Q = RIV.DRCT(P) == ActiveConicalFlank.Drive ? KUL : HYCT;
            return Q;
        }
        public double CTKT(ConicalFlanks P)
        {
            double Q = KTKT(P);
            // Worked example: with NumberOfPlanetGears = 4 and RIGT = 1 the inner term is (4 - 2) * 1 + 2 = 4, so
            // the divisor is 8 * KIGT. A zero divisor yields infinity or NaN rather than an
            // exception.
            double QC = 61000 * Q * CMUT.ZUTT / (2 * ((QTGT.NumberOfPlanetGears - 2) * QTGT.RIGT + 2) * CMUT.KIGT);
            return QC;
        }

        #region Conical strength factor

        /// <summary>
        /// Eq20 b/3 Klingelnberg unpublished
        /// </summary>
        [Summary("Mean Topland", MeasurementType.Length)]
        public double FTKT
        {
            get
            {
                // Always taken at the mean section on the drive flank. Math.Cos expects KDL in
                // radians.
                double rammV = this.MMKT(Sections.Mean, 1, ActiveConicalFlank.Drive).QOA;
                return 2 * rammV * Math.Cos(QTGT.KDL);
            }
        }

        #endregion

        #endregion

        #region Dimensioning

        #region Single Tooth grid

        /// <summary>
        /// Points along the face of the gear to get a double sided grid (per section)
        /// </summary>
        public override QZP[,] FUL
        {
            get
            {
                QZP[,] grid;
                // The grid is built once and reused until the "SingleToothGrid" entry leaves the
                // cache.
                if (!Cache.TryGetValue("SingleToothGrid", out grid))
                {
                    double[] facePositions = new double[SVCT];
                    // Positions run evenly from 0 to JRV inclusive; with SVCT = 5 they are 0,
                    // 0.25, 0.5, 0.75 and 1 times JRV. SVCT must be at least 2, since 1 gives 0/0
                    // = NaN and 0 gives an empty array.
                    for (int i = 0; i < SVCT; i++) facePositions[i] = (double)i / (SVCT - 1) * JRV;
                    // Callers receive the cached array itself, so changes to its elements show in
                    // later reads.
                    Cache["SingleToothGrid"] = grid = TZKT(facePositions);
                }
                return grid;
            }
        }

        #endregion

        #endregion

        protected override bool LUL(FXL P)
        {
            // Accepts every input.
            return true;
        }
        #endregion
        #endregion
    }
}
