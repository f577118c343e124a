/*
 * Keeps one batch of optimisation results together with the time the batch was made, an optional
 * name and the settings used. It turns those settings into report text under a heading that
 * carries the creation time.
 */
using CALLEMEX.MathUtility;
using System;
using System.Collections.Generic;
using CALLEMEX.UtilityGUI;
using CALLEMEX.Geometry;

namespace CALLEMEX
{
    [YEL][System.ComponentModel.Description("Gear Set Optimisation Results")]
    public sealed class LJG
    {
        LRE settings;
        readonly DateTime createdAt;
        readonly List<SQG> results;

        public LJG(List<SQG> resultList)
        {
            createdAt = DateTime.Now;
            // The list passed in is stored by reference, not copied, so CT clearing it also
            // empties the caller's list.
            results = resultList;
        }

        [YUL] public List<SQG> UT => results;
        string name = "";
        [YUL] public string MT { get => name; set => name = value; }

        /// <summary>
        /// When MT is left empty, the label falls back to the short creation time followed by the
        /// result count formatted by LJV.TU.
        /// </summary>
        public override string ToString() => this.MT == "" ? $"{KT.ToShortTimeString()} ({LJV.TU(UT.Count, "result")})" : MT;

        [YUL(ApiName = "OptimiserSettingsReportTable")]
        public string ET => ((MRE)JT).QPL().JCPT;

        public LRE JT { get => settings; set => settings = value; }

        [YUL(ApiName = "Report")] public string QT => ((MRE)RT).QPL().JCPT;

        public YQE RT
        {
            get
            {
                YQE yqe = new YQE();
                // The heading is added before the settings, so the time comes first in the
                // rendered report.
                yqe.FGO("Optimisation at " + KT.ToShortTimeString());
                yqe.FGO(JT);
                return yqe;
            }
        }

        /// <summary>The Date and Time this object was created at.</summary>
        [YUL] public DateTime KT => createdAt;

        [WUL]
        public void CT()
        {
            foreach (var item in UT)
            {
                item.ET();
            }
            UT.Clear();
        }
    }
}
