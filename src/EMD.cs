/*
 * Specializes RKG so that each input it wraps becomes a DMD or TGD holding a reference back to
 * this instance. It re-types the base DDGT and VHV values as UUU and OTD, and FTV runs WXW on the
 * DMD meshes.
 */
using System;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    using System.ComponentModel;

    [Description("Conical Set Manufacturing Analysis")]
    public sealed class EMD : RKG
    {
        public EMD(OTD P, UUU TT) : base(P, TT)
        {
        }

        protected override NRG TTV(XmlElement P, JCU TT)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override ORG GTV(XmlElement P, CCU TT)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public new UUU DDGT
        {
            get
            {
                return (UUU)base.DDGT;
            }
        }
        public new OTD LHET
        {
            get
            {
                return (OTD)VHV;
            }
        }

        public override NRG HTV(JCU P)
        {
            // The argument is cast with "as", so a JCU that is not an RNU reaches TGD as null.
            return new TGD(P as RNU, this);
        }

        public override ORG HTV(CCU P)
        {
            return new DMD(P as WIU, this);
        }

        /// <summary>
        /// Cast throws if any mesh is not a DMD. With TT true, the default, WXW runs on every mesh;
        /// with TT false, meshes whose OTL is set are skipped.
        /// </summary>
        protected override void FTV(TaskProgress P, bool TT = true)
        {
            foreach (DMD c in Meshes.Cast<DMD>())
            {
                if (!c.OTL || TT)
                {
                    c.WXW(P);
                }
            }
        }

        protected override HEU ATV()
        {
            return null;
        }
    }
}
