using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Cylindrical Mesh Load Distribution At Rotation")]
    public sealed class FDU
        : RTU
    {
        #region Fields

        readonly ZEM _alignment;

        readonly XHU _flankAMinorPressureRelief;
        readonly XHU _flankBMinorPressureRelief;

        readonly int _criticalMateOffset, _highestMateOffset, _pitchIndex;

        #endregion

        #region Constructors

        public FDU(RDU database, int rollAngleIndex, ZEM alignment, TaskProgress progress)
            : base(database, rollAngleIndex)
        {
            progress.UpdateStatus("Calculating contact line information for roll angle #: " + (rollAngleIndex + 1));
            // If aborting, this returns before any field is set, so the alignment, offsets,
            // contact zones and pressure reliefs keep their defaults.
            if (progress.IsAborting)
                return;

            _alignment = alignment;
            double rollAngle = this.RollAngle;

            int indexLow = 0, indexHigh = 0;

            _pitchIndex = Database.Mesh.IndexForRollAngle_Gear1(RollAngle, Database.HasConvolutionFlank);

            int mate2Lowest = Database.Mesh.IndexForRollAngle_Gear2(RollAngle, Database.HasConvolutionFlank);
            int mate2Highest = Database.Mesh.FirstMateIndexGreaterThanNotIncluding(RollAngle, Database.HasConvolutionFlank);
            int mate2Critical = Database.Mesh.CriticalMateIndex(RollAngle, Database.HasConvolutionFlank);

            indexHigh = mate2Lowest;

            if (mate2Lowest > mate2Highest)
            {
                _criticalMateOffset = mate2Critical - _pitchIndex;
                // Shifts the roll distance back by whole base pitches (angular pitch times base
                // radius). For example, an offset of 2 with a 0.2 rad pitch and a 50 base radius
                // moves it back by 20.
                rollAngle -= _criticalMateOffset*Database.Mesh.Gear1.AngularPitch*Database.Mesh.Gear1.BaseRadius;
            }

            if (mate2Lowest > mate2Critical)
            {
                _highestMateOffset = mate2Highest - _pitchIndex;
            }

            List<PDU> mesh = new List<PDU>();
            for (int i = indexLow; i < indexHigh; i++)
            {
                PDU line = new PDU(this, database, rollAngle, i);
                // Lines that carry no positive load are not kept as contact zones.
                if (0 < line.LoadSupported)
                {
                    mesh.Add(line);
                }
            }

            TLU = mesh.ToArray();

            // Pressure reliefs are filled only for a convolution flank on the stylus side.
            // Otherwise PressureReliefA and PressureReliefB stay null, and progress is not
            // incremented.
            if (Database.HasConvolutionFlank && Database.FlankAIsStylusSide)
            {
                _flankAMinorPressureRelief = Database.PressureReliefCache.FlankAPressureReliefFor(RollAngle, Database.XVV, SFQT);
                _flankBMinorPressureRelief = Database.PressureReliefCache.FlankBPressureReliefFor(RollAngle, Database.XVV, SFQT);

                progress.IncrementProgress(1);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// General Result: collection of discrete load split results for this load distribution.
        /// </summary>
        [NamedObjectList("Loaded Contact Lines")]
        public new IReadOnlyList<PDU> HNQT
        {
            get { return base.HNQT.Cast<PDU>().ToList(); }
        }

        #endregion

        #region Post Processors

        public List<int> NumberOfPointsAlongFaceWidth()
        {
            const int pointCount = 40;

            var faceWidthPoints = new DoubleRange(0, Database.Mesh.WidthForContact)
                .GriddedValues(pointCount, false).ToList();
            var numberOfPoints = new List<int>();
            foreach (var pt in faceWidthPoints)
            {
                var value = pt;
                numberOfPoints.Add(
                    ContactLines.Where(x => x.RadiusIncludingSearch(value))
                        .Count());
            }

            return numberOfPoints;
        }

        public List<int> NumberOfPointsAlongProfile()
        {
            const int pointCount = 40;

            double lowerLimit, upperLimit;
            EnumerableRange.GetRange(Database.ProfilePositions, out lowerLimit, out upperLimit);
            var profilePoints = new DoubleRange(lowerLimit, upperLimit)
                .GriddedValues(pointCount, false);
            var numberOfPoints = new List<int>();
            foreach (var pt in profilePoints)
            {
                var value = pt;
                numberOfPoints.Add(
                    ContactLines.Where(x => x.AxialIncludingSearch(value))
                        .Count());
            }

            return numberOfPoints;
        }

        #endregion

        #region Members

        public int PSQT
        {
            get { return _pitchIndex; }
        }

        public int CriticalMateOffset
        {
            get { return _criticalMateOffset; }
        }

        public int ISQT
        {
            get { return _highestMateOffset; }
        }

        public PDU[] ContactLines
        {
            get
            {
                // A new array is built on each access, so callers that read this several times
                // rebuild it each time. Every distribution must be a PDU, or the cast throws.
                var mesh = new PDU[SFQT];
                for (int i = 0; i != SFQT; ++i)
                    mesh[i] = (PDU) SPQT[i];
                return mesh;
            }
        }

        public RDU Database
        {
            get { return (RDU) EUGT; }
        }

        public override XHU YLV
        {
            get { return _flankAMinorPressureRelief; }
        }

        public override XHU WLV
        {
            get { return _flankBMinorPressureRelief; }
        }

        public double ProfileShift
        {
            get
            {
                double yaAdjustment = Database.ToothTip;
                double pdu = (-ContactLines.Max(d => d.UpperPositions.Max()));
                // The tooth tip is scaled by pinion sign and contact width and then added to the
                // negated highest upper position. For example, a tip of 2, sign 1 and width 20 add
                // 0.1.
                double height = pdu + yaAdjustment/(Database.PinionSign*Database.Mesh.WidthForContact);
                return height;
            }
        }

        protected override bool LLV
        {
            get { return Database.HasConvolutionFlank && Database.Settings.LoadedProfilePlot.Enabled; }
        }

        public int FlankASteps
        {
            get { return Database.FlankASteps; }
        }

        public int FlankBSteps
        {
            get { return Database.FlankBSteps; }
        }

        public void ApplyLoad(double appliedTorque)
        {
            ApplyLoad(appliedTorque, 0, false, false);
        }

        /// <summary>
        /// Applies a torque and moment to this load distribution.
        /// 
        /// When calculated is set, each load distribution receives an approximate load based on the stiffness.
        /// </summary>
        public void ApplyLoadAtRotation(double appliedTorque, double appliedMoment, bool calculated)
        {
            // Cached values are cleared before the torque and moment settings change and the data
            // caches are rebuilt, so nothing derived from the previous load survives.
            ClearCalculatedValues();
            Database.Settings.AppliedTorque = appliedTorque;
            Database.Settings.HelicalMoment = appliedMoment;
            Database.MonolithicDataCache.CalculateDataCaches();
            if (calculated)
            {
                // One approximate load is taken per raster step, from the stiffness, instead of
                // solving the load split. The false flag is passed through unchanged.
                var approxLoad = LoadBasedOnStiffness(appliedTorque);
                for (int i = 0; i < SFQT; ++i)
                    SPQT[i].ApplyLoad(approxLoad[i], false);
            }
            else
                ApplyLoad(appliedTorque);
        }

        /// <summary>
        /// Calculated the sum of all load distribution loads.
        /// </summary>
        public double SumOfLoadDistributionLoads
        {
            get
            {
                double cache = 0;
                for (var index = 0; index < SFQT; ++index)
                    cache += SPQT[index].Load;
                return cache;
            }
        }

        public double LowestEffectiveFaceWidth
        {
            // Clamped so a line starting before the face edge never gives a negative width.
            get { return Math.Max(ContactLines.Min(d => d.LowerPositions.Min()), 0); }
        }

        public double HighestEffectiveFaceWidth
        {
            get { return OSQT.HighestFaceWidth; }
        }

        [ExpandableProperty("Mesh Alignment")]
        public ZEM OSQT
        {
            get { return _alignment; }
        }

        public double RollAngle
        {
            get { return OSQT.MT.UT; }
        }

        public double MeshDeflectionAtRotation
        {
            get { return ContactLines.Sum(x => x.MeshDeflectionAtRotation); }
        }

        public double LoadSupported(DoubleRange profileRange, out double weight)
        {
            double cache = 0;
            weight = 0;

            foreach (var line in ContactLines)
            {
                double s;
                // Each line returns its average deflection over the range and adds its own weight
                // to the total.
                cache += line.AverageDeflectionAtProfile(profileRange, Database.Gear1.Mesh, out s);
                weight += s;
            }

            return cache;
        }

        public double[] RatingLoadsAlongFaceWidth(out MatrixMxN ratingFaceWidthMap)
        {
            double[] l = null;
            ratingFaceWidthMap = null;
            foreach (var line in ContactLines)
            {
                // The first line's arrays become the accumulator, and later lines are summed into
                // it. Every line must return at least as many loads as the first one. With no
                // contact lines, both the result and the map are null.
                if (l == null)
                    l = line.RatingLoadsAlongFaceWidth(out ratingFaceWidthMap);
                else
                {
                    MatrixMxN ratingFaceWidthMapOut;
                    double[] val = line.RatingLoadsAlongFaceWidth(out ratingFaceWidthMapOut);
                    for (int i = 0; i < l.Length; i++)
                    {
                        l[i] += val[i];
                    }
                    ratingFaceWidthMap.Add(ratingFaceWidthMapOut);
                }
            }

            return l;
        }

        protected double LoadConducementStep
        {
            get
            {
                // Load per unit contact length, divided by cos(helix) when normal load is used.
                // For example, a contact length of 20 and a 30° helix give 1/20/0.866 ≈ 0.0577.
                return 1 / Database.ContactLength / (Database.Mesh.Geometry.Options.UseNormalLoad ? Math.Cos(Database.Mesh.Geometry.HelixAngle) : 1);
            }
        }

        public override double CLV()
        {
            // Cached because each evaluation builds and loads a second distribution.
            // ApplyLoadAtRotation clears cached values, so a new torque does not reuse an old
            // result.
            return Cache.GetOrSetCached("CalculatedMeshStiffnessAtRotation"
                , () => InnerCalculatedMeshStiffnessAtRotation());
        }

        double InnerCalculatedMeshStiffnessAtRotation()
        {
            double l = MeshDeflectionAtRotation;
            const double stepRatio = 0.001;
            double q = this.AppliedTorque*stepRatio;
            // A separate distribution is solved at the raised torque so that this one's loads and
            // caches stay as they are. The null progress keeps this inner solve from reporting
            // status or counting toward progress.
            var next = new FDU(Database, this.CPQT, this.OSQT, TaskProgress.NullTaskProgress);
            next.ApplyLoad(this.AppliedTorque + q);
            double y = next.MeshDeflectionAtRotation;
            double u = q*Math.Cos(Database.Mesh.Geometry.HelixAngle);
            // Finite difference: the extra deflection divided by the extra load along the line of
            // action. For example, a torque of 1000 gives q = 1, and with a 30° helix u = 0.866,
            // so a deflection rise of 0.002 gives 0.00231.
            double t = (y - l)/u;
            return t;
        }

        protected override ContactInfluenceMethod FLV
        {
            get
            {
                // Without a convolution flank, the Love influence method is always used, and the
                // plot setting is ignored.
                if (!Database.HasConvolutionFlank)
                    return ContactInfluenceMethod.LoveInfluenceMethod;
                return Database.Settings.LoadedProfilePlot.InfluenceMethod;
            }
        }

        public double LoadRate()
        {
            // Stiffness per unit of contact width.
            return CLV()/Database.Mesh.WidthForContact;
        }

        public BEM YSQT(GDU g)
        {
            // Any gear other than Gear1 gets the Gear2 fit.
            if (g == EUGT.ITGT)
                return OSQT.MT;
            return OSQT.ET;
        }

        public override string Name
        {
            get
            {
                return
                    $"Mesh: '{Database.Name}'; Rotation index: {CPQT}; Gear A Roll Distance: {Units.Length.Format(RollAngle, true)}";
            }
        }

        /// <summary>
        /// For each gear this is the opposite flank test to InTarget, so a gear is either fixed or
        /// in target for the active flank.
        /// </summary>
        protected override bool ZLV(PHU target)
        {
            return
                (target == EUGT.ITGT && XVV == GearFlanks.FlankB) ||
                (target == EUGT.PTGT && XVV == GearFlanks.FlankA);
        }

        protected override bool BLV(PHU target)
        {
            return
                (target == EUGT.ITGT && XVV == GearFlanks.FlankA) ||
                (target == EUGT.PTGT && XVV == GearFlanks.FlankB);
        }

        /// <summary>
        /// The roll distance of gear A at this rotation, by which the rotations are told apart.
        /// </summary>
        public override double KLV
        {
            get { return RollAngle; }
        }

        /// <summary>
        /// The first estimate of the transmission error: the load over the mesh's stiffness
        /// across its face width.
        /// </summary>
        public override double ALV
        {
            get { return Database.DLV / Database.IZQT; }
        }

        /// <summary>
        /// The transmission error has no lower limit.
        /// </summary>
        public override double ILV => double.NegativeInfinity;

        #endregion
    }
}
