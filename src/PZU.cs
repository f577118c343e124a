/*
 * Holds a gear's finish stock specification, tied to the gear geometry, rough thickness and finish
 * thickness given at construction. Stock is read through two lazily built toleranced values: WTXT
 * for the normal stock and BTXT for the reference stock. The kind of value and the calculation
 * behind WTXT are chosen from the finish stock type RGXT at the moment they are built, so UCL
 * drops both caches and they are rebuilt on next read. Instances come from OTXT for a new design,
 * UHB when loading XML, or AYTT as a copy. PORT checks the stock values and attaches suggested
 * fixes, and the nested AZU makes a change of stock type undoable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessStockAndBacklash;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [Description("Finish Stock Specification")]
    public sealed class PZU : RSU<PZU>,
                              RNV
    {
        public const RelativeMeasurements CSM = RelativeMeasurements.Average;
        public const RelativeMeasurements FSM = RelativeMeasurements.Average;
        /// <summary>
        /// NOO accepts only a property whose name matches this text and throws for any other.
        /// </summary>
        private const string SpecificationMethodName = "Finish Stock / Rough Thickness Specification Method";
        /// <summary>
        /// Built on first read of WTXT and set back to null by UCL, so it reflects the stock type
        /// at that time.
        /// </summary>
        [UEV]
        private TolerancedMetalValue<PZU> normalStock;
        /// <summary>
        /// Built on first read of BTXT and set back to null by UCL in the same way as normalStock.
        /// </summary>
        [UEV]
        private TolerancedMetalValue<PZU> referenceStock;
        private readonly DTM finishThickness;
        private readonly EYM gearGeometry;
        private CZU specificationTypes;
        [BJV("FinishStockType")]
        private FinishStockType finishStockType;
        private readonly FHM roughThickness;

        /// <summary>
        /// Specification types are assigned through the property so the change handler goes through
        /// SSO.P, while the stock type is written to the field directly, which skips the BGXT and
        /// MSW calls in the RGXT setter.
        /// </summary>
        protected PZU(EYM geometry , FHM rough , DTM finish , KQG settings , FinishStockType stockType)
           :base(settings)
        {
            gearGeometry = geometry;
            roughThickness = rough;
            finishThickness = finish;
            SpecificationTypes = new CZU(finishThickness.JQXT, rough.JQXT, RelativeMeasurements.Average);
            finishStockType = stockType;
        }

        public static readonly TranslatableString0Parameters RSM = (TranslatableString0Parameters)"The finish stock can be now specified as a value with tolerance. The finish stock values saved in the file have been interpreted as the minimum finish stock.";
        public static readonly TranslatableString0Parameters KSM = (TranslatableString0Parameters)"Design contains at least one gear with a finish stock less than the tooth thickness tolerance. Please check gear thicknesses and finish stock.";

        /// <summary>
        /// Builds a PZU for a new design whose average stock is the QGXT default. The object starts
        /// as Toleranced, so the RGXT setter, which acts only on a change, runs its side effects
        /// only when useToleranced is false and the type becomes Design.
        /// </summary>
        public static PZU OTXT( EYM geometry , FHM rough , DTM finish , KQG settings , bool useToleranced)
        {
            var result = new PZU(geometry , rough , finish , settings , FinishStockType.Toleranced);
            result.SpecificationTypes.RLTT();
            var measurement = RelativeMeasurements.Average;
            result.StockCalculation[measurement] = new Overridable<double>(QGXT(geometry));
            result.SpecificationTypes[measurement] = BacklashTypes.Unspecified;
            result.RGXT = useToleranced ? FinishStockType.Toleranced : FinishStockType.Design;
            return result;
        }

        /// <summary>
        /// With no finish stock the thickness is taken from finishThickness.AYTT(), which is called
        /// again on every read; otherwise the rough thickness from construction is returned.
        /// </summary>
        public FHM VTXT
        {
            get
            {
                if (RGXT == FinishStockType.None)
                    return finishThickness.AYTT();

                return roughThickness;
            }
        }

        /// <summary>
        /// Reads a PZU from XML. JXGT loads the stored data first, then files in a version window
        /// get a default average stock, and an optional UseTolerancedValue flag picks Toleranced or
        /// Design.
        /// </summary>
        public static PZU UHB( XmlElement element , EYM geometry , FHM rough , DTM finish , KQG settings)
        {
            var result = new PZU( geometry , rough , finish , settings , FinishStockType.Toleranced);
            result.JXGT(element);
            {
                LBO fileVersion = HRV.HG(element.OwnerDocument).FG;
                bool useToleranced;
                // Runs only when both LBO checks pass for the file version against ZGV.CT and
                // ZGV.AT.
                if (LBO.RT(ZGV.CT , fileVersion) && LBO.JT(fileVersion , ZGV.AT))
                {
                    var measurement = RelativeMeasurements.Average;
                    Trace.Assert(measurement == RelativeMeasurements.Average , "Unable to load underspecified finish stock.");
                    // Works on a BHM copy of OGXT and writes it back whole. If the average is
                    // missing it is set to QGXT, so geometry.UBO = 5 gives 0.1.
                    var values = new BHM(result.OGXT);
                    if (!values[measurement].HasValue)
                        values[measurement] = QGXT(geometry);
                    result.OGXT = values;
                }

                if (HRV.VT(element , "UseTolerancedValue" , out useToleranced))
                {
                    // Sets the field directly instead of going through RGXT. For Design the Range
                    // specification is then forced to NormalBacklash, which is the same rule MCL
                    // applies, and values are recalculated only if that changed anything.
                    result.finishStockType = useToleranced ? FinishStockType.Toleranced : FinishStockType.Design;
                    if (!useToleranced &&
                        result.SpecificationTypes[RelativeMeasurements.Range] !=
                        BacklashTypes.NormalBacklash)
                    {
                        result.SpecificationTypes[RelativeMeasurements.Range] = BacklashTypes.NormalBacklash;
                        result.RecalculateValues();
                    }
                }
            }

            result.SpecificationTypes.RLTT();
            return result;
        }

        /// <summary>
        /// Maps NormalBacklash to the normal stock WTXT and CircumferentialBacklashReference to the
        /// reference stock BTXT; every other type throws.
        /// </summary>
        public override QSU<PZU> YKL(BacklashTypes type)
        {
            switch (type)
            {
                case BacklashTypes.NormalBacklash:
                    return WTXT;
                case BacklashTypes.CircumferentialBacklashReference:
                    return BTXT;
                default:
                    throw new NotSupportedException("unsupported finish stock type.");
                case BacklashTypes.AngularBacklash:
                    throw new NotSupportedException("unsupported finish stock type.");
            }
        }

        /// <summary>
        /// The setter hands OnSpecificationTypesChanged to SSO.P along with the new value.
        /// </summary>
        protected CZU SpecificationTypes
        {
            get => specificationTypes;
            set => SSO.P(value , ref specificationTypes , OnSpecificationTypesChanged);
        }

        // Lets the specification go: its handler is taken off the specification types.
        internal void Release() => SpecificationTypes = null;

        protected sealed override string BKL => "FinishStockInputOptions";

        [Browsable(false)]
        public TolerancedMetalValue<PZU> WTXT
        {
            // The object created here keeps the kind chosen by CreateStockTolerance from RGXT on
            // first access until UCL clears it.
            get
            {
                if (normalStock == null)
                    normalStock = CreateStockTolerance(StockCalculation);

                return normalStock;
            }
        }

        /// <summary>
        /// Returns a new calculation object on each read: FZU, which yields zero for every
        /// measurement, when there is no stock, and DEM in every other case.
        /// </summary>
        protected MEM<PZU> StockCalculation
        {
            get
            {
                if (RGXT == FinishStockType.None)
                    return new PZU.FZU(this);

                return new DEM(this);
            }
        }

        [Description("This is the machining allowance on a flank measured normal to the involute tooth surface at the reference circle, in the normal plane.")]
        [Browsable(false)]
        public TolerancedMetalValue<PZU> BTXT
        {
            get
            {
                // Unlike WTXT, the reference stock always uses a UEM calculation, whatever the
                // stock type.
                if (referenceStock == null)
                    referenceStock = CreateStockTolerance(new UEM(this));

                return referenceStock;
            }
        }

        /// <summary>
        /// Toleranced gives a plain TolerancedMetalValue and None gives BMM. Design, and any other
        /// value, gives an HEM keyed on the average measurement.
        /// </summary>
        TolerancedMetalValue<PZU> CreateStockTolerance( MEM<PZU> calculation)
        {
            if (RGXT == FinishStockType.Toleranced)
                return new TolerancedMetalValue<PZU>(calculation);

            if (RGXT == FinishStockType.None)
                return new BMM<PZU>(calculation);

            return new HEM<PZU>(calculation , RelativeMeasurements.Average);
        }

        /// <summary>
        /// Calls IOO on both stock values. Reading WTXT and BTXT here creates them if they do not
        /// exist yet.
        /// </summary>
        void OnSpecificationTypesChanged( object sender , EventArgs e)
        {
            WTXT.IOO();
            BTXT.IOO();
        }

        internal override GJG ZKL => SpecificationTypes;

        public EYM HGXT => gearGeometry;

        /// <summary>
        /// Recalculates this object's values before passing SKL on to the rough thickness.
        /// </summary>
        internal override void SKL()
        {
            RecalculateValues();
            roughThickness.SKL();
        }

        protected void RecalculateValues()
        {
            var values = VGXT();
            OGXT = values;
        }

        /// <summary>
        /// Reads the FinishStock attribute. When XBP.UD holds for it against 0, the stock type
        /// becomes None and nothing else is read. Otherwise the value is taken as the minimum
        /// normal stock.
        /// </summary>
        internal void GGXT( XmlElement element , HAL context)
        {
            var finishStock = HRV.ReadAttribute<double>(element , "FinishStock");
            if (XBP.UD(finishStock, 0d))
            {
                RGXT = FinishStockType.None;
                return;
            }

            WTXT.Minimum = new Overridable<double>(finishStock);
            if (RGXT == FinishStockType.Design)
            {
                // In Design mode the minimum is moved out: the calculated average is saved, the
                // minimum is cleared, the average is written back as an override, and RSM is
                // passed to the context through PXL.QT.
                var average = OverridableBase<double>.TGUG(StockCalculation[RelativeMeasurements.Average]);
                WTXT.Minimum = new Overridable<double>();
                StockCalculation[RelativeMeasurements.Average] = new Overridable<double>(average);
                PXL.QT(context , RSM).VBRG();
                var exceedsTolerance = OverridableBase<double>.TGUG(WTXT.Minimum) > OverridableBase<double>.TGUG(MGXT.GZTT);
                if (!exceedsTolerance)
                    PXL.JT(context , KSM).VBRG();
            }
        }

        /// <summary>
        /// After the base result, an average is kept only when AZO reports it specified, and a
        /// missing one is taken from WTXT.ROZ. Otherwise the average is set to null.
        /// </summary>
        public override BHM HCL(BHM values)
        {
            var result = base.HCL(values);
            var measurement = RelativeMeasurements.Average;
            if (SpecificationTypes.AZO(measurement) != 0)
            {
                if (!result[measurement].HasValue)
                    result[measurement] = WTXT.ROZ(measurement);
            }
            else
                result[RelativeMeasurements.Average] = null;
            return result;
        }

        /// <summary>
        /// Returns true at once when there is no stock. 4e-05 is the lowest normal stock allowed;
        /// for the reference stock it is converted through UEM.VT with the geometry. Each later
        /// group of checks runs only if the earlier ones left valid true.
        /// </summary>
        public bool PORT( FXL context)
        {
            if (RGXT == FinishStockType.None)
                return true;

            var minimumStock = 4e-05;
            var valid = true;

            if (RGXT == FinishStockType.Toleranced)
            {
                // Order matters: CheckOverriddenValues raises its limit as it goes, so Minimum,
                // MeanAverage and Maximum must stay in this order, with the mean second.
                var values = new Expression<Func<PZU, Overridable<double>>>[]
                {
                    x => x.WTXT.Minimum,
                    x => x.WTXT.MeanAverage,
                    x => x.WTXT.Maximum
                };
                valid &= CheckOverriddenValues(context , values , minimumStock);

                values = new Expression<Func<PZU, Overridable<double>>>[]
                {
                    x => x.BTXT.Minimum,
                    x => x.BTXT.MeanAverage,
                    x => x.BTXT.Maximum
                };
                valid &= CheckOverriddenValues(context , values , UEM.VT(minimumStock , HGXT));
            }

            {
                // A spread that fails the NT check makes the result invalid. A Toleranced stock
                // also gets a fix that switches the type to Design.
                var spread = PXL.P<PZU , Overridable<double>>(context , this , x => x.WTXT.Spread);
                if (spread.NT(0d , 1e-9))
                {
                    if (RGXT == FinishStockType.Toleranced)
                        spread.QT.YBRG = () => new SPV[] {PropertyFixes.VERG(this , x => x.RGXT , FinishStockType.Design)};
                    valid = false;
                }
            }

            if (valid)
            {
                var minimum = PXL.P<PZU , Overridable<double>>(context , this , x => x.WTXT.Minimum);
                if (minimum.NT(0d , 1e-9))
                {
                    minimum.QT.YBRG = () =>
                    {
                        SPV noStock = null;
                        if (XBP.UD(0d, OverridableBase<double>.TGUG(WTXT.MeanAverage)))
                            noStock = PropertyFixes.VERG(this , x => x.RGXT , FinishStockType.None);

                        // The suggested normal stock is the lowest allowed plus half the Range.
                        // For a Range of 0.0002 this is 4e-05 + 0.0001 = 0.00014. Design sets both
                        // nominal values, with the reference value converted through UEM.VT, while
                        // other types set only MeanAverage. The noStock entry stays null unless
                        // XBP.UD holds for 0 and the mean.
                        var normalValue = new Overridable<double>(
                            minimumStock + StockCalculation.KT(RelativeMeasurements.Range) / 2d);
                        if (RGXT == FinishStockType.Design)
                        {
                            var referenceValue = new Overridable<double>(UEM.VT(OverridableBase<double>.TGUG(normalValue) , HGXT));
                            return VUV.UG(new[] { noStock , PropertyFixes.VERG(this , x => x.WTXT.Nominal , normalValue) , PropertyFixes.VERG(this , x => x.BTXT.Nominal , referenceValue)});
                        }

                        return VUV.UG(new[]{noStock , PropertyFixes.VERG(this , x => x.WTXT.MeanAverage , normalValue)});
                    };
                    valid = false;
                }
            }

            if (valid)
            {
                // This check only attaches a fix; it does not change valid, so PORT's result is
                // decided by the earlier checks.
                var average = PXL.TT<PZU , Overridable<double>>(context , this , x => x.WTXT.MeanAverage);
                if (average.ST(0d , 1e-9))
                {
                    average.QT.YBRG = () =>
                    {
                        SPV noStock = null;
                        if (XBP.UD(0d, OverridableBase<double>.TGUG(WTXT.MeanAverage)))
                            noStock = PropertyFixes.VERG(this , x => x.RGXT , FinishStockType.None);

                        return VUV.UG(new[] {noStock});
                    };
                }
            }

            return valid;
        }

        /// <summary>
        /// Goes through the values in order, starting from lowerLimit. Each overridden value is
        /// checked against the current limit, and the limit then rises to that value; the mean
        /// entry, values[1], also raises it when the average is specified. For example, with a
        /// lower limit of 4e-05 and Minimum overridden to 0.0001, an overridden Maximum of 0.00008
        /// is checked against 0.0001.
        /// </summary>
        bool CheckOverriddenValues( FXL context , Expression<Func<PZU , Overridable<double>>>[] values , double lowerLimit)
        {
            var valid = true;
            var limit = lowerLimit;
            foreach (var expression in values)
            {
                var value = YFL.CT(expression , this);
                if (value.Overridden)
                    valid &= CheckValueAtLeast(context , expression , limit);

                var isAverageSpecified = values[1] == expression && SpecificationTypes.AZO(RelativeMeasurements.Average) != 0;
                if (value.Overridden || isAverageSpecified)
                    limit = Math.Max(limit , OverridableBase<double>.TGUG(value));
            }

            return valid;
        }

        /// <summary>
        /// When the NT check reports true, DG is given the limit as an Overridable and the method
        /// returns false.
        /// </summary>
        bool CheckValueAtLeast( FXL context , Expression<Func<PZU , Overridable<double>>> expression , double limit)
        {
            var valid = true;
            var check = PXL.P<PZU , Overridable<double>>(context , this , expression);
            if (check.NT(0d , 1e-9))
            {
                check.DG(new Overridable<double>(limit));
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Thickness of the finish thickness.
        /// </summary>
        public JGM<XIV> MGXT => finishThickness.WTXT;

        /// <summary>
        /// Follows VTXT, so with no stock this reads from a new finishThickness.AYTT() result.
        /// </summary>
        public JGM<XIV> EGXT => VTXT.WTXT;

        public override string TCL( RelativeMeasurements measurement)
        {
            if (IsUnderspecified(measurement))
                return "Stock Underspecified";
            return base.TCL(measurement);
        }

        /// <summary>
        /// Underspecified means the ZKL entry for the measurement is 0 while AZO for it is nonzero.
        /// </summary>
        protected bool IsUnderspecified( RelativeMeasurements measurement)
        {
            return ZKL[measurement] == 0 && ZKL.AZO(measurement) != 0;
        }

        /// <summary>
        /// Default stock is 2% of geometry.UBO; for example, UBO = 3 gives 0.06.
        /// </summary>
        public static double QGXT( EYM geometry)
        {
            return 0.02 * geometry.UBO;
        }

        /// <summary>
        /// The copy gets new KQG settings rather than this object's, and keeps the same geometry
        /// and stock type. Its rough thickness is built from VTXT, so with no stock it comes from
        /// the finish thickness.
        /// </summary>
        public PZU AYTT()
        {
            var copy = new PZU(HGXT , VTXT.AYTT() , finishThickness.AYTT() , new KQG() , RGXT);
            copy.SpecificationTypes.RLTT();
            return copy;
        }

        [TNV("This is an enum, the selection of which will determine the type of persisted information.")]
        [Description("Possible Choices"), 
        ]
        public FinishStockType RGXT
        {
            get => finishStockType;
            // Setting the same value does nothing. Only a real change stores the value and then
            // calls BGXT and MSW.
            set
            {
                if (RGXT != value)
                {
                    finishStockType = value;
                    BGXT();
                    MSW();
                }
            }
        }


        /// <summary>
        /// In Design mode the Range is always replaced by DEM.KT, computed from the geometry with
        /// the finish thickness MGXT given as both thickness arguments.
        /// </summary>
        public override BHM GCL( BHM values)
        {
            var result = base.GCL(values);
            if (RGXT == FinishStockType.Design)
                result[RelativeMeasurements.Range] = DEM.KT(RelativeMeasurements.Range, HGXT , MGXT , MGXT);
            return result;
        }

        /// <summary>
        /// Labels the Range as calculated in the same case where GCL replaces it.
        /// </summary>
        public override string DCL(RelativeMeasurements measurement)
        {
            if (measurement == RelativeMeasurements.Range && RGXT == FinishStockType.Design)
                return "Calculated";

            return base.DCL(measurement);
        }

        /// <summary>
        /// Clears both cached stock values after the base call and RFXT on the rough thickness, so
        /// the next read rebuilds them for the current RGXT.
        /// </summary>
        public override void UCL()
        {
            base.UCL();
            roughThickness.RFXT();
            normalStock = null;
            referenceStock = null;
        }

        /// <summary>
        /// Design ties the Range specification to NormalBacklash, and every other type calls BLTT
        /// instead. The rough thickness is resolved before the base MCL runs.
        /// </summary>
        public override void MCL()
        {
            if (finishStockType == FinishStockType.Design)
                SpecificationTypes[RelativeMeasurements.Range] = BacklashTypes.NormalBacklash;
            else
                SpecificationTypes.BLTT();
            roughThickness.ReSolve();
            base.MCL();
        }

        /// <summary>
        /// Casting newValue to FinishStockType throws InvalidCastException when it does not hold
        /// that enum.
        /// </summary>
        public DOV NOO( ATL property , object newValue)
        {
            if (property.RNY.Name == SpecificationMethodName)
                return new AZU(this , property , (FinishStockType) newValue);

            throw new ArgumentException("The property is not undoable");
        }

        /// <summary>
        /// Returns false for a null or non-PZU argument, or for a different stock type, before
        /// comparing with the base.
        /// </summary>
        public override bool Equals( RSU<PZU> other)
        {
            var otherStock = other as PZU;
            if (otherStock == null)
                return false;

            if (RGXT != otherStock.RGXT)
                return false;

            return base.Equals(other);
        }

        #region Nested type: AZU

        /// <summary>
        /// Undo record for a stock type change. It keeps the old and new type through JMV.ZT, plus
        /// a snapshot, made by SCL, of the thickness and owner at creation.
        /// </summary>
        [Description("Undoable Finish Stock Type Changed Args")]
        public sealed class AZU : NNV
        {
            [BJV("StateData")]
            private List<QUL> stateData;

            public AZU(
                PZU owner,
                ATL property,
                FinishStockType newType)
               : base(new DDL(property, string.Empty) , JMV.ZT(owner.RGXT) ,
                     JMV.ZT(newType))
            {
                CaptureState(owner);
                base.VOO(property.VIY);
            }

            public AZU()
            {
            }

            void CaptureState(PZU owner)
               => stateData = StatefulObjects(owner).Select(q => q.SCL()).ToList();

            public override void LOO(object target)
               => ApplyState(target , base.LOO);

            public override void VOO(object target)
               => ApplyState(target , base.VOO);

            /// <summary>
            /// Swaps the snapshots. The saved state is kept aside and the current state is captured
            /// in its place, so the next undo or redo brings back what is here now. After the base
            /// action, each stateful object gets its saved entry through HFL, paired by position;
            /// then VTXT.ReSolve and ZCL run.
            /// </summary>
            void ApplyState( object target , Action<object> action)
            {
                var owner = HLQG<PZU>(target);
                var savedState = stateData;
                CaptureState(owner);

                action(target);
                VUV.QD(VUV.LG(StatefulObjects(owner) , savedState) , q => q.Item1.HFL(q.Item2));
                owner.VTXT.ReSolve();
                owner.ZCL();
            }

            /// <summary>
            /// The yield order, thickness first and then the owner, must match the order used when
            /// capturing, because restoring pairs entries by position.
            /// </summary>
            static IEnumerable<HNV> StatefulObjects( PZU owner)
            {
                yield return owner.VTXT;
                yield return owner;
            }
        }

        #endregion

        /// <summary>
        /// Stock calculation used when there is no finish stock. It is labelled "Zero Stock", uses
        /// the NormalBacklash type, and returns 0 for every measurement.
        /// </summary>
        sealed class FZU : MEM<PZU>
        {
            public FZU( PZU owner)
               : base(owner , BacklashTypes.NormalBacklash , "Zero Stock")
            {
            }

            public override double KT(RelativeMeasurements measurement)
            {
                return 0d;
            }
        }
    }
}
