/*
 * Report helper for a pair of flanks in mesh (JQM) against a gear geometry (TQM). The constructor
 * wraps one or two flank micro geometries in flank report helpers. Two report builders then lay
 * out a table with one row per flank and relief row. The total profile report draws from
 * LeadControlParameters and the profile form report from ProfileControlParameters.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Report;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// A class for helping writing reports on meshed micro geometry
    /// </summary>
    [Description("Meshed Cylindrical Gear Micro Geometry")]
    public sealed class MeshedMicroGeometryReportHelper : HDV
    {
        private readonly JQM flanks;
        private readonly TQM geo;
        private readonly IReadOnlyList<MeshedMicroGeometryFlankReportHelper> flanksByName;

        public MeshedMicroGeometryReportHelper(JQM flanks, TQM geo)
        {
            this.flanks = flanks;
            this.geo = geo;
            // OEAT is always wrapped. LEAT is added only when BEAT is false, so the list holds one
            // or two helpers.
            List<MeshedMicroGeometryFlankReportHelper> flanksByName = new List<MeshedMicroGeometryFlankReportHelper>();
            flanksByName.Add(new MeshedMicroGeometryFlankReportHelper(flanks.OEAT, geo));
            if (!flanks.BEAT)
            {
                flanksByName.Add(new MeshedMicroGeometryFlankReportHelper(flanks.LEAT, geo));
            }

            // Both helpers share the same geo, so their SAP and EAP rows come from the same MFW
            // lookup.
            this.flanksByName = flanksByName;
        }

        private static readonly TranslatableString0Parameters ProfileDataStringLiteral = "Total Profile Deviation Control Data";

        private static readonly TranslatableString0Parameters ProfileFormDataStringLiteral = "Profile Form Deviation Control Data";

        [ParameterDescription("First gear name", "Second gear name")]
        private static readonly TranslatableString2Parameters FormatString = "{0} in mesh with {1}";

        public IReadOnlyList<MeshedMicroGeometryFlankReportHelper> ProfileLeadByFlanks => flanksByName;

        /// <summary>
        /// Builds a titled SWV report for the runtime type mapped by HLV.UT, filling one table from
        /// each flank's LeadControlParameters.
        /// </summary>
        public SWV GetMeshedGearFlankData()
        {
            System.Type type = HLV.UT(GetType());
            SWV retVal = new SWV(type, "Total Profile Deviation Control Report", true);
            FillInTable<TotalProfileReliefWithDeviation>(ProfileDataStringLiteral, retVal, (MeshedMicroGeometryFlankReportHelper x) => x.LeadControlParameters);
            return retVal;
        }

        /// <summary>
        /// Same layout as the total profile report, but fed from ProfileControlParameters so the
        /// rows carry profile form deviations.
        /// </summary>
        public SWV GetProfileFormGearLeadData()
        {
            System.Type type = HLV.UT(GetType());
            SWV retVal = new SWV(type, "Profile Form Deviation Control Report", true);
            FillInTable<ProfileFormReliefWithDeviation>(ProfileFormDataStringLiteral, retVal, (MeshedMicroGeometryFlankReportHelper x) => x.ProfileControlParameters);
            return retVal;
        }

        /// <summary>
        /// Lays out the columns through a chain of property paths from this helper to each flank,
        /// then to each relief row from getCollection, then to its STM Relief. Columns are the
        /// flank name, row name, the four STM location values, depth, size deviation and upper
        /// limit deviation. T must derive from ProfileReliefWithDeviation so the Relief path
        /// exists.
        /// </summary>
        private CustomTable FillInTable<T>(TranslatableString0Parameters title, SWV table, Expression<Func<MeshedMicroGeometryFlankReportHelper, IReadOnlyCollection<T>>> getCollection) where T : ProfileReliefWithDeviation
        {
            GGL<MeshedMicroGeometryReportHelper> pp = table.KZQG<MeshedMicroGeometryReportHelper>();
            CustomTable retVal = table.LHRG(title);
            GGL<MeshedMicroGeometryFlankReportHelper> ppFlank = pp.OFRG<MeshedMicroGeometryFlankReportHelper>(x => x.ProfileLeadByFlanks);
            retVal.BAY(ppFlank, x => x.Name, -1);
            GGL<T> ppss = ppFlank.OFRG<T>(getCollection);
            GGL<STM> ppRelativeLocation = ppss.NFRG<STM>(x => x.Relief);
            retVal.BAY(ppss, x => x.Name, -1);
            retVal.BAY(ppRelativeLocation, x => x.ANXT, -1);
            retVal.BAY(ppRelativeLocation, x => x.FNXT, -1);
            retVal.BAY(ppRelativeLocation, x => x.XNXT, -1);
            retVal.BAY(ppRelativeLocation, x => x.INXT, -1);
            retVal.BAY(ppss, x => x.Depth, -1);
            retVal.BAY(ppss, x => x.SizeDeviation, -1);
            retVal.BAY(ppss, x => x.UpperLimitDeviation, -1);
            retVal.Options.FHUG = true;
            return retVal;
        }

        /// <summary>
        /// Reads as the flank pair name in mesh with the name of the object returned by geo.OTGT
        /// for these flanks.
        /// </summary>
        public override string Name => FormatString.Format(flanks.Name, geo.OTGT(flanks).Name);
    }
}
