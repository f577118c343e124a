/*
 * Holds the data for one member of a rateable mesh: three linked objects, a flag and two numbers,
 * each stored exactly as set with no checks. It is built around the XWG that owns it. Two base
 * overrides expose its data to DLG: QRV returns the stored PLUT, and RRV builds a new QMM on every
 * read.
 */
namespace CALLEMEX
{
    public sealed class FWG : DLG
    {
        public FWG(XWG rateableMesh) : base(rateableMesh)
        {
        }

        private JHD sdv;
        private YYD eiut;
        private KMM plut;

        public JHD SDV
        {
            get
            {
                return sdv;
            }
            set
            {
                sdv = value;
            }
        }
        public YYD EIUT
        {
            get
            {
                return eiut;
            }
            set
            {
                eiut = value;
            }
        }

        public KMM PLUT
        {
            get
            {
                return plut;
            }
            set
            {
                plut = value;
            }
        }
        /// <summary>
        /// Returns the same object as PLUT, so it is null until PLUT is set.
        /// </summary>
        public override FMM QRV
        {
            get
            {
                return PLUT;
            }
        }

        /// <summary>
        /// Each read creates a new QMM tied to this instance, with WU set to CMUT.VAGT, so two
        /// reads never return the same object.
        /// </summary>
        public QMM NLUT
        {
            get
            {
                return new QMM(this)
                {
                    WU = CMUT.VAGT
                };
            }
        }

        public override CMM RRV
        {
            get
            {
                return NLUT;
            }
        }
        private bool olut;
        public bool OLUT
        {
            get
            {
                return olut;
            }
            set
            {
                olut = value;
            }
        }
        private double vlut;
        public double VLUT
        {
            get
            {
                return vlut;
            }
            set
            {
                vlut = value;
            }
        }
        private double llut;
        public double LLUT
        {
            get
            {
                return llut;
            }
            set
            {
                llut = value;
            }
        }
    }

}
