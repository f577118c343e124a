/*
 * Lazily builds and caches an HDD analysis for the flank that the mesh load case selects, then
 * runs it when asked. BHET stores two preset values and drops the cache, so the next WHET read
 * rebuilds the analysis with them. IOO also drops the cache. WXW runs the analysis with progress
 * reporting and sets the EDGT and MDGT flags, which decide whether WHET is reported as invalid.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Conical Mesh Manufacturing Analysis")]
    public sealed class DMD : DKG
    {
        private HDD tca;
        private int presetFirst;
        private int presetSecond;
        private bool hasPreset;
        /// <summary>
        /// Fixed two-entry list, one KTD built with true and one with false, exposed through JIGT.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<KTD> meshedGears;

        public DMD(WIU premises, EMD Status) : base(premises, Status)
        {
            meshedGears = new System.Collections.Generic.List<KTD>{
                new KTD(this,true),
                new KTD(this,false)
            };
        }
        public ATD LHET => (ATD)UDGT;

        [ExpandableProperty("Conical Mesh Load Case")]
        public DUU DDGT
        {
            get => (DUU)QTGT.DDGT.PCW(MFW);
        }
        public override void IOO()
        {
            base.IOO();
            tca = null;
        }
        [ExpandableProperty("TCA")]
        public HDD WHET
        {
            get
            {
                if (tca == null)
                {
                    PPU Settings = DDGT.YFV;

                    tca = new HDD(YHET.ZRGT, YHET.CMUT, YHET.LFV,YHET.WFV, Settings, YHET.CAMT.NIMT, 0, 0, YHET.NAMT, YHET.FAMT);

                    // The presets apply only after BHET has been called; FD is set false on every
                    // rebuild.
                    if (hasPreset)
                    {
                        tca.CD = presetFirst;
                        tca.HJ = presetSecond;
                    }
                    tca.FD = false;

                }

                return tca;
            }
        }

        

        public FTD YHET
        {
            get
            {
                // Coast selects MXV; every other XVV value selects UXV.
                if (DDGT.XVV == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast)
                    return LHET.MXV;

                return LHET.UXV;
            }
        }


        [NamedObjectList("Meshed Gears")]
        public System.Collections.Generic.IReadOnlyList<KTD> JIGT => meshedGears;

        public void BHET(int first,int second)
        {
            // The cache must be cleared because an instance that is already built would keep its
            // old values.
            tca = null;
            hasPreset = true;
            presetFirst = first;
            presetSecond = second;
        }
        public void WXW(TaskProgress progress)
        {
            

            // With EHGT set, nothing runs and both flags go true, so WHET is reported as invalid.
            if (Status.EHGT)
            {
                MDGT = true;
                EDGT = true;
                return;
            }
            YHET.SAMT = progress;
            try
            {
                if (!YHET.LAMT)
                {
                    MDGT = true;
                    return;
                }
                WHET.YG = progress;
                WHET.FG();
                Status.FZRG(WHET.RD);
                EDGT = true;
                MDGT = false;
            }
            finally
            {
                // Runs even when LAMT is false or FG throws, so the progress object is detached
                // either way.
                YHET.SAMT = TaskProgress.NullTaskProgress;
            }
        }
        protected override System.Collections.Generic.IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                // WHET is reported unless EDGT is true and MDGT is false, which is the state a
                // completed WXW run leaves.
                if (!EDGT || MDGT)
                {
                    yield return (() => WHET);
                }
            }
        }

    }
}
