/*
 * Holds an analysis tied to a CKG and a load case. The load case must share the CKG's MFW and is
 * stored as the LDU returned by MJY(this.MFW). The XML constructor restores it from a LoadCase
 * child element, and YGO writes it back under the same name. WXW runs XTV and then the abstract
 * FTV. WDGT computes the result once through ATV and caches it until disposal.
 */
using System;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Gear Set Implementation Analysis")]
    public abstract class RKG : XRG
    {


        private readonly LDU loadCase;

        private HEU analysisResult;

        protected RKG(CKG P, LDU TT) :
            base(P, TT.HGGT)
        {
            // Checked before anything is stored, so a mismatched load case throws and nothing is
            // kept.
            if (P.MFW != TT.MFW)
            {
                throw new System.InvalidOperationException("Attempt to create Load Distribution Analysis with incompatible Load Case");
            }



            this.loadCase = (LDU)TT.MJY(this.MFW);


        }

        protected RKG(XmlElement P, DCU TT)
            : base(P, TT)
        {

            // If there is no LoadCase element, loadCase stays null; UTV allows for this with a
            // null check.
            if (HRV.LT(P, "LoadCase", out XmlElement loadCaseElement))
            {
                var dutyCycleLoadCase = TT.DHL(loadCaseElement);

                this.loadCase = (LDU)dutyCycleLoadCase.MJY(this.MFW);

            }
        }

        protected abstract void FTV(TaskProgress P, Boolean TT = true);

        protected abstract HEU ATV();

        protected override void YGO(XmlElement P)
        {
            base.YGO(P);
            KUL.MT((QUL)this.loadCase, P, "LoadCase", null, false, false);
        }

        protected override void UTV(Boolean P)
        {
            if (P)
            {
                // First unregisters from VHV and disposes the load case, then calls the base
                // disposal, and releases the cached result last.
                this.VHV?.TUGT(this);

                this.loadCase?.Dispose();
            }

            base.UTV(P);

            if (P)
            {
                
                IQV.XG(ref this.analysisResult);

                
            }
        }

        protected virtual void XTV()
        {
            base.IGGT();
        }

        public void WXW(Boolean P = true)
        {
            this.WXW(P, TaskProgress.NullTaskProgress);
        }

        public void WXW(Boolean P, TaskProgress TT)
        {
            // XTV runs base.IGGT by default before FTV. The arguments are passed to FTV in swapped
            // order, progress first.
            this.XTV();

            this.FTV(TT, P);
        }

        /// <summary>
        /// Refresh the analysis.
        /// </summary>
        public void LTV()
        {
            base.IGGT();
        }

        public LDU DDGT
        {
            get { return this.loadCase; }
        }

        public bool MDGT => Meshes.OfType<DKG>().Any(mesh => mesh.MDGT);
        /// <param name="P">Check disabled analyses or not.</param>
        [WUL]
        public bool LDGT(bool P = true)
        {
            // When P is true every DKG mesh is checked; when it is false, meshes with WCW set are
            // skipped. With no meshes left, All returns true.
            return Meshes.OfType<DKG>().Where(mesh => P || !mesh.WCW).All(mesh => mesh.EDGT);
        }

        [YUL]
        public bool JDGT => Meshes.OfType<DKG>().Any(mesh => mesh.JDGT);

        public HEU WDGT
        {
            get
            {
                // ATV runs only while the cached result is null; nothing here clears the cache
                // except disposal.
                if (this.analysisResult == null)
                {
                    this.analysisResult = this.ATV();
                }

                return this.analysisResult;

            }
        }   
    }
}
