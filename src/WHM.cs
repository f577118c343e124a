/*
 * Holds load distribution settings, each persisted under a BJV key, plus a nested NGM of default
 * load case settings whose OOXT starts at PLG.LYY.ZEUT. Every public setter calls MSW. While OKXT
 * is on, IKXT and PKXT report fixed values and are listed among readOnlyProperties. Their stored
 * values are kept for when the flag is turned off.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;


using CALLEMEX.Gears;

namespace CALLEMEX
{
    [Description("Ltca Settings")]
    public sealed class WHM : EHV<WHM>
    {
        [BJV("CalculateComplianceInTransversePlane")]
        bool calculateComplianceInTransversePlane;
        [BJV("FlankUtilizationLoadCutoffParameter")]
        double flankUtilizationLoadCutoffParameter;
        [BJV("ReplicateLDPResults")]
        bool replicateLDPResults;
        [UEV]
        NGM defaultLoadCaseModifiableSettings;
        [BJV("RemovalOfLocalDisplacementsFromBendingStiffnessMethod")]
        RemovalOfLocalDisplacementsFromBendingStiffnessMethod removalOfLocalDisplacementsFromBendingStiffnessMethod = RemovalOfLocalDisplacementsFromBendingStiffnessMethod.ComplianceMinusComplianceWithGroundedCentreLine;
        [BJV("IncludeExtendedTipContactInLTCA")]
        bool includeExtendedTipContactInLTCA = true;
        public WHM()
        {
            NGM b;
            b = new NGM();
            b.OOXT = PLG.LYY.ZEUT;
            // Assigning through the private setter also sets the nested object's SOXT back to this
            // instance.
            VKXT = b;
        }

        /// <summary>
        /// RefreshProperties.All asks a property grid to re-read every property after this one
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public bool AKXT
        {
            get
            {
                return includeExtendedTipContactInLTCA;
            }
            set
            {
                includeExtendedTipContactInLTCA = value;
                MSW();
            }
        }

        public RemovalOfLocalDisplacementsFromBendingStiffnessMethod IKXT
        {
            get
            {
                // The stored method is returned only while OKXT is off; a value set while it is on
                // is kept and appears once OKXT is turned off.
                if (OKXT)
                {
                    return RemovalOfLocalDisplacementsFromBendingStiffnessMethod.ComplianceMinusComplianceWithGroundedCentreLine;
                }
                return removalOfLocalDisplacementsFromBendingStiffnessMethod;
            }
            set
            {
                removalOfLocalDisplacementsFromBendingStiffnessMethod = value;
                MSW();
            }
        }

        public bool PKXT
        {
            get
            {
                // Likewise, true is reported while OKXT is on, whatever the stored flag holds.
                if (OKXT)
                {
                    return true;
                }
                return calculateComplianceInTransversePlane;
            }
            set
            {
                calculateComplianceInTransversePlane = value;
                MSW();
            }
        }

        [Description("This parameter is the percentage of maximum force per unit length which used to calculate utilization of the potential contact area. Contact points with a calculated force per unit length less than or equal to the Face Utilization Load Cutoff Parameter multiplied by the maximum force per unit length are considered not in contact. Not used in the load distribution calculation. Used in the post calculation to calculate utilization of the of potential contact area.")]
        public double NKXT
        {
            get
            {
                return flankUtilizationLoadCutoffParameter;
            }
            set
            {
                flankUtilizationLoadCutoffParameter = value;
                MSW();
            }
        }

        public bool OKXT
        {
            get
            {
                return replicateLDPResults;
            }
            set
            {
                replicateLDPResults = value;
                MSW();
            }
        }

        [ExpandableProperty("Load Case Modifiable Settings")]
        [BJV("DefaultLtcaLoadCaseModifiableSettings")]
        public NGM VKXT
        {
            get
            {
                return defaultLoadCaseModifiableSettings;
            }
            private set
            {
                SSO.P(value, ref defaultLoadCaseModifiableSettings, MSW);
                // SOXT is set after SSO.P, on whatever object the field then holds.
                defaultLoadCaseModifiableSettings.SOXT = this;
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // IKXT and PKXT are passed to VUV.AT with OKXT as the condition, matching the two
                // getters that OKXT overrides.
                return VUV.AT(base.readOnlyProperties, OKXT, new Expression<GXL>[]
                {
                    () => IKXT,
                    () => PKXT
                });
            }
        }
    }
}
