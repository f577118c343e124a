/*
 * Keeps a snapshot of a cylindrical gear specification, copied from an EYM source at construction.
 * Module, helix angle, tooth count, internal/external type and the option flag are fixed. Only the
 * normal pressure angle and the tooth thickness can change, and each change raises AU. AYTT
 * switches the same object to read-only and returns it. After that, JBO ignores assignments and
 * both properties are reported as read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX;

[Description("Cylindrical Gear Specification")]
public sealed class FZD : DynamicReportableProperty, EYM, OEV
{
	private bool readOnly;

	private double normalPressureAngle;

	private DTM toothThickness;

	private readonly string name;

	private readonly double normalModule;

	private readonly double helixAngle;

	private readonly double numberOfTeeth;

	private readonly InternalExternalType internalExternalType;

	private readonly bool gearOption;

	[SFL("Name")]
	public string Name
	{
		get
		{
			return name;
		}
	}

	[SFL("Normal Module", "m<sub>nv</sub>", MeasurementType.Length)]
	public double UBO
	{
		get
		{
			return normalModule;
		}
	}

	[SFL("Helix Angle", MeasurementType.Angle)]
	public double MBO
	{
		get
		{
			return helixAngle;
		}
	}

	[SFL("Normal Pressure Angle", "&alpha;<sub>nv</sub>", MeasurementType.Angle)]
	public double JBO
	{
		get
		{
			return normalPressureAngle;
		}
		set
		{
			// While read-only, an assignment is dropped silently and raises no event.
			if (!readOnly)
			{
				normalPressureAngle = value;
				this.MSW();
			}
		}
	}

	[SFL("Number of Teeth (Unsigned)", "z", MeasurementType.Number)]
	public double RBO
	{
		get
		{
			return numberOfTeeth;
		}
	}

	public InternalExternalType QBO
	{
		get
		{
			return internalExternalType;
		}
	}

	public bool EBO
	{
		get
		{
			return gearOption;
		}
	}

	[ExpandableProperty("Tooth Thickness Specification", Promotable = true)]
	[Browsable(false)]
	public DTM AEJT
	{
		get
		{
			return toothThickness;
		}
		private set
		{
			SSO.P(value, ref toothThickness, this.OnToothThicknessChanged);
		}
	}

	public event EventHandler AU;

	/// <summary>
	/// Values are copied rather than the source being kept. The pressure angle is written straight
	/// to its field, but the thickness goes through the private setter so it passes through SSO.P
	/// with OnToothThicknessChanged.
	/// </summary>
	private FZD(EYM source, DTM thickness, string gearName)
	{
		Trace.Assert(thickness != null);
		this.name = gearName;
		normalPressureAngle = source.JBO;
		normalModule = source.UBO;
		helixAngle = source.MBO;
		numberOfTeeth = source.RBO;
		internalExternalType = source.QBO;
		gearOption = source.EBO;
		AEJT = thickness;
	}

	public static FZD EGO<P>(P a, DTM TT) where P : EYM, OEV
	{
		return new FZD(a, TT, a.Name);
	}

	/// <summary>
	/// Hides the base MSW. The null-conditional call lets this run while AU has no subscribers, as
	/// during construction.
	/// </summary>
	protected new void MSW()
	{
		this.AU?.Invoke(this, new EventArgs());
	}

	public FZD AYTT()
	{
		readOnly = true;
		return this;
	}

	protected override IEnumerable<Expression<GXL>> readOnlyProperties => VUV.AT<Expression<GXL>>(base.readOnlyProperties, readOnly, new Expression<GXL>[] { () => JBO, () => AEJT });

	private void OnToothThicknessChanged(object sender, EventArgs e)
	{
		this.MSW();
	}
}
