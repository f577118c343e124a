/*
 * Extension methods for gear tooth geometry. GetEquivalentBevelMeshComponent re-expresses a gear
 * at another pressure angle while keeping its base geometry, then recomputes normal thickness from
 * the base-circle half angle. GetToothThicknessDefinition and EquivalentComponent both rely on it.
 * The remaining methods derive virtual tooth counts and diameters, roll length and chordal radii,
 * and list the roughing and finishing methods allowed for external and internal gears.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Utility.Property;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Materials;

namespace CALLEMEX
{
	public static class ThicknessHelper
	{
		public static EquivalentBevelMeshComponent GetEquivalentBevelMeshComponent(this EquivalentSpurMeshComponent gear, double thickness, double pressureAngle)
		{
			// Module and helix angle are scaled by cos(old αn)/cos(new αn), so mn·cos αn (base
			// pitch) and sin β·cos αn (sine of base helix) stay fixed; e.g. mn 2 at 20°
			// re-expressed at 25° gives 2·0.9397/0.9063 ≈ 2.074.
			EquivalentBevelMeshComponent equivalent = new EquivalentBevelMeshComponent(gear, thickness){
								UnsignedNumberOfTeeth = gear.UnsignedNumberOfTeeth,
								InternalExternalType = gear.InternalExternalType,
								NormalModule = gear.NormalModule * Math.Cos(gear.NormalPressureAngle) / Math.Cos(pressureAngle),
								NormalPressureAngle = pressureAngle,
								HelixAngle = Math.Asin(Math.Sin(gear.HelixAngle) * Math.Cos(gear.NormalPressureAngle) / Math.Cos(pressureAngle))};
			// BaseThicknessHalfAngle uses the original gear and thickness; subtracting the
			// involute of the new transverse pressure angle, signed by InternalExternalSign,
			// carries that half angle from the base circle to the new reference circle.
			double halfAngle = GearCalculations.BaseThicknessHalfAngle(gear, thickness) - GearCalculations.InternalExternalSign(equivalent) * MathUtility.MathFunctions.Involute(GearCalculations.TransversePressureAngle((EquivalentSpurMeshComponent)equivalent));
			// Arc thickness is diameter times half angle (radius times full angle); Abs keeps it
			// non-negative whatever sign ReferenceDiameter carries.
			double transverseThickness = Math.Abs(GearCalculations.ReferenceDiameter((EquivalentSpurMeshComponent)equivalent)) * halfAngle;
			// Transverse thickness becomes normal thickness through cos β of the new helix angle.
			equivalent.NormalThickness = transverseThickness * Math.Cos(equivalent.HelixAngle);
			return equivalent;
		}

		public static ToothThicknessDefinition GetToothThicknessDefinition(this ToothThicknessDefinition definition, double pressureAngle)
		{
			// The result copies definition into a new properties object and overwrites only
			// module, pressure angle, helix angle and thickness with the re-expressed values.
			EquivalentBevelMeshComponent el = GetEquivalentBevelMeshComponent((EquivalentSpurMeshComponent)definition, definition.NormalThickness, pressureAngle);
			ToothThicknessDefinitionProperties properties = new ToothThicknessDefinitionProperties(definition){
								NormalModule = el.NormalModule,
								NormalPressureAngle = el.NormalPressureAngle,
								HelixAngle = el.HelixAngle,
								NormalThickness = el.NormalThickness};
			return properties;
		}

		public static EquivalentBevelMeshComponent EquivalentComponent(this EquivalentSpurMeshComponent gear, double thickness, double pressureAngle)
		{
			// Within 1e-9 rad of the current pressure angle no conversion is needed, so the gear
			// is copied as it is with the given thickness.
			if (MathUtility.MathFunctions.AreEqual(gear.NormalPressureAngle, pressureAngle, 1E-09))
				return new EquivalentBevelMeshComponent(gear, thickness);
			return GetEquivalentBevelMeshComponent(gear, thickness, pressureAngle);
		}

		public static double VirtualNumberOfTeeth(this EquivalentSpurMeshComponent gear)
		{
			// Virtual tooth count is z / (cos²βb · cos β); a spur gear with 20 teeth gives 20.
			double cosine = Math.Cos(GearCalculations.BaseHelixAngle(gear));
			double cosineSquared = cosine * cosine;
			return GearCalculations.NumberOfTeeth(gear) / (cosineSquared * Math.Cos(gear.HelixAngle));
		}
		
		public static double VirtualBaseDiameter(this EquivalentSpurMeshComponent gear)
		{
			// Uses the normal pressure angle because the virtual gear lies in the normal plane.
			return VirtualReferenceDiameter(gear) * Math.Cos(gear.NormalPressureAngle);
		}
		
		public static double VirtualReferenceDiameter(this EquivalentSpurMeshComponent gear)
		{
			return gear.NormalModule * VirtualNumberOfTeeth(gear);
		}

		public static bool IsSpur(this EquivalentSpurMeshComponent gear)
		{
			// Helix angles within 1e-8 rad of zero count as spur.
			return MathUtility.MathFunctions.AreClose(gear.HelixAngle, 0.0, 1E-08);
		}
		
		public static IEnumerable<CylindricalMftRoughingMethods> RoughingMethods(this EquivalentSpurMeshComponent gear)
		{
			// Hobbing is offered only for external gears; shaping is offered for both.
			if (!GearCalculations.IsInternal(gear))
				yield return CylindricalMftRoughingMethods.Hobbing;
			yield return CylindricalMftRoughingMethods.Shaping;
		}

		public static IEnumerable<CylindricalMftFinishingMethods> FinishingMethods(this EquivalentSpurMeshComponent gear)
		{
			// Internal gears get only Shaping, FormWheelGrinding and None.
			if (!GearCalculations.IsInternal(gear))
			{
				yield return CylindricalMftFinishingMethods.Hobbing;
				yield return CylindricalMftFinishingMethods.WormGrinding;
				yield return CylindricalMftFinishingMethods.Shaving;
				yield return CylindricalMftFinishingMethods.PlungeShaving;
			}
			yield return CylindricalMftFinishingMethods.Shaping;
			yield return CylindricalMftFinishingMethods.FormWheelGrinding;
			yield return CylindricalMftFinishingMethods.None;
		}

		public static double LimitingAngle(this EquivalentSpurMeshComponent gear, CylindricalGearRatingMethods ratingMethod, bool useDefault)
		{
			// Returns Pi/6 (30°) only for an internal gear under one of these three standards with
			// useDefault false; every other case returns Pi/3 (60°).
			if ((ratingMethod != CylindricalGearRatingMethods.DIN39901987 && ratingMethod != CylindricalGearRatingMethods.ISO63362006 &&
			     ratingMethod != CylindricalGearRatingMethods.ISO63361996) || useDefault)
				return (MathUtility.MathFunctions.Pi / 3.0);
			if (GearCalculations.IsInternal(gear))
				return (MathUtility.MathFunctions.Pi / 6.0);
			
			return (MathUtility.MathFunctions.Pi / 3.0);
		}

		public static double RollLengthAtDiameter(this EquivalentSpurMeshComponent gear, double diameter)
		{
			// Roll length is sqrt(d² − db²) / cos(base lead angle); a diameter below the base
			// diameter yields NaN from Math.Sqrt.
			double rollLength = Math.Sqrt(CALLEMEX.MathUtility.MathFunctions.Square(diameter) - CALLEMEX.MathUtility.MathFunctions.Square(GearCalculations.BaseDiameter(gear))) / Math.Cos(GearCalculations.BaseLeadAngle(gear));
			return rollLength;
		}

		public static double ChordalThicknessRadius(this EquivalentSpurMeshComponent gear, double diameter, double otherDiameter)
		{
			// otherDiameter is given the gear's internal/external sign before it is used as the
			// measuring diameter.
			double signedDiameter = GearCalculations.InternalExternalSign(gear) * Math.Abs(otherDiameter);
			double chord = GearCalculations.ChordAtDiameter(gear, signedDiameter, diameter);
			// The radius comes from half the chord divided by the cosine of the angle at the
			// signed diameter, offset by the signed thickness half angle.
			double radius = chord / (2.0 * Math.Cos(GearCalculations.AngleAtRadius(gear, signedDiameter) - GearCalculations.InternalExternalSign(gear) * GearCalculations.ThicknessHalfAngleAtDiameter(gear, signedDiameter, diameter)));
			return radius;
		}
		
		public static double LimitedRadius(this EquivalentSpurMeshComponent gear, double firstDiameter, double secondDiameter, double limitDiameter)
		{
			// E.g. first 100, second 104 on an external gear: 50 − 2 = 48; a limit of 98 gives 49
			// > 48, so the result is 49 + 2/4 = 49.5, halfway between the two radii. The internal
			// case tests the opposite inequality.
			double radius = (firstDiameter / 2.0 - (secondDiameter - firstDiameter) / 2.0) * GearCalculations.InternalExternalSign(gear);
			if (!GearCalculations.IsInternal(gear) && limitDiameter / 2.0 > radius)
				return limitDiameter / 2.0 + (firstDiameter - limitDiameter) / 4.0;
			if (GearCalculations.IsInternal(gear) && limitDiameter / 2.0 < radius)
				return limitDiameter / 2.0 - (firstDiameter + limitDiameter) / 4.0;
			return radius;
		}

		public static string ToXString(this ThicknessType type) => type.ZT();

		// The name a thickness type's measurement is saved under, e.g. "NormalThicknessMaximumMetal".
		public static string GetXMLPropertyName(this ThicknessType type, ToleranceMeasurement measurement) => JMV.XmlName(type) + JMV.XmlName(measurement);
	}
}
