/*
 * Rates a cylindrical gear set over a duty cycle, building mesh and child rating objects through
 * factory overrides that pair each source item or XML element with its matching rating type. JKUT
 * runs a fresh rating restricted to four failure modes and returns a processed copy. KKUT searches
 * the profile shift on the set's gear data: it steps the shift up and then down in 0.1 steps,
 * recalculating and recording a safety factor at each step, then applies the chosen shift. KWRT
 * before the search is paired with RWRT(false) in a finally block.
 */
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
    {
    [Description("Cylindrical Gear Set Duty Cycle Rating")]
    public sealed class LLG : UXG
        {
        #region Constructors
        public LLG(PWU P, String TT) : base(P, true, TT) { }

        public LLG(XmlElement P, PWU TT) : base(P, TT) { }
        #endregion

        #region Parents and Children
        // Children
        [ExpandableProperty("Cylindrical Gear Set")]
        [Browsable(false)] //The set itself is already added as a sibling
        public new PWU MFW
            {
            // The "as" cast yields null rather than throwing when the base child is not a PWU.
            get { return base.MFW as PWU; }
            }

        [NamedObjectList("Cylindrical Mesh Duty Cycle Ratings")]
        public IReadOnlyList<NLG> JTGT
            {
            get
                {
                // Cast throws if any child is not an NLG, and ToList builds a new list on every
                // read.
                return base.JTGT.Cast<NLG>().ToList();
                }
            }
        #endregion

        #region Methods
        protected sealed override PEU YDV()
            {
            return new WJU(this);
            }

        /// <summary>
        /// With "as", a context of the wrong type reaches the RLG constructor as null instead of
        /// failing here.
        /// </summary>
        protected sealed override NRG TTV(XmlElement P, JCU TT)
            {
            return new RLG(P, TT as DZU, this);
            }

        protected sealed override ORG GTV(XmlElement P, CCU TT)
            {
            return new NLG(P, TT as QYU, this);
            }

        public override NRG HTV(JCU P)
            {
            return new RLG(P as DZU, this);
            }

        public override ORG HTV(CCU P)
            {
            return new NLG(P as QYU, this);
            }

       public LLG JKUT(Boolean P, Boolean TT, Boolean GT)
            {
            using(GUM rating = new GUM(this, P, TT, GT))
                {
                // The failure modes are assigned before VU is called, so the run uses only these
                // four.
                rating.CU = new List<FailureModes>
                    {
                    FailureModes.GFT,
                    FailureModes.OFT,
                    FailureModes.PFT,
                    FailureModes.KFT

                    };

                LLG result = rating.VU(1, false).UT[0].UT as LLG;
                return result.MJY() as LLG;
                }            
            }
        #endregion

        #region Optimisations
        [ExpandableProperty("Optimisations")]
        public SWG QKUT
            {
            get { return Cache.LT("Optimisations", CreateOptimisations); }
            }

        [SFL("Set Profile Shift To Maximum Safety Factor (Fatigue and Static)")]
        public AOV RKUT
            {
            // A new FOV wrapping KKUT is created on each read.
            get { return new FOV(KKUT, "Run"); }
            }

        public void KKUT()
            {
            DoubleRange profileShiftRange = MFW.VMFT.BEXT<QYU>(x => x.MFFT);

            double originalProfileShift = MFW.YYTT.JSFT.WNJT.JOXT.Value;

            List<UZP> results = new List<UZP>();
            // Errors already present are captured first, so a trial stops the scan only when it
            // adds errors the set did not already have.
            bool hadErrors = MFW.HZRT();
            MFW.KWRT();
            try
                {
                //Check Maximum
                for (double i = originalProfileShift; i <= profileShiftRange.Max; i = i + 0.1)
                    {
                    MFW.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(i, true);
                    MFW.FTL();
                    // The first failing trial ends that direction, and its shift is not recorded.
                    if (MFW.EHGT()||(MFW.HZRT() && !hadErrors))
                        {
                        break;
                        }
                    // XDGT is read only after the trial shift is set and FTL has run.
                    var safetyFactor = XDGT;
                    results.Add(new UZP(i, safetyFactor));
                    }

                //Check Minimum
                for (double i = originalProfileShift - 0.1; i >= profileShiftRange.Min; i = i - 0.1)
                    {
                    MFW.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(i, true);
                    MFW.FTL(); 
                    if(MFW.EHGT() || (MFW.HZRT() && !hadErrors))
                        {
                        break;
                        }
                    var safetyFactor = XDGT;
                    results.Add(new UZP(i, safetyFactor));
                    } 

                double bestProfileShift = originalProfileShift;

                // If every trial failed at once, the original shift is reapplied.
                if(results.Any())
                    {
                    bestProfileShift = results.MT(x => x.ROA).QOA;
                    }

                // Applied as an override, so the chosen value replaces the last trial shift left
                // on the gear; the set is recalculated, as after each trial, so it is rated there.
                MFW.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(bestProfileShift, true);
                MFW.FTL();
                }
            finally
                {
                // Running in finally makes RWRT(false) follow KWRT even when a trial throws.
                MFW.RWRT(false);
                }
            }

        private SWG CreateOptimisations()
            {
            return new SWG(this);
            }
        #endregion
        }
    }
