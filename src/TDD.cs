using System;
using System.Linq;
using System.ComponentModel;
using SEG = CALLEMEX.Gears;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
	[Description( "Flank Measurement Border" )]
	public sealed class TDD :
		HDV,
		QUL
	{
		/// <summary>
		/// The quoted key names differ from the property names ("Off" against "At"). Renaming
		/// either side can break values that were stored under the old key.
		/// </summary>
		[BJV( "MeasurementBorderPercentOfFaceWidthOffHeel" )]
		double percentOfFaceWidthOffHeel;
		[BJV( "MeasurementBorderPercentOfFaceWidthOffToe" )]
		double percentOfFaceWidthOffToe;
		[BJV( "MeasurementBorderPercentOfWorkingDepthOffTip" )]
		double percentOfWorkingDepthOffTip;
		[BJV( "MeasurementBorderPercentOfWorkingDepthOffRoot" )]
		double percentOfWorkingDepthOffRoot;

		public TDD()
		{
		}

		/// <summary>
		/// Copies the specified measurement border.
		/// </summary>
		/// <param name="P"></param>
		public TDD( TDD P )
		{
			// Call property setter to invoke the event.
			PercentOfFaceWidthAtHeel = P.PercentOfFaceWidthAtHeel;
			// Each assignment goes through validation and raises the change event, so copying
			// fires it four times. Handlers attached after construction never see these events.
			PercentOfFaceWidthAtToe = P.PercentOfFaceWidthAtToe;
			PercentOfWorkingDepthAtRoot = P.PercentOfWorkingDepthAtRoot;
			PercentOfWorkingDepthAtTip = P.PercentOfWorkingDepthAtTip;
		}

		/// <summary>
		/// This event is raised whenever one of the values that affect the outcome of a flank measurement
		/// calculation is changed.
		/// </summary>
		public event Action MeasurementBorderChanged;

		/// <summary>
		/// Gets or sets the percent of face width off the heel edge of the tooth surface in which points for a flank measurement may not be calculated.
		/// This range is measured from the heel edge and is perpendicular to the face edge and contained on the tooth surface.
		/// </summary>
		/// <value>The percent of face width off the heel edge of the tooth surface for a point to be included in a flank measurement
		/// calculation.</value>
		[SFL( "Percent of Face Width at Heel", MeasurementType.Dimensionless )]
		public double PercentOfFaceWidthAtHeel
		{
			get
			{
				return percentOfFaceWidthOffHeel;
			}
			set
			{
				// Validation runs before the field is written, so a rejected value throws and
				// leaves the old value and raises no event.
				ValidateMeasurementBorder( value, "percent of face width off heel" );
				percentOfFaceWidthOffHeel = value;
				// The event fires on every assignment, even when the new value equals the old one.
				OnMeasurementBorderChanged();
			}
		}
		/// <summary>
		/// Gets or sets the percent of face width off the toe edge of the tooth surface in which points is a flank measurement may not be calculated.
		/// This range is measured from the toe edge and is perpendicular to the face edge and contained on the tooth surface.
		/// </summary>
		/// <value>The percent of face width off the toe edge of the tooth surface for a point to be included in a flank measurement
		/// calculation.</value>
		[SFL( "Percent of Face Width at Toe", MeasurementType.Dimensionless )]
		public double PercentOfFaceWidthAtToe
		{
			get
			{
				return percentOfFaceWidthOffToe;
			}
			set
			{
				ValidateMeasurementBorder( value, "percent of face width off toe" );
				percentOfFaceWidthOffToe = value;
				OnMeasurementBorderChanged();
			}
		}
		/// <summary>
		/// Gets or sets the percent of working depth off the tip of the tooth surface in which points for a flank measurement may not be calculated.
		/// </summary>
		/// <value>The percent of working depth off the tip for a flank measurement.</value>
		[SFL( "Percent of Working Depth at Tip", MeasurementType.Dimensionless )]
		public double PercentOfWorkingDepthAtTip
		{
			get
			{
				return percentOfWorkingDepthOffTip;
			}
			set
			{
				ValidateMeasurementBorder( value, "percent of working depth off tip" );
				percentOfWorkingDepthOffTip = value;
				OnMeasurementBorderChanged();
			}
		}
		/// <summary>
		/// Gets or sets the percent of working depth off the root of the tooth surface in which points for a flank measurement may not be calculated.
		/// </summary>
		/// <value>The percent of working depth off the root for a flank measurement.</value>
		[SFL( "Percent of Working Depth at Root", MeasurementType.Dimensionless )]
		public double PercentOfWorkingDepthAtRoot
		{
			get
			{
				return percentOfWorkingDepthOffRoot;
			}
			set
			{
				ValidateMeasurementBorder( value, "percent of working depth at root" );
				percentOfWorkingDepthOffRoot = value;
				OnMeasurementBorderChanged();
			}
		}
		/// <summary>
		/// Determines whether or not the measurement border leaves enough width for a flank measurement.
		/// </summary>
		/// <param name="gear">The gear whose width is checked against the border values.</param>
		/// <returns>True if the root and tip borders are both wide enough.</returns>
		public bool ValidMeasurementBorders( LNU gear )
		{
			// Check computed width according to the border values
			if( gear.DEL * PercentOfWorkingDepthAtRoot <= 0.0006
			|| gear.DEL * PercentOfWorkingDepthAtTip <= 0.0006 )
				return false;

			return true;
		}
		private void OnMeasurementBorderChanged()
		{
			// Copying the delegate to a local first means that a handler removed on another thread
			// between the null check and the call cannot cause a null reference.
			Action e = MeasurementBorderChanged;
			if( e != null )
				e();
		}
		/// <summary>
		/// Only the tip and root borders are checked against the gear in ValidMeasurementBorders.
		/// Heel and toe are range-checked here only.
		/// </summary>
		private void ValidateMeasurementBorder( double value, string description )
		{
			// The check accepts both ends, so 0 (no border) and 1 (the whole face width or working
			// depth) are allowed. The values are fractions, not percentages, so 50 percent is
			// stored as 0.5.
			if( ( value > 1.0 )
			|| ( value < 0.0 ) )
				throw new ArgumentException( "The measurement border " + description + " must be between " + ( (GFV)SCV.MD ).QXY( 0.0 ).ToString() + " and " + ( (GFV)SCV.MD ).QXY( 1.0 ).ToString() );
		}

		/// <summary>
		/// This returns the same text as the Description attribute on the class, so the two should
		/// be changed together.
		/// </summary>
		public override string Name
		{
			get
			{
				return "Flank Measurement Border";
			}
		}
	}
}
