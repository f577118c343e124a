/*
 * Holds a gear's tolerance data sheet for a chosen manufacturing method and derives default
 * tolerances from that choice. Setting ManufacturingOption rebuilds the five named tolerance
 * entries, and the Default* helpers switch on the same option to supply the calculated value that
 * each Overridable getter refreshes on every read. Accuracy-based values such as cumulative pitch
 * and helix deviations come either from the grades held on the gear or from a local TMM whose
 * method variant is re-synced from the three quality numbers on every access. The
 * UseMastasAccuracyGrades flag picks between those two sources and also decides which properties
 * invalidReportableProperties yields. Length constants are written in inches and multiplied by
 * 0.0254 so that metres are stored.
 */
using CALLEMEX.MastaAPIUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Linq;
using CALLEMEX.Utility.Property;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// The gear passed to either constructor is held in a readonly field and feeds every gear-based
    /// property. The accuracy properties read either that gear's grades or the local grade set,
    /// according to UseMastasAccuracyGrades.
    /// </summary>
    [Description("Dallatia Data Sheet Tolerances")]
    public sealed class DallatiaDataSheetTolerances : HDV, IUL, CUL,QUL, RUL
    {
        /// <summary>
        /// Display names for the five tolerance points. Every list builder and the lazy
        /// ToleranceDefinitions getter add entries in this same order: EAP, tip reference, high
        /// point, mid reference, SAP. ConvertLegacyPointName also maps older names onto EapName and
        /// SapName.
        /// </summary>
        public const string				EapName = "EAP";
        public const string				TipReferencePointName = "Tip Reference Point";
        public const string				HighPointName = "High Point";
        public const string				MidReferencePointName = "Mid Reference Point";
        public const string				SapName = "SAP";

        /// <summary>
        /// Message for the InvalidEnumArgumentException thrown by the Default* helpers when
        /// ManufacturingOption holds a value outside the six defined members, such as an integer 6
        /// cast to the enum.
        /// </summary>
        private const string            InvalidSelectionMessage = "Invalid Selection from Dallatia Manufacturing Options."; 

        #region JavaDoc-Removed
        [Description("Dallatia Manufacturing Options")]
        public enum DallatiaManufacturingOptionsEnum		{
																[Description("Shaved")]
																Shaved										= 0,
        														[Description("Flank and Full Fillet Ground – CBN")]
        														FlankAndFullFilletGroundCBN					= 1,
        														[Description("Flank Only Ground - CBN")]
        														FlankOnlyGroundCBN							= 2,
        														[Description("Flank Only Ground – Vitreous Wheel")]
        														FlankOnlyGroundVitreousWheel				= 3,
        														[Description("Flank Only - Fine Hone")]
        														FlankOnlyFineHone							= 4,
        														[Description("Finish Hob/Shaper/Broach")]
        														FinishHobShaperBroach						= 5
        													}
        #endregion

        [BJV("DallatiaToleranceOptions")]
		private DallatiaManufacturingOptionsEnum			manufacturingOption;
		[BJV("DallatiaToleranceDefinition")]
        private System.Collections.Generic.List<OHM>							    toleranceDefinitions;

		/// <summary>
		/// Each Overridable field starts with the label "Default". Its getter overwrites the
		/// calculated value on every read, so the default follows the current ManufacturingOption
		/// without any explicit recalculation step.
		/// </summary>
		[BJV("InvoluteVariation")]
		private Overridable<double>						involuteVariation							= new Overridable<double>() { CalculatedString = "Default" };
        [BJV("QualityNumberLead")]
		private Overridable<int>						qualityNumberLead							= new Overridable<int>() { CalculatedString = "Default" };
        [BJV("QualityNumberToothTooth")]
		private Overridable<int>						qualityNumberToothToTooth					= new Overridable<int>() { CalculatedString = "Default" };
        [BJV("QualityNumberRunout")]
		private Overridable<int>						qualityNumberRunout							= new Overridable<int>() { CalculatedString = "Default" };
        [BJV("CrowningTolerance")]
		private Overridable<double>						crowningTolerance							= new Overridable<double>() { CalculatedString = "Default" };

		/// <summary>
		/// Copied into every OHM entry when a list is built, and pushed into existing entries by
		/// the property setter, so all five entries share one flag value.
		/// </summary>
		[BJV("SpecifyUpperAndLowerLimitsSeparately")]
		private bool									specifyUpperAndLowerLimitsSeparately;
        /// <summary>
        /// When true, CumulativePitchVariation, HelixSlopeDeviation and TotalHelixDeviation read
        /// the gear's own grades instead of the local AccuracyGrades.
        /// </summary>
        [BJV("UseMastasAccuracyGrades")]
		private bool									useMastasAccuracyGrades;

		/// <summary>
		/// The getters apply fixed defaults of 0.75 for the minimum and 0.95 for the maximum.
		/// Neither depends on ManufacturingOption.
		/// </summary>
		[BJV("HighPointMin")]
		private Overridable<double>						highPointMin								= new Overridable<double>() { CalculatedString = "Default" };
        [BJV("HighPointMax")]
		private Overridable<double>						highPointMax								= new Overridable<double>() { CalculatedString = "Default" };


		/// <summary>
		/// Local grade set, rebuilt in both constructors. Every get and set of AccuracyGrades
		/// rewrites its MethodVariant from the three quality numbers. It must therefore be non-null
		/// before any of those accessors run, because SetAccuracyGrades dereferences it directly.
		/// </summary>
		private TMM										accuracyGrades;


        /// <summary>
        /// Source of GearAccuracyGrades (RRV), GearSpecification (STL) and the argument to CGM.UT
        /// used in the cumulative pitch formula.
        /// </summary>
        private readonly DZU                        gear;

        /// <summary>
        /// The option is set before AccuracyGrades. The option setter fills the tolerance list with
        /// Shaved values. The AccuracyGrades setter then reads the quality numbers, whose defaults
        /// depend on ManufacturingOption, so the local grades start from lead 8, tooth-to-tooth 10
        /// and runout 8.
        /// </summary>
        public					 							DallatiaDataSheetTolerances( DZU gear )
																{
																	this.gear							= gear;
																	this.ManufacturingOption			= DallatiaManufacturingOptionsEnum.Shaved;
																	this.AccuracyGrades					= new TMM( gear, new KMM() );
																}

        /// <summary>
        /// This constructor never calls the ManufacturingOption setter, so the field stays at its
        /// zero value Shaved unless HRV.UG assigns it. AccuracyGrades is created before HRV.UG
        /// runs, so any accessor reached during that call finds a non-null grade set.
        /// </summary>
        public												DallatiaDataSheetTolerances( System.Xml.XmlElement element, DZU gear )
            {
                this.gear							= gear;
                this.AccuracyGrades					= new TMM( gear, new KMM() );
                HRV.UG<DallatiaDataSheetTolerances>(element, this);
            }

        /// <summary>
        /// Maps two older point names onto the current constants: "Min EAP" becomes EapName and
        /// "Max SAP" becomes SapName. Any other string, including null or a name that is already
        /// current, is returned unchanged.
        /// </summary>
        public static string ConvertLegacyPointName( string pointName )
															{
																switch( pointName )
                																{
                																	case "Min EAP":
                																	{
                																		return EapName;
                																	}
                																	case "Max SAP":
                																	{
                																		return SapName;
                																	}
                																}

																return pointName;
															}

		/// <summary>
		/// This is the only setter here that raises onPropertyChanged. Flipping it switches the
		/// source used by the accuracy-based properties and the set yielded by
		/// invalidReportableProperties.
		/// </summary>
		public bool UseMastasAccuracyGrades
		                                                    {
		                                                    	get
		                                                    	{
		                                                    		return this.useMastasAccuracyGrades;
		                                                    	}
		                                                    	set
		                                                    	{
		                                                    		this.useMastasAccuracyGrades		= value;
		                                                    		this.onPropertyChanged();
		                                                    	}
		                                                    }

        #region JavaDoc
        /// <summary>Gets or sets the Manufacturing Options for the gear geometry.</summary>
        #endregion
		public DallatiaManufacturingOptionsEnum				ManufacturingOption
                                                        		{
                                                        			get
                                                        			{
                                                        				return this.manufacturingOption;
                                                        			}
                                                        			// Rebuilds the tolerance list for the new option
                                                        			// before storing the option. Any values edited in
                                                        			// the previous list are lost, even when the same
                                                        			// option is assigned again. The builders read only
                                                        			// SpecifyUpperAndLowerLimitsSeparately and not the
                                                        			// option field, so storing the field afterwards does
                                                        			// not change what they build.
                                                        			set
                                                        			{
                                                        				switch( value )
                                                        				{
                                                        					case DallatiaManufacturingOptionsEnum.Shaved:
                                                        					{
                                                        						this.dallatiaToleranceValuesShaved();
                                                        						break;
                                                        					}
                                                        					case DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN:
                                                        					{
                                                        						this.dallatiaToleranceValuesFlankAndFullFilletGroundCBN();
                                                        						break;
                                                        					}
                                                        					case DallatiaManufacturingOptionsEnum.FlankOnlyGroundCBN:
                                                        					{
                                                        						this.dallatiaToleranceValuesFlankOnlyGroundCBN();
                                                        						break;
                                                        					}
                                                        					case DallatiaManufacturingOptionsEnum.FlankOnlyGroundVitreousWheel:
                                                        					{
                                                        						this.dallatiaToleranceValuesFlankOnlyGroundVitreousWheel();
                                                        						break;
                                                        					}
                                                        					case DallatiaManufacturingOptionsEnum.FlankOnlyFineHone:
                                                        					{
                                                        						this.dallatiaToleranceValuesFlankOnlyFineHone();
                                                        						break;
                                                        					}
                                                        					case DallatiaManufacturingOptionsEnum.FinishHobShaperBroach:
                                                        					{
                                                        						this.dallatiaToleranceValuesFinishHobShaperBroach();
                                                        						break;
                                                        					}
                                                        					default:
                                                        					{
                                                        						new InvalidEnumArgumentException( InvalidSelectionMessage );
                                                        						break;
                                                        					}
                                                        				}
                                                        				
                                                        				this.manufacturingOption			= value;
                                                        			}
                                                        		}

		public Overridable<double>							InvoluteVariation
		                                                    		{
		                                                    			get
		                                                    			{
		                                                    				// The calculated default is refreshed from
		                                                    				// DefaultInvoluteVariation on every read, so a later
		                                                    				// change of ManufacturingOption shows up at the next
		                                                    				// get. An object assigned through the setter gets
		                                                    				// the same refresh on its next read.
		                                                    				this.involuteVariation.SetCalculatedValue( this.DefaultInvoluteVariation(), "Default" );
		                                                    				return this.involuteVariation;
		                                                    			}
		                                                    			set
		                                                    			{
		                                                    				this.involuteVariation		= value;
		                                                    			}
		                                                    		}

		/// <summary>
		/// Returns metres. Shaved, fine-honed and hob/shaper/broach finishes get 0.0004 in (0.0004
		/// × 0.0254 = 1.016e-5 m). The three ground options get 0.0002 in (5.08e-6 m). An undefined
		/// option throws, and the exception passes out of the InvoluteVariation getter.
		/// </summary>
		private double										DefaultInvoluteVariation()
															{
																switch( this.ManufacturingOption )
																{
																	case DallatiaManufacturingOptionsEnum.Shaved:
																	{
																		return 0.0004 * 0.0254;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN:
																	{
																		return 0.0002 * 0.0254;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundCBN:
																	{
																		return 0.0002 * 0.0254;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundVitreousWheel:
																	{
																		return 0.0002 * 0.0254;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyFineHone:
																	{
																		return 0.0004 * 0.0254;
																	}
																	case DallatiaManufacturingOptionsEnum.FinishHobShaperBroach:
																	{
																		return 0.0004 * 0.0254;
																	}
																	default:
          															{
          																throw new InvalidEnumArgumentException( InvalidSelectionMessage );
								 	}
																}
															}

		public TMM											AccuracyGrades
		                                                    	{
																// Syncs the grade set's method variant from the
																// current quality numbers before returning it, so
																// callers see grades for the present option and
																// overrides. An undefined option makes this getter
																// throw through the quality-number defaults.
																get
																{
																	this.SetAccuracyGrades();
																	return this.accuracyGrades;
																}
																set
																{
																	// The new object is synced at once, so its method
																	// variant matches the current quality numbers before
																	// it is next read.
																	this.accuracyGrades				= value;
																	this.SetAccuracyGrades();
																}
		                                                    	}

		/// <summary>
		/// Read straight from the gear on each access with no caching, so grade changes made on the
		/// gear show up at once here and in the properties that use it.
		/// </summary>
		public CMM											GearAccuracyGrades
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			return this.gear.RRV;
		                                                    		}
		                                                    	}

																/// <summary>
																/// Copies the lead, tooth-to-tooth and runout quality
																/// numbers into CSXT, FSXT and XSXT through
																/// OverridableBase&lt;int&gt;.TGUG. Each
																/// QualityNumber* read refreshes its default first,
																/// so with Shaved and no overrides the inputs are 8,
																/// 10 and 8.
																/// </summary>
																private void
SetAccuracyGrades()
																{
																	this.accuracyGrades.MethodVariant.CSXT			= OverridableBase<int>.TGUG( this.QualityNumberLead );
																	this.accuracyGrades.MethodVariant.FSXT			= OverridableBase<int>.TGUG( this.QualityNumberToothToTooth );
																	this.accuracyGrades.MethodVariant.XSXT			= OverridableBase<int>.TGUG( this.QualityNumberRunout );
															}

		/// <summary>
		/// Exposed from the gear's STL. Within this class it is used only as one of the entries
		/// yielded by invalidReportableProperties.
		/// </summary>
		public FEG											GearSpecification
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			return this.gear.STL;
		                                                    		}
		                                                    	}

		/// <summary>
		/// Applies CalculateCumulativePitchVariation to two grade values, passed in the
		/// single-pitch then runout positions. For example, 10e-6 m and 20e-6 m with a tangent of
		/// 0.364 give 30e-6 + 7.28e-6 = 37.28e-6 m before rounding.
		/// </summary>
		[Description("This is calculated according to the G-Design program documentation.\r\nF<sub>p</sub> = 3 * f<sub>p</sub> + F<sub>r</sub> * tan(&alpha;<sub>t</sub>)")]
		public double										CumulativePitchVariation
                                                        		{
                                                        			get
                                                        			{
																		Func<double, double, double> func = CalculateCumulativePitchVariation;
                                                        				// The inputs and the final conversion come from the
                                                        				// gear's own grades or from the local grades,
                                                        				// depending on the flag and on the grade type.
                                                        				if( this.UseMastasAccuracyGrades )
                                                        				{
                                                        					// Gear grades feed the formula, and the result goes
                                                        					// through HMM.NG only when those grades are an HMM.
                                                        					// Any other grade type is rounded by
                                                        					// ZUM.RoundTolerance.
                                                        					var value = func( this.GearAccuracyGrades.KT, this.GearAccuracyGrades.XT );
                                                        					return this.GearAccuracyGrades is HMM ? HMM.NG( value ) : ZUM.RoundTolerance( value );
                                                        				}
                                                        				else
                                                        				{
                                                        					// Reading AccuracyGrades resyncs the local method
                                                        					// variant from the quality numbers before KT and XT
                                                        					// are taken, so overrides made since the last access
                                                        					// are reflected.
                                                        					return ZUM.RoundTolerance( func( this.AccuracyGrades.KT, this.AccuracyGrades.XT ) );
                                                        				}
                                                        			}
                                                        		}

		/// <summary>
		/// Returns an unrounded value. TotalHelixDeviation scales it and applies the rounding, so
		/// callers wanting a data-sheet figure should use that property.
		/// </summary>
		public double										HelixSlopeDeviation
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// If the gear's grades are neither of the two
		                                                    			// handled types, this falls through to the local
		                                                    			// grades. An AGMA 2000 grader gives its lead
		                                                    			// tolerance, from the lead quality and face width.
		                                                    			if( this.UseMastasAccuracyGrades )
		                                                    			{
		                                                    				if( this.GearAccuracyGrades is HMM hmmGrades )
		                                                    				{
		                                                    					return hmmGrades.OT;
		                                                    				}
		                                                    				else if( this.GearAccuracyGrades is ZUM zumGrades )
		                                                    				{
		                                                    					return zumGrades.CompositeToothToothDifference;
		                                                    				}
		                                                    			}

		                                                    			// Reading AccuracyGrades here first resyncs its
		                                                    			// method variant, so the local value follows the
		                                                    			// current quality numbers and any overrides of them.
		                                                    			return this.AccuracyGrades.CompositeToothToothDifference;
		                                                    		}
		                                                    	}

		/// <summary>
		/// Scales the slope deviation by 1.5; for example, 8e-6 m gives 1.2e-5 m. HMM.NG is used
		/// only when the gear's grades are selected and are an HMM. A ZUM gear grade, an unhandled
		/// grade type and the local grades all round with ZUM.RoundTolerance.
		/// </summary>
		[Description("This is calculated according to the G-Design program documentation.\r\nF<sub>&beta;</sub> = 1.5 * f<sub>H&beta;</sub>")]
		public double										TotalHelixDeviation
		                                                        {
		                                                        	get
		                                                        	{
		                                                        		var num					= this.HelixSlopeDeviation;
		                                                            	var totalDeviation		= num * 1.5;

		                                                            	if( this.UseMastasAccuracyGrades )
		                                                            	{
              								if( this.GearAccuracyGrades is HMM )
              									{
              										return HMM.NG( totalDeviation );
              									}
								}
                                                            	return ZUM.RoundTolerance( totalDeviation );
                                                        	}
                                                        }

		public Overridable<double>							CrowningTolerance
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// The default is fixed at 0.0001 in, converted to
		                                                    			// 2.54e-6 m and passed through ZUM.RoundTolerance.
		                                                    			// Unlike the involute and quality defaults, it does
		                                                    			// not depend on ManufacturingOption.
		                                                    			this.crowningTolerance.SetCalculatedValue( ZUM.RoundTolerance( CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.InchesToMetres( 0.0001 ) ), "Default" );
		                                                    			return this.crowningTolerance;
		                                                    		}
		                                                    		set
		                                                    		{
		                                                    			this.crowningTolerance		= value;
		                                                    		}
		                                                    	}

		public Overridable<double>							HighPointMin
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// Same refresh pattern as the other Overridable
		                                                    			// getters, but with a constant, so the default range
		                                                    			// with HighPointMax is 0.75 to 0.95 for every
		                                                    			// option.
		                                                    			this.highPointMin.SetCalculatedValue( 0.75, "Default" );
		                                                    			return this.highPointMin;
		                                                    		}
		                                                    		set
		                                                    		{
		                                                    			this.highPointMin			= value;
		                                                    		}
		                                                    	}

		public Overridable<double>							HighPointMax
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// Upper end of the default high-point range; the
		                                                    			// calculated value is reset to 0.95 on each read.
		                                                    			this.highPointMax.SetCalculatedValue( 0.95, "Default" );
		                                                    			return this.highPointMax;
		                                                    		}
		                                                    		set
		                                                    		{
		                                                    			this.highPointMax			= value;
		                                                    		}
		                                                    	}

		public Overridable<int>								QualityNumberLead
                                                        		{
                                                        			get
                                                        			{
                                                        				// Refreshed on each read. SetAccuracyGrades reads
                                                        				// this property, so every access to AccuracyGrades
                                                        				// passes through here and picks up the current
                                                        				// option's default.
                                                        				this.qualityNumberLead.SetCalculatedValue( this.DefaultQualityNumberLead(), "Default" );
                                                        				return this.qualityNumberLead;
                                                        			}
                                                        			set
                                                        			{
                                                        				this.qualityNumberLead		= value;
                                                        			}
                                                        		}

		/// <summary>
		/// The three ground options share 10, shaved and fine-honed share 8, and finish
		/// hob/shaper/broach gets 7. An undefined option throws, and that also reaches callers of
		/// AccuracyGrades because SetAccuracyGrades reads this value.
		/// </summary>
		private int											DefaultQualityNumberLead()
															{
																switch( this.ManufacturingOption )
																{
																	case DallatiaManufacturingOptionsEnum.Shaved:
																	{
																		return 8;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN:
																	{
																		return 10;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundCBN:
																	{
																		return 10;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundVitreousWheel:
																	{
																		return 10;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyFineHone:
																	{
																		return 8;
																	}
																	case DallatiaManufacturingOptionsEnum.FinishHobShaperBroach:
																	{
																		return 7;
																	}
																	default:
																	{
																		throw new InvalidEnumArgumentException( InvalidSelectionMessage );
																	}
																}
															}

		public Overridable<int>								QualityNumberToothToTooth
                                                        		{
                                                        			get
                                                        			{
                                                        				// The refreshed default feeds FSXT on the local
                                                        				// grade set through SetAccuracyGrades.
                                                        				this.qualityNumberToothToTooth.SetCalculatedValue( this.DefaultQualityNumberToothToTooth(), "Default" );
                                                        				return this.qualityNumberToothToTooth;
                                                        			}
                                                        			set
                                                        			{
                                                        				this.qualityNumberToothToTooth	= value;
                                                        			}
                                                        		}

		/// <summary>
		/// Each default is two above the lead default for the same option: 12 for the ground
		/// options, 10 for shaved and fine-honed, and 9 for finish hob/shaper/broach. An undefined
		/// option throws.
		/// </summary>
		private int											DefaultQualityNumberToothToTooth()
															{
																switch( this.ManufacturingOption )
																{
																	case DallatiaManufacturingOptionsEnum.Shaved:
																	{
																		return 10;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN:
																	{
																		return 12;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundCBN:
																	{
																		return 12;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundVitreousWheel:
																	{
																		return 12;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyFineHone:
																	{
																		return 10;
																	}
																	case DallatiaManufacturingOptionsEnum.FinishHobShaperBroach:
																	{
																		return 9;
																	}
																	default:
																	{
																		throw new InvalidEnumArgumentException( InvalidSelectionMessage );
																	}
																}
															}


        #region JavaDoc
        /// <summary>Gets or sets the Accuracy Grade for runout related measures.</summary>
        #endregion
		public Overridable<int>								QualityNumberRunout
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// The refreshed default feeds XSXT on the local
		                                                    			// grade set through SetAccuracyGrades.
		                                                    			this.qualityNumberRunout.SetCalculatedValue( this.DefaultQualityNumberRunout(), "Default" );
		                                                    			return this.qualityNumberRunout;
		                                                    		}
		                                                    		set
		                                                    		{
		                                                    			this.qualityNumberRunout	= value;
		                                                    		}
		                                                    	}

		/// <summary>
		/// 9 for the ground options, 8 for shaved and fine-honed, and 7 for finish
		/// hob/shaper/broach. This matches the lead defaults except that the ground options get 9
		/// instead of 10.
		/// </summary>
		private int											DefaultQualityNumberRunout()
															{
																switch( this.ManufacturingOption )
																{
																	case DallatiaManufacturingOptionsEnum.Shaved:
																	{
																		return 8;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN:
																	{
																		return 9;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundCBN:
																	{
																		return 9;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyGroundVitreousWheel:
																	{
																		return 9;
																	}
																	case DallatiaManufacturingOptionsEnum.FlankOnlyFineHone:
																	{
																		return 8;
																	}
																	case DallatiaManufacturingOptionsEnum.FinishHobShaperBroach:
																	{
																		return 7;
																	}
																	default:
																	{
																		throw new InvalidEnumArgumentException( InvalidSelectionMessage );
																	}
																}
															}

        #region JavaDoc
        /// <summary>Gets or sets whether upper and lower limits should be entered separately.</summary>
        #endregion
        public bool											SpecifyUpperAndLowerLimitsSeparately
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			return this.specifyUpperAndLowerLimitsSeparately;
		                                                    		}
		                                                    		set
		                                                    		{
		                                                    			// Stores the flag and then copies it into ZRXT on
		                                                    			// every current entry. Reading ToleranceDefinitions
		                                                    			// creates the five default entries if the list is
		                                                    			// still null, so the loop always has entries to
		                                                    			// update. Later rebuilds pick the flag up through
		                                                    			// the OHM constructor.
		                                                    			this.specifyUpperAndLowerLimitsSeparately	= value;
		                                                    			foreach( var tolerance in this.ToleranceDefinitions )
		                                                    			{
		                                                    				tolerance.ZRXT			= value;
		                                                    			}
		                                                    		}
		                                                    	}

		/// <summary>
		/// Lazily creates five zero-tolerance entries in the fixed point order when nothing has
		/// filled the field yet. Otherwise it returns the live list built by the last
		/// ManufacturingOption set, exposed read-only. Browsable(false) keeps it out of property
		/// grids.
		/// </summary>
		[Browsable(false)]
		public System.Collections.Generic.IReadOnlyList<OHM>						ToleranceDefinitions
		                                                    				{	get 
		                                                    					{	if( this.toleranceDefinitions == null )
		                                                    							{	this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
		                                                    								this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0d, this.SpecifyUpperAndLowerLimitsSeparately ) );
		                                            								        this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0d, this.SpecifyUpperAndLowerLimitsSeparately ) );
		                                            								        this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0d, this.SpecifyUpperAndLowerLimitsSeparately ) );
		                                            								        this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0d, this.SpecifyUpperAndLowerLimitsSeparately ) );
		                                            								        this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0d, this.SpecifyUpperAndLowerLimitsSeparately ) );
		                                        								    }
		                                        								    return this.toleranceDefinitions;
		                                        								}
		                                        							}


		/// <summary>
		/// Replaces the list with shaved values, converted from inches to metres: EAP 0.001 in
		/// (2.54e-5 m), tip reference 0.0007, high point 0.0004, mid reference 0.0002 and SAP
		/// 0.0004. Each entry takes the current separate-limits flag.
		/// </summary>
		private void										dallatiaToleranceValuesShaved()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.001 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0007 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		/// <summary>
		/// Ground CBN values: EAP is widest at 0.0006 in (1.524e-5 m), tip reference is 0.0004, and
		/// high point, mid reference and SAP are 0.0002 (5.08e-6 m) each.
		/// </summary>
		private void										dallatiaToleranceValuesFlankAndFullFilletGroundCBN()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		/// <summary>
		/// Adds the same five values as the full-fillet CBN builder, entry for entry.
		/// </summary>
		private void										dallatiaToleranceValuesFlankOnlyGroundCBN()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		/// <summary>
		/// Also matches both CBN builders entry for entry, so the three ground options produce
		/// identical lists.
		/// </summary>
		private void										dallatiaToleranceValuesFlankOnlyGroundVitreousWheel()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		/// <summary>
		/// EAP is 0.001 in, as for shaved, but tip reference is tighter at 0.0006 in, and high
		/// point and SAP are 0.0003. Those values sit between the shaved and ground figures, and
		/// mid reference stays at 0.0002.
		/// </summary>
		private void										dallatiaToleranceValuesFlankOnlyFineHone()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.001		* 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0003 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0002 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0003 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		/// <summary>
		/// The widest set of the six: EAP 0.0012 in (3.048e-5 m), tip reference 0.0009, high point
		/// and SAP 0.0006, and mid reference 0.0004.
		/// </summary>
		private void										dallatiaToleranceValuesFinishHobShaperBroach()
															{
																this.toleranceDefinitions		= new System.Collections.Generic.List<OHM>();
																this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.EapName, 0.0012 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.TipReferencePointName, 0.0009 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.HighPointName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.MidReferencePointName, 0.0004 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
                    											this.toleranceDefinitions.Add( new OHM( DallatiaDataSheetTolerances.SapName, 0.0006 * 0.0254, this.SpecifyUpperAndLowerLimitsSeparately ) );
															}

		public override string								Name
		                                                    	{
		                                                    		get
		                                                    		{
		                                                    			// Fixed display name, matching the text in the class
		                                                    			// Description attribute.
		                                                    			return "Dallatia Data Sheet Tolerances";
		                                                    		}
		                                                    	}

		/// <summary>
		/// Passes through the base entries, then adds the grade source that the current mode does
		/// not read. With the flag set, that is the local AccuracyGrades and its three quality
		/// numbers; otherwise it is the gear's grades and specification. Because this is an
		/// iterator, the flag is checked when enumeration reaches that point, not when the property
		/// is read.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Expression<GXL>>  invalidReportableProperties
		                                                                {
		                                                                	get
		                                                                	{
		                                                                    foreach (var item in base.invalidReportableProperties)
		                                                                    {
		                                                                    	yield return item;
		                                                                    }

		                                                                    if( this.UseMastasAccuracyGrades )
		                                                                    {
		                                                                        yield return () =>this.AccuracyGrades;
		                                                                        yield return () =>this.QualityNumberLead;
		                                                                        yield return () =>this.QualityNumberRunout;
		                                                                        yield return () =>this.QualityNumberToothToTooth;
		                                                                    }
		                                                                    else 
		                                                                    {
                                                                                yield return () =>this.GearAccuracyGrades;
                                                                                yield return () =>this.GearSpecification;
		                                                                    }
		                                                                }
		                                                        }

		public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
        }

		public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
        }

		/// <summary>
		/// Computes 3 × singlePitchVariation + runout × Math.Tan(CGM.UT(gear)). The result keeps
		/// the units of its inputs and is not rounded here; both callers in
		/// CumulativePitchVariation apply the rounding.
		/// </summary>
		private double CalculateCumulativePitchVariation( double singlePitchVariation, double runout )
        {
            return (3 * singlePitchVariation) + (runout * Math.Tan( CGM.UT( this.gear ) ));
        }
    }
}
