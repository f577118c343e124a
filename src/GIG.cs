/*
 * Rates a spiral bevel mesh on a single flank under the standard named in TDV, on top of the JIG
 * rating base. The RIG passed in goes to the base, and the two gear ratings and the child list are
 * exposed as TIG, with each child built from a QIG in HDV. FMV computes the dynamic factor from
 * the lower of the two gears' WBDT values, XMV computes a temperature factor from PKGT.RBGT, and
 * MUO maps rating property names to display symbols.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
namespace CALLEMEX
{
    [Description( "AGMA Spiral Bevel Mesh Single Flank Rating" )]
    public sealed class GIG
        : JIG
    {
        public GIG([NotNull] RIG P)
            : base(P)
        {
        }

        [NamedObjectList("AGMA Bevel Gear Single Flank Ratings")]
        public System.Collections.Generic.IReadOnlyList<TIG> GCGT { get { return this.DCGT<TIG>(); } }
        /// <summary>
        /// Hides the base property behind a TIG-typed view; the getter casts, so a non-TIG value
        /// held by the base throws InvalidCastException.
        /// </summary>
        public new TIG ZKGT
        {
            get
            {
                return (TIG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }
        public new TIG SKGT
        {
            get
            {
                return (TIG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }
        /// <summary>
        /// The base calls this to make each child rating; P must be a QIG or the cast throws, and
        /// each new TIG gets this mesh rating as its parent.
        /// </summary>
        protected override JFG HDV([NotNull] QXG P)
        {
            return new TIG((QIG)P, this);
        }
        [SFL("Rating Standard Name")]
        public override string TDV
        {
            get { return "AGMA 2003-C10"; }
        }
        [SFL( "Crowning Factor", "Z<sub>xc</sub>", MeasurementType.Ratio )]
        public Overridable<Double> JLGT { get { return this.PKGT.JLGT; } }
        public override double FMV
        {
            get {
                // The lower WBDT of the two gears governs. For example, N = 8 gives b = 0.25 ×
                // 4^0.667 ≈ 0.630 and A ≈ 70.7; with AAGT = 5, sqrt(1000) ≈ 31.6, so Kv ≈ (70.7 /
                // 102.3)^-0.630 ≈ 1.26.
                int N = System.Math.Min(this.ZKGT.IKGT.WBDT, this.SKGT.IKGT.WBDT);
                if (N>=5 && N<= 11)
                {
                    double b = 0.25 * System.Math.Pow(12-N, 0.667);
                    double A = 50 + 56 * (1 - b);
                    double Kv = System.Math.Pow(A / (A+System.Math.Sqrt(200*this.AAGT)), -b);
                    return Kv;
                }
                else if (N>11)
                {
                    return 1.11;
                }
                else
                {
                    // Values below 5 have no formula here, so reading FMV throws.
                    throw new System.InvalidOperationException("Not enough conditionals to determine Dynamic Factor AGMA. ");
                }
            }
        }
        /// <summary>
        /// Returns 1 up to 120; above that it returns Fahrenheit plus 460, over 710, treating RBGT
        /// as Celsius. For example, 150 gives 302 °F, so (460 + 302) / 710 ≈ 1.07.
        /// </summary>
        protected override double XMV()
        {
            var a = PKGT.RBGT;
            if(a <= 120 )
            {
                return 1;
            }
            else
            {
                return (460 + UnitConversions.CelsiusToFahrenheit( a )) / 710;
            }
        }

        /// <summary>
        /// Compares P.Name with the name YFL.MT gives for each property and returns a subscripted
        /// HTML symbol. Paired properties share one symbol, and any other name falls back to the
        /// base mapping.
        /// </summary>
        public override string MUO( SFL P )
        {
            if (P.Name == YFL.MT( this, () => this.ZYGT ))
            {
                return "K<sub>A</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.BYGT ))
            {
                return "K<sub>A</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.MYGT ))
            {
                return "K<sub>&nu;</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.UYGT ))
            {
                return "K<sub>&nu;</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.DBGT ))
            {
                return "K<sub>&theta;</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.GBGT ))
            {
                return "K<sub>&theta;</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.RYGT ))
            {
                return "K<sub>m</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.QYGT ))
            {
                return "K<sub>m</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.EYGT ))
            {
                return "Z<sub>Z</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.HLGT ))
            {
                return "Y<sub>x</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.JYGT ))
            {
                return "Y<sub>Z</sub>";
            }
            if (P.Name == YFL.MT( this, () => this.SYGT ))
            {
                return "Z<sub>E</sub>";
            }
            return base.MUO( P );
        }
    }
}
