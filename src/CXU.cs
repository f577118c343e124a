/*
 * Pairs two AXU gears in a sealed PXU subclass and re-exposes base members under the narrower AXU,
 * IXU and KXU types. WDL creates one IXU for GAGT and one for DAGT and stores them in CCM and FCM,
 * which EIGT and QIGT cast back. Most values forward to the set QTGT.
 */
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Model;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Klingelnberg Cyclo-Palloid Hypoid Gear Mesh Design")]
    public sealed class CXU : PXU
    {
        /// <summary>
        /// Internal constructor that passes both AXU gears and both ints to PXU unchanged.
        /// </summary>
        internal CXU(AXU P, AXU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        public CXU(KXU P) : base(P)
        {
        }

        /// <summary>
        /// NTGT and SZRT build a new list on each read by casting every base element; an element of
        /// another type throws InvalidCastException.
        /// </summary>
        [NamedObjectList("Klingelnberg Cyclo-Palloid Hypoid Gears", Interleave = true), Browsable(false)]
        public new IReadOnlyList<AXU> NTGT => base.NTGT.Cast<AXU>().ToList();

        [NamedObjectList("Klingelnberg Cyclo-Palloid Hypoid Meshed Gears", Interleave = true), Browsable(false)]
        public new IReadOnlyList<IXU> SZRT => base.SZRT.Cast<IXU>().ToList();

        [ExpandableProperty("Klingelnberg Cyclo-Palloid Hypoid Gear Set"), Browsable(false)]
        public new KXU QTGT => (KXU)base.QTGT;

        public new AXU GAGT => (AXU)base.GAGT;

        public new AXU DAGT => (AXU)base.DAGT;

        public new IXU EIGT => (IXU)CCM;

        public new IXU QIGT => (IXU)FCM;

        protected override void WDL()
        {
            CCM = new IXU(this, GAGT);
            FCM = new IXU(this, DAGT);
        }

        public override bool UEL => true;

        public override double HDL => QTGT.ZEKT;

        public override double MEL => 0;

        public override double BJL
        {
            get
            {
                // Square root of a product of DWET and cone-angle terms with RJKT slot 3; a
                // negative product gives NaN.
                var factor = Math.Sqrt((Math.Sin(DWET) - Math.Cos(DWET)) / Math.Tan(DWET - DAGT.GQL)
                    * (Math.Cos(GAGT.GQL) * Math.Cos(QTGT.RJKT[3]) / Math.Cos(DAGT.GQL)));
                return factor;
            }
        }

        public override double YJL
        {
            get
            {
                return QTGT.YJL;
            }
            set
            {
                // YJL only forwards the set's value; any assignment throws
                // InvalidOperationException.
                throw new System.InvalidOperationException("Cannot set drop on a mesh! ");
            }
        }

        public override double LJL => QTGT.LJL;
    }
}
