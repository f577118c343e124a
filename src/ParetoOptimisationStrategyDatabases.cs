/*
 * Defines strategy database types that each supply a fixed set of starting items built from
 * property paths on gear-set types. CJU and NJU are abstract SDN bases. CJU's XRO yields one item
 * named DefaultItemName. NJU's XRO yields five items, each assembled by a private Create method
 * that attaches HDN inputs through DAUG, and in one case a DDN target through MAUG. The sealed
 * subclasses supply names, a typed Instance and the IRO editor. XJU and FJU also override XRO to
 * pass NJU's items through VJRT and HKRT with their own gear-set type, and FJU overrides XBV,
 * which changes the gear set that NJU's low-loss target reads from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
	/// <summary>
	/// Abstract base for the four conical databases below. None of them overrides XRO, so each
	/// starts with only the single default item produced here.
	/// </summary>
	[Description("Pareto Conical Rating Optimisation Strategy Database")]
	public abstract class CJU : SDN
	{
		/// <summary>
		/// The Obsolete attribute turns any direct call into a compiler warning. Creation through
		/// Activator.CreateInstance goes by reflection and is not flagged, so this copy constructor
		/// stays usable there while passing other on to SDN.
		/// </summary>
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected CJU( CJU other ) : base( other )
		{
		}

		/// <summary>
		/// Protected, so only subclasses can construct a CJU.
		/// </summary>
		protected CJU()
		{
		}

		/// <summary>
		/// As an iterator, this body runs only when the sequence is enumerated, and EGO is called
		/// again on every new enumeration.
		/// </summary>
		protected override IEnumerable<ZDN> XRO()
		{
			yield return EGO( DefaultItemName );
		}
	}

	/// <summary>
	/// Hypoid variant whose behaviour all comes from CJU, apart from the strings and the editor
	/// below.
	/// </summary>
	[Description(
		"Pareto Hypoid Gear Set Optimisation Strategy Database"
	)]
	public sealed class
		RJU : CJU
	{
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected
			RJU(
				RJU other
			) : base( other )
		{
		}

		public
			RJU()
		{
		}

		/// <summary>
		/// The new modifier hides the inherited Instance, so callers get an RJU without a cast. The
		/// value is whatever XGW.OT.GT returns for this exact type.
		/// </summary>
		public static new
			RJU
			Instance
		{
			get
			{
				return
					XGW
						.OT
						.GT<
							RJU>();
			}
		}

		public override string
			ReadableName
		{
			get
			{
				return "Design Space Search Strategy Database - Hypoid Gear Set";
			}
		}

		public override string
			NYV
		{
			get
			{
				return
					"Hypoid Gear Sets";
			}
		}

		public override string
			Name
		{
			get
			{
				return "DesignSpaceSearchStrategyDatabaseHypoidGearSet";
			}
		}

		/// <summary>
		/// Create is called with UAU and RNG on every read of IRO, and nothing is cached here. JJU
		/// keeps UAU as the first type argument but uses ROG as the second.
		/// </summary>
		public override
			NTW
			IRO
		{
			get
			{
				return
					ParetoOptimisationStrategyDatabaseEditorControl
						.Create
						<UAU
						,
						RNG>();
			}
		}
	}

	/// <summary>
	/// Spiral bevel counterpart of RJU. It differs only in its strings and in passing WFU and EAG
	/// to the editor.
	/// </summary>
	[Description(
		"Pareto Spiral Bevel Gear Set " +
		"Optimisation Strategy Database"
	)]
	public sealed class
		QJU : CJU
	{
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected
			QJU(
				QJU other
			) : base( other )
		{
		}

		public
			QJU()
		{
		}

		public static new
			QJU
			Instance
		{
			get
			{
				return
					XGW
						.OT
						.GT<
							QJU>();
			}
		}

		public override string
			ReadableName
		{
			get
			{
				return "Design Space Search Strategy Database - Spiral Bevel Gear Set";
			}
		}

		public override string
			NYV
		{
			get
			{
				return
					"Spiral Bevel Gear Sets";
			}
		}

		public override string
			Name
		{
			get
			{
				return "DesignSpaceSearchStrategyDatabaseSpiralBevelGearSet";
			}
		}

		public override
			NTW
			IRO
		{
			get
			{
				return
					ParetoOptimisationStrategyDatabaseEditorControl
						.Create
						<WFU
						,
						EAG>();
			}
		}
	}

	/// <summary>
	/// Duty-cycle variant of RJU. Its editor uses the same UAU first argument, but ROG as the
	/// second.
	/// </summary>
	[Description(
		"Pareto Hypoid Gear Set Duty Cycle " +
		"Optimisation Strategy Database"
	)]
	public sealed class
		JJU : CJU
	{
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected
			JJU(
				JJU other
			) : base( other )
		{
		}

		public
			JJU()
		{
		}

		public static new
			JJU
			Instance
		{
			get
			{
				return
					XGW
						.OT
						.GT<
							JJU>();
			}
		}

		public override string
			ReadableName
		{
			get
			{
				return "Design Space Search Strategy Database - Hypoid Gear Set Duty Cycle";
			}
		}

		public override string
			NYV
		{
			get
			{
				return
					"Hypoid Gear Set Duty Cycles";
			}
		}

		public override string
			Name
		{
			get
			{
				return
					"DesignSpaceSearchStrategyDatabaseHypoidGearSetDutyCycle";
			}
		}

		public override
			NTW
			IRO
		{
			get
			{
				return
					ParetoOptimisationStrategyDatabaseEditorControl
						.Create
						<UAU
						,
						ROG>();
			}
		}
	}

	/// <summary>
	/// Duty-cycle variant of QJU. Its editor shares the ROG second argument with JJU.
	/// </summary>
	[Description(
		"Pareto Spiral Bevel Gear Set " +
		"Duty Cycle Optimisation Strategy Database"
	)]
	public sealed class
		EJU : CJU
	{
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected
			EJU(
				EJU other
			) : base( other )
		{
		}

		public
			EJU()
		{
		}

		public static new
			EJU
			Instance
		{
			get
			{
				return
					XGW
						.OT
						.GT<
							EJU>();
			}
		}

		public override string
			ReadableName
		{
			get
			{
				return "Design Space Search Strategy Database - Spiral Bevel Gear Set Duty Cycle";
			}
		}

		public override string
			NYV
		{
			get
			{
				return
					"Spiral Bevel Gear Set Duty Cycles";
			}
		}

		public override string
			Name
		{
			get
			{
				return
					"DesignSpaceSearchStrategyDatabaseSpiralBevelGearSetDutyCycle";
			}
		}

		public override
			NTW
			IRO
		{
			get
			{
				return
					ParetoOptimisationStrategyDatabaseEditorControl
						.Create
						<WFU
						,
						ROG>();
			}
		}
	}

	/// <summary>
	/// Cylindrical database that derives from NJU rather than CJU, so its XRO starts from NJU's
	/// five items and reworks them.
	/// </summary>
	[Description(
		"Pareto Cylindrical Gear Set Optimisation Strategy Database"
	)]
	public sealed class
		XJU : NJU
	{
		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context."
		)]
		protected
			XJU(
				XJU other
			) : base( other )
		{
		}

		public
			XJU()
		{
		}

		public static new
			XJU
			Instance
		{
			get
			{
				return
					XGW
						.OT
						.GT<
							XJU>();
			}
		}

		public override string
			ReadableName
		{
			get
			{
				return "Design Space Search Strategy Database - Cylindrical Gear Set";
			}
		}

		public override string
			NYV
		{
			get
			{
				return
					"Cylindrical Gear Sets";
			}
		}

		public override string
			Name
		{
			get
			{
				return "DesignSpaceSearchStrategyDatabaseCylindricalGearSet";
			}
		}

		public override
			NTW
			IRO
		{
			get
			{
				return
					ParetoOptimisationStrategyDatabaseEditorControl
						.Create
						<PWU
						,
						YLG>();
			}
		}

		/// <summary>
		/// SRRT runs before HKRT, so HKRT receives the list after SRRT's MAUG calls on its second
		/// entry.
		/// </summary>
		protected override
			IEnumerable<ZDN>
			XRO()
		{
			// ToList runs NJU's iterator once, so all five Create methods in NJU execute here.
			var
					Objectives =
						base.XRO().ToList();
			// GearSet and Meshes are passed to both VJRT and HKRT, so those two calls work from
			// the same objects.
			var GearSet =
				new
					GGL<YLG>(
						null,
						null
					);
			// Meshes is reached from GearSet through MFW and then MWRT.
			var Meshes =
				GearSet
					.NFRG<PWU>(
						x => x.MFW
					)
					.OFRG<QYU>(
						x => x.MWRT
					);
			Objectives =
				VJRT<YLG, QYU>(
						Objectives,
						GearSet,
						Meshes
					)
					.ToList();
			// The path goes from the gear set through JTGT and NQUT, then ends with RFRG<KBG>() so
			// the result has the GGL<KBG> type that SRRT takes.
			var RatingSettings =
				GearSet
					.OFRG<VLG>(
						x => x.JTGT
					)
					.NFRG<TLG>(
						x => x.NQUT
					)
					.RFRG<KBG>();
			// ElementAt(1) picks the second entry of VJRT's result. A list shorter than two throws
			// ArgumentOutOfRangeException.
			SRRT(
				Objectives.ElementAt( 1 ),
				RatingSettings
			);
			return HKRT<YLG, QYU>(
				Objectives,
				GearSet,
				Meshes
			);
		}
	}

	/// <summary>
	/// Duty-cycle counterpart of XJU, using LLG wherever XJU uses YLG.
	/// </summary>
	[Description("Pareto Cylindrical Gear Set Duty Cycle " +
	             "Optimisation Strategy Database")]
	public sealed class FJU : NJU
	{
		[Obsolete("This constructor is to be used through Activator.CreateInstance " +
		          "by Database.Clone() only and should never be used outside of that context.")]
		protected FJU(FJU other) : base(other)
		{
		}

		public FJU()
		{
		}

		public static new FJU Instance => XGW.OT.GT<FJU>();

		public override string ReadableName =>
			"Design Space Search Strategy Database - Cylindrical Gear Set Duty Cycle";

		public override string NYV => "Cylindrical Gear Set Duty Cycles";

		public override string Name =>
			"DesignSpaceSearchStrategyDatabaseCylindricalGearSetDutyCycle";

		public override NTW IRO =>
			ParetoOptimisationStrategyDatabaseEditorControl.Create<PWU, LLG>();


		/// <summary>
		/// Same pipeline as XJU but with no SRRT step, so no rating targets are added to the second
		/// item.
		/// </summary>
		protected override IEnumerable<ZDN> XRO()
		{
			var Objectives = base.XRO().ToList();
			var GearSet = new GGL<LLG>(null, null);
			var Meshes = GearSet.NFRG<PWU>(x => x.MFW).OFRG<QYU>(x => x.MWRT);

			Objectives = VJRT<LLG, QYU>(Objectives, GearSet, Meshes).ToList();
			return HKRT<LLG, QYU>(Objectives, GearSet, Meshes);
		}

		/// <summary>
		/// Replaces NJU's GGL&lt;YLG&gt; with GGL&lt;LLG&gt;. Because CreateLowLossGearsObjective
		/// reads XBV, FJU's loss target comes from this gear set. A new wrapper is built on each
		/// read.
		/// </summary>
		protected override GGL<PFG> XBV
		{
			get
			{
				var GearSet = new GGL<LLG>(null, null);
				var result = new GGL<PFG>(GearSet);

				return result;
			}
		}
	}

	[Description("Pareto Cylindrical Rating Optimisation Strategy Database")]
	public abstract partial class NJU : SDN
	{
		/// <summary>
		/// Used as the name passed to EGO for the power-density item.
		/// </summary>
		public const string BGM = "Power Density";

		[Obsolete(
			"This constructor is to be used through Activator.CreateInstance " +
			"by Database.Clone() only and should never be used outside of that context.")]
		protected NJU(NJU other) : base(other)
		{
		}

		protected NJU()
		{
		}

		/// <summary>
		/// Adds three DDN targets to objective, reading DOGT, UQUT and YUMT as doubles from
		/// ratingSettings. All three are set to Maximise, with NOY at 1, 1 and 0.3. Each DDN
		/// receives objective in its constructor and is also attached with MAUG, in that order.
		/// </summary>
		protected void SRRT(ZDN objective, GGL<KBG> ratingSettings)
		{
			var FirstRatingTarget =
				new DDN(ratingSettings.NFRG<double>(x => x.DOGT),
					objective)
						{
							CFUG = TargetingPropertyTo.Maximise,
							NOY = 1
						};
			objective.MAUG(FirstRatingTarget);
			var SecondRatingTarget =
				new DDN(ratingSettings.NFRG<double>(x => x.UQUT),
					objective)
						{
							CFUG = TargetingPropertyTo.Maximise,
							NOY = 1
						};
			objective.MAUG(SecondRatingTarget);
			var ThirdRatingTarget =
				new DDN(ratingSettings.NFRG<double>(x => x.YUMT),
					objective)
						{
							CFUG = TargetingPropertyTo.Maximise,
							NOY = 0.3
						};
			objective.MAUG(ThirdRatingTarget);
		}

		/// <summary>
		/// Builds the item named BGM with four HDN inputs attached through DAUG. The first is an
		/// int read from the gears via VYRT, and the other three are doubles UEFT, JEFT and CEFT
		/// from the gear pair. The first two use BoundsAndVector with OQB and YEY set. The last two
		/// use BoundsOnly with OQB 5 and with BEY and ZEY set to 15 and 5, then 2.5 and 7.5.
		/// </summary>
		private ZDN CreatePowerDensityObjective()
		{
			var PowerDensityItem = base.EGO(BGM);
			var GearPair =
				new GGL<PWU>(null, null);
			var Meshes =
				GearPair.OFRG<QYU>(x => x.MWRT);
			var Gears = GearPair.OFRG<DZU>(x => x.NTGT);
			var 
				GearRating =
					Gears
						.NFRG<BZU>(x => x.QSFT)
						.NFRG<WSU>(x => x.PPFT);
			var BaseItem = new HDN(Gears.NFRG<int>(
										x => x.VYRT),
									PowerDensityItem)
							   {
								   WEY = SpecifyOptimisationInputAs.BoundsAndVector,
								   OQB = 10,
								   YEY = 10
							   };
			PowerDensityItem.DAUG(BaseItem);
			var NormalModule = new HDN(GearPair.NFRG<double>(x => x.UEFT),
				PowerDensityItem)
								   {
									   WEY = SpecifyOptimisationInputAs.BoundsAndVector,
									   OQB = 5,
									   YEY = 20
								   };
			PowerDensityItem.DAUG(NormalModule);
			var HelixAngle = new HDN(GearPair.NFRG<double>(x => x.JEFT),
									PowerDensityItem)
								{
									WEY = SpecifyOptimisationInputAs.BoundsOnly,
									OQB = 5,
									BEY = 15,
									ZEY = 5
								};
			PowerDensityItem.DAUG(HelixAngle);
			var
				NormalPressureAngle =
					new HDN(GearPair.NFRG<double>(
								x => x.CEFT),
							PowerDensityItem)
						{
							WEY = SpecifyOptimisationInputAs.BoundsOnly,
							OQB = 5,
							BEY = 2.5,
							ZEY = 7.5
						};
			PowerDensityItem.DAUG(NormalPressureAngle);
			return PowerDensityItem;
		}

		/// <summary>
		/// Three BoundsAndVector inputs, each with OQB 10 and YEY 10. They are ZYHT from the gear
		/// rating settings, HBHT as Overridable&lt;double&gt; on those settings after
		/// RFRG&lt;WSU&gt;(), and ROXT as Overridable&lt;double&gt; on the tooth designs reached
		/// through JSFT and WTXT. No target is added.
		/// </summary>
		private ZDN CreateContactRatioObjective()
		{
			var objective = base.EGO( "Contact Ratio" );
			var gearPair = new GGL<PWU>( null, null );
			var meshes =
				gearPair.OFRG<QYU>( x => x.MWRT );
			var gears =
				gearPair.OFRG<DZU>( x => x.NTGT );
			var gearRatings =
				gears.NFRG<BZU>( x => x.QSFT );
			var ratingSettings =
				gearRatings.NFRG<WSU>( x => x.PPFT );
			var firstInput =
				new HDN(
					ratingSettings.NFRG<double>( x => x.ZYHT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							OQB = 10,
							YEY = 10
						};
			objective.DAUG( firstInput );
			var
				secondInput =
					new HDN(
						ratingSettings.RFRG<WSU>()
							.NFRG<
								Overridable<double>>(
								x => x.HBHT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							OQB = 10,
							YEY = 10
						};
			objective.DAUG( secondInput );
			var
				gearDesigns =
					gears.NFRG<CHM>(
						x => x.JSFT );
			var
				toothDesigns =
					gearDesigns
						.NFRG<JGM<XIV>>( x => x.WTXT );
			var thirdInput =
				new HDN(
					toothDesigns
						.NFRG<
							Overridable<double>>(
							x => x.ROXT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							OQB = 10,
							YEY = 10
						};
			objective.DAUG( thirdInput );
			return objective;
		}

		/// <summary>
		/// Four BoundsOnly inputs, all with BEY 0, and with ZEY at 6, 20, 15 and 24. They are
		/// nullable JRV, CEFT and JEFT from the gear pair, and int XLFT from the gears. OQB is 4 on
		/// the first three and left unset on the fourth. The item ends with one Maximise DDN target
		/// at NOY 0.
		/// </summary>
		private ZDN CreateLowLossGearsObjective()
		{
			var objective = base.EGO( "Low Loss Gears" );
			var gearPair = new GGL<PWU>( null, null );
			var meshes =
				gearPair.OFRG<QYU>( x => x.MWRT );
			var gears =
				gearPair.OFRG<DZU>( x => x.NTGT );
			var gearDesigns =
				gears.NFRG<CHM>(
					x => x.JSFT );
			var
				toothDesigns =
					gearDesigns
						.NFRG<JGM<XIV>>( x => x.WTXT );
			var firstInput =
				new HDN(
					gearPair.NFRG<double?>( x => x.JRV ),
					objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsOnly,
							BEY = 0, ZEY = 6,
							OQB = 4
						};
			objective.DAUG( firstInput );
			var NormalPressureAngle =
				new HDN(
					gearPair.NFRG<double>(
						x => x.CEFT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsOnly,
							BEY = 0, ZEY = 20,
							OQB = 4
						};
			objective.DAUG( NormalPressureAngle );
			var HelixAngle =
				new HDN(
					gearPair.NFRG<double>(
						x => x.JEFT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsOnly,
							BEY = 0, ZEY = 15,
							OQB = 4
						};
			objective.DAUG( HelixAngle );
			var
				toothCountInput =
					new HDN(
						gears.NFRG<int>(
							x => x.XLFT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsOnly,
							BEY = 0, ZEY = 24
						};
			objective.DAUG( toothCountInput );
			// XBV is virtual, so the gear set read here depends on the subclass: GGL<YLG> by
			// default and GGL<LLG> in FJU.
			var
				gearSetItems =
					XBV
						.OFRG<AFG>(
							x => x.JTGT );
			var
				lossTarget =
					new
						DDN(
							gearSetItems
								.NFRG<
									double>(
									x => x.NDV ), objective );
			lossTarget.CFUG =
				TargetingPropertyTo
					.Maximise;
			lossTarget.NOY =
				0;
			objective.MAUG( lossTarget );
			return objective;
		}

		/// <summary>
		/// Item named DefaultItemName with three BoundsAndVector inputs, each with YEY 2 and OQB
		/// 10. They are HDUT on the meshes, and ZYHT and Overridable HBHT on the rating settings.
		/// </summary>
		private ZDN CreateDefaultObjective()
		{
			var objective = base.EGO( DefaultItemName );
			var gearPair = new GGL<PWU>( null, null );
			var meshes =
				gearPair
					.OFRG<QYU>(
						x => x.MWRT );
			var gears =
				gearPair.OFRG<DZU>( x => x.NTGT );
			var ratingSettings =
				gears.NFRG<BZU>( x => x.QSFT )
					.NFRG<WSU>( x => x.PPFT );
			var firstInput =
				new HDN(
					meshes
						.NFRG<
							double>(
							x => x.HDUT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							YEY = 2, OQB = 10
						};
			objective.DAUG( firstInput );
			var secondInput =
				new HDN(
					ratingSettings.NFRG<double>(
						x => x.ZYHT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							YEY = 2, OQB = 10
						};
			objective.DAUG( secondInput );
			var
				thirdInput =
					new HDN(
						ratingSettings.RFRG<WSU>()
							.NFRG<
								Overridable
								<double>>(
								x => x.HBHT ), objective )
						{
							WEY =
								SpecifyOptimisationInputAs
									.BoundsAndVector,
							YEY = 2, OQB = 10
						};
			objective.DAUG( thirdInput );
			return objective;
		}

		/// <summary>
		/// Three BoundsAndVector inputs on the gear pair's UBO, MBO and JBO, each with YEY 2 and
		/// OQB 10. Setting the properties after construction has the same effect as the object
		/// initializers used in the other Create methods.
		/// </summary>
		private
			ZDN CreateDesignSpaceSearchObjective()
		{
			var
				P =
					base.EGO( "Design Space Search Strategy - normal module, " +
					          "helix angle, normal pressure angle" );
			var
				gearPair =
					new GGL<PWU>( null, null );
			var
				HelixAngle =
					new HDN(
						gearPair.NFRG<double>(
							x => x.UBO ), P );
			HelixAngle.WEY = SpecifyOptimisationInputAs.BoundsAndVector;
			HelixAngle.YEY = 2;
			HelixAngle.OQB = 10;
			P.DAUG( HelixAngle );
			var
				HelixAngle1 =
					new HDN(
						gearPair.NFRG<double
						>(
							x => x.MBO ), P );
			HelixAngle1.WEY = SpecifyOptimisationInputAs.BoundsAndVector;
			HelixAngle1.YEY = 2;
			HelixAngle1.OQB = 10;
			P.DAUG( HelixAngle1 );
			var
				HelixAngle2 =
					new HDN(
						gearPair.NFRG<
							double
						>(
							x => x.JBO ), P );
			HelixAngle2.WEY = SpecifyOptimisationInputAs.BoundsAndVector;
			HelixAngle2.YEY = 2;
			HelixAngle2.OQB = 10;
			P.DAUG( HelixAngle2 );

			return P;
		}

		/// <summary>
		/// The yield order fixes each item's index: default at 0, design space search at 1, power
		/// density at 2, contact ratio at 3 and low loss at 4. This is the list that XJU and FJU
		/// take from base.XRO().
		/// </summary>
		protected override IEnumerable<ZDN> XRO()
		{
			yield return CreateDefaultObjective();
			yield return CreateDesignSpaceSearchObjective();
			yield return CreatePowerDensityObjective();
			yield return CreateContactRatioObjective();
			yield return CreateLowLossGearsObjective();
		}

		/// <summary>
		/// Builds a new GGL&lt;PFG&gt; around a fresh GGL&lt;YLG&gt; on every read. FJU overrides
		/// it to use LLG instead.
		/// </summary>
		protected virtual GGL<PFG> XBV
		{
			get
			{
				var GearSet = new GGL<YLG>(null, null);
				var result = new GGL<PFG>(GearSet);

				return result;
			}
		}
	}
}
