/*
 * Computes a table of derived values for another set of pinion machine settings and copies ten of
 * them into inherited setting members. The getter DBMT first calls MD(XOUT) on MIMT.LWMT cast to
 * AUD. It then fills slots 1 to 139 of a 201-slot array from RJKT of DAGT.QTGT, the UD array of
 * that AUD object, ANMT through GBMT, and the fixed offsets ZPGT and TBMT. ZRGT chooses a sign
 * used in several slots and one of two forms of slot 60. The array is built only when CMG.FT
 * returns false for the key "HftEquations7" and is then handed to CMG.set_CT; EXV reads it once.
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

    [Description("Pinion Hypoid Formate Tilt Machine Settings")]
    public sealed class GUD : KDD
    {
        public GUD(TMD P, WED TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// DBMT is read before any setting is written, and every setting comes from that one array:
        /// MNMT adds RJKT[141] to slot 125, and XNMT is taken from slot 102.
        /// </summary>
        public override void EXV()
        {
            double[] global137 = ((UAU)DAGT.QTGT).RJKT;
			double[] global153 = DBMT;
            DNMT = global153[130];
            UNMT(global153[106]);
            MNMT = global153[125] + global137[141];
            ENMT = global153[129];
            QNMT = global153[114];
            RNMT = global153[117];
            KNMT = global153[96];
            CNMT = global153[116];
            FNMT = global153[136];
            XNMT = global153[102];
        }

        /// <summary>
        /// Fixed value passed to MD before any UD entry is read.
        /// </summary>
        public double XOUT => 0.35;

        /// <summary>
        /// Used only when ZRGT is nonzero: slot 60 becomes 1 over slot 59, plus 0.5.
        /// </summary>
        public double ZPGT => 0.5;

        /// <summary>
        /// Used only when ZRGT converts to 0: slot 60 becomes UD[70] less 0.5.
        /// </summary>
        public double TBMT => -0.5;

        /// <summary>
        /// Slot 84 reads ANMT through this, and slot 87 is the angle of slot 35 less it.
        /// </summary>
        public double GBMT => ANMT;

        /// <summary>
        /// Slots must keep their order, since each reads only the sources and lower slots already
        /// written; slots 140 to 200 are never written and stay zero.
        /// </summary>
        public double[] DBMT
        {
            get
            {
                string name = "HftEquations7";
                double[] arg;
                if (!CMG.FT(name, out arg))
                {
                    double[] global1 = new double[201];
                    double[] global2 = ((UAU)DAGT.QTGT).RJKT;
                    double[] global4 = ((AUD)MIMT.LWMT).UD;
                    global1[1] = global2[186];
                    global1[2] = Math.Sin(global1[1]);
                    global1[3] = Math.Cos(global1[1]);
                    global1[4] = Math.Tan(global1[1]);
                    global1[5] = global1[4] + global2[176];
                    ((AUD)MIMT.LWMT).MD(XOUT);
                    // MD(XOUT) on the line above runs before this and before any read of global4.
                    // global5 is +1 when ZRGT converts to 0 and -1 otherwise; it flips the sign of
                    // the UD[63] term in slots 6 and 56 and of the UD[59] term in slots 23, 104
                    // and 105.
                    int global5 = (int)ZRGT == 0 ? 1 : -1;
                    global1[6] = global4[57] / global1[3] + (global5 * global4[63]);
                    global1[7] = global2[181] - global1[6];
                    global1[8] = global1[3] * global1[6];
                    global1[9] = (global4[67] * global1[5]) - (global4[65] * global1[7]);
                    global1[10] = global1[5] + (global1[9] * global2[155]);
                    global1[11] = global1[9] * global1[3];
                    global1[12] = global4[69] - (global2[170] * global1[6]);
                    global1[13] = (global2[170] * global1[4]) / global2[160];
                    global1[14] = (global1[12] + global1[13]) / global2[169];
                    global1[15] = global1[14] / global1[10];
                    global1[16] = (global1[3] * global1[10]) / global4[68];
                    global1[17] = global4[64] * global1[16];
                    global1[18] = global2[173] * global1[3];
                    global1[19] = global2[171] * global1[3];
                    global1[20] = (global4[70] - (global2[155] * global1[15])) / global1[3];
                    global1[21] = global1[15] * global1[5];
                    global1[22] = global1[2] - 0.06;
                    global1[23] = ((global4[71] * global1[22]) + (global5 * global4[59])) / global1[19];
                    global1[24] = (global2[166] * global1[23]) / global2[160];
                    global1[25] = -Utility.UnitsAndMeasurements.UnitConversions.ToRadians(57.3 * global1[24]);
                    global1[26] = global2[151] + global1[25];
                    global1[27] = Math.Sin(global1[26]);
                    global1[28] = Math.Cos(global1[26]);
                    global1[29] = global2[143] - global1[25];
                    global1[30] = Math.Sin(global1[29]);
                    global1[31] = Math.Cos(global1[29]);
                    global1[32] = global1[31] / global2[162];
                    global1[33] = global1[30] / global2[162];
                    global1[34] = (global1[2] * global1[28]) - (global1[18] * global1[27]);
                    // Asin gives NaN when slot 34 lies outside -1 to 1; the NaN reaches slots 36
                    // to 38, slot 87 and the slots built on them.
                    global1[35] = Math.Asin(global1[34]);
                    global1[36] = Math.Cos(global1[35]);
                    global1[37] = Math.Tan(global1[35]);
                    global1[38] = (global2[171] * global1[3]) / global1[36];
                    // Acos needs slot 38 within -1 to 1; slot 39 then lies between 0 and π.
                    global1[39] = Math.Acos(global1[38]);
                    global1[40] = Math.Tan(global1[39]);
                    global1[41] = (global2[171] * global1[27]) / global1[36];
                    global1[42] = Math.Asin(global1[41]);
                    global1[43] = 1.0 / Math.Cos(global1[42]);
                    global1[44] = global1[41] * global1[43];
                    global1[45] = (global1[21] + (global1[20] * global1[44])) / global1[43];
                    global1[46] = global1[20] - (global1[21] * global1[44]);
                    global1[47] = (global1[36] * global1[46]) / global1[43];
                    global1[48] = 1.0 - (global1[11] * global1[44]);
                    global1[49] = global1[8] * global1[17];
                    global1[50] = (global1[44] * global1[49]) / global1[48];
                    global1[51] = global1[48] - (global1[44] * global1[50]);
                    global1[52] = (global1[11] + global1[44] + global1[50]) / global1[51];
                    global1[53] = (global1[41] * global1[51]) / global1[43];
                    global1[54] = global1[11] + global1[52];
                    global1[55] = 1.0 - (global1[53] * global1[54]);
                    global1[56] = ((global1[55] - (global5 * global2[7] * global4[63])) / global1[8]);
                    global1[57] = global1[17] / global1[55];
                    global1[58] = global1[57] / global1[52];
                    global1[59] = (global2[72] * global2[99]) / global2[100];
                    // Chooses slot 60, which slots 61, 62 and 80 build on. For example, with ZRGT
                    // converting to 0 and UD[70] = 2.0, slot 60 is 1.5; otherwise, with slot 59 =
                    // 0.25, it is 4 + 0.5 = 4.5.
                    if ((int)ZRGT == 0)
                    {
                        global1[60] = global4[70] + TBMT;
                    }
                    else
                    {
                        global1[60] = (1.0 / global1[59]) + ZPGT;
                    }
                    global1[61] = global1[60] - global1[47];
                    global1[62] = global1[60] + global1[32];
                    global1[63] = (global1[36] * global1[45]) / global1[52];
                    global1[64] = (global1[63] / global1[61]) + 1.0;
                    global1[65] = (global1[58] * global1[62]) / global1[64];
                    global1[66] = (global1[45] * global1[65]) / global1[61];
                    global1[67] = 1.0 / global1[32];
                    global1[68] = 1.0 / global1[33];
                    global1[69] = global1[68] / global1[31];
                    global1[70] = global1[40] - global1[65];
                    global1[71] = Math.Atan(global1[70]);
                    global1[72] = Math.Sin(global1[71]);
                    global1[73] = Math.Cos(global1[71]);
                    global1[74] = 1.0 + (global1[40] * global1[70]);
                    global1[75] = global1[66] - (global1[37] * global1[74]);
                    global1[76] = (global1[33] * global1[70]) / global1[38];
                    global1[77] = global1[40] / global1[73];
                    global1[78] = (global1[62] * global1[75]) + global1[76];
                    global1[79] = global1[77] / global1[78];
                    global1[80] = global1[60] * global1[79];
                    // Slot 81 is the angle whose tangent is 1 over slot 80: slot 80 = 1 gives π/4,
                    // and a positive zero gives an infinite quotient and π/2.
                    global1[81] = Math.Atan(1.0 / global1[80]);
                    global1[82] = Math.Sin(global1[81]);
                    global1[83] = Math.Cos(global1[81]);
                    global1[84] = GBMT;
                    global1[85] = Math.Sin(global1[84]);
                    global1[86] = Math.Cos(global1[84]);
                    global1[87] = global1[35] - global1[84];
                    global1[88] = Math.Sin(global1[87]);
                    global1[89] = Math.Cos(global1[87]);
                    global1[90] = global1[72] * global1[88];
                    global1[91] = (global1[89] * global1[83]) - (global1[82] * global1[90]);
                    global1[92] = (global1[73] * global1[88]) / global1[91];
                    // Abs keeps slot 93 between 0 and π/2, so its sine in slot 94 is not negative
                    // and slot 95 takes the sign of slot 91.
                    global1[93] = Math.Abs(Math.Atan(1.0 / global1[92]));
                    global1[94] = Math.Sin(global1[93]);
                    global1[95] = global1[91] / global1[94];
                    // Slot 96 is NaN when the size of slot 95 exceeds 1.
                    global1[96] = Math.Asin(global1[95]);
                    global1[97] = global1[39] - global1[71];
                    global1[98] = Math.Sin(global1[97]);
                    global1[99] = Math.Cos(global1[97]);
                    global1[100] = global1[31] * global1[99];
                    global1[101] = (global1[30] * global1[82]) - (global1[100] * global1[83]);
                    // Slot 102 is NaN when the size of slot 101 exceeds 1; EXV copies it to XNMT.
                    global1[102] = Math.Asin(global1[101]);
                    global1[103] = Math.Cos(global1[102]);
                    global1[104] = ((global5 * global4[59]) + (global4[71] * global1[34])) / global1[36];
                    global1[105] = (((global5 * global4[59]) * global1[89]) + (global4[71] * global1[85])) / global1[36];
                    global1[106] = (global1[56] * global1[86]) - global1[105];
                    // Slot 107 copies slot 106 and slot 108 is 0, so slot 109 is slot 104 plus
                    // slot 106 times slot 89, and slot 110 is slot 106 times slot 88 less UD[71].
                    global1[107] = global1[106];
                    global1[108] = 0.0;
                    global1[109] = (global1[104] + (global1[107] * global1[89])) - (global1[108] * global1[88]);
                    global1[110] = ((global1[108] * global1[89]) + (global1[107] * global1[88])) - global4[71];
                    global1[111] = global1[79] - (global1[109] * global1[72]);
                    global1[112] = (global1[82] * global1[111]) - (global1[83] * global1[110]);
                    global1[113] = (global1[73] * global1[109]) / global1[112];
                    // Slot 114 lies between -π/2 and π/2, so the cosine dividing slot 112 in slot
                    // 116 is positive and slot 116 keeps the sign of slot 112.
                    global1[114] = Math.Atan(global1[113]);
                    global1[115] = Math.Cos(global1[114]);
                    global1[116] = global1[112] / global1[115];
                    global1[117] = global1[114] + global1[93];
                    global1[118] = (global4[71] - (global1[24] * global1[68])) / global2[142];
                    global1[119] = (global1[79] * global1[82]) + (global1[67] * global1[83]);
                    global1[120] = (global1[31] * global1[98]) / global1[103];
                    // Slot 121 is NaN when the size of slot 120 exceeds 1; slots 122 to 125, 127,
                    // 129 and 131 to 134 then follow.
                    global1[121] = Math.Asin(global1[120]);
                    global1[122] = Math.Cos(global1[121]);
                    global1[123] = (global1[119] * global1[122]) / global1[103];
                    global1[124] = global1[69] - global1[123];
                    // EXV adds RJKT[141] to slot 125 for MNMT.
                    global1[125] = global1[118] - global1[124];
                    global1[126] = (global1[68] * global1[99]) - (global1[72] * global1[109]);
                    global1[127] = global1[108] - (global1[101] * global1[124]);
                    global1[128] = (global1[82] * global1[110]) + (global1[83] * global1[126]);
                    global1[129] = global1[128] - global1[127];
                    global1[130] = global1[119] * global1[120];
                    global1[131] = global1[114] + global1[121];
                    global1[132] = Math.Sin(global1[131]);
                    global1[133] = Math.Cos(global1[131]);
                    global1[134] = Math.Tan(global1[131]);
                    global1[135] = (global1[73] * global1[79]) / global2[162];
                    global1[136] = (global1[82] * global1[135]) / global1[38];
                    global1[137] = (global2[1] * global1[136]) / 75.0;
                    global1[138] = Double.NaN;
                    global1[139] = Double.NaN;
                    // arg is assigned inside the call, so the returned array is the one passed to
                    // set_CT.
                    CMG.set_CT(name, arg = global1);
                }

                // When FT returned true, arg is the array FT gave back, and neither MD nor any
                // formula runs.
                return arg;
            }
        }
    }
}
