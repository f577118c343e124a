/*
 * Presents a plunge shaver's inputs against the gear it must cut, writing most edits straight into
 * the shaver object and copying every shaver change onto a second, linked shaver. Normal module
 * and normal pressure angle form an Overridable pair: one is the input and the other is derived
 * from the gear, and UpdateShaver pushes the resolved pair into the shaver. The micro geometry
 * helper's Changed is chained through BSO.TT with this object, whose ZSO CallBack raises
 * onPropertyChanged.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.Manufacturing.Cylindrical;
    using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.UnitsAndMeasurements;

    [Description("Plunge Shaver Calculation Inputs")]
    public sealed class RVD : HDV, ZSO
    {
        private readonly UTM gear;

        private Overridable<double> normalModule;
        private Overridable<double> normalPressureAngle;
        private readonly UVD microGeometry;
        private readonly CSD gearGeometry;
        private readonly GBD linkedShaver;
        private readonly GBD shaver;

        /// <summary>
        /// The pressure angle starts as the input, taken from shaver.JBO, and the module as
        /// calculated. linkedShaver must be assigned before CopyToothThickness, which reads it, and
        /// that copy runs before the Changed handler is attached.
        /// </summary>
        public RVD(UTM gear, GBD shaver, GBD linkedShaver)
        {
            this.gear = gear;
            this.shaver = shaver;

            this.normalModule = new Overridable<double>(shaver.UBO);
            this.normalModule.Overridden = false;
            this.normalPressureAngle = new Overridable<double>(shaver.JBO);
            this.normalPressureAngle.Overridden = true;
            this.microGeometry = new UVD(gear);

            this.microGeometry.Changed = BSO.TT(this.microGeometry.Changed, this);
            this.gearGeometry = new CSD(this.gear);
            this.linkedShaver = linkedShaver;
            this.CopyToothThickness();

            this.shaver.Changed += this.OnShaverChanged;
        }

		/// <summary>
		/// Builds a default shaver for a gear. MBO is the gear's plus 10 degrees in radians, so a
		/// gear at 0.3 gives about 0.4745. The hand is Left when gear.EBO is true and Right
		/// otherwise, the shaver gets 127 teeth, and JBO and UBO are copied unchanged.
		/// </summary>
		public static CYD GEJT(KGM gear)
		{
			CYD shaver=XYD.WXJT<CYD>();
			shaver.MBO=gear.MBO+UnitConversions.ToRadians(10);
			shaver.VKJT=gear.EBO?Hand.Left:Hand.Right;
			shaver.SYO=127;
			shaver.JBO=gear.JBO;
			shaver.UBO=gear.UBO;
			return shaver;
        }

        /// <summary>
        /// Copies each shaver field to the linked shaver so the two stay identical. Tooth thickness
        /// goes through CopyToothThickness because its data is copied into the linked object and
        /// then re-solved, not assigned.
        /// </summary>
        private void OnShaverChanged(object sender, EventArgs e)
        {
            this.linkedShaver.HWO = this.shaver.HWO;
            this.CopyToothThickness();
            this.linkedShaver.MBO = this.shaver.MBO;
            this.linkedShaver.VKJT = this.shaver.VKJT;
            this.linkedShaver.SYO = this.shaver.SYO;
            this.linkedShaver.UBO = this.shaver.UBO;
            this.linkedShaver.JBO = this.shaver.JBO;
            this.onPropertyChanged();
        }

        /// <summary>
        /// Does nothing when the two tooth thickness objects already compare equal. Otherwise the
        /// shaver's SCL result is handed to the linked object's HFL, and ReSolve is then called on
        /// it.
        /// </summary>
        private void CopyToothThickness()
        {
            if (!this.shaver.AEJT.Equals(this.linkedShaver.AEJT))
            {
                var flankTL = this.shaver.AEJT.SCL();
                this.linkedShaver.AEJT.HFL(flankTL);
                this.linkedShaver.AEJT.ReSolve();
            }
        }

        void ZSO.CallBack(object P)
        {
            this.onPropertyChanged();
        }

        [SFL("Shaver Normal Module", Quantities.Length3)]
        public Overridable<double> MEJT
        {
            // Recomputed on every read as gear module times cos(gear angle) divided by cos(shaver
            // angle), which keeps module times cos(angle) equal to the gear's. For example, gear
            // module 2 at 20° with a shaver angle of 25° gives 2 × 0.9397 / 0.9063 ≈ 2.074.
            get
            {
                this.normalModule.SetCalculatedValue(this.gear.UBO * Math.Cos(this.gear.JBO) / Math.Cos(OverridableBase<double>.TGUG(this.normalPressureAngle)), "calculated using the input gear normal module and pressure angle");
                return this.normalModule;
            }

            // Sets the angle's Overridden to the opposite of the new value's, so after this setter
            // exactly one of the pair is an input; the shaver is then updated from both.
            set
            {
                if (OverridableBase<double>.TRGT(this.normalModule, value))
                {
                    this.normalModule = value;
                    this.normalPressureAngle.Overridden = !value.Overridden;
                    this.UpdateShaver();
                    onPropertyChanged();
                }
            }
        }

        [SFL("Shaver Normal Pressure Angle", Quantities.Angle)]
        public Overridable<double> EEJT
        {
            get
            {
                // Inverse of MEJT: acos(cos(gear angle) × gear module / shaver module). Gear
                // module 2 at 20° with a shaver module of 2.074 gives about 25°. A module below
                // gear module × cos(gear angle) puts the acos argument above 1, and Math.Acos then
                // returns NaN.
                this.normalPressureAngle.SetCalculatedValue(Math.Acos(Math.Cos(this.gear.JBO) * this.gear.UBO / OverridableBase<double>.TGUG(this.normalModule)), "calculated using the input gear normal module and pressure angle");
                return this.normalPressureAngle;
            }

            set
            {
                if (OverridableBase<double>.TRGT(this.normalPressureAngle, value))
                {
                    this.normalPressureAngle = value;
                    this.normalModule.Overridden = !value.Overridden;
                    this.UpdateShaver();
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each getter refreshes its calculated value from the other before the value is read, so
        /// the shaver receives the current derived member of the pair.
        /// </summary>
        private void UpdateShaver()
        {
            this.shaver.JBO = OverridableBase<double>.TGUG(this.EEJT);
            this.shaver.UBO = OverridableBase<double>.TGUG(this.MEJT);
            this.shaver.HWO = this.NEJT;
        }

        /// <summary>
        /// Z range centred on zero across the gear's JRV; a JRV of 20 gives -10 to 10.
        /// </summary>
        public DoubleRange QEJT
		{
			get
			{
				double faceWidth=this.KEJT.JRV;
				return new DoubleRange(-faceWidth/2,faceWidth/2);
			}
		}

		/// <summary>
		/// The ends come from CGM.ZG at half the gear's QWO and half its LOV, the same radii UVD
		/// uses for its points of interest.
		/// </summary>
		public DoubleRange AHB
		{
			get
			{
				double lower=CGM.ZG(this.KEJT,this.KEJT.QWO/2);
				double upper=CGM.ZG(this.KEJT,this.KEJT.LOV/2);

				return new DoubleRange(lower, upper);
			}
		}

        public UVD IKL
        {
            get
            {
                return this.microGeometry;
            }
        }

        [ExpandableProperty("Input Gear Geometry")]
        public CSD REJT
        {
            get
            {
                return this.gearGeometry;
            }
        }

        public KGM KEJT
        {
            get
            {
                return this.gear;
            }
        }

        public JQM CEJT
        {
            get
            {
                return this.gear.IKL;
            }
        }

        [SFL("Thickness At Diameter", Quantities.Length3)]
        public Overridable<double> FEJT
        {
            get
            {
                return this.shaver.AEJT.DCXT.ROXT;
            }

            set
            {
                this.shaver.AEJT.DCXT.ROXT = value;
            }
        }

        [SFL("Diameter For Thickness", Quantities.Length3)]
        public Overridable<double> XEJT
        {
            get
            {
                return this.shaver.AEJT.MFXT;
            }

            set
            {
                this.shaver.AEJT.MFXT = value;
            }
        }

        [ExpandableProperty("Tooth Thickness")]
        public DTM AEJT
        {
            get
            {
                return this.shaver.AEJT;
            }
        }

        [SFL("Shaver Helix Angle", MeasurementType = Quantities.Angle)]
        public double IEJT
        {
            get
            {
                return this.shaver.MBO;
            }

            // A negative value flips the hand and stores its magnitude, so this setter never
            // stores a negative MBO; setting -0.2 when MBO is 0.3 flips the hand and stores 0.2.
            // The check compares the signed value, so setting -0.3 with MBO at 0.3 still flips the
            // hand.
            set
            {
                if (this.shaver.MBO != value)
                {
                    if (value < 0)
                    {
                        this.shaver.VKJT = this.shaver.VKJT.Opposite();
                    }

                    this.shaver.MBO = Math.Abs(value);
                    this.onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// After everything the base reports, the shaver hand is added when IEJT fails NG with a
        /// tolerance of 1e-8.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                if (!this.IEJT.NG(0.00000001))
                {
                    yield return () => this.PEJT;
                }
            }
        }

        [SFL("Number of Teeth on the Shaver")]
        public int SYO
        {
            get
            {
                return (int)this.shaver.SYO;
            }

            set
            {
                if ((int)this.shaver.SYO != value)
                {
                    this.shaver.SYO = value;
                    this.onPropertyChanged();
                }
            }
        }

        [SFL("Shaver Hand")]
        public Hand PEJT
        {
            get
            {
                return this.shaver.VKJT;
            }

            set
            {
                if (this.shaver.VKJT != value)
                {
                    this.shaver.VKJT = value;
                    this.onPropertyChanged();
                }
            }
        }

        [SFL("Shaver Tip Diameter", Quantities.Length3)]
        public double NEJT
        {
            get
            {
                return this.shaver.HWO;
            }

            // Unlike the other setters, this one raises no notification itself.
            set
            {
                this.shaver.HWO = value;
            }
        }

        [SFL("Name")]
        public override string Name
        {
            get { return this.shaver.Name; }
        }

        /// <summary>
        /// Only the shaver is yielded; the linked shaver is not listed as a related status owner.
        /// </summary>
        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                yield return this.shaver;
            }
        }

    }
}
