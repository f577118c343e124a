/*
 * Holds the modifiable settings of a loaded tooth contact analysis load case, each kept in a
 * private field with a BJV attribute and exposed through a property whose setter stores the value
 * and then calls the inherited MSW. When the linked WHM reports OKXT, five getters ignore their
 * stored values and return fixed ones, and those same five properties are handed to the read-only
 * list. The WHM must be linked through SOXT or ZOXT before those getters run, since the flag is
 * read from it.
 */
namespace CALLEMEX
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Linq.Expressions;
	using CALLEMEX.Gears;

	[Description("LTCA Load Case Modifiable Settings")]
	public sealed class NGM : EHV<NGM>
	{
		[BJV("HertzianContactDeflectionCalculationMethod")]
		private HertzianContactDeflectionCalculationMethod hertzianContactDeflectionCalculationMethod;

		[BJV("ContactInfluenceMethod")]
		private ContactInfluenceMethod contactInfluenceMethod;

		[BJV("IncludeEffectOfChangeInContactPointDueToMicroGeometry")]
		private bool includeEffectOfChangeInContactPointDueToMicroGeometry;

		/// <summary>
		/// Unlike the other fields this one carries no BJV attribute; it is the WHM that
		/// LTCAMethodLowPointContactStiffness reads.
		/// </summary>
		private WHM analysisSettings;

		/// <summary>
		/// Defaults here and below: both factors start at 1, the three flags at true and both
		/// directions at Normal, while the two enum fields above and the micro geometry flag keep
		/// their type defaults.
		/// </summary>
		[BJV("CorrectionFactorForHertzianDeformation")]
		private double correctionFactorForHertzianDeformation = 1d;

		[BJV("IncludeDeflectionFromBending")]
		private bool includeDeflectionFromBending = true;

		[BJV("ApplyApplicationAndDynamicFactorInLTCA")]
		private bool applyApplicationAndDynamicFactorInLTCA = true;

		[BJV("StiffnessScaleFactor")]
		private double stiffnessScaleFactor = 1d;

		[BJV("UseJacobianAdvancedLTCASolver")]
		private bool useJacobianAdvancedLTCASolver = true;

		[BJV("CurvatureDirection")]
		private CurvatureOrShearLengthDirection curvatureDirection = CurvatureOrShearLengthDirection.Normal;

		[BJV("ShearLengthDirection")]
		private CurvatureOrShearLengthDirection shearLengthDirection = CurvatureOrShearLengthDirection.Normal;

		public HertzianContactDeflectionCalculationMethod MCGT
		{
			get
			{
				// While the flag is set the stored method is hidden behind Weber, but the setter
				// still stores new values, so the stored one returns once the flag clears.
				if (LTCAMethodLowPointContactStiffness)
				{
					return HertzianContactDeflectionCalculationMethod.Weber;
				}

				return this.hertzianContactDeflectionCalculationMethod;
			}
			set
			{
				this.hertzianContactDeflectionCalculationMethod = value;
				base.MSW();
			}
		}

		public double NOXT
		{
			get
			{
				return this.correctionFactorForHertzianDeformation;
			}
			set
			{
				this.correctionFactorForHertzianDeformation = value;
				base.MSW();
			}
		}

		[Description("Selects whether the torque used in the tooth contact analysis is multiplied by the application and dynamic factors. The rating methods state that the application and dynamic factor should be applied to the torque before it is used for calculation of the face load factor.")]
		public bool OOXT
		{
			get
			{
				// Forced to false while the flag is set; the stored choice is kept and shown again
				// when the flag clears.
				if (LTCAMethodLowPointContactStiffness)
				{
					return false;
				}

				return this.applyApplicationAndDynamicFactorInLTCA;
			}
			set
			{
				this.applyApplicationAndDynamicFactorInLTCA = value;
				base.MSW();
			}
		}

		public ContactInfluenceMethod ECGT
		{
			get
			{
				if (LTCAMethodLowPointContactStiffness)
				{
					return ContactInfluenceMethod.None;
				}

				return this.contactInfluenceMethod;
			}
			set
			{
				this.contactInfluenceMethod = value;
				base.MSW();
			}
		}

		[Description("Affects Advanced LTCA Only. This setting should be used with care as it significantly slows down the calculation. Takes into account that the contact point position on the profile may change due to the micro geometry from the nominal position defined by the involute geometry. This is a subtle effect which can often be ignored."
			)]
		public bool VOXT
		{
			get
			{
				// True only when both the stored flag and WOL.CT(UVL.AdvancedLTCA) are true; for
				// example a stored true with that call returning false reads as false.
				if (!this.includeEffectOfChangeInContactPointDueToMicroGeometry)
				{
					return false;
				}

				return WOL.CT(UVL.AdvancedLTCA);
			}
			set
			{
				this.includeEffectOfChangeInContactPointDueToMicroGeometry = value;
				base.MSW();
			}
		}

		public bool YVV
		{
			get
			{
				return this.includeDeflectionFromBending;
			}
			set
			{
				this.includeDeflectionFromBending = value;
				base.MSW();
			}
		}

		/// <summary>
		/// Reads OKXT from SOXT, so a null SOXT makes this throw NullReferenceException, and with
		/// it the getters of MCGT, OOXT, ECGT, WOXT and YOXT.
		/// </summary>
		bool LTCAMethodLowPointContactStiffness
		{
			get
			{
				return this.SOXT.OKXT;
			}
		}

		public double WVV
		{
			get
			{
				return this.stiffnessScaleFactor;
			}
			set
			{
				this.stiffnessScaleFactor = value;
				base.MSW();
			}
		}

		public CurvatureOrShearLengthDirection WOXT
		{
			get
			{
				// Both direction getters return ReplicateLdp while the flag is set, regardless of
				// what was stored.
				if (LTCAMethodLowPointContactStiffness)
				{
					return CurvatureOrShearLengthDirection.ReplicateLdp;
				}
				else
				{
					return this.curvatureDirection;
				}
			}
			set
			{
				this.curvatureDirection = value;
				base.MSW();
			}
		}

		public CurvatureOrShearLengthDirection YOXT
		{
			get
			{
				if (LTCAMethodLowPointContactStiffness)
				{
					return CurvatureOrShearLengthDirection.ReplicateLdp;
				}
				else
				{
					return this.shearLengthDirection;
				}
			}
			set
			{
				this.shearLengthDirection = value;
				base.MSW();
			}
		}


		[Description("If this option is selected, an efficient Newton Raphson solver is used in the Loaded Tooth Contact analysis. This is the default option and we would recommend not changing it. In the unlikely event that the calculation fails to solve this option can be unchecked and the analysis rerun. If this option is not selected, a more robust but less efficient solver is used.")]
		public bool BOXT
		{
			get
			{
				return this.useJacobianAdvancedLTCASolver;
			}
			set
			{
				this.useJacobianAdvancedLTCASolver = value;
				base.MSW();
			}
		}

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				// Passes the flag together with exactly the five properties whose getters the flag
				// overrides.
				return VUV.AT<Expression<GXL>>(base.readOnlyProperties, LTCAMethodLowPointContactStiffness,
					() => this.MCGT,
					() => this.ECGT,
					() => this.OOXT,
					() => this.WOXT,
					() => this.YOXT
					);
			}
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var item in base.invalidReportableProperties)
				{
					yield return item;
				}


				// The two directions are reported only for methods other than Weber and
				// SimplifiedWeber; as MCGT reads Weber while the flag is set, they are never
				// reported in that case.
				if (this.MCGT != HertzianContactDeflectionCalculationMethod.Weber && this.MCGT != HertzianContactDeflectionCalculationMethod.SimplifiedWeber)
				{
					yield return () => this.WOXT;
					yield return () => this.YOXT;
				}
			}
		}

		/// <summary>
		/// Links the WHM by plain assignment, skipping both SSO.P and the MSW call that the SOXT
		/// setter passes along.
		/// </summary>
		public void ZOXT(WHM value)
		{
			this.analysisSettings = value;
		}


		public WHM SOXT
		{
			get
			{
				return this.analysisSettings;
			}
			set
			{
				// Instead of assigning directly, hands SSO.P the new value, this field by
				// reference and MSW wrapped as an EventHandler.
				SSO.P<WHM>(value, ref this.analysisSettings, new EventHandler(base.MSW));
			}
		}
	}
}
