/*
 * Computes intermediate geometry values from the shared input and output arrays, then derives the
 * contact ratio results VD, FD, LT, WT and BD from them. The UD property builds a 101-element
 * table of intermediate values on its first read, caches it in GT under a fixed key, and returns
 * that cached array on later reads. QT reads four entries of the table and one input to set the
 * results. MD overwrites entries 60 to 63 of the same cached array, so any later reader of UD sees
 * its values instead of the ones UD derived.
 */
using System.Reflection;
using CALLEMEX.Utility;
using System;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Calculation of contact ratio, as Gleason Ver 1.
    /// </summary>
    public sealed class AUD : JUD
    {
        /// <summary>
        ///         Constructor sets pointers to input and output data.
        /// </summary>
        /// <param name="input"> Pointer to input data. </param>
        /// <param name="output"> Pointer to output data. </param>
        public AUD(RNU input, HNU output)
            : base(input, output) { }

        /// <summary>
        /// Calculates results.
        /// </summary>
        public override void QT()
        {
            // The flag is set before any work and cleared only on the last line, so it stays true
            // if anything in between throws.
            NT.VT = true;

            // create local pointers to input and output variables
            double[] inputs = ((UAU)QD.QTGT).RJKT;  // input variables
            double[] outputs = ((UAU)QD.QTGT).HVKT; // output variables
            // The first read builds the whole table; later reads return the cached array,
            // including any entries MD has changed.
            double[] HV = this.UD; // internal variables

            VD = 0;
            // HV[84] comes from Math.Acos, so FD is in radians between 0 and π, or NaN when HV[83]
            // lies outside -1 to 1.
            FD = HV[84]; //Q84 - Q5 hf
            LT = HV[95]; // Q95-Q6 hft
            WT = HV[93]; // Q93-Q6 wet
            // UD also stores this same sum in HV[96].
            BD = inputs[111] + HV[92];
            double vd = UnitConversions.ToDegrees(FD);
            NT.VT = false;
        }

        /// <summary>
        /// Saves width drum diameter for later use in this class.
        /// </summary>
        /// <param name="aD"> Width drum diameter. </param>
        public void MD(double aD)
        {
            // Only HV[60] is supplied; entries 61 to 63 are rederived from it with the same
            // formulas UD uses. No later table entry reads 60 to 63, so the rest of the cached
            // table stays as UD built it.
            double[] inputs = ((UAU)QD.QTGT).RJKT;  // input variables

            double[] HV = UD; // internal variables
            HV[60] = aD;
            HV[61] = inputs[4] * HV[60];
            // This is double division, so a zero diameter or a zero input 4 gives an infinite or
            // NaN value, not an exception.
            HV[62] = inputs[169] / HV[61];
            // Example: HV[62] = 2 gives 4 / 39.37 ≈ 0.1016.
            HV[63] = HV[62] * HV[62] / 39.37;
        }

        public double[] UD
        {
            get
            {
                string text = "Hft6Equations";
                double[] array;
                // The table is built only when FT reports no entry for the key, so it reflects the
                // inputs and outputs as they were at the first read.
                if (!this.GT.FT(text, out array))
                {
                    double[] inputs = ((UAU)QD.QTGT).RJKT;  // input variables
                    double[] outputs = ((UAU)QD.QTGT).HVKT; // output variables
                    // Only indices 51 to 96 are filled and the rest stay zero. Each entry uses
                    // only inputs, outputs and lower-numbered entries, so the assignment order
                    // must be kept.
                    double[] hvk = new double[101]; // internal variables

                    hvk[51] = outputs[38] + outputs[50];
                    hvk[52] = outputs[44] + outputs[49];
                    hvk[53] = inputs[199] + inputs[196] * inputs[197];
                    hvk[54] = inputs[184] * inputs[191] + hvk[53] - inputs[146];
                    hvk[55] = inputs[171] * hvk[54] / 2.8284;
                    hvk[56] = hvk[55] * hvk[55] / inputs[161] + inputs[75] - inputs[87];
                    hvk[57] = inputs[81] / inputs[7];
                    hvk[58] = inputs[88] * inputs[82] + 0.5 * inputs[199];
                    hvk[59] = hvk[58] * inputs[81];
                    hvk[60] = inputs[197];
                    hvk[61] = inputs[4] * hvk[60];
                    hvk[62] = inputs[169] / hvk[61];
                    hvk[63] = hvk[62] * hvk[62] / 39.37;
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
                    // Math.Atan returns radians strictly between -π/2 and π/2, so HV[79], its
                    // cosine, is positive for any finite HV[76] and is nonzero as the divisor of
                    // HV[83].
                    hvk[77] = Math.Atan(hvk[76]);
                    hvk[78] = Math.Sin(hvk[77]);
                    hvk[79] = Math.Cos(hvk[77]);
                    hvk[80] = hvk[77] - inputs[167];
                    hvk[81] = Math.Sin(hvk[80]);
                    hvk[82] = Math.Cos(hvk[80]);
                    hvk[83] = inputs[103] * inputs[169] / hvk[79];
                    // Math.Acos yields NaN when HV[83] is outside -1 to 1, and that NaN reaches
                    // FD, HV[92], LT and BD.
                    hvk[84] = Math.Acos(hvk[83]);
                    hvk[85] = Math.Sin(hvk[84]);
                    hvk[86] = inputs[170] * hvk[74];
                    hvk[87] = 1.0 - outputs[28];
                    hvk[88] = inputs[7] * inputs[169];
                    hvk[89] = outputs[27] * hvk[88] + hvk[87] * hvk[86];
                    hvk[90] = hvk[87] * hvk[88] - outputs[27] * hvk[86];
                    hvk[91] = hvk[74] - inputs[7] * inputs[170];
                    // HV[85] is sin(acos(HV[83])), which is zero when HV[83] is exactly 1 or -1,
                    // making this entry infinite or NaN.
                    hvk[92] = -hvk[90] / hvk[85];
                    hvk[93] = hvk[79] * hvk[89] + hvk[88] * hvk[82] + hvk[91] * hvk[81];
                    hvk[94] = hvk[91] * hvk[82] - hvk[88] * hvk[81] - hvk[78] * hvk[89];
                    hvk[95] = hvk[94] + hvk[92] * hvk[83];
                    hvk[96] = hvk[92] + inputs[111];

                    // The assignment both stores the array in GT and sets the returned variable,
                    // so the first read returns the same instance later reads get.
                    this.GT[text] = (array = hvk);
                }
                return array;
            }
        }
    }
}
