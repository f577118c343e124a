using System;

namespace CALLEMEX
{
	public sealed class IUD : KUD
	{
		/// <summary>
		/// Construct an object to manage a parameter's values and equations.
		/// </summary>
		/// <param name="P">The document holding all data.</param>
		/// <param name="TT">The type of data managed and stored in the document.</param>
		public IUD(OAU P, HNU TT)
			: base(P, TT)
		{
		}

		/// <summary>
		/// Populate the fixed settings with their values as calculated by their equations.
		/// </summary>
		public override void QT()
		{
			NT.VT = true;
			double[] basic = ((UAU)QD.QTGT).RJKT;
			double[] settings = ((UAU)QD.QTGT).SOKT;

			// The first read fills the cache and later reads reuse that array, so later changes to
			// RJKT or SOKT are not reflected here until the cached entry is removed.
			double[] equations = HgmEquations;

			// Zero matches the absolute face angle difference that PUD stores in VD, because this
			// class sets equations[55] equal to equations[51].
			VD = 0;
			QG = settings[47];
			VT = equations[71];
			JG = equations[78];
			OT = equations[70];
			FD = basic[101];
			DT = equations[66];
			OD = equations[65];

			// Reads DT, so it must stay after the assignment of DT above.
			BD = basic[111] + DT;
            // equations[68] comes from Math.Atan, so this is an angle in radians within (-π/2,
            // π/2).
            CD = equations[68]; //Blank Offset 
            NT.VT = false;
		}

		#region equations

		#region pinion

		/// <summary>
		/// Equations and their results.
		/// </summary>
		public double[] HgmEquations
		{
			get
			{
				// string has the same hash code for all instances, so it can be reused.
				string key = "Hgm6bEquations";

				// use the existing equations, else calculate them anew
				double[] equations;
				// The key differs from the one in PUD, so the two arrays never replace each other
				// in a shared store. The cached array itself is returned, not a copy, so callers
				// must not write into it.
				if (!((MGV<string, object>)GT).FT<double[]>(key, out equations))
				{
					// Only slots 51 to 100 are filled; the other slots stay 0.
					equations = new double[101];
					double[] basic = ((UAU)QD.QTGT).RJKT;
					double[] settings = ((UAU)QD.QTGT).SOKT;

					equations[51] = basic[188];	// pinion dedendum reference face angle
					equations[52] = Math.Sin(equations[51]);
					equations[53] = Math.Cos(equations[51]);
					equations[54] = Math.Tan(equations[51]);
					equations[55] = equations[51];
					equations[56] = Math.Cos(equations[55]);
					equations[57] = Math.Tan(equations[55]);
					equations[58] = basic[113] * basic[115] / basic[5];
					// Example: basic[88] = 10, basic[102] = 2 and settings[48] = 1 give -12 here
					// and 10 / 2 + 1 = 6 in the next slot. A basic[102] of zero gives an infinite
					// value in the next slot.
					equations[65] = -basic[88] - basic[102] * settings[48];	// on pitch point distance to machine center
					equations[66] = basic[88] / basic[102] + settings[48];   // back cone distance
					// When settings[49] is zero, the ratio is infinite, or NaN if the numerator is
					// zero too.
					equations[67] = (basic[7] - settings[50]) / settings[49];
					equations[68] = Math.Atan(equations[67]);
					equations[69] = Math.Cos(equations[68]);
					// This is the hypotenuse of settings[49] and basic[7] - settings[50]. With 3
					// and 4, atan(4/3) ≈ 0.927 rad, the cosine is 0.6 and the result is 3 / 0.6 =
					// 5.
					equations[70] = settings[49] / equations[69];	// cutter radius
					equations[71] = basic[167] + equations[68];
					equations[72] = equations[70] / equations[64];
					equations[73] = Math.Asin(equations[72]);
					equations[74] = 2 * equations[73];
					// NaN spreads to every result that reads these slots.
					equations[75] = double.NaN;
					equations[76] = double.NaN;
					equations[77] = double.NaN;
					equations[78] = settings[49] / basic[192]; // Motion outside Diameter

					equations[79] = double.NaN;
					equations[80] = double.NaN;
					equations[81] = double.NaN;
					equations[82] = basic[169] / basic[171];
					equations[83] = settings[40] * equations[58];
					equations[84] = basic[169] * settings[38] * 1 / settings[46] - equations[83];
					equations[85] = equations[83] * basic[159];
					equations[86] = equations[83] * equations[82] / settings[27];
					equations[87] = basic[172] - settings[39];
					equations[88] = Math.Sin(equations[87]);
					equations[89] = basic[158] * equations[86] / basic[169];
					equations[90] = equations[84] + equations[89] * equations[54];
					equations[91] = basic[3] * basic[102];
					equations[92] = (settings[41] - equations[85]) / basic[16];
					equations[93] = equations[90] - basic[119] * equations[86];
					equations[94] = (basic[169] * equations[88] - basic[158] * equations[85]) / equations[93];
					equations[95] = (equations[92] * basic[118] - equations[86]) / equations[93];
					equations[96] = basic[157] * basic[159];
					equations[97] = basic[162] * basic[171] / basic[118];
					equations[98] = equations[97] * equations[95];
					equations[99] = (equations[98] * basic[173] - equations[94]) / basic[171];
					equations[100] = 1 / basic[190];	// outside helical tooth angle
					    
					((MGV<string, object>)GT)[key] = equations;
				}

				return equations;
			}
		}

        #endregion pinion

        #endregion equations
    }

	public sealed class PUD : KUD
	{
		/// <summary>
		/// Construct an object to manage a parameter's values and equations.
		/// </summary>
		/// <param name="P">The document holding all data.</param>
		/// <param name="TT">The type of data managed and stored in the document.</param>
		public PUD(OAU P, HNU TT)
			: base(P, TT)
		{
		}

		/// <summary>
		/// Populate the fixed settings with their values as calculated by their equations.
		/// </summary>
		public override void QT()
		{
			NT.VT = true;
			double[] basic = ((UAU)QD.QTGT).RJKT;
			double[] settings = ((UAU)QD.QTGT).SOKT;

			double[] equations = HgtEquations;

			// equations[91] is an absolute value, so VD is zero or positive unless the difference
			// is NaN.
			VD = equations[91];
			QG = settings[47];
			VT = equations[86];
			JG = equations[97];
			OT = equations[87];
			FD = basic[101];
			double oat = equations[82];
			OD = equations[81];

			// Uses the same formula as DT in IUD. The value is held in a local because this class
			// does not set DT.
			BD = basic[111] + oat;
            CD = equations[84]; //Blank Offset 
            NT.VT = false;
		}

		#region equations

		#region pinion

		/// <summary>
		/// Equations and their results.
		/// </summary>
		public double[] HgtEquations
		{
			get
			{
				// string has the same hash code for all instances, so it can be reused.
				string key = "Hgt6bEquations";

				// use the existing equations, else calculate them anew
				double[] equations;
				if (!((MGV<string, object>)GT).FT<double[]>(key, out equations))
				{
					equations = new double[101];
					double[] basic = ((UAU)QD.QTGT).RJKT;
					double[] settings = ((UAU)QD.QTGT).SOKT;

					equations[51] = basic[188];	// pinion dedendum reference face angle
					equations[52] = Math.Sin(equations[51]);
					equations[53] = Math.Cos(equations[51]);
					equations[54] = Math.Tan(equations[51]);
					equations[55] = RD.RKL;
					equations[56] = Math.Cos(equations[55]);
					equations[57] = Math.Tan(equations[55]);
					// When this difference is zero, cosine 1 and tangent 0 make equations[74],
					// [81] and [83] equal basic[7] - settings[50], -basic[88] - basic[102] *
					// settings[48] and IUD's equations[67].
					equations[58] = equations[55] - equations[51];
					equations[59] = Math.Cos(equations[58]);
					equations[60] = Math.Tan(equations[58]);
					// 1 + tan² equals 1 / cos². For a difference of π/4, tangent 1 gives 2.
					equations[61] = 1 + equations[60] * equations[60];

					equations[62] = basic[169] / basic[171];
					equations[63] = basic[113] * basic[115] / basic[5];
					equations[64] = settings[40] * equations[63];
					equations[65] = basic[159] * equations[64];
					equations[66] = settings[41] - equations[65];
					equations[67] = basic[184] * settings[38];
					equations[68] = basic[172] - settings[39];
					equations[69] = Math.Sin(equations[68]);
					equations[70] = basic[169] * equations[69] - basic[158] * equations[65];
					equations[71] = equations[62] * equations[64] / settings[27];
					equations[72] = basic[158] * equations[71] / basic[169];
					equations[73] = basic[169] * settings[38] / settings[46] - equations[64];
					equations[74] = basic[7] / equations[59] - settings[50];
					equations[75] = double.NaN;
					equations[76] = basic[7] * equations[60] - basic[88] * equations[61];
					equations[77] = basic[102] * settings[48];
					equations[78] = 1 / basic[190];	// outside helical tooth angle
					equations[79] = equations[73] + equations[72] * equations[54];
					equations[80] = equations[76] * equations[59];
					equations[81] = equations[80] - equations[77];
					equations[82] = basic[88] / basic[102] + settings[48];
					// Reads equations[74] and [80], so it must stay after them, since the slots
					// are not filled in index order.
					equations[83] = (equations[74] - equations[60] * equations[80]) / settings[49];
					equations[84] = Math.Atan(equations[83]);
					equations[85] = Math.Cos(equations[84]);
					equations[86] = basic[167] + equations[84];
					equations[87] = settings[49] / equations[85];
					equations[88] = equations[87] / equations[75];
					equations[89] = Math.Asin(equations[88]);
					equations[90] = 2 * equations[89];
					equations[91] = Math.Abs(equations[58]);

					equations[97] = settings[49] / basic[192]; // Motion outside Diameter
					((MGV<string, object>)GT)[key] = equations;
				}

				return equations;
			}
		}

		#endregion pinion

		#endregion equations
	}
}
