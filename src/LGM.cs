/*
 * Holds the scuffing inputs for a cylindrical gear rating: two temperature method choices, flash-
 * and integral-method test gear values, user scuffing temperatures, contact times and temperatures
 * at medium and high velocity, friction method choices and a mean coefficient of friction. Each
 * setter stores its backing field and then calls the base MSW. The offered friction methods come
 * from a copy of the shared PLG.LYY.AJUT list, filtered by IVXT; RDUT is read against that list,
 * and CVXT wraps both for selection. invalidReportableProperties builds its sequence of property
 * expressions from the base list, two WOL.CT checks, the shared rating method PLG.LYY.MJUT and
 * this object's own method choices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[System.ComponentModel.Description( "Scuffing" )]
	public sealed class LGM : EHV<LGM>
	{
		/// <summary>
		/// Its type is the AGMA temperature method enum. invalidReportableProperties reads it in
		/// the ISO branch and yields it in the AGMA branch.
		/// </summary>
		public CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA HVXT
		{
			get
			{
				return this.scuffingTemperatureMethod;
			}

			set
			{
				this.scuffingTemperatureMethod = value;
				base.MSW();
			}
		}

		/// <summary>
		/// Its type is the ISO temperature method enum. invalidReportableProperties reads it in the
		/// AGMA branch and yields it in the ISO branch.
		/// </summary>
		public CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO TVXT
		{
			get
			{
				return this.scuffingTemperatureMethodISO;
			}

			set
			{
				this.scuffingTemperatureMethodISO = value;
				base.MSW();
			}
		}

		/// <summary>
		/// Like the other plain double and bool setters, this one calls MSW on every assignment,
		/// even when the value is unchanged. The RDUT, AVXT and IVXT setters call it only on a real
		/// change.
		/// </summary>
		[System.ComponentModel.Description( "Scuffing - Flash Temperature Method" )]
		public double GVXT
		{
			get
			{
				return this.maxFlashTemperatureTestGears;
			}

			set
			{
				this.maxFlashTemperatureTestGears = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "Scuffing - Flash Temperature Method" )]
		public double DVXT
		{
			get
			{
				return this.toothTemperatureTestGears;
			}

			set
			{
				this.toothTemperatureTestGears = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "Scuffing - Flash Temperature Method" )]
		public double LDUT
		{
			get
			{
				return this.userInputScuffingTemperature;
			}

			set
			{
				this.userInputScuffingTemperature = value;
				base.MSW();
			}
		}

		/// <summary>
		/// Has no Description attribute, unlike its flash-method neighbours; it is backed by
		/// userInputScuffingTemperatureSC, which defaults to 500.0.
		/// </summary>
		public double SGMT
		{
			get
			{
				return this.userInputScuffingTemperatureSC;
			}

			set
			{
				this.userInputScuffingTemperatureSC = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "This option only relates to the Integral Temperature Method, the Flash Temperature Method will always use estimated oil test results" )]
		public bool UVXT
		{
			get
			{
				return this.estimateOilTestResults;
			}

			set
			{
				this.estimateOilTestResults = value;
				base.MSW();
			}
		}

		public double HDMT
		{
			get
			{
				return this.userInputScuffingTemperatureIntegralSC;
			}

			set
			{
				this.userInputScuffingTemperatureIntegralSC = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "This property will only affect the Integral Temperature Method results" )]
		public double MVXT
		{
			get
			{
				return this.contactTimeAtMediumVelocity;
			}

			set
			{
				this.contactTimeAtMediumVelocity = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "This property will only affect the Integral Temperature Method results" )]
		public double EVXT
		{
			get
			{
				return this.contactTimeAtHighVelocity;
			}

			set
			{
				this.contactTimeAtHighVelocity = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "This property will only affect the Integral Temperature Method results" )]
		public double JVXT
		{
			get
			{
				return this.scuffingTemperatureAtMediumVelocity;
			}

			set
			{
				this.scuffingTemperatureAtMediumVelocity = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "This property will only affect the Integral Temperature Method results" )]
		public double QVXT
		{
			get
			{
				return this.scuffingTemperatureAtHighVelocity;
			}

			set
			{
				this.scuffingTemperatureAtHighVelocity = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "Scuffing - Integral Temperature Method" )]
		public double RVXT
		{
			get
			{
				return this.toothTemperatureTestGearsIntegral;
			}

			set
			{
				this.toothTemperatureTestGearsIntegral = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "Scuffing - Integral Temperature Method" )]
		public double KVXT
		{
			get
			{
				return this.maxFlashTemperatureTestGearsIntegral;
			}

			set
			{
				this.maxFlashTemperatureTestGearsIntegral = value;
				base.MSW();
			}
		}

		[System.ComponentModel.Description( "Scuffing - Integral Temperature Method" )]
		public double PUMT
		{
			get
			{
				return this.userInputScuffingTemperatureIntegral;
			}

			set
			{
				this.userInputScuffingTemperatureIntegral = value;
				base.MSW();
			}
		}

		/// <summary>
		/// A new wrapper is built on every read from the current RDUT and FVXT, so the offered list
		/// follows IVXT. Changes made to a wrapper after it is read reach this object only when the
		/// wrapper is assigned back.
		/// </summary>
		public EnumWithSelectedValue<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods> CVXT
		{
			get
			{
				return new EnumWithSelectedValue<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods>( this.RDUT, this.FVXT );
			}

			set
			{
				// Assigning goes through RDUT, so a selection equal to the stored method neither
				// writes the field nor calls MSW.
				RDUT = value.SelectedItem;
			}
		}

		public List<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods> FVXT
		{
			get
			{
				// Friction methods on offer. With the estimated bulk tooth temperature on (IVXT),
				// Variable is removed, so the choices depend on IVXT. A copy: the settings' list is
				// the whole program's.
				List<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods> result = new List<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods>( PLG.LYY.AJUT );
				if( this.IVXT )
				{
					result.Remove( CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable );
				}
				return result;
			}
		}

		public CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods RDUT
		{
			get
			{
				// Turning IVXT on can leave a stored Variable method outside FVXT. The getter then
				// takes the calculated constant, the friction worked out as Variable's is, where it
				// is offered (else the first offered method), and keeps the stored choice.
				List<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods> offered = this.FVXT;
				// Example: with IVXT on and the stored method Variable, FVXT lacks Variable, so
				// this check fails and the getter returns CalculatedConstant if AJUT holds it.
				if( !offered.Contains( this.coefficientOfFrictionMethod ) )
				{
					// If AJUT holds nothing, or only Variable while IVXT is on, offered is empty
					// and offered[0] throws ArgumentOutOfRangeException.
					return offered.Contains( CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.CalculatedConstant )
						? CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.CalculatedConstant : offered[0];
				}
				return this.coefficientOfFrictionMethod;
			}

			set
			{
				// The compare is against the stored field, not the getter's result. So setting
				// CalculatedConstant while Variable is stored and hidden still writes the field
				// and calls MSW, even though the getter already showed CalculatedConstant.
				if( this.coefficientOfFrictionMethod != value )
				{
					this.coefficientOfFrictionMethod = value;
					base.MSW();
				}
			}
		}

		/// <summary>
		/// Unlike CVXT, the wrapper is built from the selected value alone. No filtered list is
		/// passed, so no choices are removed here.
		/// </summary>
		public EnumWithSelectedValue<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethodsForContactChart> XVXT
		{
			get
			{
				return new EnumWithSelectedValue<CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethodsForContactChart>( this.AVXT );
			}

			set
			{
				AVXT = value.SelectedItem;
			}
		}

		public CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethodsForContactChart AVXT
		{
			get
			{
				return this.coefficientOfFrictionMethodForContactChart;
			}

			set
			{
				if( this.coefficientOfFrictionMethodForContactChart != value )
				{
					this.coefficientOfFrictionMethodForContactChart = value;
					base.MSW();
				}
			}
		}

		[System.ComponentModel.Description( "Use Estimated Bulk Tooth Temperature?" )]
		public bool IVXT
		{
			get
			{
				return this.useEstimatedToothTemperature;
			}

			set
			{
				// MSW runs only on a real change. Flipping this flag also changes what FVXT offers
				// and what RDUT returns, without writing coefficientOfFrictionMethod.
				if( this.useEstimatedToothTemperature != value )
				{
					this.useEstimatedToothTemperature = value;
					base.MSW();
				}
			}
		}

		/// <summary>
		/// The SFL attribute repeats RJE's label and gives the value as a
		/// DataFractionNotIncludingAir measurement. The Description text matches QJE.
		/// </summary>
		[System.ComponentModel.Description( "Scuffing - Flash Temperature Method. This is the coefficient of friction, as required by the flash temperature method, just before the transition at incipient scuffing. A default value of 0.5 is used as a conservative estimate as suggested in ISO/TR 13989-1:2000 Section 4.3. According to ISO/TR 13989-1:2000 accurate coefficient of friction is between 0.25 and 0.35, dependent on the lubricant." )]
		[SFL( "Mean Coefficient Of Friction - Flash Temperature Method", "&mu;<sub>m</sub>", MeasurementType.DataFractionNotIncludingAir )]
		public double QDUT
		{
			get
			{
				return this.userSpecifiedMeanCoefficientOfFriction;
			}

			set
			{
				this.userSpecifiedMeanCoefficientOfFriction = value;
				base.MSW();
			}
		}

		/// <summary>
		/// Each backing field carries a BJV attribute whose string is its own name in PascalCase.
		/// Fields with no initializer, here the contact times, velocity temperatures and
		/// contact-chart friction method, start at the type's default.
		/// </summary>
		[BJV( "ContactTimeAtMediumVelocity" )]
		private double contactTimeAtMediumVelocity;

		[BJV( "ContactTimeAtHighVelocity" )]
		private double contactTimeAtHighVelocity;

		[BJV( "ScuffingTemperatureAtMediumVelocity" )]
		private double scuffingTemperatureAtMediumVelocity;

		[BJV( "ScuffingTemperatureAtHighVelocity" )]
		private double scuffingTemperatureAtHighVelocity;

		[BJV( "CoefficientOfFrictionMethodForContactChart" )]
		private CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethodsForContactChart coefficientOfFrictionMethodForContactChart;

		/// <summary>
		/// Defaults to FromLubricantViscosity. Under ISO rating, invalidReportableProperties then
		/// yields GVXT, DVXT and LDUT.
		/// </summary>
		[BJV( "ScuffingTemperatureMethod" )]
		private CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA scuffingTemperatureMethod =
			CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA.FromLubricantViscosity;

		/// <summary>
		/// Defaults to UserInputLoadStage, the longest case under AGMA rating in
		/// invalidReportableProperties: thirteen properties besides HVXT.
		/// </summary>
		[BJV( "ScuffingTemperatureMethodISO" )]
		private CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO scuffingTemperatureMethodISO =
			CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO.UserInputLoadStage;

		/// <summary>
		/// The flash-method test gear defaults, 20.0 and 100.0, match the integral-method pair
		/// further down.
		/// </summary>
		[BJV( "MaxFlashTemperatureTestGears" )]
		private double maxFlashTemperatureTestGears = 20.0;

		[BJV( "ToothTemperatureTestGears" )]
		private double toothTemperatureTestGears = 100.0;

		[BJV( "UserInputScuffingTemperature" )]
		private double userInputScuffingTemperature = 500.0;

		[BJV( "UserInputScuffingTemperatureSC" )]
		private double userInputScuffingTemperatureSC = 500.0;

		[BJV( "EstimateOilTestResults" )]
		private bool estimateOilTestResults = true;

		[BJV( "UserInputScuffingTemperatureIntegralSC" )]
		private double userInputScuffingTemperatureIntegralSC = 500.0;

		[BJV( "ToothTemperatureTestGearsIntegral" )]
		private double toothTemperatureTestGearsIntegral = 100.0;

		[BJV( "MaxFlashTemperatureTestGearsIntegral" )]
		private double maxFlashTemperatureTestGearsIntegral = 20.0;

		/// <summary>
		/// This integral-method user temperature defaults to 100.0. The three other user scuffing
		/// temperatures default to 500.0.
		/// </summary>
		[BJV( "UserInputScuffingTemperatureIntegral" )]
		private double userInputScuffingTemperatureIntegral = 100.0;

		[BJV( "UseEstimatedToothTemperature" )]
		private bool useEstimatedToothTemperature = true;

		/// <summary>
		/// Starts as Variable, which FVXT offers only while IVXT is off. IVXT also defaults to
		/// true, so the RDUT getter gives the calculated constant in its place.
		/// </summary>
		[BJV( "CoefficientOfFrictionMethod" )]
		private CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods coefficientOfFrictionMethod =
			CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable;

		/// <summary>
		/// Same text as the Description attribute on QDUT.
		/// </summary>
		public const string QJE =
			"Scuffing - Flash Temperature Method. This is the coefficient of friction, as required by the flash temperature method, just before the transition at incipient scuffing. A default value of 0.5 is used as a conservative estimate as suggested in ISO/TR 13989-1:2000 Section 4.3. According to ISO/TR 13989-1:2000 accurate coefficient of friction is between 0.25 and 0.35, dependent on the lubricant.";

		/// <summary>
		/// Same text as the first argument of QDUT's SFL attribute.
		/// </summary>
		public const string RJE = "Mean Coefficient Of Friction - Flash Temperature Method";

		/// <summary>
		/// Takes the shared PLG.LYY.ZJUT value when this object is constructed. A later change to
		/// ZJUT does not reach existing instances.
		/// </summary>
		[BJV( "UserSpecifiedMeanCoefficientOfFriction" )]
		private double userSpecifiedMeanCoefficientOfFriction = PLG.LYY.ZJUT;

		/// <summary>
		/// Built lazily as an iterator, so each enumeration reads the settings and method choices
		/// as they stand at that moment. The same property can appear more than once, for example
		/// GVXT from scuffingInputProperties and again from a method branch.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// The base class's entries come first, unchanged, before any scuffing-specific
				// ones.
				foreach( Expression<GXL> invalidReportableProperty in base.invalidReportableProperties )
				{
					yield return invalidReportableProperty;
				}
				// The scuffing input group is added only when both WOL.CT checks, for
				// ScuffingRating and CylindricalGearRating, are false.
				if( !WOL.CT( UVL.ScuffingRating ) && !WOL.CT( UVL.CylindricalGearRating ) )
				{
					foreach( Expression<GXL> scuffingInputProperty in this.scuffingInputProperties )
					{
						yield return scuffingInputProperty;
					}
				}
				// Under ISO rating, the ISO method TVXT and the integral and SC inputs are always
				// yielded. Which flash-method inputs follow depends on the AGMA method HVXT.
				if( PLG.LYY.MJUT == CALLEMEX.Materials.CylindricalGearRatingMethods.ISO )
				{
					yield return (Expression<GXL>)( () => (object)TVXT );
					yield return (Expression<GXL>)( () => (object)SGMT );
					yield return (Expression<GXL>)( () => (object)HDMT );
					yield return (Expression<GXL>)( () => (object)QVXT );
					yield return (Expression<GXL>)( () => (object)JVXT );
					yield return (Expression<GXL>)( () => (object)EVXT );
					yield return (Expression<GXL>)( () => (object)MVXT );
					yield return (Expression<GXL>)( () => (object)UVXT );
					yield return (Expression<GXL>)( () => (object)KVXT );
					yield return (Expression<GXL>)( () => (object)RVXT );
					yield return (Expression<GXL>)( () => (object)PUMT );
					// An HVXT value with no case yields nothing more here. Example: FromTestGears
					// adds only LDUT.
					switch( this.HVXT )
					{
						case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA.UserInput:
							yield return (Expression<GXL>)( () => (object)GVXT );
							yield return (Expression<GXL>)( () => (object)DVXT );
							break;
						case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA.FromTestGears:
							yield return (Expression<GXL>)( () => (object)LDUT );
							break;
						case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsAGMA.FromLubricantViscosity:
							yield return (Expression<GXL>)( () => (object)GVXT );
							yield return (Expression<GXL>)( () => (object)DVXT );
							yield return (Expression<GXL>)( () => (object)LDUT );
							break;
					}
				}
				else
				{
					// Only the four AGMA rating methods yield anything in this branch. Any other
					// rating method skips straight to the friction check below.
					switch( PLG.LYY.MJUT )
					{
						case CALLEMEX.Materials.CylindricalGearRatingMethods.AGMA2001:
						case CALLEMEX.Materials.CylindricalGearRatingMethods.AGMA2003:
						case CALLEMEX.Materials.CylindricalGearRatingMethods.AGMA2005:
						case CALLEMEX.Materials.CylindricalGearRatingMethods.AGMA2006:
							yield return (Expression<GXL>)( () => (object)HVXT );
							// Trace: AGMA2001 with TVXT UserInputSC and UVXT false yields HVXT,
							// GVXT, DVXT, LDUT, KVXT, RVXT and PUMT. QDUT follows below unless
							// RDUT is Variable.
							switch( this.TVXT )
							{
								case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO.UserInput:
									yield return (Expression<GXL>)( () => (object)GVXT );
									yield return (Expression<GXL>)( () => (object)DVXT );
									yield return (Expression<GXL>)( () => (object)SGMT );
									yield return (Expression<GXL>)( () => (object)HDMT );
									yield return (Expression<GXL>)( () => (object)QVXT );
									yield return (Expression<GXL>)( () => (object)JVXT );
									yield return (Expression<GXL>)( () => (object)EVXT );
									yield return (Expression<GXL>)( () => (object)MVXT );
									yield return (Expression<GXL>)( () => (object)UVXT );
									yield return (Expression<GXL>)( () => (object)KVXT );
									yield return (Expression<GXL>)( () => (object)RVXT );
									break;
								case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO.FromTestGears:
									yield return (Expression<GXL>)( () => (object)LDUT );
									yield return (Expression<GXL>)( () => (object)SGMT );
									yield return (Expression<GXL>)( () => (object)PUMT );
									yield return (Expression<GXL>)( () => (object)HDMT );
									yield return (Expression<GXL>)( () => (object)QVXT );
									yield return (Expression<GXL>)( () => (object)JVXT );
									yield return (Expression<GXL>)( () => (object)EVXT );
									yield return (Expression<GXL>)( () => (object)MVXT );
									yield return (Expression<GXL>)( () => (object)UVXT );
									break;
								case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO.UserInputSC:
									yield return (Expression<GXL>)( () => (object)GVXT );
									yield return (Expression<GXL>)( () => (object)DVXT );
									yield return (Expression<GXL>)( () => (object)LDUT );
									yield return (Expression<GXL>)( () => (object)KVXT );
									yield return (Expression<GXL>)( () => (object)RVXT );
									yield return (Expression<GXL>)( () => (object)PUMT );
									// The four velocity inputs are added only while UVXT, the
									// estimate-oil-test-results flag, is true.
									if( this.UVXT )
									{
										yield return (Expression<GXL>)( () => (object)QVXT );
										yield return (Expression<GXL>)( () => (object)JVXT );
										yield return (Expression<GXL>)( () => (object)EVXT );
										yield return (Expression<GXL>)( () => (object)MVXT );
									}
									break;
								case CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingTemperatureMethodsISO.UserInputLoadStage:
									yield return (Expression<GXL>)( () => (object)GVXT );
									yield return (Expression<GXL>)( () => (object)DVXT );
									yield return (Expression<GXL>)( () => (object)KVXT );
									yield return (Expression<GXL>)( () => (object)RVXT );
									yield return (Expression<GXL>)( () => (object)LDUT );
									yield return (Expression<GXL>)( () => (object)PUMT );
									yield return (Expression<GXL>)( () => (object)SGMT );
									yield return (Expression<GXL>)( () => (object)HDMT );
									yield return (Expression<GXL>)( () => (object)QVXT );
									yield return (Expression<GXL>)( () => (object)JVXT );
									yield return (Expression<GXL>)( () => (object)EVXT );
									yield return (Expression<GXL>)( () => (object)MVXT );
									yield return (Expression<GXL>)( () => (object)UVXT );
									break;
							}
							break;
					}
				}
				// Reads the getter, not the field. With IVXT on, a stored Variable shows as
				// CalculatedConstant, so QDUT is yielded here.
				if( this.RDUT != CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable )
				{
					yield return (Expression<GXL>)( () => (object)QDUT );
				}
			}
		}

		/// <summary>
		/// Six expressions, also read only by invalidReportableProperties. CVXT is not cast to
		/// object in its lambda because its wrapper type is already a reference type.
		/// </summary>
		private IEnumerable<Expression<GXL>> scuffingInputProperties
		{
			get
			{
				yield return (Expression<GXL>)( () => (object)GVXT );
				yield return (Expression<GXL>)( () => (object)DVXT );
				yield return (Expression<GXL>)( () => (object)LDUT );
				// Yields the wrapper property rather than RDUT, so the friction method entry
				// refers to the selectable form.
				yield return (Expression<GXL>)( () => CVXT );
				yield return (Expression<GXL>)( () => (object)IVXT );
				yield return (Expression<GXL>)( () => (object)QDUT );
			}
		}
	}
}
