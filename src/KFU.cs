/*
 * Specializes SOU by narrowing its inherited members to MFU, QFU and DFU through casts, tagging
 * two factor properties for reporting, building a cached grid from evenly spaced values, and
 * extending the properties listed as invalid for the report.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Linq.Expressions;

namespace CALLEMEX
{
    [Description("Straight Bevel Meshed Gear Design")]
    public sealed class KFU : SOU 
    {

        #region Construct

        public KFU(MFU P,QFU TT) : base(P,TT)
        {
            
        }

        /// <summary>
        /// The cast means a base value of another type throws InvalidCastException when read.
        /// </summary>
        public DFU QTGT { get {return (DFU)base.QTGT; } }

        public new MFU CMUT { get { return (MFU)base.CMUT; } }

        public new QFU RIV { get { return (QFU)base.RIV; } }
        #endregion

        #region Properties

        #region Calculation Factors
        /// <summary>
        /// Only attaches the reporting attribute; the value is the base one unchanged.
        /// </summary>
        [SFL("Strength Factor", "Q", MeasurementType.Unitless)]
        public override double KUL { get { return base.KUL; } }

        [SFL("Geometry Factor J", "J", MeasurementType.Unitless)]
        public override double CUL { get { return base.CUL; } }
        #endregion

        #region Bending and Contact Stresses

        #region Grids

        #region Single Tooth
        
        public override QZP[,] FUL
        {
            get
            {
                QZP[,] hl;

                // Returns the grid stored on an earlier read, so TZKT runs once per cache entry.
                if (Cache.FT("SingleToothGrid", out hl))
                    return hl;

                // Spaces SVCT points evenly from 0 to JRV inclusive; with SVCT 5 and JRV 2 they
                // are 0, 0.5, 1, 1.5 and 2.
                double[] GUL = new double[SVCT];

                for (int i = 0; i < SVCT; i++)
                    GUL[i] = ((i) / (SVCT-1.0)) * JRV;

                Cache["SingleToothGrid"] = hl = TZKT(GUL);

                return hl;
            }
        } 

        #endregion

        #endregion

        #endregion

        #endregion

        #region Report

        /// <summary>
        /// Yields every base entry first, then adds FVKT and YWCT.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {get{foreach (Expression <GXL> item in base.invalidReportableProperties)
            yield return item; yield return () => FVKT; yield return () => YWCT;}}

        #endregion
    }
}
