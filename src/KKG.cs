/*
 * Keeps a duty cycle's name and a list of RKG analyses tied to one CKG. FGO accepts an analysis
 * only when its MFW matches QTGT and its VHV matches this object's VHV, and it throws otherwise.
 * On disposal the duty cycle unregisters itself from its CKG and empties its analysis list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Gear Set Implementation Analysis Duty Cycle")]
    public abstract class KKG : XRG
    {


        private readonly List<RKG> analyses = new List<RKG>();
        private readonly CKG implementationDetail;

        private string dutyCycleName;

        [SFL("Duty Cycle Name")]
        public string LMB
        {
            get { return this.dutyCycleName; }
            private set { this.dutyCycleName = value; }
        }


        /// <summary>
        /// The name is set only here, because the LMB setter is private.
        /// </summary>
        protected KKG(CKG P , Boolean TT, String GT) :
            base(P, TT)
        {
            this.implementationDetail = P;




            this.LMB = GT;
        }

        public DCU QTGT
        {
            get { return this.MFW; }
        }

        public List<RKG> YDGT
        {
            get { return this.analyses; }
        }

        public void FGO(RKG P)
        {

            // Both checks throw the same exception, so the message does not say which one failed.
            if (P.MFW != this.QTGT)
            {
                throw new InvalidOperationException("Attempt to add incompatible implementation analysis to duty cycle");
            }

            if (P.VHV != this.VHV)
            {
                throw new InvalidOperationException("Attempt to add incompatible implementation analysis to duty cycle");
            }

            this.YDGT.Add(P);
        }

        public void PWY(RKG P)
        {
            this.YDGT.Remove(P);
        }

        protected override void UTV(Boolean P)
        {
            if (P)
            {
                // The null check allows for a missing CKG. This call removes the duty cycle from
                // the CKG's private list.
                this.implementationDetail?.TUGT(this);

                this.analyses.Clear();
            }

            base.UTV(P);
        }
    }
}
