using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using System.Linq.Expressions;

using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.MastaAPIUtility;
using Ex = CALLEMEX.Utility.Property.ExpandablePropertyAttribute;

namespace CALLEMEX
{
    /// <summary>
    /// Conical mesh loaded tooth contact analysis.
    /// </summary>
    [Description("Conical Mesh Load Distribution Analysis")]
    public sealed class QGU : GTU
    {
        public QGU(WIU P, AGU TT) : base(P, TT)
        {
            // AXQT starts true, so BXQT is reported as invalid whenever KXQT also holds.
            this.AXQT = true;
            // One HGU per gear of the mesh, built with true and false in that order.
            this.JIGT = new List<HGU> { new HGU(this, true), new HGU(this, false) };
        }

        public WIU MFW => (WIU)base.MFW;

        public MGU DAGT => (MGU)base.PTGT;

        public MGU GAGT => (MGU)base.ITGT;

        public AGU QTGT => (AGU)base.QTGT;

        public ERU UUGT => (ERU)base.UUGT;

        /// <summary>
        /// The conical gear mesh load case
        /// </summary>
        [Ex("Conical Mesh Load Case")]
        public DUU DDGT => (DUU)base.DDGT;

        /// <summary>
        /// Performs a manufacturing analysis, if it is not generated already.
        /// </summary>
        public void RLQT()
        {
            KLQT.BHET(AVV, RVV);
        }

        /// <summary>
        /// Gets the conical manufacturing analysis wrapper.
        /// </summary>
        [Ex("Conical Mesh Manufacturing Analysis")]
        public DMD KLQT => (DMD)this.QTGT.ContactPointSet.PCW(this.MFW);

        public override GFV CVV => SCV.ET;

        /// <summary>
        /// Get a GearManufacturingAnalysis object.
        /// </summary>
        /// <returns>GearManufacturingAnalysis object.</returns>
        /// <seealso cref="UGD"/>
        public UGD WHET => KLQT.WHET;

        /// <summary>
        /// Gets the parsed gear A.
        /// </summary>
        /// <returns>A MeshedGearCALLEMEX object.</returns>
        public MGU ITGT => (MGU)base.ITGT;

        /// <summary>
        /// Gets the parsed gear B.
        /// </summary>
        /// <returns>A MeshedGearCALLEMEX object.</returns>
        public MGU PTGT => (MGU)base.PTGT;

        /// <summary>
        /// Get the TE calculation method
        /// </summary>
        public override DeflectionFromBendingOption QLV
            => KLQT.LHET.CAMT.QLV;

        /// <summary>
        /// Gets the meshed gears.
        /// </summary>
        [NamedObjectList("Meshed Gears")]
        public IReadOnlyList<HGU> JIGT { get; }

        /// <summary>
        /// States whether problem flank is B.
        /// </summary>
        public override bool LVV
        {
            get
            {
                double ltb = this.DDGT.QGRT(this.GAGT.DDGT);
                // Flank B when the load case sign and the gear hand agree: positive with a left
                // hand, negative with a right hand; a zero value gives false.
                bool isB = (ltb > 0.0 && this.GAGT.MFW.YSRT == CALLEMEX.Gears.Hand.Left) || (ltb < 0.0 && this.GAGT.MFW.YSRT == CALLEMEX.Gears.Hand.Right);
                return isB;
            }
        }

        protected override void MLV()
        {
            var cfg = this.KLQT.LHET.CAMT;
            // The chart is written only when the configuration flag is set; the file goes to the
            // configured directory under a generated png name.
            if (cfg.LIMT)
            {
                // The header uses the peak-to-peak TE of the DAGT gear, converted by TEQG along
                // the pinion V-axis.
                string header = $@"Wheel Pk-Pk TE = {SCV.TM.TEQG(this.JLV(this.DAGT.MFW), true)}" + Environment.NewLine;

                string outDir = cfg.WIMT;

                var plot = QCQT.ZT(this.MFW.ITGT, ContactResultType.MaxPressure, this, this.FVV, header);
                string fileName = Path.Combine(outDir, Path.GetFileName(TBO.JT("png")));
                // The image is rendered at 500 by 500 and disposed after saving.
                using (var bmp = plot.AsImage(500, 500))
                {
                    bmp.MFPT.Save(fileName);
                }
            }
        }

        public bool CLQT
        {
            get
            {
                bool isNot = false;
                var oth = this.DDGT.QGRT(this.GAGT.DDGT);
                // True when the sign of the load case value and the problem flank disagree:
                // positive with FlankB, or negative with FlankA; zero gives false.
                if ((oth > 0.0 && this.XVV == GearFlanks.FlankB) || (oth < 0.0 && this.XVV == GearFlanks.FlankA))
                {
                    isNot = true;
                }
                return isNot;
            }
        }

        /// <summary>
        /// Gets the rotations.
        /// </summary>
        public override int RVV => (this.QLV == DeflectionFromBendingOption.BasicISO) || (this.QLV == DeflectionFromBendingOption.None) 
            ? PLG.LYY.PEUT 
            : this.UUGT.RVV;

        public override int KVV => this.RVV;

        /// <summary>
        /// Gets a coordinate list
        /// </summary>
        public List<double> FLQT
        {
            get
            {
                var rtn = new List<double>();
                foreach (RGU obs in this.VXQT.Cast<RGU>().ToArray())
                {
                    rtn.Add(obs.WLQT);
                }
                return rtn;
            }
        }

        /// <summary>
        /// Gets the problem flank.
        /// </summary>
        public override GearFlanks XVV => this.DDGT.AYV;

        /// <summary>
        /// Gets a better version of the problem flank as a string.
        /// </summary>
        public override string BVV => this.DDGT.XVV.ZT();

        /// <summary>
        /// Per-unit length of YYRT over EGRT; KLV divides it across AVV strips, e.g. CPQT 3, XLQT
        /// 40 and AVV 20 give 6.
        /// </summary>
        public double XLQT => this.MFW.ITGT.YYRT / this.DDGT.EGRT;

        /// <summary>
        /// Gets the number of roll angles specified in the analysis settings.
        /// </summary>
        [SFL("Number of Roll Angles", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        public override int AVV
        {
            get
            {
                const string key = "NumberOfRollAngles";
                if (!this.Cache.FT(key, out int GT))
                {
                    // None and BasicISO take the roll angle count from the global PLG.LYY
                    // settings, matching RVV, which uses the same condition.
                    if (this.QLV == DeflectionFromBendingOption.None || this.QLV == DeflectionFromBendingOption.BasicISO)
                    {
                        GT = PLG.LYY.IEUT;
                    }
                    else
                    {
                        if (this.UUGT is { } UT)
                        {
                            GT = UT.KCRT;
                        }
                        else
                        {
                            // This fallback returns early and is not cached, so the lookup is
                            // repeated on each call while UUGT is null.
                            return 32;
                        }
                    }
                    // Only values from the deflection setting or UUGT are cached, under a fixed
                    // key; IOO is where cached data is refreshed.
                    this.Cache[key] = GT;
                }
                return GT;
            }
        }

        /// <summary>
        /// Updates the overall
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            status.CZRG(UVL.Conical, null);
            // The extra status checks only apply when deflection from bending is neither None nor
            // BasicISO, the same split used by AVV and RVV.
            if (this.QLV != DeflectionFromBendingOption.None && this.QLV != DeflectionFromBendingOption.BasicISO)
            {
                this.DPQT(status);
                this.UPQT(status);
            }
        }

        public override void VDO(TaskProgress P, int TT, int GT)
        {
            string name = $"Preparing for Loaded Tooth Contact Analysis (Mesh {TT + 1} of {GT})";

            // The progress task is sized AVV - 1 while the loop below increments AVV times.
            using (TaskProgress DT = P.CreateNewTask(name, this.AVV - 1))
            {
                // AVV gridded angles over 0..YYRT; each RGU gets its index and angle, and VXQT is
                // indexed the same way, so FLQT and OVV rely on this order.
                var dds = new DoubleRange(0, this.DAGT.MFW.YYRT).GriddedValues(AVV).ToArray();

                this.VXQT = new RTU[this.AVV];
                for (int gt = 0; gt < this.AVV; gt++)
                {
                    // The manufacturing analysis wrapper is prepared on every pass, before each
                    // rotation's contact data is read through WHET.
                    this.KLQT.WXW(DT);
                    this.VXQT[gt] = new RGU(this, gt, this.WHET.OE(dds[gt]), dds[gt]);
                    DT.IncrementProgress();
                }
            }
        }

        /// <summary>
        /// Get whether this analysis has valid root chord stress calculations for both gears.
        /// </summary>
        /// <returns>Boolean value.</returns>
        public bool ALQT(out string P)
        {
            // Both gears are always checked because the single & does not short-circuit; P ends up
            // holding the message from the second check.
            bool aIsOk = this.UUGT.MFRT(this.GAGT.MFW, out P);
            bool bIsOk = this.UUGT.MFRT(this.DAGT.MFW, out P);
            return aIsOk & bIsOk;
        }
            
        /// <summary>
        /// Gets the conical mesh alignment compensation.
        /// </summary>
        public double ILQT => this.KLQT.LHET.CAMT.YIMT;

        /// <summary>
        /// Gets the lower limit for linear contact stiffnesses.
        /// </summary>
        public override double IVV => 2e10;

        /// <summary>
        /// Gets the pinion V-axis.
        /// </summary>
        public override GFV PVV => SCV.TM;

        /// <summary>
        /// Gets the wheel V-axis.
        /// </summary>
        public override GFV GLV => SCV.TT;

        /// <summary>
        /// Gets the pinion TE.
        /// </summary>
        public List<double> PLQT => this.FIQT.ToList();

        /// <summary>
        /// Gets the wheel TE.
        /// </summary>
        public List<double> NLQT
        {
            get
            {
                var rtn = this.PLQT;
                for (int obs = 0; obs != rtn.Count; obs++)
                {
                    // Scales each pinion TE value by 1 / LBZ; PLQT returns a new list each time,
                    // so the cached pinion values stay unchanged.
                    rtn[obs] *= 1.0 / this.MFW.LBZ;
                }
                return rtn;
            }
        }

        /// <summary>
        /// Gets the pinion TE as V-axis vs TE pairs.
        /// </summary>
        /// <param name="P">Gear.</param>
        public override List<UZP> SVV(PHU P, bool TT = true)
        {
            // GAGT gets the pinion TE; any other gear gets the TE scaled by LBZ.
            return this.OVV(P == this.GAGT ? this.PLQT : this.NLQT, P, TT);
        }

        /// <summary>
        /// Gets a <see cref="List{UZP}"/> of variables and displacements
        /// </summary>
        public override List<UZP> OVV(List<double> P, PHU TT, bool GT = true)
        {
            var rtn = new List<UZP>();
            var fls = this.FLQT;

            for (int obs = 0; obs < this.AVV; obs++)
            {
                rtn.Add(new UZP(fls[obs], P[obs]));
            }
            // Closes the trace by repeating the first TE value one full pinion rotation range
            // later, so the returned list has AVV + 1 points; fls and P must each hold at least
            // AVV entries.
            rtn.Add(new UZP(fls[0] + this.ITGT.MFW.YYRT, P[0]));
            return rtn;
        }

        /// <summary>
        /// Gets the X-axis caption, which is composed of X-axis name and units.
        /// </summary>
        public override string HLV => this.TLV + " " + this.GLV.QMQG.SymbolWithBrackets;

        /// <summary>
        /// Gets the X-axis name.
        /// </summary>
        public override string TLV => "Pinion Rotation Angle";

        protected override CJG VVV() => new MJG(this.UAQT(), this.MFW, this.WHET, 1);

        /// <summary>
        /// Causes this analysis object to update cached data.
        /// </summary>
        public override void IOO()
        {
            base.IOO();
            ((DynamicReportablePropertyCached)this.KLQT).IOO();
        }

        public override GFV[] NVV(JCU P)
        {
            // GAGT's gear uses ZG data, every other gear uses HD, returned as SZO then HSO.
            var gd = P == this.GAGT.MFW ? this.WHET.ZG : this.WHET.HD;
            return new GFV[] { gd.SZO, gd.HSO };
        }

        /// <summary>
        /// Mean TE
        /// </summary>
        [SFL("Pinion Mean TE", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public override double RLV => base.RLV;

        /// <summary>
        /// PKPK TE
        /// </summary>
        [SFL("Pinion Peak-To-Peak TE", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public override double ELV => base.ELV;

        /// <summary>
        /// PKPK TE
        /// </summary>
        [SFL("Wheel Peak-To-Peak TE", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double OLQT => this.ELV / this.MFW.LBZ;

        /// <summary>
        /// The MFW.GAGT gear gets the pinion peak-to-peak TE; any other gear gets the wheel value
        /// scaled by LBZ.
        /// </summary>
        public override double JLV(JCU P) => P == this.MFW.GAGT ? this.ELV : this.OLQT;

        protected override IEnumerable<UVL> ULV()
        {
            yield return UVL.Conical;
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> UT in base.invalidReportableProperties)
                {
                    yield return UT;
                }

                yield return () => this.ELV;
                yield return () => this.RLV;
                // The wheel peak-to-peak TE is listed invalid only when JDGT is false.
                if (!this.JDGT)
                {
                    yield return () => this.OLQT;
                }
                if (this.AXQT && this.KXQT)
                {
                    yield return () => this.BXQT;
                }
            }
        }
    }

    ///<summary>Contains a scaled rotation angle trace.</summary>
    [Description("Conical Mesh Load Distribution At Rotation")]
    public sealed class RGU : RTU
    {
        public QGU EUGT => (QGU)base.EUGT;

        /// <summary>
        /// Gets the half-2-half slope deviation.
        /// </summary>
        public override double ALV
        {
            get
            {
                // The DLV value is divided by half of the gear's CQL, then by the lower linear
                // stiffness limit IVV times TQL.
                double aaX = this.EUGT.DLV / (this.EUGT.GAGT.MFW.CQL / 2.0);
                double aaY = aaX / (this.EUGT.IVV * this.EUGT.MFW.TQL);
                return aaY;
            }
        }

        /// <summary>
        /// Gets the slope feature 'bias''
        /// </summary>
        public override double ILV => double.NegativeInfinity;

        private static readonly TranslatableString0Parameters WWU = "This may be because the misalignment is too high for the gear mesh to have reasonable contact conditions";

        private readonly double LWU;

        private readonly HGV JDT = new HGV();

        public RGU(QGU P, int TT, List<GGD> GT, double DT) : base(P, TT)
        {
            this.VLQT(GT);
            this.LWU = DT;
        }

        private void VLQT(List<GGD> P)
        {
            var mss = new ATU[P.Count];
            // LVV (problem flank B) first transforms the contact list with VUV.ZT; the reversal
            // below then works on that result.
            if (this.EUGT.LVV)
            {
                P = VUV.ZT(P);
            }

            bool isNot = this.EUGT.CLQT;
            for (int obs = 0; obs != P.Count; obs++)
            {
                // When CLQT is true contacts keep their order; otherwise they are taken in
                // reverse, so index 0 maps to the last contact, e.g. with 5 contacts obs 0 reads
                // P[4].
                int oth = isNot ? obs : P.Count - 1 - obs;
                mss[obs] = new ConicalMeshLoadedContactLine(this.EUGT, P.Count, P[oth]);
                mss[obs].VOQT = obs;
            }
            this.TLU = mss;
        }

        /// <summary>
        /// Gets the total number of contacts.
        /// </summary>
        public override int NLV => this.SPQT.Sum(P => ((ConicalMeshLoadedContactLine)P).ZLZ.Length);

        /// <summary>
        /// Gets whether contact influence distances for each contact will be individually determined.  In some cases,
        /// the load may help to determine contact influence distances, but often these influence distances are determined
        /// via consideration of amount of tooth deflection covering less that one quarter of a mesh cycle.
        /// </summary>
        protected override bool LLV => false;

        private XHU LLQT(SQU P)
        {
            // The matrix has one row per contact over all rotation points; the loop below fills
            // them in flat order, point by point.
            var rtn = new DGU(P, this.EUGT.XVV, this.NLV, this.SPQT.Length, P.MFW.VRL);
            int gFD = 0;
            int gGD = 0;
            foreach (ConicalMeshLoadedContactLine obs in this.SPQT.Cast<ConicalMeshLoadedContactLine>().ToArray())
            {
                // gFD runs over every contact, while gDD restarts for each point; gGD stores the
                // point index for each contact.
                for (int oth = obs.ZLZ.Length, gDD = 0; gDD < oth; gDD++)
                {
                    var gDP = obs.ZLZ[gDD];
                    rtn.DLQT(gFD).LJIT = gDP.DT.ET.UM;
                    rtn.DLQT(gFD).GXQT = gGD;
                    rtn.DLQT(gFD).DXQT = gDD;
                    rtn.DLQT(gFD).ULQT = gDP;
                    gFD++;
                }
                gGD++;
            }
            // Finished with the EXQT value of the gear passed in, so ZLQT and SLQT differ only in
            // which gear's data is used.
            rtn.HXQT(P.EXQT);
            return rtn;
        }

        /// <summary>
        /// Gets the stiffness computation method.
        /// </summary>
        protected override ContactInfluenceMethod FLV =>
            ContactInfluenceMethod.None;

        /// <summary>
        /// Gets the virtual strip width.
        /// </summary>
        public override double KLV
        {
            get
            {
                double cBM = this.EUGT.XLQT;
                return this.CPQT * cBM / this.EUGT.AVV;
            }
        }

        /// <summary>
        /// Rotation angle of this point scaled by LBZ; FLQT uses these values as the x-axis.
        /// </summary>
        public double WLQT => this.EUGT.MFW.LBZ * this.LWU;

        public override string Name => $@"Mesh: '{EUGT.Name}'; Rotation index: {CPQT}";

        /// <summary>
        /// Gets the contact stiffness matrix in the reference coordinate system of wheel A, with respect to wheel A.
        /// </summary>
        public override XHU YLV
        {
            get
            {
                const string key = "GearAStiffnessWrtContacts";
                // Built on first use and then kept in JDT under this key.
                return this.JDT.LT(key, this.ZLQT);
            }
        }

        /// <summary>
        /// Gets the contact stiffness matrix in the reference coordinate system of wheel A, with respect to wheel B.
        /// </summary>
        public override XHU WLV
        {
            get
            {
                const string key = "GearBStiffnessWrtContacts";
                return this.JDT.LT(key, this.SLQT);
            }
        }

        /// <summary>
        /// Adds a note on excessive misalignment to the base message, after a blank line.
        /// </summary>
        protected override string VLV => base.VLV + Environment.NewLine + Environment.NewLine + WWU;

        /// <summary>
        /// Gets the peak alignment deviation.
        /// </summary>
        public override double CLV()
        {
            // Ratio of XPQT to FPQT; a zero FPQT gives infinity or NaN, with no exception.
            double dDP = this.XPQT / this.FPQT;
            return dDP;
        }

        public double YLQT(PHU P)
        {
            var va = this.YPQT(QZP.KOA, P);
            // GAGT uses BD and the other gear uses ZD, projected onto the linear direction of the
            // KOA result.
            var som = P == this.EUGT.GAGT ? this.EUGT.WHET.BD : this.EUGT.WHET.ZD;
            double dodge = som.NT(va.LinearDirection);
            return dodge;
        }

        public double BLQT(PHU P)
        {
            var va = this.YPQT(QZP.KOA, P);
            return va.IRUG(EZP.ZVOT);
        }

        protected override bool BLV(PHU P)
        {
            var gD = ((MGU)P).MFW;
            var gears = gD.MRCT(this.XVV);
            // Concave on an NAGT gear or convex on a VRL gear; ZLV checks the opposite pairing.
            return (gD.NAGT && gears == CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks.Concave) || (gD.VRL && gears == CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks.Convex);
        }

        protected override bool ZLV(PHU P)
        {
            var gD = ((MGU)P).MFW;
            var gears = gD.MRCT(this.XVV);
            return (gD.NAGT && gears == CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks.Convex) || (gD.VRL && gears == CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks.Concave);
        }

        private XHU ZLQT() => this.LLQT(this.EUGT.ITGT.UUGT);

        private XHU SLQT() => this.LLQT(this.EUGT.PTGT.UUGT);
    }
}
