/*
 * Abstract backlash measurement over a BacklashSpecification that derives every relative
 * measurement from two values: QT for Minimum and RT for Maximum. KT averages or subtracts them
 * for Average and Range, while JT differs from the base check outside Minimum.
 */
using CALLEMEX.Geometry;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Math;

namespace CALLEMEX
{
    public abstract class TEM : MEM<BacklashSpecification>
    {
        protected TEM(BacklashSpecification owner, BacklashTypes type, string varTypeName) : base(owner, type, varTypeName) { }

        protected abstract double QT { get; }
        protected abstract double RT { get; }

        public override bool JT(RelativeMeasurements measurement)
        {
            // Only Minimum defers to the base check. Every other measurement gives true.
            return measurement != RelativeMeasurements.Minimum || base.JT(measurement);
        }

        public override double KT(RelativeMeasurements measurement)
        {
            switch (measurement)
            {
                case RelativeMeasurements.Minimum:
                    return QT;
                case RelativeMeasurements.Maximum:
                    return RT;
                // Example: QT 0.10 and RT 0.30 give an average of 0.20 and a range of 0.20.
                case RelativeMeasurements.Average:
                    return 0.5 * (RT + QT);
                case RelativeMeasurements.Range:
                    // Range is RT minus QT, which is negative whenever RT is below QT, since
                    // nothing here orders them.
                    return RT - QT;
                case RelativeMeasurements.Unspecified:
                    // Unspecified has no value of its own and is rejected.
                    throw new InvalidEnumArgumentException("Measurement type must be specified.");
                default:
                    // Any other value throws the exception JMV.EG builds for it.
                    throw JMV.EG(measurement);
            }
        }
    }
}
