using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Base for both worm and wheel; the zero defaults are overridden by each part with its own
	/// geometry.
	/// </summary>
	[Description("Worm Gear Design")]
	public class HFU : JCU
	{
		public HFU(LCU parent)
			: base(parent)
		{
		}

		public HFU(LCU parent, XmlElement element)
			: base(parent, element)
		{
		}

		public override string CGV(Gears.GearFlanks flank)
		{
			return "Unknown";
		}

		/// <summary>
		/// Worm gears are not graded by the accuracy standards of cylindrical gears.
		/// </summary>
		public override FEG STL => null;

		/// <summary>
		/// Start of the drawn tooth of clone P: the clone's centre, at the near end of the face
		/// width, which is centred on the origin.
		/// </summary>
		public override QZP HGL(int P) => INFT(P).WOIT(-JRV / 2.0);

		public override double KGL => MGL;

		/// <summary>
		/// The second flank is seen from the other side, so its face width axis runs the other way.
		/// </summary>
		public override bool XGL(Gears.GearFlanks P) => P == Gears.GearFlanks.FlankB;

		/// <summary>
		/// The wheel of a mesh is seen from the other side, so its profile axis runs the other way.
		/// </summary>
		public override bool AGL(CCU P) => P != null && P.PTGT == this;

		public LCU QTGT
		{
			get
			{
				return (LCU)(object)base.QTGT;
			}
		}

		public override double MGL
		{
			get
			{
				return 0.0;
			}
		}

		protected override double JGL
		{
			get
			{
				return 0.0;
			}
		}

		public virtual double SDL
		{
			get
			{
				return 0.0;
			}
		}

		public virtual double HUL
		{
			get
			{
				return 0.0;
			}
		}

		public virtual double YDL
		{
			get
			{
				return 0.0;
			}
			set
			{
			}
		}

		public virtual bool BDL
		{
			get
			{
				return false;
			}
		}
		[SFL("Whole Depth", "h<sub>1</sub>", MeasurementType.Length)]
		public virtual double TUL
		{
			get
			{
				// The whole depth is addendum plus dedendum; for a normal worm with c* = 0.2 and m
				// = 0.008 this is 2.2·0.008 = 0.0176.
				return SDL + HUL;
			}
		}
		[SFL("Root Diameter", "d<sub>f1</sub>", MeasurementType.Length)]
		public virtual double TWO
		{
			get
			{
				// The root diameter is the reference diameter minus twice the dedendum, which the
				// subclasses can make negative if the inputs are extreme.
				return YDL - HUL * 2.0;
			}
		}
		[SFL("Hand")]
		public Gears.Hand YSRT
		{
			get
			{
				// The hand is kept on QTGT, so the worm and the wheel always read the same hand.
				return QTGT.VKJT;
			}
			set
			{
				QTGT.VKJT = value;
			}
		}

		public override string LDV
		{
			get
			{
				return base.LDV + YSRT.ToString();
			}
		}

		public virtual double ZDL
		{
			get
			{
				return 0.0;
			}
		}

		public override IEnumerable<TKG> QGL
		{
			get
			{
				yield break;
			}
		}

		protected override double EGL
		{
			get
			{
				return QTGT.HSRT;
			}
		}

		public override double UGL
		{
			get
			{
				return TWO;
			}
		}

		public override double RGL
		{
			get
			{
				return TWO;
			}
		}
	}
}
