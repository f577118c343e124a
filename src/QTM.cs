/*
 * Holds the inputs for a hardened material: critical stress, fatigue sensitivity to normal stress,
 * Vickers hardness, and the residual stress input method. The setters for the three numbers store
 * the new value and then call MSW; the setter for the method does not call MSW.
 * invalidReportableProperties starts from the base list and passes VUV.AT conditions, taken from
 * ResidualStressInputMethod, together with the properties each condition concerns.
 */
using System;
using System.Collections.Generic;
using CALLEMEX;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Hardened Material Properties")]
    public sealed class QTM : EHV<QTM>
    {
        #region "	FIELDS	"

        [BJV("CriticalStress")]
        double criticalStress;

        [BJV("FatigueSensitivityToNormalStress")]
        double fatigueSensitivityToNormalStress;

        [BJV("Hardness")]
        double hardness;

        [UEV]
        ETM residualStressInputMethod;

        #endregion

        #region "	CONSTRUCTOR	"

        public QTM() { }

        /// <summary>
        /// Writes the fields directly, so values given here skip both the positive-value checks and
        /// MSW.
        /// </summary>
        public QTM(double criticalStress, double fatigueSensitivityToNormalStress, double hardness)
        {
            this.criticalStress = criticalStress;
            this.fatigueSensitivityToNormalStress = fatigueSensitivityToNormalStress;
            this.hardness = hardness;
        }

        #endregion

        #region Properties

        public double CriticalStress
        {
            get
            {
                return criticalStress;
            }
            set
            {
                // Zero and negative values are rejected before the field changes. The message ends
                // with the name read from SCV.MU's QMQG.
                if (value <= 0)
                    throw new System.ArgumentException("Critical Stress must be greater than 0 " + ((GFV)SCV.MU).QMQG.Name);

                criticalStress = value;
                MSW();
            }
        }

        public double FatigueSensitivityToNormalStress
        {
            get
            {
                return fatigueSensitivityToNormalStress;
            }
            set
            {
                // Unlike the other two numeric setters, this one has no range check, so zero and
                // negative values are stored.
                fatigueSensitivityToNormalStress = value;
                MSW();
            }
        }

        public double Hardness
        {
            get
            {
                return this.hardness;
            }
            set
            {
                if (value <= 0)
                    throw new System.ArgumentException("Vickers Hardness must be greater than 0 HV");

                this.hardness = value;
                MSW();
            }
        }

        public ETM ResidualStressInputMethod
        {
            get
            {
                return this.residualStressInputMethod;
            }
            set
            {
                this.residualStressInputMethod = value;
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                IEnumerable<System.Linq.Expressions.Expression<GXL>> Result = base.invalidReportableProperties;
                // CriticalStress and FatigueSensitivityToNormalStress are passed with the
                // condition that the method's HXXT is false.
                Result = VUV.AT(Result, !ResidualStressInputMethod.HXXT, new System.Linq.Expressions.Expression<GXL>[] { () => CriticalStress, () => FatigueSensitivityToNormalStress });
                // Hardness is passed with the condition that PFXT is 0 and NFXT is MackAldener.
                Result = VUV.AT(Result, ResidualStressInputMethod.PFXT == 0 && ResidualStressInputMethod.NFXT == ResidualStressCalculationMethod.MackAldener, new System.Linq.Expressions.Expression<GXL>[] { () => Hardness });
                return Result;
            }
        }
        #endregion

    }
}
