/*
 * Reports the real gear's view of a mesh from a UZD: the contact ratio and the active tip and root
 * diameters. TT is the simulation type, GT the other gear's name and DT the mesh name.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX;

[System.ComponentModel.Description("Cylindrical Manufactured Real Gear in Mesh")]
public sealed class XZD(UZD P, SimulationTypes TT, string GT, string DT) : HDV
{
	[SFL("Transverse Contact Ratio", "&epsilon;<sub>&alpha;</sub>", MeasurementType.Unitless)]
	public double FYGT
	{
		get
		{
			return P.DT;
		}
	}

	[SFL("Active Tip Diameter", MeasurementType.Length)]
	public double IDQT
	{
		get
		{
			return P.UT;
		}
	}

	[SFL("Active Root Diameter", MeasurementType.Length)]
	public double PMUT
	{
		get
		{
			return P.MT;
		}
	}

	public UZD EPGT
	{
		get
		{
			return P.ET;
		}
	}

	[SFL("Name")]
	public override string Name
	{
		get
		{
			return DT;
		}
	}

	/// <summary>
	/// Returns the other gear's name as passed in by IZD, not this gear's name.
	/// </summary>
	public string PDQT
	{
		get
		{
			return GT;
		}
	}

	public SimulationTypes NDQT
	{
		get
		{
			return TT;
		}
	}

	public QZD ODQT
	{
		get
		{
			return P.JT;
		}
	}

	public UZD VDQT
	{
		get
		{
			return P;
		}
	}
}
