/*
 * Holds the settings of one manufacturing machine as persisted fields, each exposed through a
 * property whose setter stores the value and then calls OnChanged. Angles default to degrees
 * converted to radians. invalidReportableProperties extends the base class's list with extra
 * properties, depending on the machine type and the QPMT flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Bevel;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using SEG = CALLEMEX.Gears;

namespace CALLEMEX
{
	[Description( "Manufacturing Machine" )]
	public sealed class DDD : WGW
	{
		/// <summary>
		/// Leaves every field at its initializer default; fields without an initializer, such as
		/// IXD and YXD, stay zero.
		/// </summary>
		[Obsolete( "This constructor should be called by NamedDatabase.Create only." )]
		public DDD() { }

		/// <summary>
		/// Copies the specified DDD
		/// </summary>
		/// <param name="P"></param>
		public DDD( DDD P )
			: base( P )
		{
		}

		/// <summary>
		/// Each read goes through the shared HED.Instance at the time of the call.
		/// </summary>
		public static DDD EPMT { get { return HED.Instance.EPMT; } }

		[BJV( "MachineType" )]
		MachineTypes IXD;
		[SFL( "Machine Type" )]
		public MachineTypes JPMT
		{
			get { return this.IXD; }
			// Every setter in this class follows the same order: store first, then call OnChanged,
			// so the change is raised after the field already holds the new value. No setter
			// checks its range.
			set
			{
				this.IXD = value;
				this.OnChanged();
			}
		}

		[BJV( "CanWorkForFormat" )]
		bool PXD = true;
		[SFL( "Can Work For Formate?" )]
		public bool QPMT
		{
			get { return this.PXD; }
			set
			{
				this.PXD = value;
				this.OnChanged();
			}
		}

		[BJV( "CanWorkForGenerating" )]
		bool NXD = true;
		[SFL( "Can Work For Generating?" )]
		public bool RPMT
		{
			get { return this.NXD; }
			set
			{
				this.NXD = value;
				this.OnChanged();
			}
		}
		[BJV( "CanWorkForTilt" )]
		bool OXD = true;
		[SFL( "Can Work For Tilt?" )]
		public bool KPMT
		{
			get { return this.OXD; }
			set
			{
				this.OXD = value;
				this.OnChanged();
			}
		}
		[BJV( "WheelFormatMachineType" )]
		WheelFormatMachineTypes LXD = WheelFormatMachineTypes.Unknown;
		[SFL( "Wheel Formate Machine Type" )]
		public WheelFormatMachineTypes CPMT
		{
			get { return this.LXD; }
			set
			{
				this.LXD = value;
				this.OnChanged();
			}
		}
		[BJV( "CanWorkForRollerModification" )]
		bool VXD = true;
		[SFL( "Can Work For Roller Modification?" )]
		public bool FPMT
		{
			get { return this.VXD; }
			set
			{
				this.VXD = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// Stored in radians: the 30 degree default becomes about 0.5236.
		/// </summary>
		[BJV( "Imax" )]
		double WXD = UnitConversions.ToRadians( 30.0 );
		[SFL( "Maximum Tilt Angle", MeasurementType.Angle )]
		public double MaxTiltAngle
		{
			get { return this.WXD; }
			set
			{
				this.WXD = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// No initializer, so a new machine starts with a tilt distance of zero.
		/// </summary>
		[BJV( "U0" )]
		double YXD;
		[SFL( "Tilt Distance", MeasurementType.Length )]
		public double TiltDistance
		{
			get { return this.YXD; }
			set
			{
				this.YXD = value;
				this.OnChanged();
			}
		}
		[BJV( "EccentricDistance" )]
		double BXD = 0.22225;
		[SFL( "Eccentric Distance", MeasurementType.Length )]
		public double IPMT
		{
			get { return this.BXD; }
			set
			{
				this.BXD = value;
				this.OnChanged();
			}
		}
		/// <summary>
		/// Stored in radians: the 15 degree default becomes about 0.2618.
		/// </summary>
		[BJV( "TiltBodyAngle" )]
		double ZXD = UnitConversions.ToRadians( 15 );
		[SFL( "Tilt Body Angle", MeasurementType.Angle )]
		public double PPMT
		{
			get { return this.ZXD; }
			set
			{
				this.ZXD = value;
				this.OnChanged();
			}
		}
		/// <summary>
		/// Yields the base entries first, then five extra ones for PhoenixStyle machines. When the
		/// machine is PhoenixStyle and QPMT is false, CPMT is yielded twice, once by each check.
		/// </summary>
		protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach( System.Linq.Expressions.Expression<GXL> property in base.invalidReportableProperties )
					yield return property;
				if( this.JPMT == MachineTypes.PhoenixStyle )
				{
					yield return () => this.PPMT;
					yield return () => this.IPMT;
					yield return () => this.TiltDistance;
					yield return () => this.MaxTiltAngle;
					yield return () => this.CPMT;
				}
				if( this.QPMT == false )
					yield return () => this.CPMT;
			}
		}
	}
}
