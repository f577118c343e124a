/*
 * Holds plunge-shaving micro geometry settings as a left and a right DRD, plus a list of points of
 * interest for each flank. The definition type and both measurement methods are read from the left
 * DRD and written to both. When LMJT is true, the right-flank accessors return the left flank's
 * DRD, data and point list. Changes in either DRD and in each point are chained through BSO.TT
 * with this object, whose ZSO CallBack raises onPropertyChanged.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Translation;

    [Description("Plunge Shaver Inputs and Micro Geometry")]
    public sealed class UVD : CallemexNotifiableObject, ZSO
    {
        public static readonly TranslatableString0Parameters BJU = (TranslatableString0Parameters)"Micro Geometry Options Report";
        private readonly DRD leftFlank;
        private readonly DRD rightFlank;
        private readonly KGM gear;
        /// <summary>
        /// Starts false, so each flank uses its own DRD until this is set.
        /// </summary>
        private bool sameMicroGeometry;
        private readonly List<HWD> leftPoints = new List<HWD>();
        private readonly List<HWD> rightPoints = new List<HWD>();

        public UVD(KGM gear)
        {
            this.gear = gear;
            this.leftFlank = new DRD(true, gear);
            this.rightFlank = new DRD(false, gear);

            this.leftFlank.Changed = BSO.TT(this.leftFlank.Changed, this);
            this.rightFlank.Changed = BSO.TT(this.rightFlank.Changed, this);
            // The lead method (RUET) and profile method (KUET) defaults come from UWD.LYY. RUET's
            // setter raises a change notification and KUET's does not.
            this.RUET = UWD.LYY.CKJT;
            this.KUET = UWD.LYY.FKJT;
        }

        void ZSO.CallBack(object P)
        {
            onPropertyChanged();
        }

        [SFL("Do Both Flanks Have the Same Micro Geometry?")]
        public bool LMJT
        {
            get
            {
                return this.sameMicroGeometry;
            }
            set
            {
                if (this.sameMicroGeometry != value)
                {
                    this.sameMicroGeometry = value;
                    onPropertyChanged();
                }
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                return base.readOnlyProperties.AT(this.LMJT, 
                	(() => this.TEJT));
            }
        }

        /// <summary>
        /// The profile and lead selectors are passed to AT together with whether the source is
        /// Design, on top of the base read-only list.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                return base.readOnlyProperties.AT(this.YMJT.SelectedItem == MicroGeometryDefinitionType.Design, (() => this.BMJT), (() => this.ZMJT));
            }
        }

        public override string Name
        {
            get
            {
                return "Plunge Shaving Micro Geometry";
            }
        }

        public SWV WMJT
        {
            get
            {
                return YVV.MT.XT<UVD>(BJU.TranslatableString);
            }
        }

        /// <summary>
        /// Rebuilt from QUET on every read. The setter goes through QUET so both flanks change, and
        /// QUET's own notification is followed by a second one here.
        /// </summary>
        [SFL("Micro Geometry Source")]
        public EnumWithSelectedValue<MicroGeometryDefinitionType> YMJT
        {
            get
            {
                return new EnumWithSelectedValue<MicroGeometryDefinitionType>(this.QUET);
            }
            set
            {
                if (this.YMJT != value)
                {
                    this.QUET = value.SelectedItem;
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Read from the left DRD; the setter writes both DRDs, replacing whatever the right flank
        /// held.
        /// </summary>
        public MicroGeometryDefinitionType QUET
        {
            get
            {
                return this.leftFlank.QUET;
            }

            set
            {
                if (this.QUET != value)
                {
                    this.leftFlank.QUET = value;
                    this.rightFlank.QUET = value;
                    onPropertyChanged();
                }
            }
        }

        public MicroGeometryDefinitionMethod RUET
        {
            get
            {
                return this.leftFlank.RUET;
            }

            set
            {
                if (this.RUET != value)
                {
                    this.leftFlank.RUET = value;
                    this.rightFlank.RUET = value;
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Shows the left DRD's KUET. Because the KUET setter raises nothing, the notification is
        /// raised here.
        /// </summary>
        [SFL("Profile Measurement Method")]
        public EnumWithSelectedValue<MicroGeometryDefinitionMethod> BMJT
        {
            get
            {
                return new EnumWithSelectedValue<MicroGeometryDefinitionMethod>(this.leftFlank.KUET);
            }
            set
            {
                if (this.KUET != value.SelectedItem)
                {
                    this.KUET = value.SelectedItem;
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Maps onto RUET, whose setter already notifies, so one change made here notifies twice.
        /// </summary>
        [SFL("Lead Measurement Method")]
        public EnumWithSelectedValue<MicroGeometryDefinitionMethod> ZMJT
        {
            get
            {
                return new EnumWithSelectedValue<MicroGeometryDefinitionMethod>(this.leftFlank.RUET);
            }
            set
            {
                if (this.RUET != value.SelectedItem)
                {
                    this.RUET = value.SelectedItem;
                    onPropertyChanged();
                }
            }
        }

        public MicroGeometryDefinitionMethod KUET
        {
            get
            {
                return this.leftFlank.KUET;
            }
            set
            {
                this.leftFlank.KUET = value;
                this.rightFlank.KUET = value;
            }
        }

        public DRD YBET
        {
            get
            {
                return this.leftFlank;
            }
        }

        /// <summary>
        /// When LMJT is true this returns the same DRD object as YBET, so edits through either
        /// reach both.
        /// </summary>
        public DRD BBET
        {
            get
            {
                return this.LMJT ? this.YBET : this.rightFlank;
            }
        }

        public FYP SYET
        {
            get
            {
                return this.leftFlank.PUET();
            }
        }

        /// <summary>
        /// When LMJT is true, the left flank's result is returned and the right DRD is not asked.
        /// </summary>
        public FYP ZYET
        {
            get
            {
                if (this.LMJT)
                {
                    return this.SYET;
                }

                return this.rightFlank.PUET();
            }
        }

        [SFL("Number of Points of Interest")]
        public int SMJT
        {
            get
            {
                return this.leftPoints.Count;
            }

            // Replaces both lists. Points are placed at fractions i/value for i from 0 to value-1,
            // so the last stops short of the range end: value 4 gives 0, 0.25, 0.5 and 0.75. Zero
            // leaves both lists empty. A negative value makes Enumerable.Range throw after the
            // lists are already cleared.
            set
            {
                this.leftPoints.Clear();
                this.rightPoints.Clear();
                DoubleRange zRange = new DoubleRange(-this.gear.JRV / 2, this.gear.JRV / 2);
                DoubleRange radiusRange = new DoubleRange(this.gear.QWO / 2.0, this.gear.LOV / 2);
                // Both ranges are shrunk by ContractByFactor with 0.1 before use. Radius runs from
                // half of QWO to half of LOV, and z runs across JRV centred on zero.
                radiusRange.ContractByFactor(0.1);
                zRange.ContractByFactor(0.1);
                foreach (int i in Enumerable.Range(0, value))
                {
                    // Right points bind to BBET, so points made while LMJT is true keep the left
                    // DRD even if LMJT is later cleared. Each left and right pair shares the same
                    // z and radius.
                    var leftPoint = new HWD(this.YBET, true);
                    var rightPoint = new HWD(this.BBET, false);
                    rightPoint.JRV = zRange.Denormalised(i / (double)value);
                    leftPoint.JRV = zRange.Denormalised(i / (double)value);

                    rightPoint.OXV = radiusRange.Denormalised(i / (double)value);
                    leftPoint.OXV = radiusRange.Denormalised(i / (double)value);
                    leftPoint.Changed = BSO.TT(leftPoint.Changed, this);
                    rightPoint.Changed = BSO.TT(rightPoint.Changed, this);
                    this.leftPoints.Add(leftPoint);
                    this.rightPoints.Add(rightPoint);
                }

                onPropertyChanged();
            }
        }

        [NamedObjectList("Points of Interest (Left Flank)")]
        public IReadOnlyList<HWD> HEJT
        {
            get
            {
                return this.leftPoints;
            }
        }

        /// <summary>
        /// With LMJT true, the left list is returned; the right list built by SMJT is kept but
        /// hidden.
        /// </summary>
        [NamedObjectList("Points of Interest (Right Flank)")]
        public IReadOnlyList<HWD> TEJT
        {
            get
            {
                return this.LMJT ? this.HEJT : (IReadOnlyList<HWD>)this.rightPoints;
            }
        }

        public KGM VUET
        {
            get
            {
                return this.gear;
            }
        }
    }
}
