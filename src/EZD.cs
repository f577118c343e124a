/*
 * Holds the tip and root clearance factors, unitless values persisted under the keys in their BJV
 * attributes.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX;

[Description("Manufacturing Operation Constraints")]
public sealed class EZD : ODL<EZD>, QUL
{
	public const string ITT = "Tool Clearances";

	private double tipClearanceFactor;

	private double rootClearanceFactor;

	[BJV("GearTipClearanceFactor")]
	[SFL("Gear Tip Clearance Factor", MeasurementType.Unitless)]
	public double FDQT
	{
		get
		{
			return tipClearanceFactor;
		}
		set
		{
			tipClearanceFactor = value;
		}
	}

	[BJV("GearRootClearanceFactor")]
	[SFL("Gear Root Clearance Factor", MeasurementType.Unitless)]
	public double XDQT
	{
		get
		{
			return rootClearanceFactor;
		}
		set
		{
			rootClearanceFactor = value;
		}
	}

	/// <summary>
	/// The tip factor starts at 0.05, and the root factor is 0 when P is true and 0.05 otherwise.
	/// The parameterless constructor leaves both at zero.
	/// </summary>
	public EZD(bool P)
	{
		FDQT = 0.05;
		XDQT = (P ? 0.0 : 0.05);
	}

	[Obsolete("De-persistence only")]
	public EZD()
	{
	}
}
