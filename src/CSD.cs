/*
 * Holds a cylindrical gear's geometry as values copied once at construction: module, pressure
 * angle, thickness, tooth count, diameters, face width, hand and helix angle. Three constructors
 * chain through the KGM copy. EGO, XQQT and AQQT produce variants for a cutter, a new face width
 * or a gear's GNFT values. IQQT exposes a limit diameter that only the DZU and explicit-limit
 * constructors set. Derived values such as the reference diameter and the generating factor are
 * computed through CGM on each read.
 */
using System;
using System.ComponentModel;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
namespace CALLEMEX
{
	[Description("Cylindrical Cutter Simulatable Gear")]
	public sealed class CSD : KGM, JYM, EYM, OEV
	{
		private readonly double limitDiameter;

		private readonly double rootFormDiameter;

		private readonly double tipFormDiameter;

		private readonly InternalExternalType internalExternal;

		private readonly string name;

		private double normalModule;

		private double normalPressureAngle;

		private double normalThickness;

		private double numberOfTeeth;

		private double outsideDiameter;

		private readonly double tipDiameter;

		private double faceWidth;

		private readonly bool leftHanded;

		private double rootDiameter;

		private double helixAngle;

		/// <summary>
		/// Chains to the KGM copy, then takes the name and tip diameter. The limit starts at LOV if
		/// JTGT has entries, else QWO, and each entry lowers it to min(SLFT(entry), current). For
		/// example, LOV 100 with entries giving 98 and 101 ends at 98.
		/// </summary>
		internal CSD(DZU gear)
			: this((KGM)gear)
		{
			name = gear.Name;
			PQQT = gear.HWO;
			if (global::System.Linq.Enumerable.Any(gear.JTGT))
			{
				limitDiameter = gear.LOV;
			}
			else
			{
				limitDiameter = gear.QWO;
			}
			foreach (QYU entry in gear.JTGT)
			{
				limitDiameter = Math.Min(gear.SLFT(entry), IQQT);
			}
		}

		/// <summary>
		/// Copies geometry from any KGM; name, PQQT and limitDiameter are set only by the other
		/// constructors.
		/// </summary>
		internal CSD(KGM gear)
		{
			MBO = gear.MBO;
			internalExternal = gear.QBO;
			UBO = gear.UBO;
			RBO = gear.RBO;
			leftHanded = gear.EBO;
			tipDiameter = gear.HWO;
			JRV = gear.JRV;
			rootFormDiameter = gear.QWO;
			tipFormDiameter = gear.LOV;
			JBO = gear.JBO;
			XNV = gear.XNV;
			TWO = gear.TWO;
		}

		public CSD(KGM gear, double limitDiameter)
			: this(gear)
		{
			this.limitDiameter = limitDiameter;
		}

		/// <summary>
		/// Builds from the gear, then replaces module, helix angle, pressure angle and thickness
		/// with the cutter's values.
		/// </summary>
		public static CSD EGO(DZU gear, ZZU cutter)
		{
			return new CSD(gear)
			{
				UBO = cutter.UBO,
				MBO = cutter.MBO,
				JBO = cutter.JBO,
				XNV = cutter.XNV
			};
		}

		/// <summary>
		/// Copies through the KGM constructor with JRV replaced, so the copy does not carry this
		/// instance's name, PQQT or limit diameter.
		/// </summary>
		public CSD XQQT(double faceWidth)
		{
			return new CSD(this)
			{
				JRV = faceWidth
			};
		}

		/// <summary>
		/// Mutates this instance in place. It zeroes the helix, sets the tooth count to the
		/// absolute YZU.GT value and takes PQQT and TWO from the gear's GNFT, then returns this.
		/// </summary>
		public CSD AQQT(DZU gear)
		{
			MBO = 0.0;
			RBO = Math.Abs(YZU.GT(gear));
			PQQT = gear.GNFT.AG;
			TWO = gear.GNFT.IG;
			return this;
		}

		public double IQQT
		{
			get
			{
				return limitDiameter;
			}
		}

		[SFL("Root Form Diameter", "d<sub>Ff</sub>", MeasurementType.Length, new UVL[] { })]
		public double QWO
		{
			get
			{
				return rootFormDiameter;
			}
		}

		[SFL("Tip Form Diameter", "d<sub>Fa</sub>", MeasurementType.Length, new UVL[] { })]
		public double LOV
		{
			get
			{
				return tipFormDiameter;
			}
		}

		[SFL("Generating Addendum Modification Factor", "x<sub>nv</sub>", MeasurementType.Dimensionless, new UVL[] { })]
		public double FHTT
		{
			get
			{
				// Derived on each read from the stored thickness XNV through CGM.VT.
				return CGM.VT(this, XNV);
			}
		}

		[SFL("Internal / External", new UVL[] { })]
		public InternalExternalType QBO
		{
			get
			{
				return internalExternal;
			}
		}

		[SFL("Name", new UVL[] { })]
		public string Name
		{
			get
			{
				return name;
			}
		}

		[SFL("Normal Module", "m<sub>nv</sub>", MeasurementType.Length, new UVL[] { })]
		public double UBO
		{
			get
			{
				return normalModule;
			}
			private set
			{
				normalModule = value;
			}
		}

		[SFL("Normal Pressure Angle", "&alpha;<sub>nv</sub>", MeasurementType.Angle, new UVL[] { })]
		public double JBO
		{
			get
			{
				return normalPressureAngle;
			}
			private set
			{
				normalPressureAngle = value;
			}
		}

		[SFL("Normal Thickness", "s<sub>nv</sub>", MeasurementType.Length, new UVL[] { })]
		public double XNV
		{
			get
			{
				return normalThickness;
			}
			private set
			{
				normalThickness = value;
			}
		}

		[SFL("Number of Teeth (Unsigned)", "z", MeasurementType.Quantity, new UVL[] { })]
		public double RBO
		{
			get
			{
				return numberOfTeeth;
			}
			private set
			{
				numberOfTeeth = value;
			}
		}

		public double PQQT
		{
			get
			{
				return outsideDiameter;
			}
			private set
			{
				outsideDiameter = value;
			}
		}

		[SFL("Tip Diameter", "d<sub>a</sub>", MeasurementType.Length, new UVL[] { })]
		public double HWO
		{
			get
			{
				return tipDiameter;
			}
		}

		[SFL("Face Width", "b", MeasurementType.Length, new UVL[] { })]
		public double JRV
		{
			get
			{
				return faceWidth;
			}
			private set
			{
				faceWidth = value;
			}
		}

		[SFL("Is Left Handed?", new UVL[] { })]
		public bool EBO
		{
			get
			{
				return leftHanded;
			}
		}

		[SFL("Root Diameter", MeasurementType.Length, new UVL[] { })]
		public double TWO
		{
			get
			{
				return rootDiameter;
			}
			private set
			{
				rootDiameter = value;
			}
		}

		[SFL("Helix Angle", MeasurementType.Angle, new UVL[] { })]
		public double MBO
		{
			get
			{
				return helixAngle;
			}
			private set
			{
				helixAngle = value;
			}
		}

		[SFL("Reference Diameter", "d", MeasurementType.Length, new UVL[] { })]
		public double YDL
		{
			get
			{
				return CGM.RT(this);
			}
		}

		/// <summary>
		/// A profile position given as a diameter, in the measurement of the given type.
		/// </summary>
		public double ConvertMeasurement(double diameter, Gears.GearDesigns.Cylindrical.CylindricalGearProfileMeasurementType type)
		{
			// Converts the diameter with CGM.ED first, then passes it to CGM.AD with the requested
			// measurement type.
			return CGM.AD(this, CGM.ED(this, diameter), type);
		}
	}
}
