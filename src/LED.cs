using System;

using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Kd Line Extd, generated cutter.
	/// </summary>
	public abstract class LED : KED
	{
		private CJD cutter;
		/// <summary>
		/// Cutter object.
		/// </summary>
		public CJD QK
		{
			get
			{
				if (this.cutter == null)
				{
					this.cutter = OU();
				}
				return this.cutter;
			}
		}

		/// <summary>
		/// Creates the cutter object.
		/// </summary>
		protected abstract CJD OU();

		/// <summary>
		/// Initializes the <see cref="LED"/> class.
		/// </summary>
		protected LED(BMD P, HNU TT, ActiveConicalFlank GT) : base(P, GT)
		{
			this.kinematic = TT;
		}

		private readonly HNU kinematic;

		/// <summary>
		/// Kinematic.
		/// </summary>
		public override HNU FU
		{
			get
			{
				return this.kinematic;
			}
		}

		/// <summary>
		/// Get range value for the grid.
		/// </summary>
		protected DoubleRange RK
		{
			get
			{
				// The centre is moved by ATFT only for ConicalGearMeshDesign blanks, and the sign of the move
				// depends on whether YSRT is zero.
				double progressed = (BE is AGMAGleasonConicalGearMeshDesign) ? ((AGMAGleasonConicalGearMeshDesign)BE).PinionFaceWidthOffset : 0;
				int sign = OJ.YSRT == 0 ? 1 : -1;
				double center;
				center = sign * Math.Abs(progressed) / (PJ.RD.OXV * Math.Cos(VJ.KEL));
				double halfWidth;
				// The half width is JRV divided by OXV times the cosine of KEL, the same scale
				// that is used for the centre.
				halfWidth = VJ.JRV / (PJ.RD.OXV * Math.Cos(VJ.KEL));
				double min = center - halfWidth;
				double max = center + halfWidth;
				return new DoubleRange(min, max);
			}
		}

		/// <exclude/>
		protected virtual void VU()
		{
			Vector6D position = QK.RJ();
			UM = position.LinearPosition;
			EM = position.Angular;
		}
	}
}
