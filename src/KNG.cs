using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using System.Windows.Forms;
using System.Linq.Expressions;
namespace CALLEMEX
{
    /// <summary>
    /// Optimises curved tooth gearsets.
    /// </summary>
    [Description("Hypoid Gear Set Optimizer")]
    [SEL]
    public sealed class KNG : HRG
    {
        bool maximiseEdgeRadius;

        /// <summary>
        /// The cross wheel optimisation routine.
        /// This is a logical extension of the standard 1-D optimiser.
        /// </summary>
        public KNG(UXG P)
            : base(P)
        {

            maximiseEdgeRadius = true;

            // Each variable is registered with its range and a 0.001 step. The order here must
            // match the label order returned by PD.
            CQ.Add(DUN.AT<KNG>(x=>x.TM,this,LQG.LYY.QDL,0.001));
            CQ.Add(DUN.AT<KNG>(x=>x.KM,this,new DoubleRange(UnitConversions.ToRadians(40), UnitConversions.ToRadians(55)),0.001));
            CQ.Add(DUN.AT<KNG>(x=>x.CM,this,new DoubleRange(0.1,0.5),0.001));
            // The depth range depends on the geometry flag RU.LQL: 1.5 to 2.25 when set, 3.0 to
            // 4.5 otherwise.
            var fDepthRange = RU.LQL ? new DoubleRange(1.5, 2.25) : new DoubleRange(3.0, 4.5);
            CQ.Add(DUN.AT<KNG>(x=>x.FM,this,fDepthRange,0.001)); // Global
            double dw = ((UAU)AU).GBO;
            // The point width range is 20% to 60% of GBO, with both ends passed through XBP.KE
            // with argument 3.
            CQ.Add(DUN.AT<KNG>(x=>x.AM,this,new DoubleRange(XBP.KE(dw * 0.2,3), XBP.KE(dw * 0.6,3)),0.001));
            AQ = 0.001;

            KQ = XGL.UPY<KNG, List<double>>(this, x => x.HM);

        }

        /// <summary>
        /// Gets and sets the edge radius of all cutter blades.
        /// </summary>

        [SFL("All Cutter Edge Radius", MeasurementType.Length)]
        public List<double> HM
        {
            get
            {
                List<double> radii = new List<double>();

                foreach (OAU member in RU.NTGT)
                {
                    radii.Add(member.MQL.EKL);
                    radii.Add(member.MQL.JKL);
                }


                return radii;
            }

            set
            {
                // The list is read two entries per member, in the same member order as the getter.
                // A shorter list throws ArgumentOutOfRangeException.
                int index = 0;
                foreach (OAU member in RU.NTGT)
                {
                    member.MQL.EKL = value[index++];
                    member.MQL.JKL = value[index++];
                }
            }
        }

        /// <summary>
        /// The gear geometry object reference.
        /// </summary>
        public UAU RU { get { return (UAU)base.RU; } }



        /// <summary>
        /// Gets or sets the cutter / mean tooth pressure angle.
        /// </summary>
        [SFL("Average Pressure Angle", MeasurementType.Angle)]
        public double TM
        {
            get
            {
                return RU.SML;
            }
            set
            {
                RU.SML = value;
            }
        }
        /// <summary>
        /// Gets and sets the desired pinion spiral angle.
        /// </summary>
        [SFL("Desired Pinion Spiral Angle", MeasurementType.Angle)]
        public double KM
        {
            get
            {
                return RU.RFKT;
            }
            set
            {
                RU.RFKT = value;
            }
        }
        /// <summary>
        /// Gets and sets the addendum factor.
        /// </summary>
        [SFL("Wheel Addendum Factor", MeasurementType.Ratio)]
        public double CM
        {
            get
            {
                return RU.IPKT;
            }
            set
            {
                // The setter writes an override to CPKT while the getter reads IPKT, so a set
                // followed by a get may not return the same value.
                RU.CPKT = new Overridable<double>(value,true);
            }
        }
        /// <summary>
        /// Gets and sets the depth factor.
        /// </summary>
        [SFL("Depth Factor", MeasurementType.Ratio)]
        public double FM
        {
            get
            {
                return RU.QPKT;
            }
            set
            {
                RU.QPKT = value;
            }
        }
        /// <summary>
        /// Gets and sets the finish cutter point width.
        /// </summary>
        [SFL("Wheel Finish Cutter Point Width", MeasurementType.Length)]
        public double AM
        {
            get
            {
                return RU.GRL;
            }
            set
            {
                RU.GRL = value;
            }
        }

        /// <summary>
        /// This performs the closed form optimisation.
        /// </summary>
        public override List<DCU> XD(int P)
        {
            List<DCU> results = new List<DCU>();
            UAU copy = (UAU)AU.MJY(false);

            double bg = copy.IPKT;
            // Pins the current addendum factor as an override on the copy, so the optimiser's own
            // geometry AU is left unchanged.
            copy.CPKT = new Overridable<double>(bg, true);
            copy.QPKT = copy.KPKT;
            copy.RPKT = true;
            results.Add(copy);
            return results;
        }

        /// <summary>
        /// Gets or sets whether to automatically maximise cutter edge radius.
        /// </summary>

        [SFL("Use Maximum Cutter Edge Radius?")]
        public bool RM
        {
            get
            {
                return maximiseEdgeRadius;
            }
            set
            {
                maximiseEdgeRadius = value;
            }
        }
        /// <summary>
        /// Get options.
        /// </summary>
        public override List<string> JD
        {
            get
            {
                List<string> options = new List<string>();
                options.Add("Maximise Cutter Edge Radius");
                return options;
            }
        }
        /// <summary>
        /// Get a boolean option.
        /// </summary>
        public override bool QD(string P)
        {
            // Only this single option name is recognised; any other name throws.
            if (P == "Maximise Cutter Edge Radius")
                return RM;

            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Set a boolean option.
        /// </summary>
        public override void RD(string P,bool TT)
        {
            if (P == "Maximise Cutter Edge Radius")
            {
                RM = TT;
                return;
            }

            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Request labels for the initial guess.
        /// </summary>
        public override List<SFL> PD
        {
            get
            {
                List<SFL> labels = new List<SFL>();
                labels.Add(SFL.ED(GetType(),"Average Pressure Angle"));
                labels.Add(SFL.ED(GetType(),"Desired Pinion Spiral Angle"));
                labels.Add(SFL.ED(GetType(),"Wheel Addendum Factor"));
                labels.Add(SFL.ED(GetType(),"Depth Factor"));
                labels.Add(SFL.ED(GetType(),"Wheel Finish Cutter Point Width"));
                return labels;
            }
        }
        /// <summary>
        /// Evaluate the optimisation function.
        /// </summary>
        public override IComparable CD(out bool P, out string TT)
        {
            P = true;
            TT = "";
            IComparable rs;
            if (RM)
            {
                // The current radii are read into a local here, but it is never written back.
                var edgeRadii = HM;

                foreach (OAU vs in RU.NTGT)
                {
                    // Both blade radii of each member are set to its XVJT value before every
                    // evaluation while the option is on.
                    vs.MQL.EKL = vs.XVJT;
                    vs.MQL.JKL = vs.XVJT;
                }
            }
            rs = base.CD(out P, out TT);
            // An invalid geometry is reported as a failed trial with NaN scores rather than an
            // exception. A failure flagged by the base class alone throws instead.
            if (RU.ZBRT())
            {
                P = false;
                TT = RU.Status.ToString();
                return new CIP {AFGT =double.NaN, OVZ = double.NaN };
            }
            if (!P)
                throw new InvalidOperationException("Optimisation Failed");
            return rs;
        }
        
    }
}
