/*
 * Holds the tooth geometry of a gear re-expressed for thickness work: tooth count, hand,
 * internal/external type, normal pressure angle, normal module, helix angle and normal thickness.
 * Each value sits in its own field behind a MappedProperty-tagged property. The copying
 * constructor takes every value except thickness from an existing EquivalentSpurMeshComponent, so
 * one tooth form can be paired with a new thickness.
 */
using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
	public class EquivalentBevelMeshComponent : EquivalentSpurMeshComponent, ITypedComponent<EquivalentBevelMeshComponent>, IComponentGeometry
	{
		private double unsignedNumberOfTeeth;
		private bool isLeftHanded;
		private InternalExternalType internalExternalType;
		private double normalPressureAngle;
		private double normalModule;
		private double helixAngle;
		private double normalThickness;

		/// <summary>
		/// Leaves every field at its default: zero numbers, false hand and the default enum value.
		/// </summary>
		public EquivalentBevelMeshComponent()
		{
		}

		/// <summary>
		/// Copies geometry from gear one property at a time; thickness comes from the argument, not
		/// from gear.
		/// </summary>
		public EquivalentBevelMeshComponent(EquivalentSpurMeshComponent gear, double thickness)
		{
			HelixAngle = gear.HelixAngle;
			InternalExternalType = gear.InternalExternalType;
			IsLeftHanded = gear.IsLeftHanded;
			NormalModule = gear.NormalModule;
			NormalPressureAngle = gear.NormalPressureAngle;
			UnsignedNumberOfTeeth = gear.UnsignedNumberOfTeeth;
			NormalThickness = thickness;
		}

		[MappedProperty("UnsignedNumberOfTeeth")]
		public double UnsignedNumberOfTeeth
		{
			get { return unsignedNumberOfTeeth; }
			set { unsignedNumberOfTeeth = value; }
		}

		[MappedProperty("IsLeftHanded")]
		public bool IsLeftHanded
		{
			get { return isLeftHanded; }
			set { isLeftHanded = value; }
		}

		[MappedProperty("InternalExternalType")]
		public InternalExternalType InternalExternalType
		{
			get { return internalExternalType; }
			set { internalExternalType = value; }
		}

		[MappedProperty("NormalPressureAngle")]
		public double NormalPressureAngle
		{
			get { return normalPressureAngle; }
			set { normalPressureAngle = value; }
		}

		[MappedProperty("NormalModule")]
		public double NormalModule
		{
			get { return normalModule; }
			set { normalModule = value; }
		}

		[MappedProperty("HelixAngle")]
		public double HelixAngle
		{
			get { return helixAngle; }
			set { helixAngle = value; }
		}

		[MappedProperty("NormalThickness")]
		public double NormalThickness
		{
			get { return normalThickness; }
			set { normalThickness = value; }
		}
	}
}
