using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

using CALLEMEX.Gears.Materials;
using CALLEMEX.Gears.Rating.Hypoid;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX.Gears.GearDesigns.Conical
{
    /// <summary>
    ///     A conical gear cutter, with its blade geometry, 3D geometry and drawings of its blades.
    /// </summary>
    [Description("Conical Gear Cutter")]
    public abstract class Cutter : DynamicReportableProperty, ICutter, IDrawableProperty, CRE
    {
        public ERE HTMLPage
        {
            get { return new ERE(LinksToOtherReports); }
        }
        
        public YQE LinksToOtherReports
        {
            get { return new YQE();}
        }

        bool validitytest;
        CutterGaugeLengths cutterGaugeLength;

        /// <summary>
        /// Range of the blade parameter used to create the blade lines for drawings and geometry
        /// </summary>
        [XMLProperty("RangeOfLcUpBlande")]
        DoubleRange rangeOfLcUpBlade;

        /// <summary>
        ///  Stores the shape of the cutter blades.
        /// </summary>
        [XMLProperty("cutterBladeType")]
        CutterBladeType m_cutterBladeType;

        private readonly PropertyCache cache = new PropertyCache();
        private readonly int NoOfEdges = 20;
        private readonly int NoOfAngularSteps = 100;
        private readonly int NoOfTipSteps = 10;

        [XMLProperty("Radius")]
        private double radius = 0.0762;

        [XMLProperty("topremEntryType")]
        private TopremEntryType topremEntryType = TopremEntryType.Values;
        
        #region  Constructors 
        /// <summary>
        /// Constructs a new instance of <see cref="Cutter"/>. 
        /// </summary>
        protected Cutter()
        {
        }

        protected Cutter(Cutter P) : this()
        {
            // Copies by writing P to a temporary XML element and reading it back, then copies the
            // two blades separately, because they are not written by ToXml on this class.
            using(TemporaryXmlDocument Root = new TemporaryXmlDocument())
            {
                System.Xml.XmlElement RootElement = XML.MakeElement(Root.Document, "ConicalGearCutter");
                
                P.ToXml(RootElement);
                XML.FromXml(RootElement, this);

                CopyConcaveBladeFrom(P);
                CopyConvexBladeFrom(P);
            }
        }

        protected Cutter([System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "P")] System.Xml.XmlElement P) : this()
        {
            XML.FromXml(P, this);
        }

        #endregion

        #region Model Data State
        public event EventHandler OnModelChanged;
        public void ToXml(System.Xml.XmlElement P)
        {
            XMLWriter.ToXml(P, this, false, null);
        }
        public PropertyCache Cache { get { return cache; } }
        public void ClearCache() { cache.Clear();}
        public bool ValidityTest
        {
            set { validitytest = value; }
            get
            {
                return validitytest;
            }
        }
        public void Invalidate()
        {
            // While ValidityTest is true, changes neither clear the cache nor raise
            // OnModelChanged.
            if (!ValidityTest)
            {
                ClearCache();
                if (OnModelChanged != null)
                {
                    OnModelChanged(this, new System.EventArgs());
                }
            }
        }
        public void CopyConvexBladeFrom(Cutter P)
        {
            using (TemporaryXmlDocument T = new TemporaryXmlDocument())
            {
                KUL.MT(P.ConvexBlade, T.Document, "ConvexBlade", null, false, false);
                KUL.JT(ConvexBlade, T.Document["ConvexBlade"], null);
            }
        }
        public void CopyConcaveBladeFrom(Cutter P)
        {
            using (TemporaryXmlDocument T = new TemporaryXmlDocument())
            {
                KUL.MT(P.ConcaveBlade, T.Document, "ConcaveBlade", null, false, false);
                KUL.JT(ConcaveBlade, T.Document["ConcaveBlade"], null);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        ///     Gets whether the concave blade of the cutter cuts the drive flank.
        /// </summary>
        public abstract bool CuttingShaftAngleOutside { get; }

        public abstract bool IsSBCutter { get; }

        /// <summary>
        ///     The concave (outer) blade of the cutter.
        /// </summary>
        protected abstract CutterBlade ConcaveBlade { get; }

        /// <summary>
        ///     The convex (inner) blade of the cutter.
        /// </summary>
        protected abstract CutterBlade ConvexBlade { get; }

        /// <summary>
        ///     Gets or sets the nominal point width of the cutter.
        /// </summary>
        public abstract double NominalPointWidth { get; set; }

        /// <summary>
        ///     Gets the flank that is cut by the concave blade.
        /// </summary>
        public ActiveConicalFlank ConcaveBladeFlank
        {
            get
            {
                if (CuttingShaftAngleOutside)
                {
                    return ActiveConicalFlank.Drive;
                }
                return ActiveConicalFlank.Coast;
            }
        }

        /// <summary>
        ///     Gets the flank that is cut by the convex blade.
        /// </summary>
        public ActiveConicalFlank ConvexBladeFlank
        {
            get
            {
                if (CuttingShaftAngleOutside)
                {
                    return ActiveConicalFlank.Coast;
                }
                return ActiveConicalFlank.Drive;
            }
        }

        /// <summary>
        ///     Gets the gauge length of the cutter in metres.
        /// </summary>
        public double GaugeLength
        {
            get
            {
                if (CutterGaugeLength == CutterGaugeLengths.Value114_3)
                {
                    // Gauge lengths of 4.5 in (0.1143 m) and, for every other setting, 3.625 in
                    // (0.092075 m).
                    return 0.1143;
                }
                return 0.092075;
            }
        }

        [XMLProperty("CutterGaugeLength")]
        [Reportable("Cutter Gauge Length", PropertyRestrictions.Disabled)]
        public CutterGaugeLengths CutterGaugeLength
        {
            get
            {
                return cutterGaugeLength;
            }
            set
            {
                cutterGaugeLength = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the edge radius of the concave blade.
        /// </summary>
        public virtual double EdgeRadiusConcave
        {
            get { return ConcaveBlade.EdgeRadius; }
            set
            {
                ConcaveBlade.EdgeRadius = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the edge radius of the convex blade.
        /// </summary>
        public virtual double EdgeRadiusConvex
        {
            get { return ConvexBlade.EdgeRadius; }
            set
            {
                ConvexBlade.EdgeRadius = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets the edge radius of the blade that cuts the specified flank.
        /// </summary>
        public double EdgeRadius(ActiveConicalFlank P)
        {
            if (P == ActiveConicalFlank.Drive)
            {
                if (!CuttingShaftAngleOutside)
                {
                    return EdgeRadiusConvex;
                }
                return EdgeRadiusConcave;
            }
            if (!CuttingShaftAngleOutside)
            {
                return EdgeRadiusConcave;
            }
            return EdgeRadiusConvex;
        }

        /// <summary>
        ///     Gets the edge radius of the convex blade if the argument is true; of the concave blade otherwise.
        /// </summary>
        public double EdgeRadius(bool P)
        {
            return EdgeRadius(FlankFromBladeSide(P));
        }

        /// <summary>
        ///     Gets or sets the nominal radius of the cutter, r<sub>c</sub>.
        ///     Value must be greater than zero.
        /// </summary>
        [VariableLimitsProperty(1e-9, 1, DeltaStep = 1e-3, Scale = 100)]
        [Reportable("Radius", MeasurementType.LinearSmall, Symbol = "R<sub>C</sub>")]
        public virtual double Radius                
        {
            get
            {
                return radius;
            }
            set
            {
                // Zero or negative radii are rejected; only a changed value triggers Invalidate.
                if (value <= 0)
                {
                    throw new InvalidOperationException("Radius must be greater than zero. ");
                }

                if (radius != value)
                {
                    radius = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the blade angle of the convex blade of the cutter.
        ///     It must be negative when <see cref="CuttingShaftAngleOutside"/> is true, and positive otherwise.
        /// </summary>
        public virtual double BladeAngleConvex
        {
            get
            {
                return this.ConvexBlade.BladeAngle;
            }
            set
            {
                // Setting the current value returns early, without the sign check or Invalidate.
                if (value == this.ConvexBlade.BladeAngle)
                {
                    return;
                }
                if (CuttingShaftAngleOutside)
                {
                    if (value > 0)
                    {
                         throw new System.ArgumentException("Negative blade angle expected. ");
                    }
                }
                else
                {
                    if (value < 0)
                    {
                        throw new System.ArgumentException("Positive blade angle expected. ");
                    }
                }
                this.ConvexBlade.BladeAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the blade angle of the concave blade of the cutter.
        ///     It must be positive when <see cref="CuttingShaftAngleOutside"/> is true, and negative otherwise.
        /// </summary>
        public virtual double BladeAngleConcave
        {
            get
            {
                return this.ConcaveBlade.BladeAngle;
            }
            set
            {
                if (value == this.ConcaveBlade.BladeAngle)
                {
                    return;
                }
                if (CuttingShaftAngleOutside)
                {
                    if (value < 0)
                    {
                        throw new System.ArgumentException("Positive blade angle expected. ");
                    }
                }
                else
                {
                    if (value > 0)
                    {
                        throw new System.ArgumentException("Negative blade angle expected. ");
                    }
                }
                this.ConcaveBlade.BladeAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Sets the blade angle for the convex or concave side of the blade
        /// </summary>
        /// <param name="convex">true for convex, false for concave</param>
        /// <param name="alpha"></param>
        public void SetBladeAngle(bool convex, double alpha)
        {
            // Unlike the properties, this bypasses sign checks and Invalidate; it clears the cache
            // but raises no OnModelChanged.
            if (convex)
            {
                ConvexBlade.BladeAngle = alpha;
            }
            else
            {
                ConcaveBlade.BladeAngle = alpha;
            }
            ClearCache();
        }
        /// <summary>
        ///     Gets or sets the nominal blade angle of the inner (convex) blade, as a positive value.
        /// </summary>
        [VariableLimitsProperty(-1, 1, DeltaStep = 0.10472, Scale = 1)]
        [Reportable("Inner Blade Angle Convex", MeasurementType.Angle)]
        public double InnerBladeAngleToLook
        {
            get
            {
                // The stored convex angle is negative when CuttingShaftAngleOutside is true, so it
                // is flipped to show a positive value.
                double s = CuttingShaftAngleOutside ? -1 : 1;
                return (s * BladeAngleConvex);
            }
            set
            {
                // The shown value must lie strictly between 0 and 45 deg; the sign needed for
                // storage is applied afterwards.
                ValidateBladeAngle(value);
                double s = CuttingShaftAngleOutside ? -1 : 1;
                if (BladeAngleConvex != s * value)
                {
                    BladeAngleConvex = s * value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the nominal blade angle of the outer (concave) blade, as a positive value.
        /// </summary>
        [Reportable("Outer Blade Angle Concave", MeasurementType.Angle)]
        [VariableLimitsProperty(-1, 1, DeltaStep = 0.10472, Scale = 1)]
        public double OuterBladeAngleToLook
        {
            get
            {
                double s = CuttingShaftAngleOutside ? 1 : -1;
                return (s * BladeAngleConcave);
            }
            set
            {
                ValidateBladeAngle(value);
                double s = CuttingShaftAngleOutside ? 1 : -1;
                if (BladeAngleConcave != s * value)
                {
                    BladeAngleConcave = s * value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the protuberance of the concave blade.
        /// </summary>
        [Reportable("Protuberance At Concave Blade", "s<sub>pr</sub>", MeasurementType.LinearSmall)]
        public double ProtuberanceConcave
        {
            get { return this.ConcaveBlade.TipRadius; }
            set
            {
                this.ConcaveBlade.TipRadius = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the protuberance of the convex blade.
        /// </summary>
        [Reportable("Protuberance At Convex Blade", "s<sub>pr</sub>", MeasurementType.LinearSmall)]
        public double ProtuberanceConvex
        {
            get { return this.ConvexBlade.TipRadius; }
            set
            {
                this.ConvexBlade.TipRadius = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the inner blade point radius should be automatically calculated.
        /// </summary>
        public virtual bool PointRadiusConvexAutoCalculated
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets the nominal point radius of the inner blade.
        /// </summary>
        [Reportable("Inner Blade Point Radius Convex", MeasurementType.LinearSmall)]
        public virtual double PointRadiusConvex
        {
            get
            {
                // The two point radii sit half the nominal point width either side of Radius, e.g.
                // 76.2 mm and 2 mm width give 75.2 mm and 77.2 mm.
                return Radius - NominalPointWidth / 2;
            }
            set { throw new System.InvalidOperationException("Cannot be set"); }
        }

        /// <summary>
        ///     Gets the nominal point radius of the outer blade.
        /// </summary>
        [Reportable("Outer Blade Point Radius Concave", MeasurementType.LinearSmall)]
        public virtual double PointRadiusConcave
        {
            get
            {
                return Radius + NominalPointWidth / 2;
            }
            set { throw new System.InvalidOperationException("Cannot be set"); }
        }

        /// <summary>
        ///     Returns the nominal point radius of the convex blade if the argument convex is true; returns the point radius of the concave blade otherwise.
        /// </summary>
        /// <param name="convex"></param>
        /// <returns></returns>
        public double PointRadius(bool convex)
        {
            if (convex)
            {
                return PointRadiusConvex;
            }
            else
            {
                return PointRadiusConcave;
            }
        }

        /// <summary>
        ///     Gets or sets the blade type for the cutter
        /// </summary>
        [Reportable("Cutter Blade Type", PropertyRestrictions.Disabled)]
        public CutterBladeType CuttingBladeType
        {
            get
            {
                return m_cutterBladeType;
            }

            set
            {
                if (m_cutterBladeType != value)
                {                    
                    this. m_cutterBladeType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the method of specifying the toprem
        /// </summary>
        [Reportable("Input Toprem as", PropertyRestrictions.Disabled)]
        public TopremEntryType TopremEntryType
        {
            get
            {
                return this.topremEntryType;
            }
            set
            {
                if (this.topremEntryType != value)
                {
                    this.topremEntryType = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        ///     Gets or sets the toprem letter of the concave blade.
        /// </summary>
        [Reportable("Outer Toprem Letter Concave", PropertyRestrictions.Disabled)]
        public TopremLetter TopremLetterConcave
        {
            get
            {
                return this.ConcaveBlade.TopremLetter;
            }
            set
            {
                if (this.ConcaveBlade.TopremLetter != value)
                {
                    this.ConcaveBlade.TopremLetter = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the toprem letter of the convex blade.
        /// </summary>
        [Reportable("Inner Toprem Letter Convex", PropertyRestrictions.Disabled)]
        public TopremLetter TopremLetterConvex
        {
            get
            {
                return this.ConvexBlade.TopremLetter;
            }
            set
            {
                if (this.ConvexBlade.TopremLetter != value)
                {
                    this.ConvexBlade.TopremLetter = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        ///     Gets or sets the toprem length of the concave blade. When the toprem is entered as letters, the length is derived from the letter.
        /// </summary>
        public double TopremLengthConcave
        {
            get
            {
                // In letter mode the stored length is ignored and the length comes from the letter
                // table, converted through SphericalRadius.
                if (this.topremEntryType == TopremEntryType.TopremLetter)
                {
                    return SphericalRadius(BladeLengthFromTopremLetter(TopremLetterConcave), ConicalFlanks.Concave);
                }
                else
                {
                    return ConcaveBlade.TopremLength;                    
                }
            }
            set
            {
                ConcaveBlade.TopremLength = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the toprem length of the convex blade. When the toprem is entered as letters, the length is derived from the letter.
        /// </summary>
        public double TopremLengthConvex
        {
            get
            {
                if (this.topremEntryType == TopremEntryType.TopremLetter)
                {
                    return SphericalRadius(BladeLengthFromTopremLetter(TopremLetterConvex), ConicalFlanks.Convex);
                }
                else
                {
                    return ConvexBlade.TopremLength;
                }
            }
            set
            {
                ConvexBlade.TopremLength = value;
                Invalidate();
            }
        }
        /// <summary>
        ///     Gets the length of the toprem for the specified flank.
        /// </summary>
        /// <param name="flankType"></param>
        /// <returns></returns>
        public double TopremLength(ActiveConicalFlank flankType)
        {
            // The flank maps to its blade through ConcaveBladeFlank, as in EdgeRadius and
            // BladeAngleFromStateFlank.
            if (flankType == ConcaveBladeFlank)
            {
                return TopremLengthConcave;
            }
            else
            {
                return TopremLengthConvex;
            }
        }

        /// <summary>
        ///     Gets or sets the toprem angle of the concave blade. When the toprem is entered as letters, the angle is derived from the letter.
        /// </summary>
        public double TopremAngleConcave
        {
            get
            {
                if(this.topremEntryType==TopremEntryType.TopremLetter)
                {
                    return this.TopremAngleFromTopremLetter(TopremLetterConcave);
                }
                else
                {
                    return this.ConcaveBlade.TopremAngle;
                }
            }
            set
            {
                this.ConcaveBlade.TopremAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the toprem angle of the convex blade. When the toprem is entered as letters, the angle is derived from the letter.
        /// </summary>
        public double TopremAngleConvex
        {
            get
            {
                if (this.topremEntryType == TopremEntryType.TopremLetter)
                {
                    return this.TopremAngleFromTopremLetter(TopremLetterConvex);
                }
                else
                {
                    return this.ConvexBlade.TopremAngle;
                }
            }
            set
            {
                this.ConvexBlade.TopremAngle = value;
                Invalidate();
            }
        }
        /// <summary>
        ///     Gets the toprem letter for the specified flank
        /// </summary>
        /// <param name="flankType"></param>
        /// <returns></returns>
        public TopremLetter GetTopremLetter(ActiveConicalFlank flankType)
        {
            if (flankType == ConcaveBladeFlank)
            {
                return TopremLetterConcave;
            }
            else
            {
                return TopremLetterConvex;
            }
        }
        /// <summary>
        ///     Gets the toprem angle for the specified flank
        /// </summary>
        /// <param name="flankType"></param>
        /// <returns></returns>
        public double TopremAngle(ActiveConicalFlank flankType)
        {
            if (flankType == ConcaveBladeFlank)
            {
                return TopremAngleConcave;
            }
            else
            {
                return TopremAngleConvex;
            }
        }

        /// <summary>
        ///     Converts a toprem length into the length along the toprem, using the blade and toprem angles of the given flank.
        /// </summary>
        public double SphericalRadius(double alphaconvex,ConicalFlanks flankType)
        {
            double alpha = ((flankType == ConicalFlanks.Concave) ? Math.Abs(BladeAngleConcave) : Math.Abs(BladeAngleConvex));
            double topremAngle = ((flankType == ConicalFlanks.Concave) ? Math.Abs(TopremAngleConcave) : Math.Abs(TopremAngleConvex));
            // Divides by cos(blade angle - toprem angle), so a toprem length measured along the
            // blade axis becomes a length along the toprem line; both angles are taken as absolute
            // values first.
            double Ro = (alphaconvex / Math.Cos(alpha - topremAngle));
            return (Ro);
        }

        public bool BladeAngleIsWithinLimits(double value)
        {
            return (value > 0 && value < 0.25 * MathConstants.Pi);
        }
        protected void ValidateBladeAngle(double value)
        {
            if (!BladeAngleIsWithinLimits(value))
            {
                throw new ArgumentException("Blade angle must be greater than 0 and less than 45 degrees.");
            }
        }

        /// <summary>
        /// Gets the blade angle of the blade that cuts the specified flank
        /// </summary>
        /// <param name="state_flank"></param>
        /// <returns></returns>
        public double BladeAngleFromStateFlank(ActiveConicalFlank state_flank)
        {
            if ((CuttingShaftAngleOutside && state_flank == ActiveConicalFlank.Drive) || (!CuttingShaftAngleOutside && state_flank == ActiveConicalFlank.Coast))
            {
                return BladeAngleConcave;
            }
            return BladeAngleConvex;
        }

        /// <summary>
        /// Gets the absolute blade angle of the convex (true) or concave (false) blade
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double BladeAngle(bool P)
        {
            if (P)
            {
                return (Math.Abs(BladeAngleConvex));
            }
            else
            {
                return (Math.Abs(BladeAngleConcave));
            }
        }
        /// <summary>
        /// Gets the toprem angle of the convex (true) or concave (false) blade
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public double TopremAngle(bool state)
        {
            if (state)
            {
                return TopremAngleConvex;
            }
            else
            {
                return TopremAngleConcave;
            }
        }

        /// <summary>
        /// Gets the toprem length of the convex (true) or concave (false) blade
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public double CutterSharpEdgeLength(bool state)
        {
            if (state)
            {
                return (TopremLengthConvex);
            }
            else
            {
                return (TopremLengthConcave);
            }
        }       
        /// <summary>
        /// The names are crossed: the "Concave" pair reads the convex blade angle and the "Convex"
        /// pair reads the concave one.
        /// </summary>
        public double SineWConcave { get { return Math.Sin(BladeAngleConvex); } }
        public double CosWConcave { get { return Math.Cos(BladeAngleConvex); } }
        public double SineWConvex { get { return Math.Sin(BladeAngleConcave); } }
        public double CosWConvex { get { return Math.Cos(BladeAngleConcave); } }

        /// <summary>
        /// Gets or sets the parabolic coefficient of the convex blade
        /// </summary>
        [Reportable("Inner Parabolic Coefficient Convex", MeasurementType.ReciprocalLength)]
        [VariableLimitsProperty(-1000, 1000)]
        public double ParabolicCoefficientConvex
        {
            get
            {
                return ConvexBlade.ParabolicCoefficient;
            }
            set
            {
                if (ConvexBlade.ParabolicCoefficient != value)
                {
                    ConvexBlade.ParabolicCoefficient = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the parabolic coefficient of the concave blade
        /// </summary>
        [VariableLimitsProperty(-1000, 1000)]
        [Reportable("Outer Parabolic Coefficient Concave", MeasurementType.ReciprocalLength)]
        public double ParabolicCoefficientConcave
        {
            get
            {
                return ConcaveBlade.ParabolicCoefficient;
            }
            set
            {
                if (ConcaveBlade.ParabolicCoefficient != value)
                {
                    ConcaveBlade.ParabolicCoefficient = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets the parabolic coefficient of the convex (true) or concave (false) blade
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double ParabolicCoeffCutter(bool P)
        {
            if (P)
            {
                return ParabolicCoefficientConvex;
            }
            else
            {
                return ParabolicCoefficientConcave;
            }
        }

        /// <summary>
        /// Gets the apex location of the parabola of the convex (true) or concave (false) blade
        /// </summary>
        public double ParabolicApex(bool P)
        {
            if (P)
            {
                return ParabolicApexConvex;
            }
            else
            {
                return ParabolicApexConcave;
            }
        }

        /// <summary>
        /// Gets or sets the apex location of the parabola of the convex blade
        /// </summary>
        [Reportable("Inner Parabolic Apex Location Convex", MeasurementType.LinearSmall)]
        [VariableLimitsProperty(-1, 1)]
        public double ParabolicApexConvex
        {
            get
            {
                return ConvexBlade.ParabolicApexLocation;
            }
            set
            {
                if (ConvexBlade.ParabolicApexLocation != value)
                {
                    ConvexBlade.ParabolicApexLocation = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the apex location of the parabola of the concave blade
        /// </summary>
        [Reportable("Outer Parabolic Apex Location Concave", MeasurementType.LinearSmall)]
        [VariableLimitsProperty(-1, 1)]
        public double ParabolicApexConcave
        {
            get
            {
                return ConcaveBlade.ParabolicApexLocation;
            }
            set
            {
                if (ConcaveBlade.ParabolicApexLocation != value)
                {
                    ConcaveBlade.ParabolicApexLocation = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the angle swept by the edge radius of a parabolic blade
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public double PressureAngleInCuttersCoordinates(bool state)
        {
            double w = BladeAngle(state);
            double o = ParabolicApex(state);
            double Rb = ParabolicCoeffCutter(state);
            double d = ParabolicBladeStartParameter(FlankFromBladeSide(state));
            // Slope of the parabola at the start parameter d, measured against the cutter axis;
            // with a zero parabolic coefficient it reduces to atan(cot w), i.e. 90 degrees minus
            // the blade angle, the same sweep a straight blade gets.
            double pa = Math.Atan((-Math.Cos(w) - 2 * Rb * (o - d) * Math.Sin(w)) / (-Math.Sin(w) + 2 * Rb * (o - d) * Math.Cos(w)));
            return Math.Abs(pa);
        }

        /// <summary>
        /// Gets the blade parameter at which the parabolic blade meets the edge radius, for the blade that cuts the specified flank
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double ParabolicBladeStartParameter(ActiveConicalFlank P)
        {
            string name = "min parabolic blade param. inner- " + BladeSideFromFlank(P).ToString();
            // Cached per blade side, so the root is solved once until Invalidate clears the cache
            // after any setter change.
            return Cache.Evaluate(name, () =>
            {
                // The search range runs from zero to the parabolic apex of that blade; a zero or
                // negative apex leaves an empty or reversed range for the solver.
                IRN solver = new IRN(new CRN(ParabolicRollLengthInCutterConvex), new DoubleRange(0, ParabolicApex(BladeSideFromFlank(P))), 1e-8, 1e-8, new object[] { BladeSideFromFlank(P) });
                return solver.FU();
            });
        }
        private double ParabolicRollLengthInCutterConvex(double u, params object[] includeConvex)
        {
            // The blade side arrives boxed in the parameter array; the root finder passes it as a
            // bool through its object[] argument.
            bool convex = (bool)includeConvex[0];
            double f = ParabolicApex(convex);
            double p = ParabolicCoeffCutter(convex);
            double w = BladeAngle(convex);
            double s = EdgeRadius(convex);
            // Residual whose root in [0, parabolic apex] is where the edge radius meets the
            // parabola tangentially; ParabolicBladeStartParameter solves it with a root finder to
            // 1e-8, so the sign must change across that range or no start parameter is found.
            double result = -s * (1 + 1 / Math.Sqrt(1 + 4 * MathFunctions.Square(p * (f - u))) * (-Math.Sin(w) + 2 * p * (f - u) * Math.Cos(w))) + u * Math.Cos(w) - p * MathFunctions.Square(u - f) * Math.Sin(w);
            return result;
        }
        /// <summary>
        /// Gets the rolling tip radius of the convex (true) or concave (false) blade
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public double RollingTipRadiusCutter(bool state)
        {
            if (state)
            {
                return RollingTipRadiusConvex;
            }
            else
            {
                return RollingTipRadiusConcave;
            }
        }

        /// <summary>
        /// Gets whether the blade type is fixed, in which case it is not reported as editable.
        /// </summary>
        public virtual bool BladeTypeIsFixed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the arc radius of the convex circular arc blade
        /// </summary>
        public double RollingTipRadiusConvex
        {
            get
            {
                return ConvexBlade.RollingTipRadius;
            }
            set
            {
                if (ConvexBlade.RollingTipRadius != value)
                {
                    ConvexBlade.RollingTipRadius = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the arc radius of the concave circular arc blade
        /// </summary>
        public double RollingTipRadiusConcave
        {
            get
            {
                return ConcaveBlade.RollingTipRadius;
            }
            set
            {
                if (ConcaveBlade.RollingTipRadius != value)
                {
                    ConcaveBlade.RollingTipRadius = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the centre of the blade arc of a circular arc blade
        /// </summary>
        /// <param name="usetipradius"></param>
        /// <returns></returns>
        public UZP RollingLengthFromCutterApex(bool usetipradius)
        {
            double u = PointRadius(usetipradius);
            int s = usetipradius ? -1 : 1;
            // The arc centre sits one arc radius from the nominal point along the blade normal;
            // the convex blade steps inward (s = -1) and the concave blade steps outward.
            double d = RollingTipRadiusCutter(usetipradius) * Math.Cos(BladeAngle(usetipradius));
            u += s * d;
            double v = RollingTipRadiusCutter(usetipradius) * Math.Sin(BladeAngle(usetipradius));
            UZP Rolling_tip_center = new UZP(u, v);
            return Rolling_tip_center;
        }
        /// <summary>
        /// Gets the centre of the edge radius of a circular arc blade
        /// </summary>
        /// <param name="usetipradius"></param>
        /// <returns></returns>
        public UZP FaltureToTipPoint(bool usetipradius)
        {
            UZP Rolling_tip_center = RollingLengthFromCutterApex(usetipradius);
            double u = Rolling_tip_center.X;
            int s = usetipradius ? -1 : 1;
            // Places the edge-radius centre where a circle of radius (arc radius + edge radius)
            // about the arc centre meets the line one edge radius below the tip. The square root
            // is NaN when the arc is too small to reach that line.
            double v = Math.Sqrt(MathFunctions.Square(RollingTipRadiusCutter(usetipradius) + EdgeRadius(usetipradius)) - MathFunctions.Square(Rolling_tip_center.Y + EdgeRadius(usetipradius)));
            u -= s * v;
            double d = -EdgeRadius(usetipradius);
            UZP k = new UZP(u, d);
            return k;
        }
        /// <summary>
        ///  Gets the angle swept by the edge radius of a circular arc blade
        /// </summary>
        /// <param name="usetipradius"></param>
        /// <returns></returns>
        public double RootAngleUsingTip(bool usetipradius)
        {
            UZP falture = RollingLengthFromCutterApex(usetipradius);
            UZP faulturetiptip = FaltureToTipPoint(usetipradius);
            // Angle between the edge-radius centre and the arc centre, which is the angle the edge
            // radius sweeps before it meets the arc.
            double u = Math.Abs(Math.Atan((falture.X - faulturetiptip.X) / (falture.Y + EdgeRadius(usetipradius))));
            return (u);
        }

        /// <summary>
        /// Gets the arc length of a circular arc blade between the nominal point and the edge radius
        /// </summary>
        public double ArcLengthToTip(bool convex)
        {
            double j = RootAngleUsingTip(convex);
            // The arc runs from the nominal point, at 90 deg minus the blade angle, down to the
            // edge-radius junction; arc length is that angle times the arc radius.
            double w = Math.PI / 2 - BladeAngle(convex) - j;
            return w * RollingTipRadiusCutter(convex);
        }

        /// <summary>
        /// Gets the arc length of a circular arc blade between the nominal point and the edge radius, for the blade that cuts the specified flank
        /// </summary>
        public double ArcLengthToTip(ActiveConicalFlank P)
        {
            // The flank-to-blade mapping reverses with CuttingShaftAngleOutside, because the
            // concave blade cuts the drive flank only when it is true.
            if (CuttingShaftAngleOutside)
            {
                return ArcLengthToTip(P == ActiveConicalFlank.Coast);
            }
            return ArcLengthToTip(P == ActiveConicalFlank.Drive);
        }

        public virtual bool IsStraightBlade
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the blade that cuts the specified flank has a toprem
        /// </summary>
        public bool HasToprem(ActiveConicalFlank state_flank)
        {
            if (CuttingBladeType != CutterBladeType.Straight)
            {
                return false;
            }
            if (!IsStraightBlade || TopremAngle(state_flank) == 0 || TopremLength(state_flank) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool HasToprem(bool state_flank)
        {
            ActiveConicalFlank efl_flank;
            if ((CuttingShaftAngleOutside && state_flank) || (!CuttingShaftAngleOutside && !state_flank))
            {
                efl_flank = ActiveConicalFlank.Coast;
            }
            else
            {
                efl_flank = ActiveConicalFlank.Drive;
            }

            return HasToprem(efl_flank);
        }

        public double BladeParameterWithToprem(ActiveConicalFlank P)
        {
            // Turns the toprem length into blade parameter units by projecting along the toprem
            // direction and dividing by the cosine of the blade angle.
            double pr = TopremLength(P) * Math.Cos(Math.Abs(BladeAngleFromStateFlank(P)) - TopremAngle(P)) / Math.Cos(BladeAngleFromStateFlank(P));
            return pr;
        }

        /// <summary>
        /// Gets the blade parameter at which the blade profile starts, after the edge radius, for the blade that cuts the specified flank
        /// </summary>
        public double BladeStartParameter(ActiveConicalFlank P)
        {
            switch (CuttingBladeType)
            {
                case CutterBladeType.CircularArc:
                    return ArcLengthToTip(P);
                case CutterBladeType.Parabolic:
                    return ParabolicBladeStartParameter(P);
                case CutterBladeType.Straight:
                    // A toprem only moves the start when its angle is zero or above; a negative
                    // toprem angle falls back to the plain edge-radius tangent length.
                    if (HasToprem(P) && TopremAngle(P) >= 0)
                    {
                        return BladeParameterWithToprem(P);
                    }
                    // Straight blade without toprem: the tangent length of the edge radius is
                    // r*tan((90deg - w)/2). For example, r = 1 mm and w = 20 deg give 1 mm *
                    // tan(35 deg), about 0.70 mm.
                    return EdgeRadius(P) * Math.Tan(0.5 * (0.5 * MathConstants.Pi - Math.Abs(BladeAngleFromStateFlank(P))));
                default:
                    return Double.NaN;
            }
        }

        /// <summary>
        /// Gets the radius of the blade at blade parameter u
        /// </summary>
        public double BladeRadius(double u, bool P)
        {
            int s = P ? 1 : -1;
            double rc = PointRadius(P);
            double w = BladeAngle(P);
            double r = 0;
            switch (this.CuttingBladeType)
            {
                case CutterBladeType.Straight:
                    {
                        // The sign s makes the convex (inner) blade move inward and the concave
                        // blade move outward as u grows.
                        r = rc - (s * u * Math.Sin(w));
                        break;
                    }

                case CutterBladeType.Parabolic:
                    {
                        // The parabola adds a deviation of coefficient*(u - apex)^2 normal to the
                        // straight blade line, so the profile meets the straight line, with equal
                        // slope, at u = apex.
                        r = rc - (s * ((u * Math.Sin(w)) + (ParabolicCoeffCutter(P) * MathFunctions.Square(u - ParabolicApex(P)) * Math.Cos(w))));
                        break;
                    }

                case CutterBladeType.CircularArc:
                    {
                        UZP cutter_apex = RollingLengthFromCutterApex(P);
                        double d = RollingTipRadiusCutter(P);
                        // The parameter u is arc length, so u/d is the angle turned along the arc
                        // from the blade angle.
                        r = cutter_apex.X + (s * d * Math.Cos(BladeAngle(P) + (u / d)));
                        break;
                    }
            }
            return r;
        }

        /// <summary>
        /// Gets the blade point at blade parameter u, rotated about the cutter axis by the given angle
        /// </summary>
        public QZP BladeInCutterSys(double angle, double u, bool R)
        {
            double rc = BladeRadius(u, R);
            QZP r = new QZP(rc, 0, 0);
            double w = BladeAngle(R);
            switch (this.CuttingBladeType)
            {
                case CutterBladeType.Straight:
                    {
                        // Z is negative along the blade, so points further up the blade lie below
                        // the tip plane (z = 0).
                        double w1 = -u * Math.Cos(w);
                        r = new QZP(r.X, r.Y, w1);
                        break;
                    }
                case CutterBladeType.CircularArc:
                    {
                        UZP cutter_apex = RollingLengthFromCutterApex(R);
                        double d = RollingTipRadiusCutter(R);
                        double w1 = -(d * Math.Sin(w + (u / d)) - cutter_apex.Y);
                        r = new QZP(r.X, r.Y, w1);
                        break;
                    }
                case CutterBladeType.Parabolic:
                    {
                        double w1 = -u * Math.Cos(w) + ParabolicCoeffCutter(R) * MathFunctions.Square(u - ParabolicApex(R)) * Math.Sin(w);
                        r = new QZP(r.X, r.Y, w1);
                        break;
                    }
            }
            // The profile is first built in the XZ plane (y = 0) and then rotated about the cutter
            // axis to its angular position.
            r = CutterRotation.Rotate(ref r, angle);
            return r;
        }

        /// <summary>
        /// Gets the tangent to the blade at blade parameter u, rotated about the cutter axis by the given angle
        /// </summary>
        public EZP BladeTangentInCutterSys(double angle, double u, bool usetipradius, Hand hand)
        {
            // The hand only flips the tangent's sign; the profile point itself does not depend on
            // hand.
            int h = hand == Hand.Right ? 1 : -1;
            int s = usetipradius ? 1 : -1;
            EZP a = default(EZP);
            double d = BladeAngle(usetipradius);
            EZP el;
            switch (this.CuttingBladeType)
            {
                case CutterBladeType.CircularArc:
                    {
                        el = new EZP(-Math.Cos(d + (u / RollingTipRadiusCutter(usetipradius))), 0, s * Math.Sin(d + (u / RollingTipRadiusCutter(usetipradius))));
                        a = EZP.SOIT(h, ref el);
                        break;
                    }
                case CutterBladeType.Straight:
                    {
                        el = new EZP(-Math.Cos(d), 0, s * Math.Sin(d));
                        a = EZP.SOIT(h, ref el);
                        break;
                    }
                case CutterBladeType.Parabolic:
                    {
                        // Derivative of the parabolic profile with respect to u; it equals the
                        // straight-blade tangent at u = apex.
                        el = new EZP(-(Math.Cos(d) - 2 * ParabolicCoeffCutter(usetipradius) * (u - ParabolicApex(usetipradius)) * Math.Sin(d)), 0,
                        s * Math.Sin(d) + s * 2 * ParabolicCoeffCutter(usetipradius) * (u - ParabolicApex(usetipradius)) * Math.Cos(d));
                        a = EZP.SOIT(h, ref el);
                        break;
                    }
            }
            a = CutterRotation.Rotate(ref a, angle);
            return a;
        }

        /// <summary>
        /// Gets the radius of the point on the edge radius at the given edge angle
        /// </summary>
        public double EdgeRadiusPointRadius(double theta, bool convex)
        {
            double edgeRadius = EdgeRadius(convex);
            double bladeAngle = BladeAngle(convex);
            double pointRadius = PointRadius(convex);
            double result;
            if (CuttingBladeType == CutterBladeType.CircularArc)
            {
                double centre = FaltureToTipPoint(convex).X;
                // Theta runs from 0 at the tip; at theta = 0 the point lies directly under the
                // edge-radius centre.
                result = centre - InvertNumberFromBool(convex) * edgeRadius * Math.Sin(theta);
            }
            else if (CuttingBladeType == CutterBladeType.Parabolic)
            {
                double u = ParabolicBladeStartParameter(FlankFromBladeSide(convex));
                double sweep = EdgeRadiusSweepAngle(convex);
                // Edge-radius centre for the parabolic blade: the profile point at the start
                // parameter, offset back by edgeRadius*sin(sweep) so that the circle is tangent
                // there.
                double centre = pointRadius + InvertNumberFromBool(convex) * (-u * Math.Sin(bladeAngle) - ParabolicCoeffCutter(convex) * MathFunctions.Square(u - ParabolicApex(convex)) * Math.Cos(bladeAngle) + edgeRadius * Math.Sin(sweep));
                result = centre - InvertNumberFromBool(convex) * edgeRadius * Math.Sin(theta);
            }
            else
            {
                if (HasToprem(convex))
                {
                    // With a toprem, the edge radius blends into the toprem line instead of the
                    // blade, so its effective angle is the blade angle minus the toprem angle. The
                    // point radius is also shifted to the toprem's intersection with the tip
                    // plane.
                    bladeAngle -= TopremAngle(convex);
                    pointRadius += -InvertNumberFromBool(convex) * CutterSharpEdgeLength(convex) * (Math.Tan(BladeAngle(convex)) * Math.Cos(bladeAngle) - Math.Sin(bladeAngle));
                }
                // The term r*tan(45deg - w/2) moves the centre off the sharp point by the
                // edge-radius tangent length, matching the straight-blade start parameter.
                result = pointRadius + InvertNumberFromBool(convex) * (edgeRadius * Math.Tan(0.25 * MathConstants.Pi - 0.5 * bladeAngle) - edgeRadius * Math.Sin(theta));
            }
            return result;
        }

        /// <summary>
        /// Gets the point on the edge radius at the given edge angle, rotated about the cutter axis by the given angle
        /// </summary>
        public QZP EdgeRadiusInCutterSys(double angle, double theta, bool convex)
        {
            double edgeRadius = EdgeRadius(convex);
            double radius = EdgeRadiusPointRadius(theta, convex);
            // Depth -r(1 - cos theta) puts the tip point (theta = 0) at z = 0.
            QZP point = new QZP(radius, 0, -edgeRadius * (1 - Math.Cos(theta)));
            point = CutterRotation.Rotate(ref point, angle);
            return point;
        }

        /// <summary>
        /// Gets the angle swept by the edge radius
        /// </summary>
        public double EdgeRadiusSweepAngle(bool convex)
        {
            switch (CuttingBladeType)
            {
                case CutterBladeType.CircularArc:
                    return RootAngleUsingTip(convex);
                case CutterBladeType.Parabolic:
                    return PressureAngleInCuttersCoordinates(convex);
                case CutterBladeType.Straight:
                    // For a straight blade, the edge radius sweeps from horizontal at the tip
                    // round to the blade direction, which is 90 deg minus the blade angle. A
                    // toprem adds its own angle.
                    double sweep = Math.PI / 2 - BladeAngle(convex);
                    if (HasToprem(convex))
                    {
                        sweep += TopremAngle(convex);
                    }
                    return sweep;
                default:
                    return Double.NaN;
            }
        }

        /// <summary>
        /// Gets the tangent to the edge radius at the given edge angle, rotated about the cutter axis by the given angle
        /// </summary>
        public EZP EdgeRadiusTangentInCutterSys(double angle, double theta, bool convex, Hand hand)
        {
            int h = hand == Hand.Right ? 1 : -1;
            int s = convex ? 1 : -1;
            EZP direction = new EZP(-Math.Sin(theta), 0, s * Math.Cos(theta));
            EZP tangent = EZP.SOIT(h, ref direction);
            tangent = CutterRotation.Rotate(ref tangent, angle);
            return tangent;
        }

        /// <summary>
        /// Gets the point on the toprem at parameter u, rotated about the cutter axis by the given angle
        /// </summary>
        public QZP TopremInCutterSys(double angle, double u, bool convex)
        {
            int s = convex ? 1 : -1;
            double bladeAngle = BladeAngle(convex);
            double topremBladeAngle = bladeAngle - TopremAngle(convex);
            double pointRadius = BladeRadius(0, convex);
            // The toprem start is found where the toprem line crosses the tip plane. It is derived
            // from the sharp point (u = 0) and the toprem length, using the same offset as
            // EdgeRadiusPointRadius.
            double topremStart = pointRadius - s * CutterSharpEdgeLength(convex) * (Math.Tan(bladeAngle) * Math.Cos(topremBladeAngle) - Math.Sin(topremBladeAngle));
            QZP point = new QZP(topremStart - s * u * Math.Sin(topremBladeAngle), 0, -u * Math.Cos(topremBladeAngle));
            point = CutterRotation.Rotate(ref point, angle);
            return point;
        }

        /// <summary>
        /// Gets the tangent to the toprem, rotated about the cutter axis by the given angle
        /// </summary>
        public EZP TopremTangentInCutterSys(double angle, bool convex, Hand hand)
        {
            int s = convex ? 1 : -1;
            double bladeAngle = BladeAngle(convex);
            double topremBladeAngle = bladeAngle - TopremAngle(convex);
            int h = hand == Hand.Right ? 1 : -1;
            EZP direction = new EZP(-Math.Cos(topremBladeAngle), 0, s * Math.Sin(topremBladeAngle));
            EZP tangent = EZP.SOIT(h, ref direction);
            tangent = CutterRotation.Rotate(ref tangent, angle);
            return tangent;
        }

        /// <summary>
        /// Gets the normal to the blade, rotated about the cutter axis by the given angle
        /// </summary>
        public EZP BladeNormalInCutterSys(bool convex, double angle)
        {
            double bladeAngle = BladeAngle(convex);
            int s = convex ? 1 : -1;
            EZP normal = new EZP(-s * Math.Sin(bladeAngle), 0, -Math.Cos(bladeAngle));
            normal = CutterRotation.Rotate(ref normal, angle);
            return normal;
        }

        /// <summary>
        /// Gets the product of the blade normal and the blade tangent at blade parameter u
        /// </summary>
        public EZP BladeBinormalInCutterSys(double angle, double u, bool convex, Hand hand)
        {
            EZP normal = BladeNormalInCutterSys(convex, angle);
            EZP binormal = EZP.SOIT(ref normal, BladeTangentInCutterSys(angle, u, convex, hand));
            return binormal;
        }

        public double BladeOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the curvature of the blade surface in the circumferential direction at blade parameter u
        /// </summary>
        public double CircumferentialCurvature(double u, bool convex)
        {
            double radius = BladeRadius(u, convex);
            // Normal curvature of the surface of revolution in the hoop direction: cos(blade
            // angle)/radius. It is infinite when the radius reaches zero.
            return Math.Cos(BladeAngle(convex)) / radius;
        }

        /// <summary>
        /// Gets the side of the blade (true for convex) that cuts the specified flank
        /// </summary>
        private bool BladeSideFromFlank(ActiveConicalFlank flankType)
        {
            // Inverse of FlankFromBladeSide; the two must stay consistent or cached start
            // parameters will be keyed to the wrong side.
            if (flankType == ActiveConicalFlank.Coast)
            {
                if (CuttingShaftAngleOutside)
                {
                    return true;
                }
                return false;
            }
            if (CuttingShaftAngleOutside)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the flank cut by the convex (true) or concave (false) blade
        /// </summary>
        private ActiveConicalFlank FlankFromBladeSide(bool convex)
        {
            // CuttingShaftAngleOutside means the concave blade cuts drive, so the convex blade
            // then cuts coast, and the other way round when it is false.
            if ((CuttingShaftAngleOutside && convex) || (!CuttingShaftAngleOutside && !convex))
            {
                return ActiveConicalFlank.Coast;
            }
            return ActiveConicalFlank.Drive;
        }

        /// <summary>
        /// It converts true and false to +1 or -1
        /// </summary>
        /// <param name="usetipradius"></param>
        /// <returns></returns>
        private int InvertNumberFromBool(bool usetipradius)
        {
            int s;
            if (usetipradius == false)
            {
                s = -1;
            }
            else
            {
                s = 1;
            }
            return s;
        }
        /// <summary>
        /// The options available for the drawings of the cutter blades.
        /// </summary>
        public List<DrawingOption> OptionsForDrawing(string drawing)
        {
            List<DrawingOption> optionsForDrawing = new List<DrawingOption>();
            optionsForDrawing.Add(new DrawingOption(DrawingNames.Monochrome, true, Color.Black));
            optionsForDrawing.Add(new DrawingOption(DrawingNames.Measurements, true, Color.Black));
            return optionsForDrawing;
        }
        /// <summary>
        /// Gets the geometry of both blades and the edge radii of the cutter.
        /// </summary>
        public IGeometricModel Geometry
        {
            get
            {
                // Cached until Invalidate; any setter that changes the shape must call Invalidate
                // or this will return stale geometry.
                return Cache.Evaluate("Geometry", () =>
                {
                    return CreateGeometry();
                });
            }
        }

        /// <summary>
        /// Gets the geometry of the convex (true) or concave (false) blade of the cutter.
        /// </summary>
        /// <param name="convex_blade"></param>
        /// <returns></returns>
        public IGeometricModel GeometryAccordingTo(bool convex_blade)
        {
            // The cache key includes the side so that the convex and concave results do not
            // collide.
            string name = "Geometry" + convex_blade.ToString();
            return Cache.Evaluate(name, () =>
            {
                return GeometryFlatFile(convex_blade);
            });
        }
        /// <summary>
        /// Gets or sets the range of the blade parameter used for the blade lines in drawings and geometry.
        /// </summary>        
        public DoubleRange RangeOfLcUpBlade
        {
            get
            {
                return rangeOfLcUpBlade;
            }
            set
            {
                rangeOfLcUpBlade = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Creates the geometry of one blade of the cutter.
        /// </summary>
        /// <param name="convex_blade"></param>
        /// <returns></returns>
        public IGeometricModel GeometryFlatFile(bool convex_blade)
        {
            CompositeGeometry system = new CompositeGeometry();            
            system.Add(new GridSurface(BladeGrid(convex_blade), false, false));
            ((IGeometricModel)system).LineColor = Color.Gray;
            return system;
        }

        /// <summary>
        /// Creates the geometry of both blades and the edge radii of the cutter.
        /// </summary>
        public IGeometricModel CreateGeometry()
        {
            CompositeGeometry Adisk = new CompositeGeometry();
            Adisk.Add(new GridSurface(BladeGrid(true), false, false));
            Adisk.Add(new GridSurface(BladeGrid(false), false, false));            
            Adisk.Add(new GridSurface(TipGrid, false, false));
            ((IGeometricModel)Adisk).LineColor = Color.Gray;
            return Adisk;
        }
        
        private QZP[,] TipGrid
        {
            get
            {
                // Uses the same 2 deg to 360 deg angular range as BladeGrid, so the tip strip
                // lines up with the blade surfaces.
                DoubleRange range = new DoubleRange(UnitConversions.ToRadians(2), 2 * MathConstants.Pi);
                QZP[,] grid = new QZP[NoOfAngularSteps + 1, 2];
                double[] angles = range.GriddedValues(NoOfAngularSteps, false).ToArray();

                for (int p = 0; p < grid.GetLength(0); p++)
                {
                    QZP lv1 = EdgeRadiusInCutterSys(angles[p], 0, true);
                    QZP vl2 = EdgeRadiusInCutterSys(angles[p], 0, false);
                    grid[p, 0] = lv1;
                    grid[p, 1] = vl2;
                }

                return grid;
            }
        }
        private QZP[,] BladeGrid(bool P)
        {
            // Grid columns: NoOfTipSteps + 1 edge-radius points followed by NoOfEdges blade
            // points. Rows are angular positions.
            QZP[,] point = new QZP[NoOfAngularSteps + 1, NoOfTipSteps + NoOfEdges + 1];
            ActiveConicalFlank gsfl_flank;
            // Same mapping as FlankFromBladeSide, written out in negated form.
            if (!(CuttingShaftAngleOutside && P) && (CuttingShaftAngleOutside || P))
            {
                gsfl_flank = ActiveConicalFlank.Drive;
            }
            else
            {
                gsfl_flank = ActiveConicalFlank.Coast;
            }
            // The angular range starts at 2 deg, not 0, so the surface leaves a gap instead of
            // closing on itself.
            DoubleRange Angle_degree_range = new DoubleRange(UnitConversions.ToRadians(2), 2 * MathConstants.Pi);
            DoubleRange rang_lower_upper = new DoubleRange(0, EdgeRadiusSweepAngle(P));
            double[] t_interval = rang_lower_upper.GriddedValues(NoOfTipSteps, false).ToArray();
            double[] deg_interval = Angle_degree_range.GriddedValues(NoOfAngularSteps, false).ToArray();
            DoubleRange multiple_value_1;
            double[] resfl_sprow;
            for (int m = 0; m < NoOfAngularSteps + 1; m++)
            {
                for (int q = 0; q < NoOfTipSteps + 1; q++)
                {
                    QZP get_cfl_prec = EdgeRadiusInCutterSys(deg_interval[m], t_interval[q], P);
                    point[m, q] = get_cfl_prec;
                }
            }

            // The blade lines run from the blade start to RangeOfLcUpBlade.Max, which must be set
            // before geometry is built.
            multiple_value_1 = new DoubleRange(BladeStartParameter(gsfl_flank), RangeOfLcUpBlade.Max);
            resfl_sprow = multiple_value_1.GriddedValues(NoOfEdges, false).ToArray();

            for (int q = 0; q < NoOfAngularSteps + 1; q++)
            {
                // Column index s maps to blade sample s - (NoOfTipSteps + 1);
                // GriddedValues(NoOfEdges) supplies exactly NoOfEdges + 1 values to fill those
                // columns.
                for (int s = NoOfTipSteps + 1; s < point.GetLength(1); s++)
                {
                    QZP fer = BladeInCutterSys(deg_interval[q], resfl_sprow[s - (NoOfTipSteps + 1)], P);
                    point[q, s] = fer;
                }
            }
            return point;
        }

        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (Expression<GXL> exp in base.hiddenReportableProperties)
                {
                    yield return exp;
                }
                // Point radii are derived from Radius and NominalPointWidth here, so they are
                // hidden and read-only unless a subclass computes them automatically.
                if (PointRadiusConvexAutoCalculated == false)
                {
                    yield return () => PointRadiusConcave;
                    yield return () => PointRadiusConvex;
                }
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> exp in base.readOnlyProperties)
                {
                    yield return exp;
                }
                if (PointRadiusConvexAutoCalculated == false)
                {
                    yield return () => PointRadiusConcave;
                    yield return () => PointRadiusConvex;
                }
            }
        }
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> exp in base.invalidReportableProperties)
                {
                    yield return exp;
                }
                if (!BladeTypeIsFixed)
                {
                    yield return () => CuttingBladeType;
                }
                if (CuttingBladeType != CutterBladeType.CircularArc)
                {
                    yield return () => RollingTipRadiusConcave;
                    yield return () => RollingTipRadiusConvex;
                }
                if (CuttingBladeType != CutterBladeType.Parabolic)
                {
                    yield return () => ParabolicCoefficientConvex;
                    yield return () => ParabolicCoefficientConcave;
                    yield return () => ParabolicApexConvex;
                    yield return () => ParabolicApexConcave;
                }
                // Toprem inputs apply only to straight blades. Letter entry hides the numeric
                // length and angle, and numeric entry hides the letters.
                if (!IsStraightBlade || CuttingBladeType != CutterBladeType.Straight)
                {
                    yield return () => TopremEntryType;
                    yield return () => TopremLetterConvex;
                    yield return () => TopremLetterConcave;
                    yield return () => TopremLengthConcave;
                    yield return () => TopremLengthConvex;
                    yield return () => TopremAngleConcave;
                    yield return () => TopremAngleConvex;
                }
                else if (TopremEntryType == TopremEntryType.TopremLetter)
                {
                    yield return () => TopremLengthConcave;
                    yield return () => TopremLengthConvex;
                    yield return () => TopremAngleConcave;
                    yield return () => TopremAngleConvex;
                }
                else
                {
                    yield return () => TopremLetterConvex;
                    yield return () => TopremLetterConcave;
                }
                // Protuberance is shown only when bevel or hypoid gears are rated by ISO 10300
                // method B1.
                GearRatingSettings settings = GearRatingSettings.Default;
                bool bevelRatedByIsoB1 = settings.BevelRatingMethod == RatingMethods.ISO && settings.BevelISO10300Method == ISO10300RatingMethod.B1;
                bool hypoidRatedByIsoB1 = settings.HypoidGearRatingMethod == HypoidRatingMethod.ISO && settings.HypoidISO10300Method == ISO10300RatingMethod.B1;
                if (!bevelRatedByIsoB1 && !hypoidRatedByIsoB1)
                {
                    yield return () => ProtuberanceConcave;
                    yield return () => ProtuberanceConvex;
                }
            }
        }
        #endregion


        #region Drawing        
        /// <summary>
        ///     Gets the offset used to place dimensions beside a blade drawing.
        /// </summary>
        protected double AnnotationOffset(bool convex)
        {
            // A third of the blade's radial extent. It is negative when the end lies inward of the
            // start, which flips where dimensions go.
            return (BladeEndPoint(convex).X - BladeStartPoint(convex).X) / 3;
        }

        /// <summary>
        ///     Gets the calculated point width between the tips of the blades.
        /// </summary>
        [Reportable("Calculated Point Width", MeasurementType.LinearSmall)]
        public double PointWidth
        {            
            // Measured between the two edge-radius tips, so it differs from the nominal width when
            // edge radii, toprem or blade shape move the tips.
            get { return TipPoint(false).X - TipPoint(true).X; }
        }

        /// <summary>
        ///     Gets the text size for drawing annotations.
        /// </summary>
        protected double PointWidthFont { get { return PointRadiusConcave * 5 / 1000; } }

        public virtual List<string> AvailableDrawings
        {
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Creates the drawing of the cutter blades.
        /// </summary>
        public Drawable CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            DrawingGroup group = new DrawingGroup();
            DrawingGroup dimensions = new DrawingGroup();
            // Each pinion-finish drawing omits the opposite blade, and the tip line and
            // point-width dimension need both blades.
            if(drawingName != DrawingNames.PinionFinishCutterConvex) dimensions.Add(BladeDrawing(group, false, selectedDrawingOptions));
            if(drawingName != DrawingNames.PinionFinishCutterConcave) dimensions.Add(BladeDrawing(group, true, selectedDrawingOptions));
            if(drawingName != DrawingNames.PinionFinishCutterConvex && drawingName != DrawingNames.PinionFinishCutterConcave)
            {
                bool monochrome = selectedDrawingOptions.Contains(DrawingNames.Monochrome);
                DrawingPen drawingPen = new DrawingPen(monochrome ? Color.Black : Color.Aquamarine, 3);
                QZP convexTip = TipPoint(true);
                QZP concaveTip = TipPoint(false);
                DrawingFunctions.Line(group, new UZP(convexTip.X, convexTip.Y), new UZP(concaveTip.X, concaveTip.Y), drawingPen);
                if(selectedDrawingOptions.Contains(DrawingNames.Measurements))
                {
                    UZP downtip = new UZP(0, -AnnotationOffset(true));
                    double nominalpointwidth = System.Math.Abs(PointRadius(true) - PointRadius(false));
                    DrawingFunctions.DrawLinearDimensionTag(dimensions, new UZP(PointRadius(true), 0),
                       new UZP(PointRadius(false), 0), downtip, "Point Width: " + UnitSystem.LinearSmall.ToDisplayString(nominalpointwidth, true),
                       PointWidthFont, Annotation.Alignment.Centre, Math.PI);
                }
            }
            DrawingGroup result = new DrawingGroup();
            result.Add(group);
            result.Add(dimensions);
            return new Drawable(result, true);
        }

        /// <summary>
        ///     Draws the edge radius of a blade.
        /// </summary>
        private void DrawEdgeRadius(DrawingGroup drawable, bool convex, DrawingPen drawingPen, string[] selectedDrawingOptions)
        {
            DoubleRange doubleRange = new DoubleRange(0, EdgeRadiusSweepAngle(convex));
            double[] angles = doubleRange.GriddedValues(NoOfTipSteps, false).ToArray();
            for(int i = 1; i < NoOfTipSteps + 1; i++)
            {
                QZP start = EdgeRadiusInCutterSys(0, angles[i - 1], convex);
                QZP end = EdgeRadiusInCutterSys(0, angles[i], convex);
                DrawingFunctions.Line(drawable, new UZP(start.X, start.Z), new UZP(end.X, end.Z), drawingPen);
            }
        }

        /// <summary>
        ///     Draws the profile of a blade.
        /// </summary>
        private void DrawBladeProfile(DrawingGroup drawable, bool convex, DrawingPen drawingPen, string[] selectedDrawingOptions)
        {
            for(double i = 1; i <= NoOfEdges; i++)
            {
                UZP start = BladePoint(convex, (i - 1) / NoOfEdges);
                UZP end = BladePoint(convex, i / NoOfEdges);
                DrawingFunctions.Line(drawable, start, end, drawingPen);
            }
        }
        /// <summary>
        ///     Draws the dimensions of the blade shape of a blade.
        /// </summary>
        private void DrawBladeShapeDimensions(DrawingGroup drawable, bool convex)
        {
            if(CuttingBladeType == CutterBladeType.CircularArc)
            {
                DrawCircularArcBladeDimensions(drawable, convex);
                return;
            }
            if(CuttingBladeType == CutterBladeType.Parabolic)
            {
                DrawParabolicBladeDimensions(drawable, convex);
                return;
            }
            DrawStraightBladeAngleDimension(drawable, convex);
        }
        /// <summary>
        ///     Draws the spherical radius and blade angle of a circular arc blade.
        /// </summary>
        private void DrawCircularArcBladeDimensions(DrawingGroup drawable, bool convex)
        {
            double along = DimensionedArcRadius(convex) * Math.Cos(BladeAngleFromStateFlank(FlankFromBladeSide(convex)));
            double across = DimensionedArcRadius(convex) * Math.Sin(BladeAngleFromStateFlank(FlankFromBladeSide(convex)));
            UZP midpoint = new UZP(PointRadius(convex), 0);
            UZP toCentre = UZP.SOIT(-InvertNumberFromBool(convex), new UZP(along, 0));
            DrawingFunctions.Line(drawable, midpoint, UZP.FUCT(midpoint, toCentre), DimensionPen);
            UZP offset = new UZP(0, (CuttingShaftAngleOutside && convex || !CuttingShaftAngleOutside && !convex) ? -across : across);
            // When the blade is shorter than the arc radius, the radius is shown on an auxiliary
            // line, since the drawn segment is clipped to the blade length.
            if(DimensionedArcRadius(convex) < RollingTipRadiusCutter(convex))
            {
                DrawingFunctions.AuxiliaryLine(drawable, midpoint, UZP.FUCT(UZP.FUCT(midpoint, toCentre), offset), UZP.KOA, "Spherical Radius " + UnitSystem.LinearSmall.ToDisplayString(RollingTipRadiusCutter(convex), true), PointWidthFont);
            }
            else
            {
                DrawingFunctions.Line(drawable, midpoint, UZP.FUCT(UZP.FUCT(midpoint, toCentre), offset), DimensionPen);
                DrawingFunctions.DrawAngularDimensionTag(drawable, "Spherical Radius " + UnitSystem.LinearSmall.ToDisplayString(RollingTipRadiusCutter(convex), true), midpoint, UZP.FUCT(UZP.FUCT(midpoint, toCentre), offset), PointWidthFont, Annotation.Alignment.Centre, Math.PI);
            }
            double arcRadius = along / 4;
            if(arcRadius > 0)
            {
                double endAngle = CuttingShaftAngleOutside ? BladeAngleFromStateFlank(FlankFromBladeSide(convex)) : -BladeAngleFromStateFlank(FlankFromBladeSide(convex));
                DrawingFunctions.Arc(drawable, arcRadius, convex ? MathConstants.Pi : 2 * MathConstants.Pi, endAngle, midpoint, null);
                UZP labelOffset = UZP.SOIT((CuttingShaftAngleOutside && convex || !CuttingShaftAngleOutside && !convex ? -1 : 1) * 0.25, new UZP(along, across));
                UZP labelStart = UZP.HVIT(UZP.FUCT(midpoint, labelOffset), new UZP(along, 2 * along));
                UZP labelEnd = UZP.FUCT(UZP.FUCT(midpoint, labelOffset), new UZP(along, 2 * along));
                Annotation.Alignment alignment = CuttingShaftAngleOutside ? Annotation.Alignment.Centre : convex ? Annotation.Alignment.Right : Annotation.Alignment.Left;
                DrawingFunctions.DrawAngularDimensionTag(drawable, "Blade Angle " + UnitSystem.Angle.ToDisplayString(Math.Abs(BladeAngleFromStateFlank(FlankFromBladeSide(convex))), true), labelStart, labelEnd, PointWidthFont, alignment, Math.PI);
            }
        }
        /// <summary>
        ///     Draws the blade angle and apex of parabola of a parabolic blade.
        /// </summary>
        private void DrawParabolicBladeDimensions(DrawingGroup drawable, bool convex)
        {
            UZP midpoint = new UZP(PointRadius(convex), 0);
            double w = System.Math.Abs(BladeAngleFromStateFlank(FlankFromBladeSide(convex)));
            double f = ParabolicApex(convex);
            UZP toApex = UZP.SOIT(-2 * f, new UZP(InvertNumberFromBool(convex) * Math.Cos(MathConstants.Pi / 2 - w), Math.Sin(MathConstants.Pi / 2 - w)));
            DrawingFunctions.Line(drawable, midpoint, UZP.FUCT(midpoint, toApex), DimensionPen);
            DrawingFunctions.Line(drawable, midpoint, UZP.HVIT(midpoint, new UZP(0, 2 * f * Math.Sin(MathConstants.Pi / 2 - w))), DimensionPen);
            if(f > 0)
            {
                double endAngle = (CuttingShaftAngleOutside ? 1 : -1) * BladeAngleFromStateFlank(FlankFromBladeSide(convex));
                DrawingFunctions.Arc(drawable, f, -MathConstants.Pi / 2, endAngle, midpoint, null);
                UZP labelStart = UZP.HVIT(midpoint, new UZP(f, 2 * f));
                UZP labelEnd = UZP.FUCT(midpoint, new UZP(f, f));
                Annotation.Alignment alignment = convex ? Annotation.Alignment.Right : Annotation.Alignment.Left;
                DrawingFunctions.DrawAngularDimensionTag(drawable, "Blade Angle " + UnitSystem.Angle.ToDisplayString(Math.Abs(w), true), labelStart, labelEnd, PointWidthFont, alignment, Math.PI);
            }
            UZP offset = UZP.SOIT(0.5, new UZP(AnnotationOffset(convex), 0));
            DrawingFunctions.DrawLinearDimensionTag(drawable, midpoint, UZP.FUCT(midpoint, toApex), offset, "Apex of parabola " + UnitSystem.LinearSmall.ToDisplayString(f, true), PointWidthFont, Annotation.Alignment.Centre, Math.PI);
        }
        /// <summary>
        ///     Draws the point radius dimension of a circular arc blade.
        /// </summary>
        private void DrawPointRadiusDimension(DrawingGroup drawable, bool convex)
        {
            UZP midpoint = new UZP(PointRadius(convex), 0);
            double offset = DimensionedArcRadius(convex) * Math.Sin(BladeAngleFromStateFlank(FlankFromBladeSide(convex)));
            string pointRadius = string.Format("Point Radius {0}", UnitSystem.LinearSmall.ToDisplayString(PointRadius(convex), true));
            UZP toAxis = UZP.SOIT(InvertNumberFromBool(convex), new UZP(Math.Min(PointRadius(convex), DimensionedArcRadius(convex)), 0));
            if(PointRadius(convex) > DimensionedArcRadius(convex))
            {
                DrawingFunctions.AuxiliaryLine(drawable, UZP.HVIT(midpoint, toAxis), midpoint, new UZP(0, Math.Abs(offset)), pointRadius, PointWidthFont);
                return;
            }
            DrawingFunctions.DrawLinearDimensionTag(drawable, UZP.HVIT(midpoint, toAxis), midpoint, new UZP(0, Math.Abs(offset)), pointRadius, PointWidthFont, Annotation.Alignment.Centre, Math.PI);
        }

        private double DimensionedArcRadius(bool convex)
        {
            return Math.Min(RollingTipRadiusCutter(convex), UZP.HVIT(BladeStartPoint(convex), BladeEndPoint(convex)).XEY);
        }

        /// <summary>
        ///     Draws the blade angle dimension of a straight blade.
        /// </summary>
        private void DrawStraightBladeAngleDimension(DrawingGroup drawable, bool convex)
        {
            UZP start = BladeStartPoint(convex);
            UZP middle = UZP.EYDG(UZP.FUCT(BladeEndPoint(convex), start), 2);
            double bladeAngle = BladeAngleFromStateFlank(FlankFromBladeSide(convex));
            double angle = CuttingShaftAngleOutside ? bladeAngle : -bladeAngle;
            double length = UZP.HVIT(middle, start).XEY / 2;
            UZP up = new UZP(0, length);
            // Skips the tag when the start and middle points coincide, giving zero length.
            if(length / 2 > 0)
            {
                DrawingFunctions.DrawAngleTag(drawable, UZP.FUCT(middle, up), middle, angle, "Blade Angle ", PointWidthFont);
            }
        }

        /// <summary>
        ///     Draws the toprem angle dimension.
        /// </summary>
        private void DrawTopremAngleDimension(DrawingGroup drawable, bool convex)
        {
            double direction = 1.5 * Math.PI - BladeAngle(convex) + TopremAngle(convex);
            UZP along = UZP.SOIT(CutterSharpEdgeLength(convex), new UZP(InvertNumberFromBool(convex) * Math.Cos(direction), Math.Sin(direction)));
            UZP topremStart = ToPlanarXZ(TopremInCutterSys(0, CutterSharpEdgeLength(convex), convex));
            double angle = -InvertNumberFromBool(convex) * TopremAngle(convex);
            double length = CutterSharpEdgeLength(convex);
            if(length > 0)
            {
                DrawingFunctions.DrawAngleTag(drawable, UZP.FUCT(topremStart, along), topremStart, angle, "Toprem Angle", PointWidthFont);
            }
        }
        protected UZP ToPlanarXZ(in QZP X)
        {
            return new UZP(X.X, X.Z);
        }
        protected QZP EdgeRadiusEndPoint(bool P)
        {
            return EdgeRadiusInCutterSys(0, EdgeRadiusSweepAngle(P), P);
        }
        protected QZP TipPoint(bool P)
        {
            return EdgeRadiusInCutterSys(0, 0, P);
        }

        /// <summary>
        ///     Draws the toprem of a blade, with its length, angle and depth.
        /// </summary>
        private void DrawToprem(DrawingGroup drawable, bool convex, DrawingPen pen, string[] selectedDrawingOptions)
        {
            UZP topremStart = ToPlanarXZ(TopremInCutterSys(0, CutterSharpEdgeLength(convex), convex));
            UZP topremEnd = ToPlanarXZ(TopremInCutterSys(0, 0, convex));
            DrawingFunctions.Line(drawable, topremStart, ToPlanarXZ(EdgeRadiusEndPoint(convex)), pen);
            if(selectedDrawingOptions.Contains(DrawingNames.Measurements))
            {
                UZP offset = new UZP(AnnotationOffset(convex) / 3, 0);
                Annotation.Alignment alignment = convex ? Annotation.Alignment.Right : Annotation.Alignment.Left;
                DrawingFunctions.DrawLinearDimensionTag(drawable, topremStart, topremEnd, offset, "Toprem Length: " + UnitSystem.LinearSmall.ToDisplayString(CutterSharpEdgeLength(convex), true), PointWidthFont, alignment, Math.PI);
                DrawTopremAngleDimension(drawable, convex);
                // Depth is the vertical gap between the toprem start and its tip-plane crossing.
                DrawingFunctions.DrawLinearDimensionTag(drawable, topremStart, new UZP(topremStart.X, topremEnd.Y), new UZP(2 * AnnotationOffset(convex), 0), "Toprem Depth: " + UnitSystem.LinearSmall.ToDisplayString(topremEnd.Y - topremStart.Y, true), PointWidthFont, Annotation.Alignment.Centre, convex ? MathConstants.Pi / 2 : 3 * MathConstants.Pi / 2);
            }
        }

        private DrawingPen DimensionPen
        {
            get
            {
                DrawingPen drawingPen = new DrawingPen(Color.Gray, 1);

                drawingPen.PenStyle = DashStyle.Dash;
                return drawingPen;
            }
        }
        private DrawingPen OutlinePen
        {
            get
            {
                DrawingPen drawingPen = new DrawingPen(Color.Black, 3);

                return drawingPen;
            }
        }
        /// <summary>
        ///     Gets the point where the blade profile starts.
        /// </summary>
        private UZP BladeStartPoint(bool convex)
        {
            double start = BladeStartParameter(FlankFromBladeSide(convex));
            QZP point = BladeInCutterSys(0, start, convex);
            return new UZP(point.X, point.Z);
        }
        /// <summary>
        ///     Gets the point where the blade profile ends.
        /// </summary>
        private UZP BladeEndPoint(bool convex)
        {
            QZP point = BladeInCutterSys(0, RangeOfLcUpBlade.Max, convex);
            return new UZP(point.X, point.Z);
        }
        /// <summary>
        ///     Gets the point of the blade profile at the given fraction between its start and its end.
        /// </summary>
        private UZP BladePoint(bool convex, double fraction)
        {
            // The fraction must lie in [0, 1]; callers step it as i / count.
            if (fraction < 0 || fraction > 1)
            {
                throw new ArgumentException("The blade coordinate interpolation parameter should be between 0 and 1");
            }
            double start = BladeStartParameter(FlankFromBladeSide(convex));
            // Falls back to 10 when no range is set; the other callers read RangeOfLcUpBlade.Max
            // directly.
            double end = RangeOfLcUpBlade == null ? 10 : RangeOfLcUpBlade.Max;
            double u = start + fraction * (end - start);
            QZP point = BladeInCutterSys(0, u, convex);
            return new UZP(point.X, point.Z);
        }

        /// <summary>
        ///     Draws one blade of the cutter and returns the group of its dimensions.
        /// </summary>
        private DrawingGroup BladeDrawing(DrawingGroup drawable, bool convex, string[] selectedDrawingOptions)
        {
            DrawingGroup group = new DrawingGroup();
            DrawBladeBody(drawable, convex);
            bool monochrome = selectedDrawingOptions.Contains(DrawingNames.Monochrome);
            DrawingPen edgePen = new DrawingPen(monochrome ? Color.Black : Color.Orange, 3);
            DrawingPen bladePen = new DrawingPen(Color.Black, 3);
            DrawingPen topremPen = new DrawingPen(monochrome ? Color.Black : Color.Teal, 3);
            DrawEdgeRadius(drawable, convex, edgePen, selectedDrawingOptions);
            DrawBladeProfile(drawable, convex, bladePen, selectedDrawingOptions);
            if(selectedDrawingOptions.Contains(DrawingNames.Measurements))
            {
                DrawBladeShapeDimensions(group, convex);
                if(CuttingBladeType == CutterBladeType.CircularArc)
                {
                    DrawPointRadiusDimension(group, convex);
                }
            }
            if(HasToprem(convex))
            {
                DrawToprem(drawable, convex, topremPen, selectedDrawingOptions);
            }
            UZP titleCentre = new UZP((BladeEndPoint(convex).X + BladeStartPoint(convex).X) / 2, PointWidthFont * 5);
            UZP titleStart = UZP.HVIT(titleCentre, new UZP(PointWidthFont * 1.5, PointWidthFont * 1.5));
            UZP titleEnd = UZP.FUCT(titleCentre, new UZP(PointWidthFont * 1.5, PointWidthFont * 1.5));
            DrawingFunctions.DrawAngularDimensionTag(group, convex ? "Inner Blade" : "Outer Blade", titleStart, titleEnd, PointWidthFont * 1.5, Annotation.Alignment.Centre, 0);
            return group;
        }

        /// <summary>
        ///     Gets the width of the blade body behind the tip in drawings.
        /// </summary>
        protected virtual double BladeBackOffset(bool convex)
        {
            return -AnnotationOffset(convex);
        }

        /// <summary>
        /// Calculates the outline of a blade for drawings.
        /// </summary>
        private IEnumerable<UZP> BladeOutline(bool P)
        {
            DoubleRange multiple_value_2 = new DoubleRange(0, EdgeRadiusSweepAngle(P));
            double[] s = multiple_value_2.GriddedValues(NoOfTipSteps, false).ToArray();
            List<UZP> cylinder = new List<UZP>();
            // The outline runs from the blade end down to its start, then round the edge radius
            // from its end back to the tip, then across the back, so the polygon is traversed in
            // order.
            for(double q = NoOfAngularSteps; q >= 0; q--)
            {
                cylinder.Add(BladePoint(P, q / NoOfAngularSteps));
            }
            for(int m = NoOfTipSteps; m >= 0; m--)
            {
                cylinder.Add(ToPlanarXZ(EdgeRadiusInCutterSys(0, s[m], P)));
            }
            cylinder.Add(UZP.FUCT(ToPlanarXZ(TipPoint(P)), new UZP(BladeBackOffset(P), 0)));
            cylinder.Add(new UZP(TipPoint(P).X + BladeBackOffset(P), BladeEndPoint(P).Y));
            return cylinder;
        }

        /// <summary>
        /// Draws the hatched body of a blade.
        /// </summary>
        private void DrawBladeBody(DrawingGroup drawable, bool convex)
        {
            IEnumerable<UZP> outline = BladeOutline(convex);
            DrawingPolygon body = new DrawingPolygon(outline);
            body.Style.Action = DrawAction.Fill;
            DrawingStyle style = body.Style;
            HatchFill hatch = new HatchFill(HatchStyle.LightDownwardDiagonal);
            hatch.Opacity = 0.1;
            style.Fill = hatch;
            drawable.Add(body);
            // A back line at the tip is drawn only when CuttingShaftAngleOutside is true and the
            // cutter is not an SB cutter.
            if(CuttingShaftAngleOutside && !IsSBCutter)
            {
                DrawingFunctions.Line(drawable, ToPlanarXZ(TipPoint(convex)), UZP.FUCT(ToPlanarXZ(TipPoint(convex)), new UZP(BladeBackOffset(convex), 0)), OutlinePen);
            }
        }
        #endregion
        #region Setters and Getters

        /// <summary>
        /// Gets the toprem angle for a toprem letter.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        private double TopremAngleFromTopremLetter(TopremLetter g)
        {
            switch(g)
            {
                case TopremLetter.F:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.E:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.C:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.B:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.A:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.Z:
                    return
                     UnitConversions.ToRadians(2.25);
                case TopremLetter.W:
                    return
                     UnitConversions.ToRadians(2.25);

                case TopremLetter.M:
                    return
                     UnitConversions.ToRadians(2.25);


                case TopremLetter.FY:
                    return
                      UnitConversions.ToRadians(3.5);
                case TopremLetter.EY:
                    return
                      UnitConversions.ToRadians(3.5);

                case TopremLetter.CY:
                    return
                      UnitConversions.ToRadians(3.5);
                case TopremLetter.BY:
                    return
                      UnitConversions.ToRadians(3.5);
                case TopremLetter.AY:
                    return
                      UnitConversions.ToRadians(3.5);


                case TopremLetter.FH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.EH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.CH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.BH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.AH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.ZH:
                    return
                     UnitConversions.ToRadians(2.4);

                case TopremLetter.WH:
                    return
                     UnitConversions.ToRadians(2.4);
                case TopremLetter.MH:
                    return
                     UnitConversions.ToRadians(2.4);


                case TopremLetter.FJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.EJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.CJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.BJ:
                    return
                     UnitConversions.ToRadians(3.5);

                case TopremLetter.AJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.ZJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.WJ:
                    return
                     UnitConversions.ToRadians(3.5);
                case TopremLetter.MJ:
                    return
                     UnitConversions.ToRadians(3.5);


                case TopremLetter.FK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.EK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.CK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.BK:
                    return
                     UnitConversions.ToRadians(4.5);

                case TopremLetter.AK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.ZK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.WK:
                    return
                     UnitConversions.ToRadians(4.5);
                case TopremLetter.MK:
                    return
                     UnitConversions.ToRadians(4.5);

                default:
                    // Unlisted letters give a zero angle, and HasToprem then reports no toprem.
                    return
                     0;
            }
        }

        /// <summary>
        /// Gets the toprem length for a toprem letter.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private double BladeLengthFromTopremLetter(TopremLetter v)
        {
            switch(v)
            {
                case TopremLetter.F:
                    return
                     UnitConversions.InchesToMetres(0.05);
                case TopremLetter.E:
                    return
                     UnitConversions.InchesToMetres(0.065);
                case TopremLetter.C:
                    return
                     UnitConversions.InchesToMetres(0.085);
                case TopremLetter.B:
                    return
                     UnitConversions.InchesToMetres(0.105);
                case TopremLetter.A:
                    return
                     UnitConversions.InchesToMetres(0.125);
                case TopremLetter.Z:
                    return
                     UnitConversions.InchesToMetres(0.155);

                case TopremLetter.W:
                    return
                     UnitConversions.InchesToMetres(0.195);

                case TopremLetter.M:
                    return
                     UnitConversions.InchesToMetres(0.235);


                case TopremLetter.FY:
                    return
                     UnitConversions.InchesToMetres(0.05);
                case TopremLetter.EY:
                    return
                     UnitConversions.InchesToMetres(0.065);

                case TopremLetter.CY:
                    return
                     UnitConversions.InchesToMetres(0.085);

                case TopremLetter.BY:
                    return
                     UnitConversions.InchesToMetres(0.105);
                case TopremLetter.AY:
                    return
                     UnitConversions.InchesToMetres(0.125);


                case TopremLetter.FH:
                    return
                     UnitConversions.InchesToMetres(0.05);
                case TopremLetter.EH:
                    return
                     UnitConversions.InchesToMetres(0.065);

                case TopremLetter.CH:
                    return
                     UnitConversions.InchesToMetres(0.08);

                case TopremLetter.BH:
                    return
                     UnitConversions.InchesToMetres(0.1);
                case TopremLetter.AH:
                    return
                     UnitConversions.InchesToMetres(0.12);
                case TopremLetter.ZH:
                    return
                     UnitConversions.InchesToMetres(0.15);

                case TopremLetter.WH:
                    return
                     UnitConversions.InchesToMetres(0.19);
                case TopremLetter.MH:
                    return
                     UnitConversions.InchesToMetres(0.23);


                case TopremLetter.FJ:
                    return
                      UnitConversions.InchesToMetres(0.05);
                case TopremLetter.EJ:
                    return
                    UnitConversions.InchesToMetres(0.065);

                case TopremLetter.CJ:
                    return
                    UnitConversions.InchesToMetres(0.08);

                case TopremLetter.BJ:
                    return
                     UnitConversions.InchesToMetres(0.1);

                case TopremLetter.AJ:
                    return
                     UnitConversions.InchesToMetres(0.12);
                case TopremLetter.ZJ:
                    return
                     UnitConversions.InchesToMetres(0.15);

                case TopremLetter.WJ:
                    return
                      UnitConversions.InchesToMetres(0.19);
                case TopremLetter.MJ:
                    return
                     UnitConversions.InchesToMetres(0.23);


                case TopremLetter.FK:
                    return
                      UnitConversions.InchesToMetres(0.05);
                case TopremLetter.EK:
                    return
                   UnitConversions.InchesToMetres(0.065);

                case TopremLetter.CK:
                    return
                     UnitConversions.InchesToMetres(0.08);


                case TopremLetter.BK:
                    return
                     UnitConversions.InchesToMetres(0.1);

                case TopremLetter.AK:
                    return
                     UnitConversions.InchesToMetres(0.12);
                case TopremLetter.ZK:
                    return
                     UnitConversions.InchesToMetres(0.15);

                case TopremLetter.WK:
                    return
                     UnitConversions.InchesToMetres(0.19);

                case TopremLetter.MK:
                    return
                     UnitConversions.InchesToMetres(0.23);

                default:
                    // Unlisted letters give a zero length, so both SphericalRadius and HasToprem
                    // see no toprem.
                    return
                     0;
            }
        }

        #endregion

        /// <summary>
        /// Names of the drawings and drawing options of the cutter.
        /// </summary>
        protected static class DrawingNames
        {
            public const string PinionFinishCutterConcave = "Pinion Finish Cutter - Concave";
            public const string PinionFinishCutterConvex = "Pinion Finish Cutter - Convex";
            public const string Wheel = "Wheel";
            public const string Monochrome = "Monochrome";
            public const string Measurements = "Measurements";
            public const string RoughCutter = "Rough Cutter";
        }
    }
}
