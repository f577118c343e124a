/*
 * Keeps the analyses and duty cycles of one abstract item, each created through an abstract
 * factory method, and handles their clean-up and refresh. ZDGT and SDGT call the factories PTV and
 * NTV and record what they return, so IOO and LTV can reach it later. IOO disposes the recorded
 * entries whose AGGT is set and then empties both lists. LTV refreshes each analysis and each NTGT
 * item before the MFW calls, which are bracketed by KWRT and RWRT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Gear Set Implementation Detail")]
    public abstract class CKG : EKG, IRG, KNV
    {
        public abstract IEnumerable<CKG> ITV { get; }

        /// <summary>
        /// Backs GUGT; when true, LTV skips the MFW.LTV(this) call.
        /// </summary>
        private bool disableLoadDistribution;
        protected abstract RKG PTV(LDU P,
            CALLEMEX.Gears.GearSetModes TT);

        protected abstract KKG NTV(string P);

        public abstract CKG OTV();

        public abstract CKG VTV();

        private readonly List<RKG> analyses = new List<RKG>();

        private readonly List<KKG> dutyCycles = new List<KKG>();

        private readonly List<YRG> ownedItems = new List<YRG>();
        /// <summary>
        /// Private alias of P under the BJV("Name") attribute, used by both constructors to fill in
        /// a default name.
        /// </summary>
        [BJV("Name")]
        private string BDGT
        {
            get { return this.P; }
            set { this.P = value; }
        }

        protected CKG(DCU P, bool TT = false) :
            base(P, TT)
        {
            // Only a null or empty name from the base constructor is replaced; a loaded name is
            // kept.
            if (string.IsNullOrEmpty(BDGT))
                BDGT = "Implementation Detail";

            AGGT = false;


        }

        protected CKG(XmlElement P, DCU TT)
            : base(P, TT)
        {
            if (string.IsNullOrEmpty(BDGT))
                BDGT = "Implementation Detail";

            AGGT = false;

        }

        /// <summary>
        /// The analysis from PTV is recorded in HUGT before it is returned, so LTV refreshes it and
        /// IOO can dispose it.
        /// </summary>
        public RKG ZDGT
            (LDU P,
            CALLEMEX.Gears.GearSetModes TT)
        {
            RKG analysis = this.PTV(P, TT);

            this.HUGT.Add(analysis);

            return analysis;
        }

        /// <summary>
        /// The duty cycle is recorded in a private list with no public getter; it leaves the list
        /// only through TUGT(KKG) or IOO.
        /// </summary>
        public KKG SDGT(string P)
        {
            KKG dutyCycle = this.NTV(P);

            this.dutyCycles.Add(dutyCycle);

            return dutyCycle;
        }

        public List<RKG> HUGT
        {
            get { return this.analyses; }
        }

        /// <summary>
        /// Removes by reference; an analysis not in the list is ignored.
        /// </summary>
        public void TUGT(RKG P)
        {
            this.HUGT.Remove(P);
        }

        /// <summary>
        /// KKG.UTV calls this when it is disposed, so the duty cycle drops out of this list.
        /// </summary>
        public void TUGT(KKG P)
        {

            this.dutyCycles.Remove(P);
        }

        public override void IOO()
        {
            base.IOO();

            // The loop runs over a copy because disposing a duty cycle can remove it from this
            // list through TUGT.
            foreach (var item in new List<KKG>(dutyCycles))
            {
                if (item.AGGT)
                    item.Dispose();
            }

            // Clear also drops entries whose AGGT was false and were not disposed.
            this.dutyCycles.Clear();

            foreach (var item in new List<RKG>(HUGT))
            {
                if (item.AGGT)
                    item.Dispose();
            }

            this.HUGT.Clear();
        }

        protected override string SHV => "GearSetImplementationDetail";

        /// <summary>
        /// Writes this object through KUL.MT, using SHV as the element name.
        /// </summary>
        public override void ZHV(XmlNode P)
        {
            KUL.MT((QUL)this, P, this.SHV, null, false, false);
        }

        [SFL("Name")]
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get { return this.P; }
            set
            {
                // The uniqueness check runs only when the name changes. LJV.CU compares the value
                // with the names in ITV and returns something different if the name is taken,
                // which throws.
                if (value != this.Name)
                    if (LJV.CU(value, ITV, ' ', System.StringComparison.CurrentCulture) != value)
                        throw new System.InvalidOperationException("There is already another item named " + value + ". This name must be unique.");

                this.P = value;
            }
        }

        /// <summary>
        /// True to disable the load distribution, otherwise false.
        /// </summary>
        public Boolean GUGT
        {
            get { return this.disableLoadDistribution; }
            set { this.disableLoadDistribution = value; }
        }

        public virtual void LTV()
        {
            // When ZGGT is set, nothing is refreshed and KWRT and RWRT are not called.
            if (this.ZGGT)
            {
                return;
            }

            foreach (var analysis in this.HUGT)
            {
                analysis.LTV();
            }

            foreach (var item in this.NTGT)
            {
                item.CTV();
            }

            // KWRT is paired with RWRT in the finally block, so the pair stays matched even if
            // IGGT or MFW.LTV throws. RWRT receives !WTV, which is true unless a subclass
            // overrides WTV.
            this.MFW.KWRT();

            try
            {
                base.IGGT();

                if (!GUGT)
                    this.MFW.LTV(this);
            }
            finally
            {
                this.MFW.RWRT(!this.WTV);
            }
        }

        public virtual Boolean WTV => false;



        /// <summary>
        /// Returns List of meshes
        /// </summary>
        public List<MKG> JTGT
        {
            // Builds a new list on each read; Cast throws if an element is not an MKG.
            get { return this.Meshes.Cast<MKG>().ToList(); }
        }

        public List<TKG> NTGT
        {
            // Also a fresh list each read, and it throws if a base item is not a TKG.
            get { return base.NTGT.Cast<TKG>().ToList(); }
        }

        protected override void UTV(Boolean P)
        {
            if (P)
            {
                foreach (var item in new List<YRG>(this.ownedItems))
                {
                    item.Dispose();
                }
            }

            base.UTV(P);
        }

        CKG IRG.VHV
        {
            get { return this; }
        }

        /// <summary>
        /// Hands the lookup to MFW.LVRT.KHV, passing this object.
        /// </summary>
        public JNV KTV()
        {
            return this.MFW.LVRT.KHV(this);
        }

        public override bool BHV => false;
    }
}
