using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Meshed Gear Design: one gear of a conical mesh as it is in that mesh.
    /// </summary>
    public abstract class BNU : RCU
    {
        private readonly WIU mesh;

        private readonly RNU gear;

        protected BNU(WIU P, RNU TT)
        {
            mesh = P;
            gear = TT;
        }

        public WIU CMUT => mesh;

        public RNU RIV => gear;

        // A meshed gear is named after its gear (the base named every one "Component 1").
        public override string Name => gear.Name;

        public LNU QTGT => mesh.QTGT;

        public bool NAGT => gear.NAGT;

        public double GQL => gear.GQL;

        // The gear's face width, number of teeth and flag VRL, as the meshed gear sees them.
        public double JRV => gear.JRV;

        public int SYO => gear.SYO;

        /// <summary>
        /// Pitch angle of the gear in this mesh.
        /// </summary>
        public virtual double FACT => gear.GQL;

        /// <summary>
        /// The pitch angle must be one that can be calculated.
        /// </summary>
        public bool FWKT(FXL status) => !PXL.P<BNU, double>(status, this, x => x.GQL).HG();

        public bool VRL => gear.VRL;

        /// <summary>
        /// Axial position (from the crossing point) of the mean point of the pitch cone.
        /// </summary>
        public double CACT => gear.XCCT.QOA;

        /// <summary>
        /// The mate as it is in the same mesh.
        /// </summary>
        public BNU EPGT => mesh.EIGT == this ? mesh.QIGT : mesh.EIGT;

        protected virtual IEnumerable<Expression<GXL>> MDL => Enumerable.Empty<Expression<GXL>>();

        public virtual double AKL { get; set; }
        public virtual double PQL { get; set; }
        public virtual double VJL { get; set; }
        public virtual double XKL { get; set; }
        public double GACT { get; set; }
        public double TACT { get; set; }
        public double HACT { get; set; }
        public double SXCT { get; set; }
        public double JACT { get; set; }
        public double QACT { get; set; }
        public double KACT { get; set; }
        public double RACT { get; set; }
    }
}
