/*
 * Optimises a spiral bevel gear set design (RU) by registering design variables, a cutter edge
 * radius list and one boolean option with the HRG optimiser base. Each variable property reads and
 * writes a parameter on RU directly, so the search changes the design in place.
 * RU.ToothProportionsInputMethod decides which tooth proportion factors the constructor registers,
 * and PD lists the matching ones. XD supplies the starting design. CD may first push the cutter
 * edge radii close to their maximum, then runs the base evaluation and reports an invalid design
 * through P and TT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Spiral Bevel Gear Set Optimizer"), SEL]
    public sealed class SAG
        : HRG
    {
        /// <summary>
        /// Backs RM; the constructor sets it true, so maximising cutter edge radius is on by
        /// default.
        /// </summary>
        private bool ET;

        public SAG(UXG P)
            : base(P)
        {
            this.ET = true;
            // Each variable is registered with a search range and 0.001; pressure angle takes its
            // range from the set's allowed range (RU.QDL), spiral angle is limited to 10° to 45° in radians.
            base.CQ.Add(
                QO.ML(
                this,
                x => x.TM,
                this.RU.DefaultPressureAngleRange,
                new DoubleRange( 0.001 ) ) );
            base.CQ.Add(
                QO.ML(
                this,
                x => x.GM,
                new DoubleRange(
                UnitConversions.ToRadians( 10.0 ),
                UnitConversions.ToRadians( 45.0 ) ),
                new DoubleRange( 0.001 ) ) );
            base.CQ.Add(
                QO.ML(
                this,
                x => x.DM,
                new DoubleRange( -0.2, 0.2 ),
                new DoubleRange( 0.001 ) ) );
            // Only one pair of tooth proportion variables is registered. The factor-based input
            // method uses mean addendum and mean depth; any other method uses wheel addendum
            // multiplier and whole depth. Both pairs get ranges 0.1 to 1.25 and 1.5 to 2.5.
            if (this.RU.ToothProportionsInputMethod == Gears.GearDesigns.Bevel.ToothProportionsInputMethod.AddendumAndDepthFactors)
            {
                base.CQ.Add(
                    QO.ML(
                    this,
                    x => x.QM,
                    new DoubleRange( 0.1, 1.25 ),
                    new DoubleRange( 0.001 ) ) );
                base.CQ.Add(
                    QO.ML(
                    this,
                    x => x.JM,
                    new DoubleRange( 1.5, 2.5 ),
                    new DoubleRange( 0.001 ) ) );
            }
            else
            {
                base.CQ.Add(
                    QO.ML(
                    this,
                    x => x.UM,
                    new DoubleRange( 0.1, 1.25 ),
                    new DoubleRange( 0.001 ) ) );
                base.CQ.Add(
                    QO.ML(
                    this,
                    x => x.EM,
                    new DoubleRange( 1.5, 2.5 ),
                    new DoubleRange( 0.001 ) ) );
            }
            // Ties KQ to HM, the flat list of all cutter edge radii.
            base.KQ = OQ.KR<SAG, List<Double>>( this, ( x => x.HM ) );
        }

        /// <summary>
        /// Uses as, so RU is null if the base design is another type; the members below dereference
        /// it without checks.
        /// </summary>
        public new AGMAGleasonConicalGearSetDesign RU
        {
            get
            {
                return base.RU as AGMAGleasonConicalGearSetDesign;
            }
        }

        [NotNull]
        [SFL( "All Cutter Edge Radius", MeasurementType.Length )]
        public List<double> HM
        {
            get
            {
                // Collects two radii per gear in NTGT order, EKL then JKL; with two gears the list
                // is [g0.EKL, g0.JKL, g1.EKL, g1.JKL].
                var l = new List<double>();
                foreach (YOU i in this.RU.NTGT.Cast<YOU>())
                {
                    l.Add( i.MQL.EKL );
                    l.Add( i.MQL.JKL );
                }
                return l;
            }
            set
            {
                // Reads values back in the same order the getter produces them, so value needs at
                // least two entries per gear or indexing throws.
                int q = 0;
                foreach (YOU i in this.RU.NTGT.Cast<YOU>())
                {
                    i.MQL.EKL = value[q++];
                    i.MQL.JKL = value[q++];
                }
            }
        }

        /// <summary>
        /// When RM is set, every gear's two cutter edge radii are first set to 0.999 of its XVJT
        /// (XVJT 2.0 gives 1.998), and then the base evaluation runs.
        /// </summary>
        public override IComparable CD(out Boolean P, out String TT)
        {
            P = true;
            TT = "";
            IComparable r;
            if (this.RM)
            {
                var l = this.HM;
                foreach (SFU i in this.RU.NTGT.Cast<SFU>())
                {
                    Double k = 0.999;
                    i.MQL.EKL = k * i.XVJT;
                    i.MQL.JKL = k * i.XVJT;
                }
            }
            r = base.CD( out P, out TT );
            // The invalid-design check comes before the P check, so an invalid design returns a
            // NaN result with the status text instead of throwing.
            if (this.RU.ZBRT())
            {
                P = false;
                TT = this.RU.Status.ToString();
                return new CIP { AFGT = double.NaN, OVZ = double.NaN };
            }
            if (!P)
            {
                throw new InvalidOperationException( "Optimisation Failed" );
            }
            return r;
        }

        [SFL("Pressure Angle", MeasurementType.Angle)]
        public double TM
        {
            get
            {
                return this.RU.NominalPressureAngle;
            }
            set
            {
                this.RU.NominalPressureAngle = value;
            }
        }

        [SFL("Mean Spiral Angle", MeasurementType.Angle)]
        public double GM
        {
            get
            {
                return this.RU.KDL;
            }
            set
            {
                this.RU.KDL = value;
            }
        }

        [SFL("Circular Thickness Factor", MeasurementType.Ratio)]
        public double DM
        {
            get
            {
                return this.RU.CircularThicknessFactor;
            }
            set
            {
                this.RU.CircularThicknessFactor = value;
            }
        }

        [SFL("Wheel Addendum Multiplier",MeasurementType.Ratio)]
        public double UM
        {
            get
            {
                return this.RU.WheelAddendumMultiplier;
            }
            set
            {
                this.RU.WheelAddendumMultiplier = value;
            }
        }

        [SFL("Whole Depth Factor", MeasurementType.Ratio)]
        public double EM
        {
            get
            {
                return this.RU.WholeDepthFactor;
            }
            set
            {
                // Keeps the gap between the whole and working depth factors. With whole 2.2 and
                // working 2.0 the gap is 0.2, so setting 2.4 makes the specified working factor
                // 2.2, read back from WholeDepthFactor after the new value is applied.
                Double r = this.RU.WholeDepthFactor - this.RU.WorkingDepthFactor;
                this.RU.SpecifiedWholeDepthFactor = value;
                this.RU.SpecifiedWorkingDepthFactor = this.RU.WholeDepthFactor - r;
            }
        }

        [SFL( "Mean Depth Factor", MeasurementType.Ratio )]
        public double JM
        {
            get
            {
                return this.RU.MeanDepthFactor;
            }
            set
            {
                this.RU.MeanDepthFactor = value;
            }
        }

        [SFL( "Mean Addendum Factor", MeasurementType.Ratio )]
        public double QM
        {
            get
            {
                return this.RU.MeanAddendumFactor;
            }
            set
            {
                // r uses the addendum factor before it changes and is written as the clearance
                // factor after the new addendum factor is set; swapping these steps would use the
                // new value instead.
                Double r = this.RU.DAGT.IRL/this.RU.DEL - 1 + this.RU.MeanAddendumFactor;
                this.RU.MeanAddendumFactor = value;
                this.RU.MeanClearanceFactor = r;
            }
        }

        public override List<DCU> XD( Int32 P )
        {
            var l = new List<DCU>();
            // Exactly one starting design is supplied: the WFU from AU.MJY(false), after ATKT and
            // the validity check.
            WFU b = (WFU)this.AU.MJY( false );
            b.ATKT();
            if (b.ZBRT())
            {
                throw new Gears.GearDesignException( "In order to perform the optimisation of Spiral Bevel gear sets it is necessary to deselect \"Use Recommended Tooth Proportions\". However, this resulted in an invalid design which cannot be optimised. Optimisation cannot continue." );
            }
            l.Add( b );
            return l;
        }

        [SFL("Use Maximum Cutter Edge Radius?")]
        public bool RM
        {
            get
            {
                return this.ET;
            }
            set
            {
                this.ET = value;
            }
        }

        public override List<String>  JD
        {
            get
            {
                // This option name must match the strings tested in QD and RD exactly; any other
                // name makes both of them throw.
                var l = new List<String>();
                l.Add( "Maximise Cutter Edge Radius" );
                return l;
            }
        }

        public override Boolean QD(String P)
        {
            if (P == "Maximise Cutter Edge Radius")
            {
                return this.RM;
            }
            throw new Exception( "The method or operation is not implemented." );
        }

        public override void RD(String P, Boolean TT)
        {
            if (P == "Maximise Cutter Edge Radius")
            {
                this.RM = TT;
                return;
            }
            throw new Exception("The method or operation is not implemented.");
        }

        public override List<SFL> PD
        {
            get
            {
                // Mean spiral angle and pressure angle are always listed first, followed by the
                // same factor pair the constructor registered for the current input method.
                var l = new List<SFL>();
                l.Add( SFL.ED( this.GetType(), "Mean Spiral Angle" ) );
                l.Add( SFL.ED( this.GetType(), "Pressure Angle" ) );
                if (this.RU.ToothProportionsInputMethod == Gears.GearDesigns.Bevel.ToothProportionsInputMethod.AddendumAndDepthFactors)
                {
                    l.Add( SFL.ED( this.GetType(), "Mean Depth Factor" ) );
                    l.Add( SFL.ED( this.GetType(), "Mean Addendum Factor" ) );
                }
                else
                {
                    l.Add( SFL.ED( this.GetType(), "Whole Depth Factor" ) );
                    l.Add( SFL.ED( this.GetType(), "Wheel Addendum Multiplier" ) );
                }
                return l;
            }
        }
    }
}
