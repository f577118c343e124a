/*
 * Presents one virtual gear of a mesh for reporting, together with its ISO and AGMA bending
 * inputs. The constructor builds three things: a UZD from the two real gears wrapped in JZD, an
 * MZD pairing that geometry with CZD wrappers of both virtual gears, and an XZD reporting the real
 * mesh as seen from the first real gear. Each rating property first takes a load direction angle
 * from MZD.RT, then passes it to the matching method of the virtual gear.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX;

[Description("Cylindrical Manufactured Virtual Gear in Mesh")]
public sealed class IZD : HDV
{
	private readonly MZD meshGeometry;

	private readonly string name;

	private readonly GZD virtualGear;

	private readonly XZD realMesh;

	[ExpandableProperty("Virtual Gear")]
	public GZD LDQT
	{
		get
		{
			return this.virtualGear;
		}
	}

	/// <summary>
	/// For example, designs A and B with gears a and b give "A (a) to B (b)".
	/// </summary>
	private static string MeshName(RSD gear, RSD otherGear)
	{
		return gear.JUQT.Name + " (" + gear.Name + ") to " + otherGear.JUQT.Name + " (" + otherGear.Name + ")";
	}

	public XZD VDQT
	{
		get
		{
			return this.realMesh;
		}
	}

	[SFL("Load Direction Angle (for ISO Rating)", MeasurementType.Angle)]
	public double YDQT
	{
		get
		{
			// MethodA supplies the AGMA angle used by BDQT, so when the global rating method is
			// MethodA the ISO angle falls back to MethodC.
			if (PLG.LYY.MJUT == CylindricalGearRatingMethods.MethodA)
			{
				return ZDQT.RT(CylindricalGearRatingMethods.MethodC);
			}
			return ZDQT.RT(PLG.LYY.MJUT);
		}
	}

	[SFL("Bending Moment Arm (for ISO Rating)", MeasurementType.Length)]
	public double MGQT
	{
		get
		{
			return LDQT.MGQT(YDQT);
		}
	}

	[SFL("Form Factor (for ISO Rating)", MeasurementType.Unitless)]
	public double QGQT
	{
		get
		{
			return LDQT.QGQT(YDQT);
		}
	}

	[SFL("Stress Correction Factor (for ISO Rating)", MeasurementType.Unitless)]
	public double RGQT
	{
		get
		{
			return LDQT.RGQT(YDQT);
		}
	}

	[SFL("Load Direction (for AGMA Rating)", MeasurementType.Angle)]
	public double BDQT
	{
		get
		{
			return ZDQT.RT(CylindricalGearRatingMethods.MethodA);
		}
	}

	[SFL("Tooth Root Chord (for AGMA Rating)", MeasurementType.Length)]
	public double AGQT
	{
		get
		{
			return LDQT.AGQT(BDQT);
		}
	}

	[SFL("Bending Moment Arm (for AGMA Rating)", MeasurementType.Length)]
	public double XGQT
	{
		get
		{
			return LDQT.XGQT(BDQT);
		}
	}

	protected override IEnumerable<Expression<GXL>> invalidReportableProperties
	{
		get
		{
			foreach (Expression<GXL> invalidReportableProperty in base.invalidReportableProperties)
			{
				yield return invalidReportableProperty;
			}

			// When the virtual gear's MFW.AGY is set, the AGMA root chord and moment arm are
			// reported as invalid.
			if (LDQT.JUQT.MFW.AGY)
			{
				yield return () => AGQT;
				yield return () => XGQT;
			}
		}
	}

	[SFL("Name")]
	public override string Name
	{
		get
		{
			return name;
		}
	}

	public SimulationTypes NDQT
	{
		get
		{
			return LDQT.NDQT;
		}
	}

	public MZD ZDQT
	{
		get
		{
			return this.meshGeometry;
		}
	}

	public IZD(GZD P, GZD TT, QYU GT, RSD DT, RSD UT)
	{
		// The two virtual gears must be distinct objects, and both of their designs must belong to
		// mesh GT.
		Trace.Assert(!ReferenceEquals(P.RIV, TT.RIV), "Same gear provided twice");
		Trace.Assert(GT.NTGT.Contains(P.JUQT.BNL), "Gear not in mesh");
		Trace.Assert(GT.NTGT.Contains(TT.JUQT.BNL), "Other gear not in mesh");
		virtualGear = P;
		UZD realMeshGeometry = new UZD(GT, new JZD(DT), new JZD(UT));
		meshGeometry = new MZD(GT, realMeshGeometry, new CZD(P), new CZD(TT));
		string otherGearName = UT.JUQT.Name;
		realMesh = new XZD(realMeshGeometry, DT.NDQT, otherGearName, MeshName(DT, UT));
		this.name = MeshName(P, TT);
	}
}
