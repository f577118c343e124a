/*
 * Draws an RSD calculator's paths: DT draws one chosen path in red over the others in gray and
 * adds arcs at calculator radii. It returns an empty VYM when there is nothing to show. cutterPath
 * selects which path set AMQT returns and changes the title.
 */
using System;
using System.Drawing;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MathUtility;
namespace CALLEMEX
{
	public sealed class KSD : QYM
	{
		private readonly RSD calculator;

		private readonly bool cutterPath;

		public KSD(RSD calculator, bool cutterPath)
		{
			this.calculator = calculator;
			this.cutterPath = cutterPath;
		}

		private TBM[] Paths
		{
			get
			{
				return calculator.AMQT(cutterPath);
			}
		}

		public int GT
		{
			get
			{
				return Paths.Length;
			}
		}

		public VYM DT(int index, params string[] options)
		{
			// Returns empty when XMQT has EHGT set and WOL.CT(Sep0D) is off, or when there are no
			// paths. Otherwise index must lie in 0..GT−1, or Paths[index] throws.
			if (calculator.XMQT.EHGT && !WOL.CT(UVL.Sep0D) || Paths.Length == 0)
			{
				return new VYM();
			}
			TBM paths = new TBM();
			for (int i = 0; i < Paths.Length; i++)
			{
				if (i != index)
				{
					TBM path = Paths[i];
					path.EU.DT = new PYM(Color.Gray, 1.0);
					paths.EM(path);
				}
			}
			TBM selected = Paths[index];
			selected.EU.DT = new PYM(Color.Red, 1.0);
			paths.EM(selected);
			if (cutterPath)
			{
				selected.EU.DT.RT = 0.02;
			}
			// The arc spans 4π/CGM.LG(RIV) centred on −π/2; for example, LG 20 gives 0.628 rad,
			// from about −1.885 to −1.257.
			double arcAngle = 4.0 * Math.PI / CGM.LG(calculator.RIV);
			paths.EM(new HBM(UZP.KOA, Math.Abs(calculator.NUQT) * 0.5, (0.0 - arcAngle) / 2.0 - 1.5707963267948966, arcAngle));
			paths.DU(MathUtility.Axis.X);
			TBM drawing = new TBM();
			drawing.EM(paths);
			if (WOL.CT(UVL.Sep0D))
			{
				drawing.EM(calculator.REQT.DAAT(options));
				drawing.EM(new HBM(UZP.KOA, Math.Abs(CGM.DT(calculator.RIV)) * 0.5, (0.0 - arcAngle) / 2.0 + 1.5707963267948966, arcAngle));
				if (!double.IsNaN(calculator.NJQT))
				{
					drawing.EM(new HBM(UZP.KOA, Math.Abs(calculator.NJQT) * 0.5, (0.0 - arcAngle) / 2.0 + 1.5707963267948966, arcAngle));
				}
			}
			return new VYM(drawing, true);
		}

		public string UT
		{
			get
			{
				if (cutterPath)
				{
					return "Cutter Simulation, Cutter Path";
				}
				return "Cutter Simulation";
			}
		}
	}
}
