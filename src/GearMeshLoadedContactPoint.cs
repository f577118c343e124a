namespace CALLEMEX
{
    using System;
    using System.ComponentModel;
    using CALLEMEX.Gears.LTCA;
    using System.Linq;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    /// <summary>
    /// Gear Mesh Loaded Contact Point
    /// </summary>
    [DescriptionAttribute("Gear Mesh Loaded Contact Point")]
    public class GearMeshLoadedContactPoint : HDV
    {
        /// <summary>
        /// The contact line.
        /// </summary>
        private ATU contactLine;

        /// <summary>
        /// The index of the contact point.
        /// </summary>
        private int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="GearMeshLoadedContactPoint"/> class.
        /// </summary>
        /// <param name="index">The index of the contact point.</param>
        /// <param name="contactLine">The contact line.</param>
        public GearMeshLoadedContactPoint(int index, ATU contactLine)
        {
            this.contactLine = contactLine;
            this.index = index;
        }

        /// <summary>
        /// Gets the contact line.
        /// </summary>
        /// <value>
        /// The contact line.
        /// </value>
        public ATU ContactLine
        {
            get { return this.contactLine; }
        }

        /// <summary>
        /// Gets the force per unit length.
        /// </summary>
        /// <value>
        /// The force per unit length.
        /// </value>
        [SFL("Force/Unit Length", new UVL[] { }, MeasurementType = MeasurementType.ForcePerUnitLength)]
        public double ForcePerUnitLength
        {
            get { return this.contactLine.JVQT[this.Index]; }
        }

        /// <summary>
        /// Strip Lengths (Area of contact psi which this contact pressure was calculated for).
        /// </summary>
        /// <value>
        /// The length of the strip.
        /// </value>
        [SFL("Strip Length", new UVL[] { }, MeasurementType = MeasurementType.Length)]
        public double StripLength
        {
            get
            {
                // When the index equals RVV, the strip length of the previous index is used
                // instead, presumably because there is no strip beyond that point. For example,
                // with RVV = 4, index 4 reports the length of strip 3.
                if (this.Index != this.contactLine.RVV)
                {
                    return this.contactLine.QWV(this.Index);
                }
                else
                {
                    return this.contactLine.QWV(this.Index - 1);
                }
            }
        }

        /// <summary>
        /// Gets the ultimate length of the strip.
        /// </summary>
        /// <value>
        /// The length of the ultimate strip.
        /// </value>
        public double UltimateStripLength
        {
            get { return this.contactLine.XWV(this.Index); }
        }

        /// <summary>
        /// The total deflection in the direction normal to the tooth surface of the gear set.
        /// </summary>
        /// <value>
        /// Total Deflection
        /// </value>
        [SFL("Total Deflection for Mesh", new UVL[] { }, MeasurementType = MeasurementType.DisplacementSmallRelative)]
        public double TotalDeflection
        {
            get { return this.contactLine.QVQT[this.Index]; }
        }

        /// <summary>
        /// Gets the gaps between flanks in the transverse plane.
        /// </summary>
        /// <value>
        /// The gap between flanks.
        /// </value>
        [SFL("Gaps Between Flanks in Transverse Plane", new UVL[] { }, MeasurementType = MeasurementType.DisplacementSmallRelative)]
        public double GapBetweenFlanks
        {
            get { return this.contactLine.QOQT[this.Index]; }
        }

        /// <summary>
        /// Gets the contact point index.
        /// As LTCA does not return index of each point and assumes it coming in order, it is important to maintain the correct
        /// index for later operations for the transmission error.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [SFL("Contact Point Index", new UVL[] { })]
        public int ContactPointIndex
        {
            // This is one-based for display. Index remains the zero-based position in the contact
            // line arrays.
            get { return this.Index + 1; }
        }

        /// <summary>
        /// Gets the index.
        /// As LTCA does not return index of each point and assumes it coming in order, it is important to maintain the correct
        /// index for later operations for the transmission error.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [SFL("Contact Line Index", new UVL[] { })]
        public int ContactLineIndex
        {
            get { return this.contactLine.SKQT; }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        [SFL("Mesh Position Index", new UVL[] { })]
        public int MeshPositionIndex
        {
            get { return this.contactLine.HCQT; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        [SFL("Name", new UVL[] { })]
        public override string Name
        {
            get { return "Strip End Contact Point: " + this.ContactPointIndex + " Contact Line Index: " + this.ContactLineIndex + " Mesh Position Index: " + this.MeshPositionIndex; }
        }

        /// <summary>
        /// Gets the contact pressure (only first peak is reported).
        /// </summary>
        /// <value>
        /// The contact pressure.
        /// </value>
        [SFL("Contact Pressure", new UVL[] { }, MeasurementType = MeasurementType.Pressure)]
        public double ContactPressure
        {
            get { return this.CalculateContactPressure(); }
        }

        /// <summary>
        /// Gets (Max) Peak Shear Stress.
        /// Only returns a value for the first Max Peak.
        /// </summary>
        /// <value>
        /// The max shear stress.
        /// </value>
        [SFL("Max Sheer Stress", new UVL[] { }, MeasurementType = MeasurementType.Pressure)]
        public double MaxShearStress
        {
            get 
            {
                // The first argument is the load on this strip, which is force per unit length
                // times strip length. For example, 200 N/mm over 0.5 mm gives 100 N.
                return HertzCalc.XG(ForcePerUnitLength * StripLength, StripLength, UltimateStripLength); 
            }
        }

        /// <summary>
        /// Gets Depth of (Max) Peak Shear Stress.
        /// Only returns a value for the first Max Peak.
        /// </summary>
        /// <value>
        /// The depth of max shear stress.
        /// </value>
        [SFL("Depth of Max Sheer Stress", new UVL[] { }, MeasurementType = MeasurementType.DisplacementSmallRelative)]
        public double DepthOfMaxShearStress
        {
            get 
            {
                return HertzCalc.FG(ForcePerUnitLength * StripLength, StripLength, UltimateStripLength); 
            }
        }

        /// <summary>
        /// Gets Hertzian Contact Half Width.
        /// </summary>
        /// <value>
        /// The hertzian contact half width.
        /// </value>
        [SFL("Hertzian Contact Half Width", new UVL[] { }, MeasurementType = MeasurementType.DisplacementSmallRelative)]
        public double HertzianContactHalfWidth
        {
            get
            {
                return HertzCalc.DG(ForcePerUnitLength * StripLength, StripLength, UltimateStripLength); 
            }
        }

        /// <summary>
        /// Gets the Result value by ContactResultType.
        /// </summary>
        /// <value>
        /// The contact result.
        /// </value>
        public virtual double GetContactResult(CALLEMEX.Gears.LTCA.ContactResultType type)
        {
            switch (type)
            {
                case CALLEMEX.Gears.LTCA.ContactResultType.TotalDeflection:
                    return this.TotalDeflection;
                case CALLEMEX.Gears.LTCA.ContactResultType.ForcePerUnitLength:
                    return this.ForcePerUnitLength;
                case CALLEMEX.Gears.LTCA.ContactResultType.HertzianContactHalfWidth:
                    return this.HertzianContactHalfWidth;
                case CALLEMEX.Gears.LTCA.ContactResultType.MaxPressure:
                    return this.ContactPressure;
                case CALLEMEX.Gears.LTCA.ContactResultType.DepthOfMaxSheerStress:
                    return this.DepthOfMaxShearStress;
                case CALLEMEX.Gears.LTCA.ContactResultType.MaxShearStress:
                    return this.MaxShearStress;
                case CALLEMEX.Gears.LTCA.ContactResultType.GapBetweenLoadedFlanksTransverse:
                // The loaded and unloaded flank gaps both report the same transverse flank gap value.
                case CALLEMEX.Gears.LTCA.ContactResultType.GapBetweenUnloadedFlanksTransverse:
                    return this.GapBetweenFlanks;
                default:
                    break;
            }
            // Result types with no mapping give NaN instead of throwing, so callers must check for
            // it.
            return Double.NaN;
        }

        /// <summary>
        /// Gets the Contact Pressure (Only the first maximum in the row is returned).
        /// </summary>
        /// <returns>
        /// Maximum Contact Pressure
        /// </returns>
        protected double CalculateContactPressure()
        {
            return HertzCalc.EG(ForcePerUnitLength * StripLength, StripLength, UltimateStripLength);
        }

        /// <summary>
        /// Returns the Pinion Profile which calculated the contact line.
        /// </summary>
        /// <value>
        /// The pinion.
        /// </value>
        public GIP Pinion
        {
            get 
            {
                return this.contactLine.MCQT;
            }
        }

        /// <summary>
        /// Returns the Wheel Profile which calculated the contact line.
        /// </summary>
        /// <value>
        /// The wheel.
        /// </value>
        public GIP Wheel
        {
            get 
            {
                return this.contactLine.ECQT;
            }
        }

        /// <summary>
        /// Gets the hertz calc.
        /// </summary>
        /// <value>
        /// The hertz calc.
        /// </value>
        private BJN HertzCalc
        {
            get
            {
                // A new BJN is built on every access, so each Hertz result reads the current
                // profile values of the pinion and wheel. The cost is repeated construction.
                return new BJN(this.Pinion.ELO, this.Pinion.DWHT, this.Wheel.ELO, this.Wheel.DWHT);
            }
        }
    }
}
