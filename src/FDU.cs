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

        // The contact compliances of the two gears at this rotation, from the mesh's FE model.
        XHU _firstGearContact, _secondGearContact;

        // The line of the first gear's reference tooth and the offsets of the mates: on involute
        // flanks the pairs in contact run on from the reference tooth one base pitch apart, so
        // none is offset.
        readonly int _criticalMateOffset, _highestMateOffset, _pitchIndex;

        #endregion

        #region Constructors

        public FDU(RDU database, int rollAngleIndex, ZEM alignment, TaskProgress progress)
            : base(database, rollAngleIndex)
        {
            progress.UpdateStatus("Calculating contact line information for roll angle #: " + (rollAngleIndex + 1));
            // If aborting, this returns before any field is set, so the alignment and the
            // contact zones keep their defaults.
            if (progress.IsAborting)
                return;

            _alignment = alignment;
            double rollAngle = this.RollAngle;

            // The pairs in contact at this roll distance (QYU.UGTT), as the mesh's roll settings
            // (QYU.WFFT) give its path of contact; one contact line a pair, from the reference
            // tooth's on.
            QYU gearMesh = Database.MFW;
            int indexLow = 0, indexHigh = gearMesh.UGTT(rollAngle, gearMesh.WFFT(Database.AXQT));

            List<PDU> mesh = new List<PDU>();
            for (int i = indexLow; i < indexHigh; i++)
            {
                PDU line = new PDU(this, database, rollAngle, i);
                // Lines with no length on the path of contact are not kept as contact zones.
                if (0 < line.JWV)
                {
                    mesh.Add(line);
                }
            }

            TLU = mesh.ToArray();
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

            var faceWidthPoints = new DoubleRange(0, Database.MFW.UVGT)
                .GriddedValues(pointCount, false).ToList();
            var numberOfPoints = new List<int>();
            foreach (var pt in faceWidthPoints)
            {
                var value = pt;
                numberOfPoints.Add(
                    ContactLines.Where(x => x.ZSQT(value))
                        .Count());
            }

            return numberOfPoints;
        }

        public List<int> NumberOfPointsAlongProfile()
        {
            const int pointCount = 40;

            // The profile positions the contact lines' strip ends reach.
            double lowerLimit, upperLimit;
            EnumerableRange.GetRange(ContactLines.SelectMany(x => new[] { x.IHRT.JT.Min, x.IHRT.JT.Max }), out lowerLimit, out upperLimit);
            var profilePoints = new DoubleRange(lowerLimit, upperLimit)
                .GriddedValues(pointCount, false);
            var numberOfPoints = new List<int>();
            foreach (var pt in profilePoints)
            {
                var value = pt;
                numberOfPoints.Add(
                    ContactLines.Where(x => x.SSQT(value))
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

        /// <summary>
        /// The first gear's contact compliance at this rotation: the contact stiffness element of
        /// the mesh's FE model (GKU) at this roll distance for the pairs in contact, whose
        /// compliance comes from unit loads on the gear's FE model; none without an FE model.
        /// </summary>
        public override XHU YLV
        {
            get
            {
                if (_firstGearContact == null && Database.UUGT != null)
                    _firstGearContact = Database.UUGT.GetContactResidual(RollAngle, Database.XVV, SFQT);
                return _firstGearContact;
            }
        }

        /// <summary>
        /// The second gear's contact compliance at this rotation, as YLV gives the first's.
        /// </summary>
        public override XHU WLV
        {
            get
            {
                if (_secondGearContact == null && Database.UUGT != null)
                    _secondGearContact = Database.UUGT.GetOutputContactResidual(RollAngle, Database.XVV, SFQT);
                return _secondGearContact;
            }
        }

        /// <summary>
        /// The loaded profile plot's Newton solve is for a convolution flank; involute flanks are
        /// solved by relaxation.
        /// </summary>
        protected override bool LLV
        {
            get { return false; }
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
                    cache += SPQT[index].WOQT;
                return cache;
            }
        }

        public double LowestEffectiveFaceWidth
        {
            // Clamped so a line starting before the face edge never gives a negative width.
            get { return Math.Max(ContactLines.Min(d => d.IHRT.ET.Min), 0); }
        }

        public double HighestEffectiveFaceWidth
        {
            // Clamped so a line running past the face edge never gives more than the face width.
            get { return Math.Min(ContactLines.Max(d => d.IHRT.ET.Max), Database.MFW.UVGT); }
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

        public double LoadSupported(DoubleRange profileRange, out double weight)
        {
            double cache = 0;
            weight = 0;

            foreach (var line in ContactLines)
            {
                double s;
                // Each line returns its average deflection over the range and adds its own weight
                // to the total.
                cache += line.FHRT(profileRange, Database.ITGT.MFW, out s);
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
                    l = line.TTRT(out ratingFaceWidthMap);
                else
                {
                    MatrixMxN ratingFaceWidthMapOut;
                    double[] val = line.TTRT(out ratingFaceWidthMapOut);
                    for (int i = 0; i < l.Length; i++)
                    {
                        l[i] += val[i];
                    }
                    ratingFaceWidthMap.Add(ratingFaceWidthMapOut);
                }
            }

            return l;
        }

        public override double CLV()
        {
            // Cached because each evaluation builds and loads two more distributions.
            return Cache.GetOrSetCached("CalculatedMeshStiffnessAtRotation"
                , () => InnerCalculatedMeshStiffnessAtRotation());
        }

        double InnerCalculatedMeshStiffnessAtRotation()
        {
            // No stiffness before the transmission error under load is solved.
            if (SFQT == 0 || FPQT == 0.0)
                return 0.0;
            const double stepRatio = 0.001;
            double step = Math.Abs(FPQT) * stepRatio;
            // Separate distributions are loaded at this transmission error and a little past it,
            // so that this one's loads and caches stay as they are. The null progress keeps these
            // inner solves from reporting status or counting toward progress.
            double l = LoadAtTransmissionError(FPQT);
            double y = LoadAtTransmissionError(FPQT + step);
            // Finite difference: the extra load over the extra approach of the flanks.
            return (y - l) / step;
        }

        /// <summary>
        /// The total load the contact lines carry at transmission error P, on a copy of this
        /// distribution with the same tooth offsets.
        /// </summary>
        double LoadAtTransmissionError(double P)
        {
            var copy = new FDU(Database, this.CPQT, this.OSQT, TaskProgress.NullTaskProgress)
            {
                QPQT = QPQT,
                RPQT = RPQT,
                FPQT = P,
            };
            copy.OAV();
            copy.BPQT(P, 0, false, false);
            return copy.XPQT;
        }

        /// <summary>
        /// The flanks are involutes, for which the Love influence method holds.
        /// </summary>
        protected override ContactInfluenceMethod FLV
        {
            get
            {
                return ContactInfluenceMethod.LoveInfluenceMethod;
            }
        }

        public double LoadRate()
        {
            // Stiffness per unit of contact width.
            return CLV()/Database.MFW.UVGT;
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
