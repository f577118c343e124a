/*
 * Holds analysis settings: a positive rotation count for the Findley calculation, 72 by default,
 * and a case hardening properties object. Both are persisted under BJV keys. Changing the count
 * calls MSW, and so does HandleSubPropertyChanged, the handler passed along with the case
 * hardening object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Tiff Analysis Settings")]
    public sealed class SHM : EHV<SHM>
    {
        ETM caseHardeningProperties;
        [BJV("NumberOfRotationsForFindley")]
        int numberOfRotationsForFindley = 72;

        public SHM()
        {
            // Assigning through the private setter lets SSO.P receive HandleSubPropertyChanged for
            // the new object.
            BKXT = new ETM();
        }

        [RefreshProperties(RefreshProperties.All)]
        public int YKXT
        {
            get
            {
                return numberOfRotationsForFindley;
            }
            set
            {
                // Zero or negative values throw before the field changes, so the stored count is
                // left as it was and MSW is not called.
                if(value <= 0)
                {
                    throw new ArgumentException("Number of Rotations for Findley must be greater than 0.");
                }
                numberOfRotationsForFindley = value;
                MSW();
            }
        }

        [BJV("CaseHardeningPropertiesForFEAnalysis")]
        public ETM BKXT
        {
            get
            {
                return caseHardeningProperties;
            }
            private set
            {
                SSO.P(value, ref caseHardeningProperties, HandleSubPropertyChanged);
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // YKXT is passed along with the condition !BKXT.HXXT.
                return VUV.AT(base.invalidReportableProperties, !BKXT.HXXT, new Expression<GXL>[]
                {
                    () => YKXT
                });
            }
        }

        void HandleSubPropertyChanged(object P, EventArgs TT)
        {
            MSW();
        }
    }
}
