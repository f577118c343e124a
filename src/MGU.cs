/*
 * Draws a conical gear's load distribution results with OpenGL. SVMT takes the result's section at
 * a face position and, depending on the overlay and detail flags, passes it to the private draw
 * helpers. Each helper issues its GL.Rotate calls inside a QVM.GVM scope. The flags of MFW, the
 * design cast to RNU, choose the rotations, hands and shapes.
 */
using CALLEMEX.MastaAPIUtility;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
	[System.ComponentModel.Description("Conical Gear Load Distribution Analysis")]
	public sealed class MGU : PHU
	{
		public new RNU MFW => (RNU)base.MFW;

		public new SQU UUGT => (SQU)base.UUGT;

		public MGU(RNU design, AGU analysis) : base(design, analysis) { }

		#region Methods

		/// <summary>
		/// MFW.NAGT decides which of the result's two shapes is used; DrawSurface renders the one
		/// returned.
		/// </summary>
		public IPU ELQT(QGU result)
		{
			return MFW.NAGT ? result.KLQT.YHET.RAMT.VFV : result.KLQT.YHET.UAMT.MIMT.VFV;
		}
		public override QZP JVV => MFW.HGL(UTGT);
		public override BBP QVV(double position, GTU tooth, int index)
		{
			return BBP.WMUG();
		}
		public void SVMT(QGU result, TOM renderer, double position, bool showOverlay, bool showDetails, GRM settings)
		{
			RGU section = (RGU)result.DIQT(position);
			// The surface is drawn only when both overlay and details are on. The end slice is
			// drawn only without overlay, when QLV is zero, CAQT holds and QFAT is set.
			if (showOverlay && showDetails)
				DrawSurface(result, settings, section);
			if (!showOverlay && (int)result.QLV == 0 && result.CAQT(this) && settings.QFAT)
				DrawEndSlice(result, settings, section);
			foreach (ConicalMeshLoadedContactLine slice in section.SPQT.Cast<ConicalMeshLoadedContactLine>())
			{
				if (!showOverlay)
				{
					slice.XVQT(this, settings, renderer, showOverlay, showDetails);
					if (settings.EFAT)
						DrawRotatedSlice(result, settings, slice);
				}
				else if (showDetails && (int)result.QLV == 0)
					DrawSlice(result, settings, slice);
			}
		}
		private void DrawEndSlice(QGU result, GRM settings, RGU section)
		{
			// Only lines with positive RVV count. Last and First throw InvalidOperationException
			// if the section has none, so at least one such line must exist.
			ConicalMeshLoadedContactLine slice = MFW.VRL ? section.SPQT.Cast<ConicalMeshLoadedContactLine>().Last(s => s.RVV > 0) : section.SPQT.Cast<ConicalMeshLoadedContactLine>().First(s => s.RVV > 0);
			using (new QVM.GVM())
			{
				BBP origin;
				EZP axis;
				if (MFW.VRL && (int)MFW.MRCT(result.XVV) == 0)
				{
					origin = slice.VWQT(MFW);
					axis = EZP.SOIT(origin, EZP.YVOT);
					// GL.Rotate takes degrees, so the angle YNJT times YYRT is converted first.
					OpenTK.Graphics.OpenGL.GL.Rotate(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(MFW.YNJT * MFW.YYRT), axis.QOA, axis.ROA, axis.IOA);
				}
				QVM.HG(slice.OWQT(MFW));
				JXQT(section, settings);
			}
		}
		private void DrawSlice(QGU result, GRM settings, ConicalMeshLoadedContactLine slice)
		{
			BBP origin = slice.VWQT(MFW);
			EZP axis = EZP.SOIT(origin, EZP.YVOT);
			using (new QVM.GVM())
			{
				if (MFW.VRL && (int)MFW.MRCT(result.XVV) == 0)
					OpenTK.Graphics.OpenGL.GL.Rotate(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(MFW.YNJT * MFW.YYRT), axis.QOA, axis.ROA, axis.IOA);
				QVM.HG(slice.OWQT(MFW));
				slice.PVQT(this, settings);
			}
		}
		private void DrawRotatedSlice(QGU result, GRM settings, ConicalMeshLoadedContactLine slice)
		{
			WTD limits = slice.HWQT.KT;
			BBP origin = slice.VWQT(MFW);
			EZP axis = EZP.SOIT(origin, EZP.YVOT);
			// For NAGT designs the angle is the limits' KT; otherwise it is CT with its sign
			// flipped.
			double angle = MFW.NAGT ? limits.KT : -limits.CT;
			using (new QVM.GVM())
			{
				OpenTK.Graphics.OpenGL.GL.Rotate(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(angle), axis.QOA, axis.ROA, axis.IOA);
				QVM.BD(result.NIQT(this, settings.OFAT));
			}
		}
		private void DrawSurface(QGU result, GRM settings, RGU section)
		{
			BBP origin = section.SPQT.Cast<ConicalMeshLoadedContactLine>().Last(s => s.RVV > 0).VWQT(MFW);
			using (new QVM.GVM())
			{
				QVM.HG(origin);
				QVM.HG(MFW.XQCT);
				if (!MFW.VRL)
					OpenTK.Graphics.OpenGL.GL.Rotate(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(MFW.WYRT), 0d, 0d, 1d);
				// && binds tighter than ||, so the flip applies when VRL holds and YSRT is zero,
				// or when VRL fails and the hand is right.
				if (MFW.VRL && (int)MFW.YSRT == 0 || !MFW.VRL && (MFW.YSRT == CALLEMEX.Gears.Hand.Right))
					OpenTK.Graphics.OpenGL.GL.Rotate(180.0f, 0.0f, 0.0f, 1.0f);
				COM shape = ELQT(result);
				// BFAT supplies the alpha, so the settings control how transparent the gold
				// surface is.
				System.Drawing.Color color = System.Drawing.Color.FromArgb(settings.BFAT, System.Drawing.Color.Gold);
				QVM.OG(color, true);
				shape.DKL();
			}
		}
		#endregion
	}
}
