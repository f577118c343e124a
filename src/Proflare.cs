/*
 * Represents a tooth profile as one path of up to six flank sections, from tip circle to root
 * circle, where each defined section is a segment of the base path and lookup records which
 * segment holds which section. Every assignment goes through SetItem, which rebuilds the whole
 * segment list and renumbers lookup, reversing the order for internal profiles. Intersection and
 * ApplyModifier make new profiles by building an envelope: curves are split at their crossings
 * into a graph, simple paths through it are enumerated and ranked by CompareRightmost, and the
 * chosen outline's pieces are classified back into sections and reassembled by Recreate. Radii and
 * form points are computed on first read and kept in Cache, and other members measure distances,
 * rack pitch heights and chamfer angles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
  /// <summary>
  /// This class represents an entire profile of tooth, notionally for a cutting tool.
  /// </summary>
  public sealed partial class Proflare : ExtendingPath, IEnumerable<KeyValuePair<FlankSections, Habitus>>
  {
    #region Member variables & initialization

    /// <summary>
    /// Every setter stores it through Math.Abs, so it is never negative; NaN passes through
    /// unchanged, which is how Remap's NaN ends up stored.
    /// </summary>
    double height;
    /// <summary>
    /// SetItem reads this flag each time a section is assigned, to choose the index direction and
    /// the segment order.
    /// </summary>
    private bool isInternal;

    /// <summary>
    /// Maps each section to its index in Segments, or −1 when the section is undefined. All six
    /// keys are present from the start, so GetItem never misses a key for these values. Indices
    /// count from the tip side for external profiles and from the root side for internal ones.
    /// </summary>
    readonly Dictionary<FlankSections, int> lookup = new Dictionary<FlankSections, int>(6)
    { { FlankSections.TipCircle, -1 }, { FlankSections.ChamferProfile, -1 }, { FlankSections.MainProfile, -1 },
      { FlankSections.TransitionLine, -1 }, { FlankSections.FilletProfile, -1 }, { FlankSections.RootCircle, -1 } };

    /// <summary>
    /// Initializes a new instance of the <see cref="Proflare"/> class.
    /// </summary>
    public Proflare()
    {
      // The copy constructor does not chain to this one; its base state comes from the copied path
      // instead.
      this.IsRelative = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Proflare"/> class.
    /// </summary>
    /// <param name="height">The nominal size of the proflare. Its sign is dropped.</param>
    public Proflare(double height) : this()
    {
      this.height = Math.Abs(height);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Proflare"/> class
    /// from an existing instance of the same.
    /// </summary>
    /// <param name="orig">The original <see cref="Proflare"/> instance from which to create the copy.</param>
    public Proflare(Proflare orig) : base((ExtendingPath)orig)
    {
      // A fresh dictionary, so a later SetItem on either instance leaves the other's indices
      // untouched.
      this.lookup = new Dictionary<FlankSections, int>(orig.lookup);
      // orig.MaxY returns orig's stored height, so this copies it as it is, including NaN.
      this.height = orig.MaxY;
      this.isInternal = orig.IsInternal;
    }
    #endregion

    #region Public properties

    /// <summary>
    /// Gets the half pitch angle derived from the nominal size of the instance.
    /// </summary>
    public double RackHeight => MathHelper.Pi / MaxY;

    /// <summary>
    /// Gets or sets the nominal size of the instance. The sign of a new value is dropped.
    /// </summary>
    /// <value>The <see cref="double"/> value of the nominal size.</value>
    public double MaxY
    {
      get
      {
        return height;
      }
      set
      {
        // Math.Abs keeps NaN as NaN, so after Remap both MaxY and RackHeight (π / MaxY) read NaN.
        height = Math.Abs(value);
      }
    }

    #endregion

    #region Indexer methods

    /// <summary>
    /// Returns null for a section whose index is −1; otherwise it returns the curve stored at that
    /// index in Segments, ignoring that entry's key.
    /// </summary>
    private Habitus GetItem(FlankSections flankSection)
    {
      var ix = this.lookup[flankSection];

      if (ix < 0)
      { return null; }

      return Segments[ix].Value;
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> specified by the flank section.
    /// </summary>
    /// <param name="flankSection">One of the <see cref="FlankSections"/> values specifying the required curve.</param>
    /// <value>The <see cref="Habitus"/> instance of the specified flankSection.</value>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public Habitus this[FlankSections flankSection]
    {
      get { return GetItem(flankSection); }
      set { SetItem(flankSection, value); }
    }

    /// <summary>
    /// Rebuilds the whole path on each call: it reads all six current sections, replaces one,
    /// renumbers lookup and hands all six slots to SetCurves. Slots are indexed by
    /// (int)FlankSections, so the code relies on the enum values running 0 to 5 in the order listed
    /// below. ClassifyCurves and PartitionBySection compare sections with &lt; and rely on the same
    /// tip-to-root order. Passing null removes a section: its index becomes −1 and the indices of
    /// the other sections close up.
    /// </summary>
    private void SetItem(FlankSections flankSection, Habitus item)
    {
      // Must be read before lookup is rewritten below, because each property reads its curve
      // through the old indices.
      var souses = new Habitus[] { this.TipCircle, this.ChamferProfile, this.MainProfile,
        this.TransitionLine, this.FilletProfile, this.RootCircle };

      souses[(int)flankSection] = item;
      // External profiles number upward from 0 in enum order, and internal profiles count down
      // from the number of defined sections minus one. Example with Tip, Main and Fillet defined:
      // external gives Tip 0, Main 1, Fillet 2; internal gives Tip 2, Main 1, Fillet 0.
      var j = this.IsInternal ? SequenceExtensions.NotNull(souses).Count() - 1 : 0;

      foreach (var fs in EnumHelper.Values<FlankSections>())
      {
        if (Habitus.AreNotEqual(souses[(int)fs], null))
        {
          lookup[fs] = this.IsInternal ? j-- : j++;
        }
        else
        {
          lookup[fs] = -1;
        }
      }

      if (this.IsInternal)
      {
        // Reversing the slots puts the root side first for internal profiles, matching the
        // descending indices above.
        souses = souses.Reverse().ToArray();
      }

      this.SetCurves(souses);
    }

    #endregion

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.TipCircle"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus TipCircle
    {
      get
      {
        return GetItem(FlankSections.TipCircle);
      }
      set
      {
        SetItem(FlankSections.TipCircle, value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.ChamferProfile"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus ChamferProfile
    {
      get
      {
        return GetItem(FlankSections.ChamferProfile);
      }
      set
      {
        SetItem(FlankSections.ChamferProfile, value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.MainProfile"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus MainProfile
    {
      get
      {
        return GetItem(FlankSections.MainProfile);
      }
      set
      {
        SetItem(FlankSections.MainProfile, value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.TransitionLine"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus TransitionLine
    {
      get
      {
        return GetItem(FlankSections.TransitionLine);
      }
      set
      {
        SetItem(FlankSections.TransitionLine, value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.FilletProfile"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus FilletProfile
    {
      get
      {
        return GetItem(FlankSections.FilletProfile);
      }
      set
      {
        SetItem(FlankSections.FilletProfile, value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Habitus"/> instance that forms the curve for the
    /// <see cref="FlankSections.RootCircle"/> section of the instance.
    /// </summary>
    /// <value>The <see cref="Habitus"/> value defining the curve.</value>
    public Habitus RootCircle
    {
      get
      {
        return GetItem(FlankSections.RootCircle);
      }
      set
      {
        SetItem(FlankSections.RootCircle, value);
      }
    }

    /// <summary>
    /// Gets the <see cref="ExtendingPath"/> value wrapping the <see cref="TransitionLine"/>,
    /// <see cref="FilletProfile"/> and <see cref="RootCircle"/> values.
    /// </summary>
    /// <value>The <see cref="ExtendingPath"/> value wrapping the <see cref="TransitionLine"/>,
    /// <see cref="FilletProfile"/> and <see cref="RootCircle"/> values.</value>
    public ExtendingPath Fillet
    {
      get
      {
        // Nulls are dropped first, so the path holds only the defined ones of the three, in enum
        // order whatever IsInternal is.
        var res = HabitusFactory.CreatePath(SequenceExtensions.NotNull(new Habitus[] { TransitionLine, FilletProfile, RootCircle }));
        return res;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not this profile is a
    /// profile of an internal tooth.
    /// </summary>
    /// <value><c>true</c> if it is an internal profile; otherwise, <c>false</c>.</value>
    public bool IsInternal
    {
      get
      {
        return isInternal;
      }
      set
      {
        // Only stores the flag; existing lookup indices and segment order are not rebuilt, so the
        // new value governs only sections assigned afterwards.
        isInternal = value;
      }
    }

    /// <summary>
    /// Generates a new profile instance holding only a tip circle.
    /// </summary>
    /// <param name="radius">The radius of the tip circle.</param>
    /// <param name="height">The nominal size of the profile; a negative value gives an internal profile.</param>
    /// <returns>A new <see cref="Proflare"/> instance with the tip circle defined.</returns>
    public static Proflare Generate(double radius, double height)
    {
      // The sign of height is dropped for MaxY here but is still read below to choose an internal
      // profile.
      var res = new Proflare(height);

      radius = Math.Abs(radius);
      // An arc about the origin starting at angle π/2 with sweep −RackHeight; height 20 gives a
      // sweep of about −0.1571. The sign of radius is dropped first.
      Habitus tip = new ArcCurve(PlanePoint.Origin, radius, new ArcSweep(MathHelper.Pi / 2d, -res.RackHeight));

      if (height < 0d)
      {
        // IsInternal is set before TipCircle is assigned, because SetItem reads it when ordering
        // the segments.
        res.IsInternal = true;
        tip = tip.Reversed();
      }

      res.TipCircle = tip;

      return res;
    }

    /// <summary>
    /// Generates the envelope of the instance and the parameter instance.
    /// </summary>
    /// <param name="another">The other <see cref="Proflare"/> instance to intersect the instance with.</param>
    /// <returns>A new <see cref="Proflare"/> instance encapsulating the envelope of both profiles.</returns>
    public Proflare Intersection(Proflare another)
    {
      // BuildEnvelope takes the start and end curves from the first two paths in this list.
      var tops = new List<Proflare>() { another, this };
      // IsInternal is passed on as OuterNode's outer flag. An internal envelope therefore starts
      // and ends on whichever profile has the larger radius at that end, and an external one on
      // the smaller.
      var ext = BuildEnvelope(tops, this.IsInternal);
      var cvs = ext.Curves.ToList();

      if (this.IsInternal)
      {
        // The envelope's points are closed through the origin to test winding. If they run
        // clockwise, only the order of the curve list is reversed; each curve keeps its own
        // direction.
        var clockwise = Polygon.IsClockwise(SequenceExtensions.Append(ext.Points, new PlanePoint[] { PlanePoint.Origin }));
        if (clockwise)
        {
          cvs.Reverse();
        }
      }

      // This profile's curves are searched first, so an envelope piece overlapping one of them
      // takes that section and counts as exact. Only pieces lying on another alone are marked
      // rough.
      var sections = PartitionBySection(this.SectionCurves(), another.SectionCurves(), cvs);
      var res = Recreate(sections);

      return res;
    }

    /// <summary>
    /// Groups curves by section in order of each key's first appearance and combines each group
    /// into one Habitus. Each group is assigned through SetItem, and the new profile keeps this
    /// profile's MaxY. Curves of one section that are not adjacent still land in the same group.
    /// </summary>
    private Proflare Recreate<T>(KeyedList<FlankSections, T> temp) where T : Habitus
    {
      var result = new Proflare(this.MaxY);

      foreach (var group in temp.GroupBy(kv => kv.Key, kv => kv.Value))
      {
        var cs = group.Key;
        var cv = HabitusFactory.Combine(group);

        result.SetItem(cs, cv);
      }

      result.IsInternal = IsInternal;

      return result;
    }

    #region Section partitioning

    /// <summary>
    /// Labels each envelope curve with a section and returns the curves in envelope order; labels
    /// never go backwards along the list. Within the MainProfile run, if at least one curve is
    /// exact, rough curves before the first exact one become ChamferProfile and rough curves after
    /// the last exact one become TransitionLine. A run that is all rough stays MainProfile.
    /// Example: a run of [rough, exact, rough, rough] becomes [Chamfer, Main, Transition,
    /// Transition].
    /// </summary>
    public static KeyedList<FlankSections, Curve> PartitionBySection(
      IEnumerable<KeyValuePair<FlankSections, Curve>> first,
      IEnumerable<KeyValuePair<FlankSections, Curve>> second,
      IEnumerable<Curve> curves)
    {
      var classified = ClassifyCurves(curves, c => Classify(first, second, c));
      // Because labels never decrease along the list, there is at most one contiguous MainProfile
      // run, and SkipWhile followed by TakeWhile picks it.
      var main = classified
        .SkipWhile(c => c.Section < FlankSections.MainProfile)
        .TakeWhile(c => c.Section == FlankSections.MainProfile)
        .ToList();

      if (main.Any(c => !c.IsRough))
      {
        // Setting Section changes the shared SectionedCurve objects, so the relabelling also
        // appears in classified, which builds the result.
        foreach (var c in main.TakeWhile(c => c.IsRough))
        {
          c.Section = FlankSections.ChamferProfile;
        }

        foreach (var c in SequenceExtensions.Reversed(main).TakeWhile(c => c.IsRough))
        {
          c.Section = FlankSections.TransitionLine;
        }
      }

      var result = new KeyedList<FlankSections, Curve>();

      foreach (var c in classified)
      {
        result.Add(c.Section, c.Curve);
      }

      return result;
    }

    /// <summary>
    /// The lambda updates current as a side effect, so the labels are right only because ToList
    /// runs it once, in order. A label earlier than the one before it is raised to match: Tip,
    /// Main, Chamfer, Fillet becomes Tip, Main, Main, Fillet. Null curves are dropped before
    /// classification.
    /// </summary>
    private static List<SectionedCurve> ClassifyCurves(IEnumerable<Curve> curves, Func<Curve, SectionedCurve> classify)
    {
      var current = FlankSections.TipCircle;
      var res = SequenceExtensions.NotNull(curves).Select(c =>
      {
        var sc = classify(c);
        if (sc.Section < current)
        {
          sc.Section = current;
        }
        current = sc.Section;
        return sc;
      }).ToList();

      return res;
    }

    /// <summary>
    /// When nothing in first overlaps, FirstOrDefault yields a default pair whose Value is null,
    /// which is how a miss is detected. The fallback uses First, which throws
    /// InvalidOperationException if nothing in second overlaps either.
    /// </summary>
    private static SectionedCurve Classify<T>(
      IEnumerable<KeyValuePair<FlankSections, T>> first,
      IEnumerable<KeyValuePair<FlankSections, T>> second,
      Curve curve) where T : Curve
    {
      Func<KeyValuePair<FlankSections, T>, bool> matches = kv => curve.Overlaps(kv.Value);
      var found = first.FirstOrDefault(matches);

      if (Habitus.AreNotEqual(found.Value, null))
      {
        return new SectionedCurve(found.Key, false, curve);
      }

      return new SectionedCurve(second.First(matches).Key, true, curve);
    }

    #endregion

    #region Distance methods

    /// <summary>
    /// Measures from point to the nearest MainProfile point, which always has Z 0 and is the origin
    /// when no nearest parameter is found.
    /// </summary>
    public double MainProfileDistance(in SpacePoint point, out SpacePoint nearest)
    {
      nearest = NearestMainProfilePoint(point);

      return SpaceGeometry.Distance(point, nearest);
    }

    /// <summary>
    /// Measures to the nearest point anywhere on the path, with the same folding and origin
    /// fallback as MainProfileDistance.
    /// </summary>
    public double ProfileDistance(in SpacePoint point, out SpacePoint nearest)
    {
      nearest = NearestProfilePoint(point);

      return SpaceGeometry.Distance(point, nearest);
    }

    public double ProfileDistance(in SpacePoint point)
    {
      return ProfileDistance(point, out _);
    }

    /// <summary>
    /// Folds the point onto the side of the Y axis where the profile lies (positive x for external,
    /// negative for internal), finds the nearest point there, then unfolds it to the point's side.
    /// Example, internal: point (3, 10) gives local (−3, 10) and sign −1, and a nearest point
    /// (−2.5, 9.8) is returned as (2.5, 9.8, 0).
    /// </summary>
    private SpacePoint NearestProfilePoint(in SpacePoint point)
    {
      double sign = OriginSign() * NumberHelper.Sign(point.X);
      var local = new PlanePoint(OriginSign() * Math.Abs(point.X), point.Y);
      IEnumerable<double> parameters = this.NearestParameters(local).ToList();

      if (!parameters.Any())
      {
        // With no candidate parameter the origin is returned, so the distance callers then measure
        // is to the origin rather than to the profile.
        return SpacePoint.Origin;
      }

      // Several parameters may come back, so each is evaluated and the point closest to local is
      // kept.
      var nearest = SequenceExtensions.MinBy(parameters.Select(t => PointAt(t)), p => PlaneGeometry.Distance(local, p));

      return new SpacePoint(sign * nearest[0], nearest[1], 0d);
    }

    /// <summary>
    /// Uses the same folding as NearestProfilePoint, restricted to MainProfile.
    /// </summary>
    private SpacePoint NearestMainProfilePoint(in SpacePoint point)
    {
      double sign = OriginSign() * NumberHelper.Sign(point.X);
      var local = new PlanePoint(OriginSign() * Math.Abs(point.X), point.Y);
      // Parameters come from MainProfile and are evaluated on MainProfile below. This throws
      // when MainProfile is undefined.
      IEnumerable<double> parameters = MainProfile.NearestParameters(local).ToList();

      if (!parameters.Any())
      {
        return SpacePoint.Origin;
      }

      var nearest = SequenceExtensions.MinBy(parameters.Select(t => MainProfile.PointAt(t)), p => PlaneGeometry.Distance(local, p));

      return new SpacePoint(sign * nearest[0], nearest[1], 0d);
    }

    #endregion

    #region Modification methods

    /// <summary>
    /// Pairs each section whose index is not −1 with its curve, in the dictionary's enumeration
    /// order rather than the enum list that GetEnumerator walks.
    /// </summary>
    private IEnumerable<KeyValuePair<FlankSections, Habitus>> DefinedSections
    {
      get
      {
        foreach (var entry in lookup)
        {
          if (entry.Value == -1)
          {
            continue;  // Undefined curve - omit
          }

          yield return new KeyValuePair<FlankSections, Habitus>(entry.Key, Segments[entry.Value].Value);
        }
      }
    }

    /// <summary>
    /// Modifies each defined section's absolute pieces, then rebuilds a profile from the envelope
    /// of all the modified curves, so modified sections that cross are trimmed against each other.
    /// rangeSelector may be null and is passed to CurveModification.Apply as it is.
    /// </summary>
    public Proflare ApplyModifier(CurveModifier modifier, Func<Curve, DoubleRange> rangeSelector = null) => Envelope(ModifySections(modifier, rangeSelector));

    /// <summary>
    /// The envelope of the sections' curves, each piece of it in the section of the curve it lies on.
    /// </summary>
    internal Proflare Envelope(KeyedList<FlankSections, IEnumerable<Curve>> sections)
    {
      // The envelope is built from every valid modified curve together. Each piece of it is then
      // labelled with the section of the first known curve it overlaps, in the order sections
      // lists them.
      var envelope = BuildSectionEnvelope(sections, IsInternal);
      var known = sections
        .SelectMany(kv => kv.Value.Select(c => new KeyValuePair<FlankSections, Curve>(kv.Key, c)))
        .ToList();
      // Left empty, so every piece is classified as exact; a piece that overlaps no known curve
      // makes Classify throw.
      var unknown = new List<KeyValuePair<FlankSections, Curve>>();
      var classified = ClassifyCurves(envelope.Curves, c => Classify(known, unknown, c));
      var sorted = new KeyedList<FlankSections, Curve>();

      foreach (var c in classified)
      {
        sorted.Add(c.Section, c.Curve);
      }

      var result = Recreate(sorted);

      if (IsInternal)
      {
        result.IsInternal = IsInternal;
      }

      return result;
    }

    /// <summary>
    /// Each section's curves are converted to absolute form and split into pieces, and each piece
    /// is modified on its own. The results stay under the section's key, and the modifier may
    /// return any number of curves per piece.
    /// </summary>
    private KeyedList<FlankSections, IEnumerable<Curve>> ModifySections(CurveModifier modifier, Func<Curve, DoubleRange> rangeSelector)
    {
      var result = new KeyedList<FlankSections, IEnumerable<Curve>>();

      foreach (var section in DefinedSections)
      {
        var modified = new List<Curve>();
        var pieces = section.Value.Curves.SelectMany(c => c.Absolute.Curves);

        foreach (var piece in pieces)
        {
          modified.AddRange(CurveModification.Apply(piece, modifier, rangeSelector));
        }

        result.Add(section.Key, modified);
      }

      return result;
    }

    /// <summary>
    /// Copies the sections into a profile whose internal flag is flipped when invert is true and
    /// kept when it is false. Curves are not reversed. Only the first defined section met is
    /// reparameterized, to start at this profile's TRange.Min with its own spread kept; later
    /// sections keep their parameters.
    /// </summary>
    public Proflare Inverted(bool invert)
    {
      var result = new Proflare(MaxY);
      result.IsInternal = invert != IsInternal;
      var sections = EnumHelper.Values<FlankSections>().ToList();

      // result.IsInternal is already final, so each SetItem below numbers the sections in the
      // right direction, and the loop meets the root side first for internal results.
      if (result.IsInternal)
      {
        sections = SequenceExtensions.Reversed(sections);
      }

      var placed = false;

      foreach (var section in sections)
      {
        var curve = GetItem(section);

        if (Habitus.AreNotEqual(curve, null))
        {
          if (!placed)
          {
            placed = true;
            // Example: with TRange.Min at 0, a first curve spanning [2, 5] becomes [0, 3].
            curve = Habitus.Reparameterize(curve, this.TRange.Min, this.TRange.Min + curve.TRange.Spread);
          }

          result.SetItem(section, curve);
        }
      }

      return result;
    }

    /// <summary>
    /// Null curves and curves with a NaN start or end are left out. If none remain, the first curve
    /// over all sections is used alone so that BuildEnvelope still gets an input.
    /// </summary>
    private ExtendingPath BuildSectionEnvelope<TKey>(KeyedList<TKey, IEnumerable<Curve>> sections, bool internalProfile) where TKey : IComparable
    {
      IEnumerable<Curve> valid = sections
        .SelectMany(kv => kv.Value)
        .Where(c => Habitus.AreNotEqual(c, null) && !c.Start.IsNaN && !c.End.IsNaN);

      if (!valid.Any())
      {
        valid = sections.SelectMany(kv => kv.Value).Take(1);
      }

      var curves = valid.ToList();
      var result = BuildEnvelope(curves, RackHeight, internalProfile);

      return result;
    }

    #endregion

    #region Form points and radii

    public PlanePoint FormPointTransverse
    {
      get
      {
        // Computed once by ComputeFormPointTransverse and afterwards read back from Cache under
        // this key.
        return ((IValueCache<string, object>)Cache).GetOrAdd<PlanePoint>("FormPointTransverse", ComputeFormPointTransverse);
      }
    }

    public PlanePoint TipFormPointTransverse
    {
      get
      {
        // Computed once by ComputeTipFormPointTransverse and afterwards read from Cache.
        return ((IValueCache<string, object>)Cache).GetOrAdd<PlanePoint>("TipFormPointTransverse", ComputeTipFormPointTransverse);
      }
    }

    /// <summary>
    /// Gives +1 for external and −1 for internal profiles; it signs the cached radii and folds
    /// points onto the profile's side of the Y axis.
    /// </summary>
    public double OriginSign()
    {
      return IsInternal ? -1 : 1;
    }

    public double RootRadius
    {
      get
      {
        // Cached signed radius at the path's maximum parameter; negative for internal profiles.
        return ((IValueCache<string, object>)Cache).GetOrAdd<double>("RootRadius", ComputeRootRadius);
      }
    }

    public double TipRadius
    {
      get
      {
        // Cached signed radius at the path's minimum parameter; negative for internal profiles.
        return ((IValueCache<string, object>)Cache).GetOrAdd<double>("TipRadius", ComputeTipRadius);
      }
    }

    public double SignedRootFormRadius
    {
      get
      {
        // Cached radius of FormPointTransverse, signed by OriginSign.
        return ((IValueCache<string, object>)Cache).GetOrAdd<double>("SignedRootFormRadius", ComputeSignedRootFormRadius);
      }
    }

    public double SignedTipFormRadius
    {
      get
      {
        // Cached radius of TipFormPointTransverse, signed by OriginSign.
        return ((IValueCache<string, object>)Cache).GetOrAdd<double>("SignedTipFormRadius", ComputeSignedTipFormRadius);
      }
    }

    #endregion

    #region Rack pitch methods

    /// <summary>
    /// For internal profiles rackHeight is measured from the other side, low = π/MaxY − rackHeight;
    /// with MaxY 20 and rackHeight 0.05, low is about 0.1071. The circle of |radius| built with π/2
    /// − low is then cut between its parameters at startRadius and endRadius.
    /// </summary>
    public Habitus GreatCircleCurve(double radius, double rackHeight, double startRadius, double endRadius)
    {
      var low = rackHeight;

      if (this.IsInternal)
      {
        low = MathHelper.Pi / MaxY - low;
      }

      Habitus circle = new CircleCurve(Math.Abs(radius), MathHelper.Pi / 2d - low);
      var t1 = circle.ParameterAtRadius(startRadius);
      var t2 = circle.ParameterAtRadius(endRadius);
      var loc = new DoubleRange(t1, t2);
      var res = circle.Segment(loc, false);

      return res;
    }

    /// <summary>
    /// Gives NaN when there is no fillet or no MainProfile, since the form point is then NaN. The
    /// arc runs from |RootRadius| to the form radius, and the result is CalculateRackPitchHeight
    /// scaled by the cosine of the design's reference angle.
    /// </summary>
    public double FilletRackPitchHeight(GearDesign design, double position)
    {
      var fillet = FilletProfile;

      if (Habitus.AreEqual(fillet, null) || double.IsNaN(FormPointTransverse.Radius))
      {
        return double.NaN;
      }

      var arc = GreatCircleCurve(GearDesignGeometry.ReferenceRadius(design), GearDesignGeometry.ReferenceHeight(design, position),
        Math.Abs(RootRadius), FormPointTransverse.Radius);

      return GetRackPitchHeight(arc, fillet, design.InternalExternal, GearDesignGeometry.ReferenceAngle(design));
    }

    /// <summary>
    /// Builds the same arc as FilletRackPitchHeight and returns the intersection's SecondPoint. It
    /// gives NaN when there is no fillet, no form point or no intersection.
    /// </summary>
    public PlanePoint FilletRackPitchPoint(GearDesign design, double position)
    {
      var fillet = FilletProfile;

      if (Habitus.AreEqual(fillet, null) || double.IsNaN(FormPointTransverse.Radius))
      {
        return PlanePoint.NaN;
      }

      var arc = GreatCircleCurve(GearDesignGeometry.ReferenceRadius(design), GearDesignGeometry.ReferenceHeight(design, position),
        Math.Abs(RootRadius), FormPointTransverse.Radius);
      var insn = DetermineRackPitchIntersection(arc, fillet, design.InternalExternal);

      if (insn == null)
      {
        return PlanePoint.NaN;
      }

      return insn.SecondPoint;
    }

    /// <summary>
    /// The flag passed to Intersect is true for external designs and false for internal ones.
    /// </summary>
    public static CurveIntersection DetermineRackPitchIntersection(Habitus main, Habitus transition, InternalExternalType internal_External)
    {
      var res = main.Intersect(transition, internal_External == InternalExternalType.External);
      return res;
    }

    /// <summary>
    /// Example: a raw height of 2 at an angle of 0.349 rad gives 2 × cos 0.349 ≈ 1.879. With no
    /// intersection the raw height is 0, so the result is 0 rather than NaN.
    /// </summary>
    public static double GetRackPitchHeight(Habitus pCrv, Habitus transitionLine, InternalExternalType internal_External, double angle)
    {
      var return_value = CalculateRackPitchHeight(pCrv, transitionLine, internal_External);
      return return_value * Math.Cos(angle);
    }

    /// <summary>
    /// Returns 0 both when there is no intersection and when the computed radius is NaN.
    /// </summary>
    public static double CalculateRackPitchHeight(Habitus main, Habitus transition, InternalExternalType internal_External)
    {
      var res = 0d;
      var insn = DetermineRackPitchIntersection(main, transition, internal_External);

      if (insn != null)
      {
        var tmp = PlanePoint.Between(insn.FirstPoint, insn.SecondPoint).Radius;

        if (!double.IsNaN(tmp))
        {
          res = tmp;
        }
      }

      return res;
    }

    #endregion

    #region Chamfer Angle method

    public double ChamferAngle
    {
      // The angle of the chamfer's chord from the Y axis, atan(|Δx| / |Δy|). Example: ends (2, 10)
      // and (3, 8) give atan(1/2) ≈ 0.4636 rad. A horizontal chord gives π/2, coincident ends give
      // NaN, and no chamfer gives NaN.
      get
      {
        if (Habitus.AreEqual(ChamferProfile, null))
        { return double.NaN; }

        var start = ChamferProfile.Start;
        var end = ChamferProfile.End;

        if (IsInternal)
        {
          var swap = start;
          start = end;
          end = swap;
        }

        var opposite = Math.Abs(start.X - end.X);
        var adjacent = Math.Abs(start.Y - end.Y);
        var value = Math.Atan(opposite / adjacent);

        return value;
      }
    }

    #endregion

    #region TipCircle methods

    public PlanePoint TipCircleStart
    {
      get
      {
        // Without a tip circle this falls back to (0, TipRadius), whose Y is negative for internal
        // profiles; otherwise it is the tip circle's end point.
        var res = Habitus.AreEqual(TipCircle, null) ? new PlanePoint(0d, TipRadius) : TipCircle.End;

        return res;
      }
    }

    #endregion

    #region Boolean methods/properties

    public bool HasChamferProfile
    {
      get
      {
        return Habitus.AreNotEqual(ChamferProfile, null);
      }
    }

    #endregion

    #region IEnumerable methods

    /// <exclude/>
    IEnumerator IEnumerable.GetEnumerator()
    { return GetEnumerator(); }

    /// <summary>
    /// Retrieves the individual curves of the defined sections, in section order.
    /// </summary>
    /// <returns>The curves of the profile, each paired with its flank section.</returns>
    public IEnumerable<KeyValuePair<FlankSections, Curve>> SectionCurves()
    {
      foreach (var fs in EnumHelper.Values<FlankSections>())
      {
        var section = GetItem(fs);

        if (!Habitus.AreNotEqual(section, null))
        {
          continue;
        }

        // A section made of several curves yields one pair per curve under the same key, in enum
        // order. Intersection, Remap and PartitionBySection consume these pairs.
        foreach (var curve in section.Curves)
        {
          yield return new KeyValuePair<FlankSections, Curve>(fs, curve);
        }
      }
    }

    /// <summary>
    /// Provides an enumerator for the proflare profile that retrieves the defined
    /// curves in the profile.
    /// </summary>
    /// <returns>A <see cref="IEnumerator{T}"/> instance encapsulating the curves in the profile.</returns>
    public IEnumerator<KeyValuePair<FlankSections, Habitus>> GetEnumerator()
    {
      // Walks the enum order rather than Segments order, so an internal profile is enumerated from
      // the tip even though its segments start at the root.
      foreach (var fs in EnumHelper.Values<FlankSections>())
      {
        var itm = GetItem(fs);

        if (!Habitus.AreNotEqual(itm, null))
        {
          continue;  // Undefined curve - omit
        }

        yield return new KeyValuePair<FlankSections, Habitus>(fs, itm);
      }
    }
    #endregion

    #region Envelope construction

    /// <summary>
    /// Only paths[0] and paths[1] decide where the envelope starts and ends. At each end the node
    /// with the larger radius is taken when internalProfile is true, and the smaller otherwise. The
    /// start parameter is the start curve's TRange.Min, and curves are split only at their
    /// crossings.
    /// </summary>
    private static ExtendingPath BuildEnvelope(IEnumerable<Proflare> proflares, bool internalProfile)
    {
      var paths = proflares.Select(p => p.Absolute).ToList();
      var startCurve = OuterNode(paths[0], paths[1], true, internalProfile).Curve;
      var endCurve = OuterNode(paths[0], paths[1], false, internalProfile).Curve;
      var startParameter = startCurve.TRange.Min;

      return AssembleEnvelope(paths, IntersectionParameters, startCurve, startParameter, endCurve);
    }

    /// <summary>
    /// Cuts the envelope at two rays from the origin, π/2 and π/2 − rackHeight. External profiles
    /// start at π/2 and end at the lower angle; internal profiles do the reverse. Example:
    /// rackHeight 0.1571 gives rays at 1.5708 and 1.4137.
    /// </summary>
    private static ExtendingPath BuildEnvelope(IEnumerable<Habitus> curves, double rackHeight, bool internalProfile)
    {
      var absolute = curves.Select(c => c.Absolute).ToList();
      var startOffset = internalProfile ? rackHeight : 0d;
      var endOffset = !internalProfile ? rackHeight : 0d;
      var startBoundary = MathHelper.Pi / 2d - startOffset;
      var firstCurve = BoundaryCurve(absolute, out var firstParameter, internalProfile, startBoundary);
      // The last curve is sought from the other end by passing the list reversed.
      var lastCurve = BoundaryCurve(SequenceExtensions.Reversed(absolute), out var lastParameter, internalProfile, MathHelper.Pi / 2d - endOffset);

      // Adds each boundary parameter to the crossing parameters of its curve, so that curve is
      // split there and has a node for AssembleEnvelope to start or end on.
      Func<Habitus, List<CurveCrossing>, IEnumerable<double>> splitParameters = (curve, crossings) =>
      {
        var parameters = IntersectionParameters(curve, crossings);

        if (Habitus.AreEqual(curve, firstCurve))
        {
          parameters = SequenceExtensions.Prepend(parameters, new double[] { firstParameter });
        }

        if (Habitus.AreEqual(curve, lastCurve))
        {
          parameters = SequenceExtensions.Append(parameters, new double[] { lastParameter });
        }

        return parameters;
      };

      return AssembleEnvelope(absolute, splitParameters, firstCurve, firstParameter, lastCurve);
    }

    /// <summary>
    /// Builds a graph whose nodes are split points on the curves. Its edges are either pieces along
    /// a curve, from SplitAt, or zero-length links at crossings, from JoinCrossing. Every simple
    /// path from the start node to the end node is a candidate outline. Candidates whose vertex
    /// polyline is noisy are dropped, the rest are stably sorted by CompareRightmost, and the first
    /// is returned. What a failed Trace.Assert does depends on the configured trace listeners.
    /// </summary>
    private static ExtendingPath AssembleEnvelope(
      List<Habitus> curves,
      Func<Habitus, List<CurveCrossing>, IEnumerable<double>> splitParameters,
      Habitus startCurve,
      double startParameter,
      Habitus endCurve)
    {
      CurveNode startNode = null;
      CurveNode endNode = null;
      var crossings = Habitus.FindCrossings(curves);
      var edges = new List<CurveEdge>();
      var nodes = new Dictionary<Habitus, List<CurveNode>>();

      foreach (var curve in curves)
      {
        var curveNodes = curve.SplitAt(splitParameters(curve, crossings), edges);
        nodes.Add(curve, curveNodes);

        if (Habitus.AreEqual(curve, startCurve))
        {
          // FindNode needs a node of startCurve at exactly startParameter or one representable
          // step above it.
          startNode = FindNode(startParameter, curveNodes);
        }

        if (Habitus.AreEqual(curve, endCurve))
        {
          // The end node is the first node of the end curve's split, not one found by parameter.
          endNode = SequenceExtensions.FirstItem(curveNodes);
        }
      }

      // Crossing edges are added only after every curve is split, because JoinCrossing looks up
      // the nodes of both curves.
      edges.AddRange(crossings.Select(c => JoinCrossing(c, nodes)));

      var paths = FindPaths(startNode, endNode, edges);
      var pathCurves = paths.Select(p => PathCurves(p, startNode, endNode));
      // FindPaths is lazy, but the ToList here materializes every candidate path at once.
      var valid = pathCurves.Where(p => !IsNoisy(new ExtendingPath(p).Curves.ToList())).ToList();

      Trace.Assert(SequenceExtensions.IsNotEmpty(valid), "Insufficient intersections found.");
      ListSorting.StableSort(valid, new ComparisonComparer<List<Habitus>>(CompareRightmost));

      var result = HabitusFactory.CreatePath(SequenceExtensions.FirstItem(valid));

      Trace.Assert(result.IsSimple(), "Resultant curve is self intersecting.");

      return result;
    }

    private static IEnumerable<double> IntersectionParameters(Habitus curve, List<CurveCrossing> crossings)
    {
      // Collects the parameter on curve of each crossing it takes part in, in crossing order.
      var relevant = crossings.Where(c => c.Involves(curve)).ToList();
      var res = relevant.Select(c => c.ParameterOn(curve));

      return res;
    }

    /// <summary>
    /// Links the node on each curve at the crossing's parameter; FindNode throws if either curve
    /// lacks exactly one such node.
    /// </summary>
    private static CurveEdge JoinCrossing(CurveCrossing crossing, Dictionary<Habitus, List<CurveNode>> nodes)
    {
      var firstParameter = crossing.ParameterOn(crossing.First);
      var secondParameter = crossing.ParameterOn(crossing.Second);
      var firstNodes = nodes[crossing.First];
      var secondNodes = nodes[crossing.Second];
      var firstNode = FindNode(firstParameter, firstNodes);
      var secondNode = FindNode(secondParameter, secondNodes);

      return new CurveEdge(firstNode, secondNode);
    }

    /// <summary>
    /// Walks the edge path from start, orienting each edge away from the node reached so far, and
    /// asserts that it finishes at end. Crossing links and near-zero pieces are then dropped, and
    /// the remaining curve pieces are merged into one list.
    /// </summary>
    private static List<Habitus> PathCurves(List<CurveEdge> path, CurveNode start, CurveNode end)
    {
      Trace.Assert(SequenceExtensions.FirstItem(path).Touches(start), "First node not found");
      Trace.Assert(SequenceExtensions.LastItem(path).Touches(end), "Last node not found");

      var oriented = new List<CurveEdge>();
      var node = start;

      foreach (var edge in path)
      {
        oriented.Add(edge.OrientedFrom(node));
        node = edge.Opposite(node);
      }

      Trace.Assert(ReferenceEquals(node, end), "Error completing non-contiguous path");

      var curves = new List<Habitus>();
      // points holds start, then each oriented edge's From and To, then end: with two edges,
      // [start, e0.From, e0.To, e1.From, e1.To, end].
      var edgeNodes = oriented.SelectMany(e => SequenceExtensions.Append(SequenceExtensions.Once(e.From), new CurveNode[] { e.To }));
      var points = SequenceExtensions.Append(SequenceExtensions.Prepend(edgeNodes, new CurveNode[] { start }), new CurveNode[] { end })
        .Select(n => n.Point)
        .ToArray();
      Func<CurveEdge, bool> alongCurve = e => Habitus.AreEqual(e.From.Curve, e.To.Curve);

      for (int i = 0; i < oriented.Count; i++)
      {
        if (alongCurve(path[i]))
        {
          // Because the path is contiguous, points[2i] is edge i's From and points[2i + 3] is its
          // To; for i = 0 these are start and e1.From, which equals e0.To. Pieces whose chord is
          // under 1e-10 are dropped, and crossing edges, which join two curves, are skipped.
          var length = PlaneGeometry.Distance(points[i * 2 + 3], points[i * 2]);

          if (length > 1e-10)
          {
            // A piece the path runs from its end to its start is taken reversed, the same reversed
            // piece in every path (paths are compared piece by piece).
            var piece = path[i].From.Curve;
            curves.Add(oriented[i].From.Parameter > oriented[i].To.Parameter ? ReversedPieces.GetValue(piece, c => c.KK()) : piece);
          }
        }
      }

      return ExtendingPath.Merge(curves);
    }

    /// <summary>
    /// ConditionalWeakTable keys on the piece reference without keeping the piece alive, and it
    /// stores one value per live piece.
    /// </summary>
    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Habitus, Habitus> ReversedPieces = new System.Runtime.CompilerServices.ConditionalWeakTable<Habitus, Habitus>();

    /// <summary>
    /// Tries an exact match first, then a node exactly one representable double above parameter.
    /// SingleOrDefault throws if two nodes share the exact parameter, and Single throws if neither
    /// lookup finds a node.
    /// </summary>
    private static CurveNode FindNode(double parameter, List<CurveNode> nodes)
    {
      return nodes.SingleOrDefault(n => n.Parameter == parameter)
        ?? nodes.Single(n => n.Parameter == NumberHelper.NextUp(parameter));
    }

    /// <summary>
    /// outer true takes the node with the larger radius and false the smaller; on equal radii, true
    /// gives second and false gives first.
    /// </summary>
    private static CurveNode OuterNode(Habitus first, Habitus second, bool atStart, bool outer)
    {
      var firstNode = new CurveNode(first, atStart);
      var secondNode = new CurveNode(second, atStart);
      var res = outer == (firstNode.Point.Radius > secondNode.Point.Radius) ? firstNode : secondNode;

      return res;
    }

    /// <summary>
    /// The first curve must reach the boundary angle at one of its ends, within an angular
    /// tolerance of 1e-9 divided by the radius, which is about 1e-9 in arc length. If both ends do,
    /// the Max end wins. Each curve's meetings with the boundary ray are then scanned, keeping the
    /// largest radius when outer is true and the smallest otherwise. When outer is false, later
    /// candidates win ties.
    /// </summary>
    private static Habitus BoundaryCurve(List<Habitus> curves, out double parameter, bool outer, double boundary)
    {
      var curve = SequenceExtensions.FirstItem(curves);
      parameter = double.NaN;

      foreach (var t in new double[] { curve.TRange.Min, curve.TRange.Max })
      {
        var point = curve.PointAt(t);

        if (MathHelper.AreClose(boundary, point.Angle, 1e-09 / point.Radius))
        {
          parameter = t;
        }
      }

      Trace.Assert(!double.IsNaN(parameter), "Boundary at " + boundary + " not reached by initial or final curves.");

      var extreme = curve.PointAt(parameter).Radius;

      foreach (var candidate in curves)
      {
        foreach (var t in candidate.ParametersAtAngle(boundary, 0))
        {
          if (!double.IsNaN(t))
          {
            var radius = candidate.PointAt(t).Radius;

            if (outer == (radius > extreme))
            {
              extreme = radius;
              curve = candidate;
              parameter = t;
            }
          }
        }
      }

      return curve;
    }

    /// <summary>
    /// Depth first, this lazily yields every path from start to end that visits no node twice.
    /// visited and path are copied into new lists at each step, so sibling branches never see each
    /// other's additions. If either optional list is null, both are reset. A path stops as soon as
    /// it reaches end, so end is never passed through.
    /// </summary>
    public static IEnumerable<List<CurveEdge>> FindPaths(
      CurveNode start,
      CurveNode end,
      List<CurveEdge> edges,
      List<CurveNode> visited = null,
      List<CurveEdge> path = null)
    {
      if (visited == null || path == null)
      {
        visited = new List<CurveNode> { start };
        path = new List<CurveEdge>();
      }

      foreach (var edge in edges.Where(e => e.Touches(start)))
      {
        var next = edge.Opposite(start);

        if (visited.Contains(next))
        {
          continue;
        }

        var extended = SequenceExtensions.Append(path, new CurveEdge[] { edge }).ToList();

        if (ReferenceEquals(next, end))
        {
          yield return extended;
          continue;
        }

        var nextVisited = SequenceExtensions.Append(visited, new CurveNode[] { next }).ToList();

        foreach (var found in FindPaths(next, end, edges, nextVisited, extended))
        {
          yield return found;
        }
      }
    }

    /// <summary>
    /// Orders two candidate paths that share their first and last curves by looking at their first
    /// run of differing aligned curves. If one side has no curves in that run, the other side's
    /// curves must form a closed loop, and the path that carries that loop sorts after. Otherwise
    /// the two runs enclose a loop whose signed area decides the order. A self-intersecting or
    /// zero-area loop falls back to comparing the middles of the runs' parameter ranges.
    /// </summary>
    private static int CompareRightmost(List<Habitus> first, List<Habitus> second)
    {
      Trace.Assert(Habitus.AreEqual(SequenceExtensions.FirstItem(first), SequenceExtensions.FirstItem(second)),
        "Mismatch in first curves for rightmost comparison.");
      Trace.Assert(Habitus.AreEqual(SequenceExtensions.LastItem(first), SequenceExtensions.LastItem(second)),
        "Mismatch in last curves for rightmost comparison.");

      Func<Habitus, Habitus, bool> same = (a, b) => Habitus.AreEqual(a, b);
      var pairs = SequenceExtensions.Align(first, second, same);
      var differing = pairs
        .SkipWhile(p => same(p.Item1, p.Item2))
        .TakeWhile(p => !same(p.Item1, p.Item2))
        .ToList();

      if (!SequenceExtensions.IsNotEmpty(differing))
      {
        return 0;
      }

      var left = HabitusFactory.Combine(SequenceExtensions.NotNull(differing.Select(p => p.Item1)).ToList());
      var right = HabitusFactory.Combine(SequenceExtensions.NotNull(differing.Select(p => p.Item2)).ToList());

      if (Habitus.AreEqual(left, null) || Habitus.AreEqual(right, null))
      {
        Trace.Assert(Habitus.AreNotEqual(left, null) || Habitus.AreNotEqual(right, null), "Failure to distinguish different paths.");

        var single = left ?? right;

        Trace.Assert(NumberHelper.AreClose(single.Start, single.End, 1e-10), "Error comparing paths: one path is discontinuous.");

        if (!Habitus.AreEqual(left, null))
        {
          return 1;
        }

        return -1;
      }

      Trace.Assert(NumberHelper.AreClose(left.Start, right.Start, 1e-10), "Start point dissimilar, unable to compare paths.");
      Trace.Assert(NumberHelper.AreClose(left.End, right.End, 1e-10), "End point dissimilar, unable to compare paths.");

      // The loop runs along left, skipping its first point, then back along right reversed,
      // closing the region between the two runs.
      var loop = left.Curves.SelectMany(c => c.Points).Skip(1).ToList();
      loop.AddRange(right.Curves.SelectMany(c => c.Points).Reverse());

      if (!Polygon.IsSelfIntersecting(loop))
      {
        var area = new Polygon(loop).SignedArea;

        if (area != 0d)
        {
          // The result is the negated sign of the area, so which run sorts first depends on the
          // direction in which the enclosed loop winds.
          return -(int)NumberHelper.Sign(area);
        }
      }

      var leftRange = left.ParameterRange();
      var rightRange = right.ParameterRange();
      // Fallback when the area cannot decide: the run whose parameter range has the smaller middle
      // sorts first.
      var res = leftRange.Middle.CompareTo(rightRange.Middle);

      return res;
    }

    #endregion

    #region Generating new proflares from existing ones

    /// <summary>
    /// Applies one remapping to every section curve and keeps the resulting pieces under their
    /// section. MaxY is set to NaN on the result, which makes its RackHeight NaN as well.
    /// </summary>
    public Proflare Remap(double first, double second)
    {
      var sections = new KeyedList<FlankSections, Curve>();

      foreach (var kvPair in SectionCurves())
      {
        var remapping = CurveRemapping.Create(kvPair.Value, first, second);

        foreach (var curve in remapping.Apply().Curves)
        {
          sections.Add(kvPair.Key, curve);
        }
      }

      var res = Recreate(sections);
      res.MaxY = double.NaN;

      return res;
    }

    public override Habitus Transform(Func<Habitus, CurveConversion> conversion)
    {
      // The copy carries lookup and the flags. Each segment is then replaced by its transformed
      // curve under the same key, so the section indices still point at the same positions.
      var copy = new Proflare(this);
      copy.Segments.Clear();

      foreach (var segment in Segments)
      {
        copy.Segments.Add(new KeyValuePair<double, Habitus>(segment.Key, segment.Value.Transform(conversion)));
      }

      return copy;
    }

    /// <summary>
    /// Cuts each defined section, in enum order, to the part of its span that lies in the range,
    /// moving the cut from this profile's parameter to the section's own parameter by a shift.
    /// Example: range [0, 3] over Tip [0, 1] and Main [1, 3]. Tip overlaps fully and is kept whole,
    /// remaining becomes [NextUp(1), 3], and Main, whose overlap starts one step above its span
    /// start and reaches 3, is kept whole too.
    /// </summary>
    public Proflare Segment(DoubleRange range)
    {
      var remaining = new DoubleRange(range);
      var sections = new KeyedList<FlankSections, Habitus>();
      var inRange = this.CurvesIn(remaining);

      foreach (var kvPair in this)
      {
        // inRange is computed once from the whole range, while remaining shrinks as sections are
        // taken.
        if (inRange.Contains(kvPair.Value))
        {
          // The section's span on this profile's parameter, cut on the section's own parameter.
          var span = SpanOf(lookup[kvPair.Key]);
          var overlap = span.IntersectionExact(remaining);
          overlap = overlap.IntersectionExact(remaining);

          if (overlap.IsValid && overlap.Spread > 0d)
          {
            var shift = kvPair.Value.TRange.Min - span.Min;
            // A section wholly in the range (its start shared with the one before) is kept as it is.
            var piece = overlap.Min <= NumberHelper.NextUp(span.Min) && overlap.Max >= span.Max ? kvPair.Value
              : kvPair.Value.Segment(new DoubleRange(overlap.Min + shift, overlap.Max + shift), false);
            sections.Add(kvPair.Key, piece);
            // The next section's cut starts just above this one's end, so a boundary shared by two
            // sections is not taken twice.
            remaining.Min = NumberHelper.NextUp(overlap.Max);
          }
        }
      }

      return Recreate(sections);
    }

    #endregion

    #region Validation

    protected override bool AcceptableCurves()
    {
      // Noise is checked before the base rules, and a noisy list is rejected without consulting
      // them.
      if (IsNoisy(this.Curves.ToList()))
      {
        return false;
      }

      return base.AcceptableCurves();
    }

    /// <summary>
    /// Forms a polyline from (0, −1) through each curve's start and the last curve's end, and
    /// reports whether it crosses itself. At least one curve is needed, since LastItem is taken.
    /// </summary>
    public static bool IsNoisy(List<Curve> curves)
    {
      var points = SequenceExtensions.Append(curves.Select(c => c.Start), new PlanePoint[] { SequenceExtensions.LastItem(curves).End });
      var below = new PlanePoint(0d, -1d);

      return Polygon.IsSelfIntersecting(SequenceExtensions.Prepend(points, new PlanePoint[] { below }));
    }

    #endregion

    #region Chamfer methods

    /// <summary>
    /// Gives NaN without a chamfer. The angle is evaluated at the chamfer's Max parameter for
    /// external profiles and its Min for internal ones, as the difference between TangentDirection
    /// and TangentFunction(0) there.
    /// </summary>
    public double ChamferProfileAngle()
    {
      if (!HasChamferProfile)
      {
        return double.NaN;
      }

      var chamfer = ChamferProfile;
      var t = IsInternal ? chamfer.TRange.Min : chamfer.TRange.Max;

      return ChamferAngleFunction(chamfer).Evaluate(t, Array.Empty<object>());
    }

    private ScalarFunction ChamferAngleFunction(Habitus curve)
    {
      var position = curve.TangentFunction(0);

      return ScalarFunction.Difference(TangentDirection(curve, IsInternal), position);
    }

    private static ScalarFunction TangentDirection(Habitus curve, bool internalProfile)
    {
      // TangentFunction(1) is offset by π for external profiles and by 0 for internal ones.
      var reference = internalProfile ? 0d : MathHelper.Pi;

      return ScalarFunction.Offset(reference, curve.TangentFunction(1));
    }

    /// <summary>
    /// Evaluated at the same chamfer end as ChamferProfileAngle, as TangentDirection less π/2; NaN
    /// without a chamfer.
    /// </summary>
    public double ChamferSlopeAngle()
    {
      if (!HasChamferProfile)
      {
        return double.NaN;
      }

      var chamfer = ChamferProfile;
      var t = IsInternal ? chamfer.TRange.Min : chamfer.TRange.Max;

      return SlopeFunction(chamfer, IsInternal).Evaluate(t, Array.Empty<object>());
    }

    public static ScalarFunction SlopeFunction(Habitus curve, bool internalProfile)
    {
      return ScalarFunction.Difference(TangentDirection(curve, internalProfile), MathHelper.Pi / 2d);
    }

    #endregion

    #region Proflare Service Methods

    /// <summary>
    /// The end point of MainProfile, or NaN without one; the rack pitch methods and
    /// SignedRootFormRadius use its radius.
    /// </summary>
    private PlanePoint ComputeFormPointTransverse()
    {
      var present = MainProfile;

      if (!Habitus.AreEqual(present, null))
      {
        return present.End;
      }

      return PlanePoint.NaN;
    }

    /// <summary>
    /// The start point of MainProfile, or NaN without one.
    /// </summary>
    private PlanePoint ComputeTipFormPointTransverse()
    {
      var present = MainProfile;

      if (!Habitus.AreEqual(present, null))
      {
        return present.Start;
      }

      return PlanePoint.NaN;
    }

    private double ComputeRootRadius()
    {
      // The point at the path's maximum parameter, with its radius signed by OriginSign.
      var t = this.TRange.Max;

      return OriginSign() * PointAt(t).Radius;
    }

    private double ComputeTipRadius()
    {
      // The point at the path's minimum parameter, with its radius signed by OriginSign.
      var t = this.TRange.Min;

      return OriginSign() * PointAt(t).Radius;
    }

    private double ComputeSignedRootFormRadius()
    {
      return OriginSign() * FormPointTransverse.Radius;
    }

    private double ComputeSignedTipFormRadius()
    {
      return OriginSign() * TipFormPointTransverse.Radius;
    }

    #endregion

    /// <summary>
    /// A mutable holder pairing a curve with its section label and whether that label came from the
    /// second list searched. ClassifyCurves and PartitionBySection relabel it in place.
    /// </summary>
    private sealed class SectionedCurve
    {
      public SectionedCurve(FlankSections section, bool isRough, Curve curve)
      {
        Section = section;
        IsRough = isRough;
        Curve = curve;
      }

      public FlankSections Section { get; set; }

      public bool IsRough { get; set; }

      public Curve Curve { get; set; }

      public override string ToString()
      {
        return string.Format("{0}: rough: {1}", Section, IsRough);
      }
    }
  }
}
