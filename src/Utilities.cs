using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using CALLEMEX.Gears;
using CALLEMEX.Gears.Rating;

namespace CALLEMEX
{
    public static class WCG
    { 
      public static System.Drawing.Color Color(this CALLEMEX.Gears.Rating.FlankLoadingState LoadingState, CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks flank)
        {
            // The concave flank uses the FlankA palette (reds). The convex flank uses the other
            // palette (greens).
            return Color(LoadingState, flank == CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks.Concave);
        }
      public static System.Drawing.Color Color(this CALLEMEX.Gears.Rating.FlankLoadingState LoadingState, CALLEMEX.Gears.GearFlanks flank)
        {
            // Every flank other than FlankA, including Worst, falls to the green palette.
            return Color(LoadingState, flank == CALLEMEX.Gears.GearFlanks.FlankA);
        }
        private static System.Drawing.Color Color(CALLEMEX.Gears.Rating.FlankLoadingState LoadingState, bool flankA)
        {
            if (flankA)
            {
                switch (LoadingState)
                {
                    case CALLEMEX.Gears.Rating.FlankLoadingState.Unloaded:
                        return System.Drawing.Color.Gray;

                    case CALLEMEX.Gears.Rating.FlankLoadingState.Driven:
                        return System.Drawing.Color.LightSalmon;

                    // Every state other than None and Driven gets the full-strength colour.
                    default:
                        return System.Drawing.Color.Red;
                }
            }
            else
            {
                switch (LoadingState)
                {
                    case CALLEMEX.Gears.Rating.FlankLoadingState.Unloaded:
                        return System.Drawing.Color.Gray;

                    case CALLEMEX.Gears.Rating.FlankLoadingState.Driven:
                        return System.Drawing.Color.LightGreen;

                    default:
                        return System.Drawing.Color.Green;
                }
            }
        }
    }

    /// <summary>
    /// Represents a spiral angle as a simple ratio property value class.
    /// </summary>
    public sealed class YCG : IEquatable<YCG>, CALLEMEX.Gears.ISerializableObject
    {
        private double m_ratio;

        /// <summary>
        /// Create an empty spiral angle
        /// </summary>
        public YCG() { }

        /// <summary>
        /// Create an angle that matches what a toothing checking gear pair would use
        /// </summary>
        /// <param name="toothingChecking">Details of the encoded angle to apply</param>
        public YCG(CCU toothingChecking)
        {
            // The stored ratio is always the unitless form of the mesh ratio.
            Ratio = toothingChecking.GetUnitlessMeshRatio(toothingChecking.MeshRatio);
        }

        /// <summary>
        /// Mesh ratio
        /// </summary>
        [SerializedMember("Ratio")]
        public double Ratio
        {
            get
            {         
                return m_ratio;
            }
            set
            {
                m_ratio = value;
            }
        }

        public static bool operator ==(YCG left, YCG right)
        {
            if (ReferenceEquals(left, right)) return true;
            // Both null was already caught by ReferenceEquals, so exactly one side is null here.
            if (ReferenceEquals(left, null)) return false;
            if (ReferenceEquals(right, null)) return false;

            return left.Equals(right);
        }

        public static bool operator !=(YCG left, YCG right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // The hash depends only on the ratio, so it agrees with Equals.
            return m_ratio.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            YCG objAsYCG = obj as YCG;
            // A null argument or one of another type is unequal.
            if (objAsYCG == null)
                return false;
            else
                return Equals(objAsYCG);
        }

        public bool Equals(YCG other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Exact double comparison is used, so a NaN ratio never equals another instance.
            return m_ratio == other.m_ratio;
        }

        public override string ToString()
        {
            return String.Format("Ratio: {0}", m_ratio);
        }
    }

    /// <summary>
    /// Represents the individual gear gear size properties as a simple class.
    /// </summary>
    public sealed class BCG : IEquatable<BCG>, CALLEMEX.Gears.ISerializableObject
    {
        private int m_numteeth;

        private bool m_isInternal;

        /// <summary>
        /// Create a empty gear
        /// </summary>
        public BCG() { }

        /// <summary>
        /// Create a gear that has the same size properties as the geometry
        /// </summary>
        /// <param name="geometry">The gear geometry to extract the size data from</param>
        public BCG(JCU geometry)
        {
            NumberOfTeeth = geometry.SYO;
            IsInternal = geometry.AGY;
        }

        /// <summary>
        /// Number of teeth
        /// </summary>
        [SerializedMember("NumberOfTeeth")]
        public int NumberOfTeeth
        {
            get { return m_numteeth; }
            set { m_numteeth = value; }
        }

        /// <summary>
        /// Whether the gear is internal
        /// </summary>
        [SerializedMember("IsInternal")]
        public bool IsInternal
        {
            get { return m_isInternal; }
            set { m_isInternal = value; }
        }

        public static bool operator ==(BCG left, BCG right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null)) return false;
            if (ReferenceEquals(right, null)) return false;

            return left.Equals(right);
        }

        public static bool operator !=(BCG left, BCG right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // The hash uses only the tooth count. Gears differing just in IsInternal share a hash,
            // which is allowed because Equals still tells them apart.
            return m_numteeth;
        }

        public override bool Equals(Object obj)
        {
            BCG objAsBCG = obj as BCG;
            if (objAsBCG == null)
                return false;
            else
                return Equals(objAsBCG);
        }

        public bool Equals(BCG other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Two gears are equal only when both tooth count and internal flag match.
            return m_numteeth == other.m_numteeth && m_isInternal == other.m_isInternal;
        }

        public override string ToString()
        {
            return String.Format("{0} teeth", m_numteeth);
        }
    }

    /// <summary>
    /// Class to store the parameters that need to be matched in F1 to GEARs
    /// </summary>
    public sealed class ZCG : IEquatable<ZCG>, CALLEMEX.Gears.ISerializableObject
    {
        [SerializedMember("GearProperties")]
        readonly List<BCG> m_GearProperties = new List<BCG>();
        [SerializedMember("GearMeshProperties")]
        readonly List<YCG> m_GearMeshProperties = new List<YCG>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public ZCG() { }

        /// <summary>
        /// Store the parameters that need to be matched in F1 to GEARs
        /// </summary>
        /// <param name="data">The GEARs data the F1GEAR has been calculated for</param>
        public ZCG(DCU data)
        {
            // These lists replace the empty ones from the field initialisers. The order follows
            // the source data, which matters because equality compares in sequence.
            m_GearProperties = (from g in data.Gears
                                  select new BCG(g)).ToList();
            m_GearMeshProperties = (from s in data.JTGT
                                       select new YCG(s)).ToList();
        }

        /// <summary>
        /// Mesh properties
        /// </summary>
        public List<YCG> ToothingCheckingProperties
        {
            get
            {
                return m_GearMeshProperties;
            }
        }

        public static bool operator ==(ZCG left, ZCG right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null)) return false;
            if (ReferenceEquals(right, null)) return false;

            return left.Equals(right);
        }

        public static bool operator !=(ZCG left, ZCG right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Whether two power flows match; two missing ones match.
        /// </summary>
        public static bool HRGT(ZCG left, ZCG right) => left == right;

        public override int GetHashCode()
        {
            // The hash is the sum of the gears' tooth counts, for example 17 + 43 = 60. It does
            // not depend on list order.
            return m_GearProperties.Sum(x => x.GetHashCode());
        }

        public override bool Equals(Object obj)
        {
            ZCG objAsGear = obj as ZCG;
            if (objAsGear == null)
                return false;
            else
                return Equals(objAsGear);
        }

        public bool Equals(ZCG other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Since the value classes has a collection an extra comparison is needed to see if the collections are the same
            // they use the SequenceEquals method so that they are compared in order too.
            bool sameGears = m_GearProperties.SequenceEqual(other.m_GearProperties);
            if (!sameGears)
                return false;
            // Mesh entries are compared in order by ratio through YCG.Equals.
            bool sameMeshes = m_GearMeshProperties.SequenceEqual(other.m_GearMeshProperties);
            if (!sameMeshes)
                return false;
            
            return true;
        }
    }

    /// <summary>
    /// Summary of the safety factor values applicable to a conical mesh.
    /// </summary>
    [System.ComponentModel.Description("Safety Factor Results")]
    public sealed class SCG
    {
        /// <summary>
        /// Safety factor values from the F1 gear calculation
        /// </summary>
        private double m_fBendingSafetyFactor;
        private double m_fContactSafetyFactor;
        private double m_fBendingSafetyFactorStatic;
        private double m_fContactSafetyFactorStatic;

        /// <summary>
        /// Constructor
        /// </summary>
        public SCG(double FBSafetyFactor, double FCSafetyFactor, double SBSafetyFactor, double SCSafetyFactor, double UBending = 1.0, double UPittingNom = 1.0,
            double UBending_static = 1.0, double UPitting_static = 1.0)
        {
            // Each input factor is divided by its matching factor, which defaults to 1.0 and
            // leaves the value unchanged. For example, 1.5 / 1.2 gives 1.25. A zero divisor gives
            // infinity or NaN rather than an exception.
            m_fBendingSafetyFactor = FBSafetyFactor / UBending;
            m_fContactSafetyFactor = FCSafetyFactor / UPittingNom;
            m_fBendingSafetyFactorStatic = SBSafetyFactor / UBending_static;
            m_fContactSafetyFactorStatic = SCSafetyFactor / UPitting_static;
        }

        /// <summary>
        /// Overall safety factor - takes the lower of the two safety factors.
        /// </summary>
        [SFL("Safety Factor", MeasurementType.SafetyFactor)]
        public double SafetyFactor
        {
            get
            {
                // The overall value is the smallest of the four stored factors. For example,
                // fatigue min(1.3, 1.1) = 1.1 and static min(2.0, 1.8) = 1.8 give 1.1. Math.Min
                // returns NaN if any of them is NaN.
                return Math.Min(FatigueSafetyFactor, StaticSafetyFactor);
            }
        }

        [SFL("Fatigue Safety Factor", MeasurementType.SafetyFactor)]
        public double FatigueSafetyFactor
        {
            get
            {
                // Bending and contact are combined by minimum, so the weaker check governs.
                return Math.Min(BendingSafetyFactor, ContactSafetyFactor);
            }
        }

        [SFL("Static Safety Factor", MeasurementType.SafetyFactor)]
        public double StaticSafetyFactor
        {
            get
            {
                return Math.Min(BendingSafetyFactorStatic, ContactSafetyFactorStatic);
            }
        }

        /// <summary>
        /// Safety factor associated with the F1 gear bending check for Fatigue, (dimensionless)
        /// </summary>
        [SFL("Fatigue Bending Safety Factor", MeasurementType.SafetyFactor)]
        public double BendingSafetyFactor 
        {
            get
            {
                return m_fBendingSafetyFactor;
            }
            // The setters store values as given, without the divisors applied in the constructor.
            set
            {
                m_fBendingSafetyFactor = value;
            }
        }

        /// <summary>
        /// Safety factor associated with the F1 gear contact check for Fatigue, (dimensionless)
        /// </summary>
        [SFL("Fatigue Contact Safety Factor", MeasurementType.SafetyFactor)]
        public double ContactSafetyFactor
        {
            get
            {
                return m_fContactSafetyFactor;
            }
            set
            {
                m_fContactSafetyFactor = value;
            }
        }
        /// <summary>
        /// Safety factor associated with the F1 gear bending check for Static, (dimensionless)
        /// </summary>
        [SFL("Static Bending Safety Factor", MeasurementType.SafetyFactor)]
        public double BendingSafetyFactorStatic
        {
            get
            {
                return m_fBendingSafetyFactorStatic;
            }
            set
            {
                m_fBendingSafetyFactorStatic = value;
            }
        }

        /// <summary>
        /// Safety factor associated with the F1 gear contact check for Static, (dimensionless)
        /// </summary>
        [SFL("Static Contact Safety Factor", MeasurementType.SafetyFactor)]
        public double ContactSafetyFactorStatic
        {
            get
            {
                return m_fContactSafetyFactorStatic;
            }
            set
            {
                m_fContactSafetyFactorStatic = value;
            }
        }
    }
   
}
