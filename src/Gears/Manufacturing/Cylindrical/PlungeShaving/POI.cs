/*
 * Represents a chosen point on a pinion flank, given by a flank side, a radius and a face-width
 * position, and reports the lead modification there. Radius is range-checked between QWO/2 and
 * HWO/2 of the pinion and face width between -JRV/2 and JRV/2, and both setters raise a change
 * notification only when the value differs. LeadModification picks the left or right involute by
 * Flank and evaluates BFL at FaceWidth, passing true only for the left flank. When the point is
 * built from a single involute, its flank is fixed and reported as read-only.
 */
namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Xml.Serialization;
	
	using MathUtility;
	
	using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
	using CALLEMEX.Utility;

    /// <summary>
    /// Point of Interest
    /// </summary>
    [Description("Point of Interest")]
    public sealed class POI : CallemexNotifiableObject
    {
        #region Output

        /// <summary>
        /// Display name
        /// </summary>
        public override string Name => "Point of Interest";

        #endregion Output


        /// <summary>
        /// Instantiates a new POI on the involute of a single flank
        /// </summary>
        /// <param name="involute">The involute of the flank</param>
        /// <param name="isLeftFlank">Whether the involute is on the left flank</param>
        public POI(DRD involute, bool isLeftFlank)
        {
            // The pinion must be assigned before Radius is set, because the Radius setter reads
            // QWO and HWO from it for its range check.
            _pinion = involute.VUET;
            // The default is the midpoint of the allowed radius range: for example, QWO 40 and HWO
            // 60 give a range of 20 to 30 and a default of 10 + 15 = 25.
            Radius = 0.25 * _pinion.QWO + 0.25 * _pinion.HWO;
            if (isLeftFlank)
            {
                Flank = Gears.Manufacturing.Cylindrical.Flank.Left;
                _leftInvolute = involute;
            }
            else
            {
                Flank = Gears.Manufacturing.Cylindrical.Flank.Right;
                _rightInvolute = involute;
            }
            // Marks the flank as fixed so that readOnlyProperties reports Flank as read-only; the
            // other flank's involute stays unset.
            _includeFlank = true;
        }

        /// <summary>
        /// Instantiates a new POI with involutes from both flanks
        /// </summary>
        public POI(KGM pinion, DRD involuteLeft, DRD involuteRight)
        {
            // Both involutes are stored so that LeadModification can evaluate either flank, and
            // Flank keeps its enum default until it is set.
            _pinion = pinion;
            _leftInvolute = involuteLeft;
            _rightInvolute = involuteRight;
            Radius = 0.25 * pinion.QWO + 0.25 * pinion.HWO;
        }

        /// <summary>
        /// The flank
        /// </summary>
        [NamedProperty("Flank")]
        public  Flank Flank
        {
            get => this._flank;
            set
            {
                if (this._flank != value)
                {
                    this._flank = value;
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The radius of interest.
        /// </summary>
        [NamedProperty("Radius", MeasurementType.Length)]
        public double Radius
        {
            get => _radius;
            set
            {
                if (_radius != value)
                {
                    // Each new value is checked against half of QWO and half of HWO before it is
                    // stored, so a rejected value leaves the old radius in place.
                    new DoubleRange(_pinion.QWO / 2.0, _pinion.HWO / 2.0).CheckRangeStrictly("Radius", value, MeasurementType.Length, "");
                    _radius = value;
                    onPropertyChanged();
                }
            }
        }

        
        private readonly DRD _leftInvolute;
        private readonly DRD _rightInvolute;
        private readonly KGM _pinion;
        private double _radius;
        private Flank _flank;
        /// <summary>
        /// Neither constructor sets this, so it starts at 0, the centre of the allowed face-width
        /// range.
        /// </summary>
        private double _faceWidth;
        private readonly bool _includeFlank;

        /// <summary>
        /// The face width
        /// </summary>
        [NamedProperty("Face Width", MeasurementType.Length)]
        public double FaceWidth
        {
            get => _faceWidth;
            set
            {
                if (_faceWidth != value)
                {
                    // The bounds are centred on zero: for example, JRV 20 allows values between
                    // -10 and 10.
                    new DoubleRange(-_pinion.JRV / 2.0, _pinion.JRV / 2.0).CheckRangeStrictly("Face Width", value, MeasurementType.Length, "");
                    _faceWidth = value;
                    onPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Lead modification at the flank, face width and radius
        /// </summary>
        [NamedProperty("Modification", MeasurementType.LengthVeryShort)]
        public double LeadModification => Flank == Gears.Manufacturing.Cylindrical.Flank.Left ? new UGM(_leftInvolute, _leftInvolute).BFL(FaceWidth, true) : new UGM(_rightInvolute, _rightInvolute).BFL(FaceWidth, false);

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var x in base.readOnlyProperties)
                {
                    yield return x;
                }

                // Only the single-flank constructor sets this flag, so a point built with both
                // involutes keeps Flank editable.
                if (_includeFlank)
                    yield return () => Flank;
            }
        }
    }
}
