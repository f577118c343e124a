using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Property;
using static System.Math;

// ReSharper disable once CheckNamespace
namespace CALLEMEX
{
	/// <remarks>
	/// ISO 21771:2007 is the main standard for a basic rack (section 3.1)
	/// Which refers to normal to the tooth (section 3.1.2 )
	/// </remarks>
	[Description("Cylindrical Gear Basic Rack")]
	public class PDM : WSU, RNV
	{
		[BJV("ProportionalMethodForTipClearance")]
		private TipAlterationCoefficientMethod tipAlterationMethod;

		private AUM childProfile;

		private static bool reSolveCutter;

		[BJV("IdOfMatingGearUsedForProportionaForTipClearance")]
		private int matingGearId = -1;

		private static readonly TranslatableString0Parameters internalGearWarning = (TranslatableString0Parameters)"Virtual basic rack used to define internal gear root shape. Gear bending safety factors need confirmation. Use a pinion type cutter or confirm rating with gear shape produced by manufacturing.";

		public PDM(DZU context)
			: base(context)
		{
		}

		public PDM(XmlElement element, DZU context)
			: base(element, context)
		{
			// Older files have no ProportionalMethodForTipClearance attribute. In that case the
			// boolean flag is read from this element, or failing that from the parent element. A
			// true flag maps to method B; otherwise the field keeps its default.
			if (!element.HasAttribute("ProportionalMethodForTipClearance"))
			{
				bool useProportionalMethod = false;
				if (!HRV.VT<bool>(element, "UseProportionalMethodForTipClearance", out useProportionalMethod))
				{
					HRV.VT<bool>((XmlElement)element.ParentNode, "UseProportionalMethodForTipClearance", out useProportionalMethod);
				}
				if (useProportionalMethod)
				{
					tipAlterationMethod = TipAlterationCoefficientMethod.B;
				}
			}
		}

		public override YYD KFL(double workingDepth)
		{
			// The cache key includes the working depth, so each depth gets its own shaper. Any
			// depth value not seen before builds and stores a new cutter.
			var KeyName = $"CreateNewShaper{workingDepth}";
			if (!((MGV<string, object>)Cache).FT<YYD>(KeyName, out YYD result))
			{
				var Cutter = new AUM(this);

				// mod to avoid interpenetration problem for thin rims
				if (RIV.AGY)
				{
					// Clamps to the range 10 to 39. For example, 60 - 5 = 55 becomes 39, and 12 -
					// 5 = 7 becomes 10.
					Cutter.SYO = Min(Max(10, RIV.SYO - 5), 39);
				}

				var shaper = Cutter.KFL(workingDepth);
				// setup as tip radiused (pinion type cutter)
				if (JCL > 0)
				{
					var cutterP = 0d;
					shaper.NPV = true;
					shaper.OPV = MDXT;
					if (PDXT)
					{
						cutterP = ODXT * UBO;
					}
					shaper.KPV = KPV;

					shaper.AEJT.WNJT.ROXT = new Overridable<double>();
					shaper.AEJT.WTXT.ROXT = new Overridable<double>(
						Math.PI * UBO - RIV.ENFT, true, null, null);
					var depthValue = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(shaper.AEJT.WNJT.ROXT);
					shaper.EPJT = (OUQT - RIV.YDL) / (-2 * RIV.UBO)
						- depthValue;
					shaper.VPV = Max(
						cutterP,
						shaper.KNJT.EBJT);
				}
				else
				{
					// setup as edge radiused design (hob type cutter)

					// give some working depth value to hob
					// note we could back solve here, but the difference in pinion dedendum is only 40um
					shaper.AEJT.WNJT.ROXT = new Overridable<double>(workingDepth, true, null, null);

					shaper.KPV = KPV;

					// tip thickness at R0
					var tipThickness = CGM.VT(RIV, RIV.MNFT);

					var tU = tipThickness;

					var tL = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(shaper.AEJT.WNJT.ROXT);

					var RS = 2 * (tU + tL) * Tan(JBO);
					var hLead = XBP.NU(DVGT) + RS / (RIV.QHTT + shaper.SYO);

					var cosAlpha = XBP.LU(hLead);
					// When XBP.LU returns NaN, the depth is reset to minus the tip thickness and
					// the angle falls back to DVGT, so the offset below always stays finite.
					if (double.IsNaN(cosAlpha))
					{
						shaper.AEJT.WNJT.ROXT = new Overridable<double>(
							-tipThickness, true, null, null);
						cosAlpha = DVGT;
					}
					var offset = (shaper.DGTT + RIV.DGTT) / Cos(cosAlpha) - OUQT / 2;
					shaper.HWO = 2 * offset;
				}
				// Keeps QPJT at no less than 1e-6 and no more than KNJT.HBJT, so it can never be
				// zero or negative.
				shaper.QPJT = Max(1e-6, Min(shaper.KNJT.HBJT, shaper.QPJT));

				((MGV<string, object>)Cache)[KeyName] = result = shaper;
			}
			return result;
		}

		public static bool TLXT
		{
			get
			{
				return reSolveCutter;
			}
			set
			{
				reSolveCutter = value;
			}
		}

		protected override double FFL()
		{
			return RIV.ZBV * 2 * XBP.YT(TMXT, RIV.DGTT);
		}

		protected override GSM DFL
		{
			get
			{
				GSM cutter_tip;
				if (!((MGV<string, object>)Cache).FT<GSM>("CutterTip", out cutter_tip))
				{
					var pR = KPV;
					var pYo = (RIV.YDL - OUQT) / 2;
					var pHpP = JCL;
					var R = pYo*Tan(DVGT);
					var x = R + (-pHpP/Cos(JBO) + pR*Tan(Math.PI/4 - JBO/2))/Cos(RIV.MBO);
					var y = -pYo + pR;
					var R0 = new UZP(-x, -y);

					double lambda = 0;
					if (pR > 0)
					{
						var RpHpP = 1 - pHpP/pR;
						// Acos is defined only on [-1, 1]. If JCL is more than twice KPV, RpHpP
						// drops to -1 or below, and lambda falls back to JBO.
						if (RpHpP > -1)
						{
							lambda = Min(Acos(RpHpP), JBO);
						}
						else
						{
							lambda = JBO;
						}
						// The small reduction keeps lambda just below its limit, so the arc does
						// not end exactly on the boundary.
						lambda -= 1e-12;
					}

					var rP = pR;
					var rE = pR/Cos(RIV.MBO);
					NHE roundedTip = CALLEMEX.NHE.GA(R0, rE, rP, 3 / 2.0 * Math.PI - JBO + lambda, Math.PI);

					// If tip radius was overly large due to to sharp pointed gears, then truncate it, because the point was cutoff
					if (!RIV.AGY && pHpP > 0)
					{
						var YO = (NUQT - RIV.YDL) / 2;
						((MGV<string, object>)Cache)["CutterTip"] = roundedTip;
						var tipOffset = ProfileOffset(((GSM)roundedTip).TRange.Max, 0);
						var rF = Sqrt(KWP.RT(RIV.ZNJT + pYo) - KWP.RT(RIV.ZNJT - YO));
						// If rF is NaN or no larger than the tip offset, there is nothing to cut
						// off, so the rounded tip is used unchanged.
						if (double.IsNaN(rF) || rF <= Abs(tipOffset))
						{
							cutter_tip = roundedTip;
						}
						else
						{
							// Intersect with x = + or - the value of rF
							var P0 = ((GSM)roundedTip).JR;
							var P1 = ((GSM)roundedTip).LQ(((GSM)roundedTip).TRange.Max);
							var slope = XTDT.LT(((GSM)roundedTip).TRange.Max);
							// Solves for the curve parameter at which the tip line reaches x =
							// ±rF. The sign follows tipOffset.
							var t = (Sign(tipOffset)*rF - P0.ROA*slope + P0.QOA)/(P1.ROA*slope - P1.QOA);
							cutter_tip = NRM.P(roundedTip, UZP.FUCT(P0, UZP.SOIT(Abs(t), P1)), (ETE)QTE.MN(UZP.KOA, new UZP(-R, pYo)));
						}
					}
					else
					{
						cutter_tip = roundedTip;
					}
					((MGV<string, object>)Cache)["CutterTip"] = cutter_tip;
				}
				return cutter_tip;
			}
		}

		private double ProfileOffset(double P, int TT)
		{
			return DGE.HG(DGE.DG(DFL.JK, XTDT), DFL.UK).LT(P, TT);
		}


		protected override double MFL( double t, int segmentIdx)
		{
			var B1 = -RIV.ZBV*ProfileOffset(t, segmentIdx)/RIV.ZNJT;
			// Only segment 0 of an external gear is shifted by the angular term taken from the
			// gear's tolerance extent.
			if (segmentIdx == 0 && !RIV.AGY)
			{
				var B2 = CGM.WD(RIV, CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.JSFT.WTXT[QQG.TT(this.VCL)]));
				var p = Math.PI/2 - B2.WI(RIV.ZNJT);
				B1 -= p;
			}

			return B1*RIV.ZBV;
		}

		/// <summary>
		/// The rack rolls on the reference circle without slip: the tip point at a parameter cuts
		/// when the rack has moved along its pitch line by that point's profile offset and the gear
		/// has turned through MFL, the move being the reference radius times the turn. The rack
		/// stands at the reference radius with its teeth towards an external gear's centre (half a
		/// revolution turned), away from an internal gear's.
		/// </summary>
		protected override FRD UFL
		{
			get
			{
				return Cache.LT<FRD>("CuttingMotionTransformation", () =>
				{
					var turn = RIV.AGY
						? new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }
						: new double[,] { { -1, 0, 0 }, { 0, -1, 0 }, { 0, 0, 1 } };
					return new FRD
					{
						CT = new KGE(new DGE[] { new TGE(ProfileOffset), null, null, null }),
						FT = new WTE(new BBP(turn, new QZP(0, Abs(RIV.ZNJT), 0))),
						RT = MFL,
					};
				});
			}
		}

		/// <remarks>
		/// Based on the standard, but converted to roll distance, and correcting the basic rack definition to be normal plane. 
		/// </remarks>
		/// <seealso href="file://S:\Projects\Internal\Masta\Documentation\Project Technical Documentation 1\Geometry\ISO21771Equation130Corrected.docx"/>
		[LHV("ISO 21771:2007", "130'", CallemexNote = "Based on the standard, but converted to roll distance, and correcting the basic rack definition to be normal plane. See href=\"file://S:\\Projects\\Internal\\Masta\\Documentation\\Project%20Technical%20Documentation%201\\Geometry\\ISO21771Equation130Corrected.docx\"")]
		protected override double CFL()
		{
			var a = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.JSFT.WNJT.JOXT);
			var a1 = RIV.DGTT*Tan(DVGT) - (HMXT.CT - a)*RIV.UBO/Sin(DVGT);
			return RIV.ZBV * a1;
		}

		/// <summary>
		/// Add on any Basic Rack Specifics
		/// </summary>
		/// <param name="status">The status.</param>
		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);
			if (RIV.AGY)
			{
				PXL.QT((FXL)status, (ITranslatableString0Parameters)internalGearWarning);
			}
		}

		/// <summary>
		/// Gets the child profile.
		/// </summary>
		/// <value>
		/// The child profile.
		/// </value>
		[System.ComponentModel.ReadOnly(true)]
		public AUM ZGXT
		{
			get
			{
				return childProfile ?? (childProfile = new AUM(this));
			}
		}

		/// <summary>
		/// Refreshes the cached items.
		/// </summary>
		public override void IOO()
		{
			base.IOO();
			// The child profile is dropped so that it is rebuilt lazily on next access, after the
			// refresh.
			childProfile = null;
		}


		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				return VUV.AT(
					VUV.AT(
						VUV.AT(base.readOnlyProperties, RIV.DVFT, new Expression<GXL>[] { () => this.DLXT }),
						RIV.UVFT, new Expression<GXL>[] { () => this.DLXT }),
					MZO.GT<QYU>(RIV.JTGT, 1), new Expression<GXL>[] { () => this.ULXT });
			}
		}

		/// <summary>
		/// Tests the basic rack profile.
		/// </summary>
		/// <value>
		/// The basic rack ok.
		/// </value>
		[TNV("Changes rack profile to achieve standard rack")]
		public BasicRackProfiles DLXT
		{
			get
			{
				foreach (var item in new[]
				{
				BasicRackProfiles.ISO53ProfileA,
				BasicRackProfiles.ISO53ProfileB,
				BasicRackProfiles.ISO53ProfileC,
				BasicRackProfiles.ISO53ProfileD
			})
				{
					// Returns the first ISO 53 profile that matches this rack exactly. If none
					// matches, the result is Custom.
					bool rackIsInThatPofile = ((object)WSU.XSU.MHW(item)).Equals(this);
					if (rackIsInThatPofile)
						return item;
				}
				return BasicRackProfiles.Custom;
			}
			set
			{
				// Setting the value to Custom is ignored; any other profile copies that standard's
				// values onto this rack.
				if (value != BasicRackProfiles.Custom)
					QUXT(WSU.XSU.MHW(value).JUXT());
			}
		}

		protected override double EFL(double diameter)
		{
			var B1 = Sqrt(KWP.RT(diameter) - KWP.RT(RIV.UYO))/2 - RIV.UYO*Tan(DVGT)/2;
			B1 *= Sin(DVGT);
			B1 += (RIV.YDL - OUQT)/2;
			B1 /= 1 - Sin(JBO);
			return B1;
		}

		protected override double JFL(double diameter)
		{
			var B1 = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.JSFT.WTXT.EOXT)
				+ CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.JSFT.WTXT.GZTT)/2;

			var B2 = Math.PI/4*RIV.UBO
				*Tan((Math.PI/2 + JBO)/2)
				*(1 - Sin(JBO));

			var B3 = JCL / Cos(JBO)
				*Tan((Math.PI/2 + JBO)/2)
				*(1 - Sin(JBO));

			var B4 = B1/2
				*Tan((Math.PI/2 + JBO)/2)
				*(1 - Sin(JBO));

			var B5 = RIV.UYO
				*Tan(DVGT)
				*Sin(DVGT)/2;

			var B6 = Sqrt(KWP.RT(diameter) - KWP.RT(RIV.UYO))
				*Sin(DVGT)/2;

			var B = B2 + B3 + B4 + B5 - B6;

			var denominator = RIV.UBO
				+ Tan(JBO)*RIV.UBO
				*Tan((Math.PI/2 + JBO)/2)
				*(1 - Sin(JBO));

			var B8 = B/denominator;
			return RIV.YDL/2 - B8*RIV.UBO;
		}

		internal override double XFL()
		{
			var B1 = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HBHT) - (1 - Sin(JBO))*FDXT;
			var B2 = B1 - RIV.SYO*KWP.RT(Sin(DVGT))/(2*Cos(RIV.MBO));
			// Adds a 1 % margin on the magnitude. For example, B2 = 2.0 gives 2.02, and B2 = -2.0
			// gives -1.98.
			var dF = 0.01*Abs(B2);
			return dF + B2;
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var item in base.invalidReportableProperties)
				{
					yield return item;
				}
				// With the user-specified method, the mating gear picker is always reported. The
				// method itself is reported only while the proportional method is unavailable or
				// the YDM flag is off.
				if (MLXT == TipAlterationCoefficientMethod.UserSpecified)
				{
					if (YDM.LYY.NWXT && ELXT)
					{
						yield return
							() => ULXT
						;
					}
					else
					{
						yield return
							() => ULXT
						;
						yield return
							() => MLXT
						;
					}
				}
				var ratingMethod = PLG.LYY.MJUT;
				// ZGXT is skipped only for internal gears rated with methods 2 or 3.
				if
				(
					!(RIV.AGY
					&& (ratingMethod == (CALLEMEX.Materials.CylindricalGearRatingMethods)3
						|| ratingMethod == (CALLEMEX.Materials.CylindricalGearRatingMethods)2))
				)
				{
					yield return () => ZGXT;
				}
			}
		}

		protected override bool TFL
		{
			get
			{
				return (!RIV.AGY || WOL.CT((UVL)28));
			}
		}

		/// <summary>
		/// Choose the other gear in the mesh which should be used for the proportion method.
		/// </summary>
		[TypeConverter(typeof(ListWithSelectedItemConverter))]
		[Description("Pick the other gear in the mesh which should be used for the proportion method.")]
		public ListWithSelectedItem<string> ULXT
		{
			get
			{

				var gearList = RIV.JTGT
					.Select(_ => _.OTGT(RIV)).ToList();
				var chosenGear =
					RIV.QTGT.GWRT(matingGearId)
					?? VUV.DG<DZU>(gearList);
				return new ListWithSelectedItem<string>(chosenGear.Name, gearList.Select(_ => _.Name));
			}
			set
			{
				// A null value, or a name that matches no gear, leaves the mating gear unchanged
				// and raises no change notification.
				if (value != null)
				{
					var selectedName = value.SelectedItem;
					foreach (var gear in RIV.QTGT.NTGT)
					{
						if (gear.Name == selectedName)
						{
							this.matingGearId = gear.HYTT;
							onPropertyChanged();
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the basic rack tip alteration ratio method.
		/// </summary>
		[Description("")]
		public TipAlterationCoefficientMethod MLXT
		{
			get
			{
				// Outside the proportional method's preconditions this always reports
				// UserSpecified, whatever is stored.
				return ELXT ? tipAlterationMethod : TipAlterationCoefficientMethod.UserSpecified;
			}
			set
			{
				if (tipAlterationMethod != value)
				{
					tipAlterationMethod = value;
					onPropertyChanged();
				}
			}
		}

		private bool ELXT
		{
			get
			{
				// Gives false whenever RIV.DVFT is set, or when there is no mating rack, the
				// QTGT.UYRT flag is set, or the mating rack's MFFT is zero.
				if (RIV.DVFT) return false;
				return
				RLXT != null
				&& !RIV.QTGT.UYRT
				&& RLXT.MFFT != 0;
			}
		}

		public double JLXT()
		{
			// Trace.Assert only reports the failure; execution continues, so a missing mating rack
			// still gives NaN.
			System.Diagnostics.Trace.Assert(this.ELXT, "Proportional Method unavailable");
			var matingRack = RLXT;
			if (matingRack == null)
				return double.NaN;
			double inv = -(ZYHT + 0.5*KLXT)/(ZYHT +  KLXT)*(matingRack.MFFT - (matingRack.TDUT - matingRack.LXFT*RIV.PSGT/2)/UBO);
			return inv;
		}

		public double QLXT()
		{
			System.Diagnostics.Trace.Assert(ELXT, "Proportional Method unavailable");
			var matingRack = RLXT;
			if (matingRack == null)
				return double.NaN;
			var tipShift = (matingRack.HDUT - matingRack.FXFT)/matingRack.QTGT.UBO;
			var coefficient = matingRack.MFFT - tipShift;
			return -coefficient;
		}

		public QYU RLXT
		{
			get
			{
				// A stale mating gear id is cleared, then replaced with the first mesh's partner
				// gear. The id stays -1 only when there are no meshes, and then the result is
				// null.
				if (!RIV.JTGT.Any() || matingGearId >= 0 && RIV.QTGT.GWRT(matingGearId) == null)
				{
					// may have had mating gear no longer available
					matingGearId = -1;
				}
				if (matingGearId == -1 && RIV.JTGT.Any())
				{
					matingGearId = RIV.JTGT.First().OACT(RIV).HYTT;
				}
				if (matingGearId >= 0)
				{
					return RIV.QTGT.FGGT(RIV.HYTT, matingGearId, -1, -1);
				}
				return null;
			}
		}

		protected override CRM QFL()
		{
			if (RIV.AGY)
			{
				return new QRM(this, base.QFL());
			}
			else
			{
				return base.QFL();
			}

		}

		public override double RFL
		{
			get
			{
				switch (MLXT)
				{
				case TipAlterationCoefficientMethod.UserSpecified:
					return base.RFL;
				case TipAlterationCoefficientMethod.B:
					return JLXT();
				case TipAlterationCoefficientMethod.C:
					return QLXT();
				default:
					// An unrecognised enum value raises the exception built by JMV.
					throw JMV.EG<TipAlterationCoefficientMethod>(MLXT);
				}
			}
		}

		/// <summary>
		/// Gets the clearance.
		/// </summary>
		/// <value>
		/// The clearance.
		/// </value>
		[Description("Bottom clearance between basic rack tooth and mating basic rack tooth.")]
		public double KLXT
		{
			get
			{
				return CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HBHT) - ZYHT;
			}
		}

		/// <summary>
		/// Creates Undo State for the property specified.
		/// </summary>
		/// <param name="pi">The property.</param>
		/// <param name="newer">The new value.</param>
		/// <returns>An undo state suitable for undo of that property changing to the value</returns>
		/// <exception cref="ArgumentException">The property is not undoable</exception>
		public DOV NOO(ATL pi, object newer)
		{
			// Only changes to DLXT can be undone; any other property raises an ArgumentException.
			if (pi.RNY.Name == YFL.MT((TXL)this, (Expression<GXL>)(() => this.DLXT)))
			{
				return new ADM(this, pi, (BasicRackProfiles)newer);
			}
			throw new ArgumentException("The property is not undoable");
		}


		/// <summary>
		/// Gets the gear diameter.
		/// </summary>
		public override double ACL(ToleranceExtents bly)
		{
			var koUpperExtents = OUQT;
			// The nominal extent returns OUQT unchanged. Other extents shift it by twice the gap
			// between that extent's outside-diameter value and the nominal tip value.
			if (bly == ToleranceExtents.Nominal)
				return koUpperExtents;
			var llTip = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.JSFT.RCXT.JOXT);
			var odUpper = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RIV.HRET.RCXT[QQG.TT(bly)]);
			var gc = koUpperExtents + 2*(odUpper - llTip);
			return gc;
		}

		/// <summary>
		/// Basic Rack Profile Changed Args
		/// </summary>
		[Description("Basic Rack Profile Changed Args")]
		public sealed class ADM : NNV
		{
			[BJV("StateData")]
			private List<double> stateData;

			[BJV("UseProtuberanceDefinition")]
			private bool useProtuberanceDefinition;

			[BJV("AutoDedendum")]
			private bool autoDedendum;

			public ADM(PDM rack, ATL pi, BasicRackProfiles newProfile)
				: base(new DDL(pi, ""), JMV.ZT<BasicRackProfiles>(rack.DLXT), JMV.ZT<BasicRackProfiles>(newProfile))
			{
				// The rack's values are snapshotted before the base action runs, so the state from
				// before the profile change can be restored later.
				SaveState(rack);
				base.VOO(pi.VIY);
			}
			/// <summary>
			/// Parameterless constructor, needed when the undo state is rebuilt from stored data;
			/// the fields are then filled from the BJV-marked members.
			/// </summary>
			public ADM() { }

			private void SaveState(PDM rack)
			{
				var switches = rack.JUXT();
				stateData = switches.Item1;
				useProtuberanceDefinition = switches.Item2;
				autoDedendum = switches.Item3;
			}

			public override void LOO(object gear)
			{
				SceneAndBack(gear, base.LOO);
			}

			public override void VOO(object gear)
			{
				SceneAndBack(gear, base.VOO);
			}
			/// <summary>
			/// Undo and redo both run the base action in between two snapshots. The profile values
			/// held now are kept aside, the rack's current values are saved in their place, and
			/// after the base action the kept values are written back onto the rack. Each call
			/// therefore leaves this object holding the state it replaced, so the next undo or redo
			/// restores the other side.
			/// </summary>
			private void SceneAndBack(object gear, Action<object> a)
			{
				// save our current state
				var rack = HLQG<PDM>(gear);
				var switches = (stateData, useProtuberanceDefinition, autoDedendum);
				SaveState(rack);
				a(gear);
				rack.QUXT(switches);
			}


		}
	}
}
