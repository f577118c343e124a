/*
 * Computes a table of derived values for pinion machine settings and copies some of them into
 * inherited setting members. The getter UBMT fills slots 1 to 93 of a 101-slot array in one fixed
 * chain. Each slot is built from lower slots, from the arrays RJKT and SOKT of DAGT.QTGT cast to
 * UAU, from HgtEquations of MIMT.LWMT cast to PUD, and from NPMT.BPMT.ST, ANMT and MOMT. The array
 * is built only when CMG.FT returns false for the key "Hgt7and8Equations", and is then handed to
 * CMG.set_CT. EXV reads UBMT once and assigns nine of its entries to the settings.
 */
namespace CALLEMEX
{
    using System;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Gears.GearDesigns;
    using System.ComponentModel;
    using static CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

    /// <summary>
    /// Adds no fields; all its work is EXV and the getter UBMT, and the constructor passes P and TT
    /// to KDD unchanged.
    /// </summary>
    [Description("Pinion Hypoid Generating Tilt Machine Settings")]
    public sealed class DUD : KDD
    {
        public DUD(TMD P, WED TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// UBMT is read before any setting is written, so all nine come from one array; DNMT takes
        /// entry 60 negated, and MNMT adds RJKT[141] to entry 80, which is itself entry 74 negated.
        /// </summary>
        public override void EXV()
        {
            double[] global137 = ((UAU)DAGT.QTGT).RJKT;
			double[] global155 = UBMT;
            DNMT = -global155[60];
            UNMT(global155[71]);
            MNMT = global155[80] + global137[141];
            ENMT = global155[79];
            QNMT = global155[90];
            RNMT = global155[83];
            KNMT = global155[93];
            CNMT = global155[85];
            FNMT = global155[55];
            // XNMT is the one setting not taken from UBMT.
            XNMT = RAMT.MFW.CRCT;
        }

        /// <summary>
        /// Statements must keep their order: each slot reads only the source arrays and slots
        /// already written, so moving a line would make it read a zero from the fresh array.
        /// </summary>
        public double[] UBMT
        {
            get
            {
                string name = "Hgt7and8Equations";
                double[] arg;
                if (!CMG.FT(name, out arg))
                {
                    // Index 0 and indices 94 to 100 are never written and stay zero.
                    double[] global1 = new double[101];
                    double[] global2 = ((UAU)DAGT.QTGT).RJKT;
                    double[] global3 = ((UAU)DAGT.QTGT).SOKT;
                    double[] global4 = ((PUD)MIMT.LWMT).HgtEquations;
                    global1[1] = global2[173] * global2[154];
                    global1[2] = global2[173] * global2[152];
                    global1[3] = global2[157] * global2[159];
                    // A zero RJKT[7] makes slot 4 infinite instead of throwing, and slot 9 and the
                    // slots built on it carry that value on.
                    global1[4] = 1.0 / global2[7];
                    global1[5] = NPMT.BPMT.ST;
                    global1[6] = global2[4] * global1[5];
                    global1[7] = global2[169] / global1[6];
                    global1[8] = (global1[7] * global1[7]) / 400.0;
                    global1[9] = (global4[56] * global1[4]) / global4[53];
                    global1[10] = global1[8] + global1[9];
                    global1[11] = global4[78] / global1[3];
                    global1[12] = global2[104] * global1[11];
                    global1[13] = (global2[158] * global1[12]) / global2[169];
                    global1[14] = global1[11] / global4[62];
                    global1[15] = (global1[10] - global1[14]) + (global1[13] * global4[54]);
                    global1[16] = global1[15] - (global2[119] * global1[12]);
                    global1[17] = (global2[118] * global1[16]) / global2[144];
                    global1[18] = global1[12] + (global2[154] * global1[15]);
                    global1[19] = (global2[153] * global1[18]) / global2[144];
                    global1[20] = (global2[159] * global1[11]) / global2[162];
                    global1[21] = global4[79] - (global2[119] * global4[71]);
                    global1[22] = global2[118] * global1[21];
                    global1[23] = global2[171] * global4[67];
                    global1[24] = (global4[79] * global2[154]) + global4[71];
                    global1[25] = global1[22] / global2[144];
                    global1[26] = global2[16] * global1[25];
                    global1[27] = global4[66] / global1[26];
                    global1[28] = 1.0 + (global1[1] * global4[54]);
                    global1[29] = (global2[154] * global2[171]) / global1[28];
                    global1[30] = (global4[70] + (global1[23] * global1[29])) / global1[25];
                    global1[31] = (global2[153] * global1[24]) / global1[22];
                    global1[32] = global1[29] / global4[53];
                    global1[33] = 1.0 + (global1[32] * global1[32]);
                    global1[34] = global2[153] * global1[28];
                    global1[35] = global2[153] * global4[52];
                    global1[36] = global1[33] * global1[34];
                    global1[37] = global1[35] - (global1[2] * global4[53]);
                    // Math.Asin gives NaN when slot 37 lies outside -1 to 1; that NaN reaches
                    // slots 39, 40 and 42 to 44 and, through slot 42, slot 93, which EXV copies to
                    // KNMT.
                    global1[38] = Math.Asin(global1[37]);
                    global1[39] = Math.Cos(global1[38]);
                    global1[40] = Math.Tan(global1[38]);
                    // Slot 42 is the angle in slot 38 less ANMT, and slot 93 keeps only its size:
                    // for slot 38 = 0.5 and ANMT = 0.7, slot 42 is -0.2 and slot 93 is 0.2.
                    global1[41] = ANMT;
                    global1[42] = global1[38] - global1[41];
                    global1[43] = Math.Cos(global1[42]);
                    global1[44] = Math.Tan(global1[42]);
                    global1[45] = (global2[171] * global4[53]) / global1[39];
                    // Acos needs slot 45 within -1 to 1; otherwise slot 46 and the sine in slot 47
                    // are NaN.
                    global1[46] = Math.Acos(global1[45]);
                    global1[47] = Math.Sin(global1[46]);
                    global1[48] = global2[162] * global1[45];
                    global1[49] = 1.0 - (global3[50] * global1[10]);
                    global1[50] = 1.0 + (global1[40] * global1[44]);
                    global1[51] = global2[87] + global2[95];
                    global1[52] = global2[88] * global4[61];
                    global1[53] = ((global2[162] - (global2[144] * global1[51])) / global2[142]);
                    global1[54] = (global1[52] * global4[57]) - (MOMT * 0.5 * global2[199]);
                    global1[55] = global1[27] - global1[31];
                    global1[56] = ((global2[1] * global1[55]) / 50.0);
                    global1[57] = Double.NaN;
                    global1[58] = Double.NaN;
                    global1[59] = global1[48] * global1[55];
                    global1[60] = global1[30] / global1[36];
                    global1[61] = (global1[59] - (global1[60] * global1[47])) / global1[45];
                    global1[62] = ((global1[47] * global1[59]) - global1[60]) / global1[45];
                    global1[63] = (global1[19] + global1[20]) / global3[49];
                    global1[64] = global1[17] + global1[63];
                    global1[65] = (global1[59] * global1[49]) / global1[39];
                    global1[66] = global1[65] / global1[64];
                    global1[67] = global1[62] + global1[66];
                    global1[68] = (global1[67] * global1[50]) + (global1[44] * global1[51]);
                    global1[69] = (global4[56] * global1[54]) / global1[39];
                    global1[70] = (global1[68] - global1[69]) - global1[40] * global1[51];
                    global1[71] = global1[43] * global1[70];
                    global1[72] = global1[71];
                    global1[73] = (global1[72] - global1[71]) + global1[68];
                    global1[74] = (global1[53] - global1[61]) / global2[144];
                    global1[75] = global2[162] * global1[55];
                    global1[76] = global1[44] * global1[72];
                    global1[77] = global2[142] * global1[74];
                    global1[78] = global1[43] * global1[76];
                    global1[79] = global1[78] + global1[77];
                    global1[80] = -global1[74];
                    global1[81] = global1[62] + (global1[78] * global1[44]);
                    global1[82] = (global1[73] - global1[81]) / global1[59];
                    // Atan keeps slot 83 between -π/2 and π/2, so the cosine in slot 84 is
                    // positive and slot 85 has the sign of slot 59.
                    global1[83] = Math.Atan(global1[82]);
                    global1[84] = Math.Cos(global1[83]);
                    global1[85] = global1[59] / global1[84];
                    global1[86] = global1[85] / global4[75];
                    // Slot 86 is slot 85 over HgtEquations[75]; when its size exceeds 1, the
                    // arcsine and slots 88 and 89 are NaN.
                    global1[87] = Math.Asin(global1[86]);
                    global1[88] = Math.Cos(global1[87]);
                    global1[89] = 2.0 * global1[87];
                    // Slot 90 adds the angle of slot 46 to that of slot 83; EXV copies it to QNMT.
                    global1[90] = global1[83] + global1[46];
                    global1[91] = Math.Sin(global1[90]);
                    global1[92] = Math.Cos(global1[90]);
                    global1[93] = Math.Abs(global1[42]);
                    // arg is assigned inside the call, so the array returned below is the same one
                    // passed to set_CT.
                    CMG.set_CT(name, arg = global1);
                }

                // When FT returned true, arg holds the array FT gave through its out parameter and
                // nothing is recomputed.
                return arg;
            }
        }
    }
}
