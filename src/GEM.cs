/*
 * Works out a mesh's backlash in one of four measurement types from values that its two gears
 * give. Each static factory fixes the measurement type handed to the base constructor. QT and RT
 * both build a normal backlash from the gears' values, scaled by the cosine of a mesh angle, and
 * pass it through ConvertFromNormal, which picks the CGM conversion for that type. RT adds both
 * gears' range to the base before converting.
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
    public sealed class GEM : TEM
    {
        private readonly QYU mesh;
        private BacklashTypes backlashType;

        private GEM(BacklashSpecification owner, QYU mesh, BacklashTypes type) : base(owner, type, type.ZT())
        {
            this.mesh = mesh;
            backlashType = type;
        }

        /// <summary>
        /// Instances are made only through these factories, so each one holds a type that
        /// ConvertFromNormal can convert; AngularBacklash and Unspecified have no factory.
        /// </summary>
        public static GEM FT(BacklashSpecification owner, QYU mesh) => new GEM(owner, mesh, BacklashTypes.NormalBacklash);
        public static GEM XT(BacklashSpecification owner, QYU mesh) => new GEM(owner, mesh, BacklashTypes.CircumferentialBacklash);
        public static GEM AT(BacklashSpecification owner, QYU mesh) => new GEM(owner, mesh, BacklashTypes.CircumferentialBacklashReference);
        public static GEM IT(BacklashSpecification owner, QYU mesh) => new GEM(owner, mesh, BacklashTypes.RadialBacklash);

        private double BaseBacklash
        {
            get
            {
                // Each gear's value goes through TGUG, the two are summed, and the sum is scaled
                // by the cosine of JBO; for example, 0.02 and 0.03 with a cosine of 0.9 give
                // 0.045.
                return (OverridableBase<double>.TGUG(mesh.ITGT.JSFT.WTXT.EOXT)
                    + OverridableBase<double>.TGUG(mesh.PTGT.JSFT.WTXT.EOXT))
                    * Cos(mesh.QTGT.JBO);
            }
        }

        private double BacklashRange => (OverridableBase<double>.TGUG(mesh.ITGT.JSFT.WTXT.GZTT)
                + OverridableBase<double>.TGUG(mesh.PTGT.JSFT.WTXT.GZTT)) * Cos(mesh.QTGT.JBO);

        protected override double QT => ConvertFromNormal(backlashType, BaseBacklash);

        protected override double RT
        {
            get
            {
                double normalBacklash = BaseBacklash + BacklashRange;
                return ConvertFromNormal(backlashType, normalBacklash);
            }
        }

        /// <summary>
        /// Throws for AngularBacklash and Unspecified, and through JMV.EG for any value not listed.
        /// </summary>
        private double ConvertFromNormal(BacklashTypes type, double normalBacklash)
        {
            switch (type)
            {
                case BacklashTypes.NormalBacklash:
                    return normalBacklash;
                case BacklashTypes.CircumferentialBacklash:
                    return CGM.XU(mesh, normalBacklash);
                case BacklashTypes.CircumferentialBacklashReference:
                    return CGM.AU(mesh, normalBacklash);
                case BacklashTypes.RadialBacklash:
                    return CGM.IU(mesh, normalBacklash);
                case BacklashTypes.AngularBacklash:
                    throw new NotSupportedException("Angular Backlash is dependent on the gear selected.");
                case BacklashTypes.Unspecified:
                    throw new InvalidEnumArgumentException("Backlash measurement type must be specified.");
                default:
                    throw JMV.EG(type);
            }
        }
    }
}
