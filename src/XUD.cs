/*
 * Computes a table of intermediate geometry values from the shared input and output arrays, as AUD
 * does, and sets the results VD, FD, LT, WT and BD from it. It derives entries 53 and 58 to 63
 * differently and adds entries 96 and 97. UD builds the 101-element table on its first read,
 * caches it in GT under its own key and returns the cached array afterwards. QT reads entries 84,
 * 95, 93 and 92 of that table and input 111.
 */
using CALLEMEX.Utility;
using System;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    ///         Calcalation of contact ratio. As Gleason Ver2 included aditional portions of calculation.
    /// </summary>
    public sealed class XUD : JUD
    {
        /// <summary>
        ///         Constructor sets pointers to input and output data.
        /// </summary>
        /// <param name="input"> Input data. </param>
        /// <param name="output"> Output data. </param>
        public XUD(RNU input, HNU output)
            : base(input, output) { }

        /// <summary>
        ///         Calculates results.
        /// </summary>
        public override void QT()
        {
            // Set before any work and cleared only at the end, so the flag stays true if reading
            // UD throws.
            NT.VT = true;

            // create local pointers to input and output variables
            double[] inputs = ((UAU)QD.QTGT).RJKT;  // input variables
            double[] outputs = ((UAU)QD.QTGT).HVKT; // output variables
            double[] HV = this.UD; // internal variables

            VD = 0;
            // HV[84] comes from Math.Acos, so FD is in radians between 0 and π, or NaN when HV[83]
            // is outside -1 to 1.
            FD = HV[84]; // Q84 - Q5 hf
            LT = HV[95]; // Q95 - Q6 hft
            WT = HV[93]; // Q93 - Q6 wet
            // Here HV[96] holds inputs 71 plus 75, so this sum is not stored in the table.
            BD = inputs[111] + HV[92];
            NT.VT = false;
        }

        public double[] UD
        {
            get
            {
                // This key differs from AUD's, so the two tables are cached separately even when
                // GT is the same store.
                string text = "Hf6Equations";
                double[] array;
                if (!GT.FT<double[]>(text, out array))
                {
                    double[] inputs = ((UAU)QD.QTGT).RJKT;  // input variables
                    double[] outputs = ((UAU)QD.QTGT).HVKT; // output variables
                    double[] hvk = new double[101];
                    hvk[51] = outputs[38] + outputs[50];
                    hvk[52] = outputs[44] + outputs[49];
                    hvk[53] = inputs[193] + inputs[199] - inputs[198];
                    hvk[54] = inputs[184] * inputs[191] + hvk[53] - inputs[146];
                    hvk[55] = inputs[171] * hvk[54] / 2.8284;
                    hvk[56] = hvk[55] * hvk[55] / inputs[161] + inputs[75] - inputs[87];
                    hvk[57] = inputs[81] / inputs[7];
                    // A zero output 28 makes this infinite or NaN, and that value carries through
                    // HV[59] to HV[63].
                    hvk[58] = (1.0 - outputs[17]) / outputs[28];
                    hvk[59] = hvk[54] * hvk[58] / inputs[196];
                    // The width is reduced by twice HV[59]: for HV[54] = 2, HV[58] = 0.5 and input
                    // 196 = 4, HV[59] is 0.25, and input 197 = 10 gives 9.5.
                    hvk[60] = inputs[197] - 2.0 * hvk[59];
                    hvk[61] = inputs[4] * hvk[60];
                    hvk[62] = inputs[169] / hvk[61];
                    // AUD divides by 39.37 here; this version divides by 1000, so HV[62] = 2 gives
                    // 0.004.
                    hvk[63] = hvk[62] * hvk[62] / 1000.0;
                    hvk[64] = inputs[160] * inputs[161] / inputs[163];
                    hvk[65] = hvk[64] * inputs[174] - hvk[64] * inputs[166];
                    hvk[66] = 1.0 + inputs[166] * inputs[189];
                    hvk[67] = inputs[169] * hvk[66] / inputs[190];
                    hvk[68] = inputs[169] * inputs[171] / inputs[157];
                    hvk[69] = 1.0 / inputs[159];
                    hvk[70] = 1.0 / inputs[160];
                    hvk[71] = inputs[87] + inputs[95];
                    hvk[72] = inputs[72] * outputs[30];
                    hvk[73] = inputs[92] * hvk[72] - inputs[88];
                    hvk[74] = hvk[72] + inputs[104] * hvk[73];
                    hvk[75] = inputs[168] * outputs[27] / inputs[104];
                    hvk[76] = inputs[166] * outputs[28] + hvk[75];
                    hvk[77] = Math.Atan(hvk[76]);
                    hvk[78] = Math.Sin(hvk[77]);
                    hvk[79] = Math.Cos(hvk[77]);
                    hvk[80] = hvk[77] - inputs[167];
                    hvk[81] = Math.Sin(hvk[80]);
                    hvk[82] = Math.Cos(hvk[80]);
                    hvk[83] = inputs[103] * inputs[169] / hvk[79];
                    // Math.Acos yields NaN outside -1 to 1, and that NaN reaches FD, HV[92], LT
                    // and BD.
                    hvk[84] = Math.Acos(hvk[83]);
                    hvk[85] = Math.Sin(hvk[84]);
                    hvk[86] = inputs[170] * hvk[74];
                    hvk[87] = 1.0 - outputs[28];
                    hvk[88] = inputs[7] * inputs[169];
                    hvk[89] = outputs[27] * hvk[88] + hvk[87] * hvk[86];
                    hvk[90] = hvk[87] * hvk[88] - outputs[27] * hvk[86];
                    hvk[91] = hvk[74] - inputs[7] * inputs[170];
                    // HV[85] is sin(acos(HV[83])) and is zero when HV[83] is exactly 1 or -1,
                    // making this entry infinite or NaN.
                    hvk[92] = -hvk[90] / hvk[85];
                    hvk[93] = hvk[79] * hvk[89] + hvk[88] * hvk[82] + hvk[91] * hvk[81];
                    hvk[94] = hvk[91] * hvk[82] - hvk[88] * hvk[81] - hvk[78] * hvk[89];
                    hvk[95] = hvk[94] + hvk[92] * hvk[83];
                    // HV[97] divides HV[93], the source of WT, by this sum: for HV[93] = 12 and
                    // inputs 71 and 75 summing to 4, it is 3.
                    hvk[96] = inputs[71] + inputs[75];
                    hvk[97] = hvk[93] / hvk[96];
                    // Storing and returning the same array means later reads get this instance and
                    // do not recompute it.
                    GT[text] = (array = hvk);
                }
                return array;
            }
        }
    }
}
