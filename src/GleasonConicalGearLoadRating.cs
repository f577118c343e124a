namespace CALLEMEX
{
	/// <summary>
	/// Klingelnberg Cyclo-Palloid Spiral Bevel Gear Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Rating")]
	public sealed class XXG : CALLEMEX.
			JAG
	{
		public XXG(CALLEMEX.
			JXU P, CALLEMEX.
			QAG TT) : base(P, TT) { }

		/// <summary>
		/// Restores a gear rating from XML. The gear and the owning set rating come in as
		/// parameters.
		/// </summary>
		public XXG(System.Xml.XmlElement P, CALLEMEX.
			JXU TT, CALLEMEX.
			QAG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the member gear rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Gear")]
		public new CALLEMEX.
			JXU MFW => (CALLEMEX.
				JXU)base.MFW;

		/// <summary>
		/// Gets the gear set rating.
		/// </summary>
		public new CALLEMEX.
			AXG QTGT => (CALLEMEX.
				AXG)base.QTGT;
	}

	/// <summary>
	/// Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set Rating")]
	public sealed class AXG : CALLEMEX.
			QAG
	{
		public AXG(CALLEMEX.
			DXU P, CALLEMEX.
			UUU TT) : base(P, TT) { }

		/// <summary>
		/// Restores a set rating from XML. Only the element and the gear set are passed, with no
		/// second argument as in the constructor above.
		/// </summary>
		public AXG(System.Xml.XmlElement P, CALLEMEX.
			DXU TT) : base(P, TT) { }

		/// <summary>
		/// Gets the gear set rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set")]
		public new CALLEMEX.
			DXU MFW => (CALLEMEX.
				DXU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// IXG"/> in the gear
		/// set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Mesh Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			IXG> JTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			IXG>(base.
			JTGT));

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// XXG"/> in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			XXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			XXG>(base.
			NTGT));

		/// <summary>
		/// Factory for one gear rating. P must be a JXU or the cast throws, and the new rating gets
		/// this set rating as its owner.
		/// </summary>
		public override CALLEMEX.
			NRG HTV(CALLEMEX.
				JCU P) => new CALLEMEX.
					XXG((CALLEMEX.
					JXU)P, this);

		/// <summary>
		/// Factory for one mesh rating. P must be a UXU or the cast throws.
		/// </summary>
		public override CALLEMEX.
			ORG HTV(CALLEMEX.
				CCU P) => new CALLEMEX.
					IXG((CALLEMEX.
					UXU)P, this);

		/// <summary>
		/// Rebuilds a gear rating from XML. TT must be a JXU, and this set rating becomes its
		/// owner.
		/// </summary>
		protected override CALLEMEX.
			NRG TTV(System.Xml.XmlElement P, CALLEMEX.
				JCU TT) => new CALLEMEX.
					XXG(P, (CALLEMEX.
					JXU)TT, this);

		/// <summary>
		/// Rebuilds a mesh rating from XML. TT must be a UXU or the cast throws.
		/// </summary>
		protected override CALLEMEX.
			ORG GTV(System.Xml.XmlElement P, CALLEMEX.
				CCU TT) => new CALLEMEX.
					IXG(P, (CALLEMEX.
					UXU)TT, this);
	}

	/// <summary>
	/// Klingelnberg Cyclo-Palloid Spiral Bevel Gear Mesh Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Mesh Rating")]
	public sealed class IXG : CALLEMEX.
			RAG
	{
		public IXG(CALLEMEX.
			UXU P, CALLEMEX.
			QAG TT) : base(P, TT) { }

		/// <summary>
		/// Restores a mesh rating from XML. The mesh and the owning set rating come in as
		/// parameters.
		/// </summary>
		public IXG(System.Xml.XmlElement P, CALLEMEX.
			UXU TT, CALLEMEX.
			QAG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the rating of the <see cref="CALLEMEX.
		/// IXG"/> according to the KN3030 standard.
		/// </summary>
		[CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("KN3030 Klingelnberg Mesh Single Flank Rating")]
		public CALLEMEX.
			IAG UIGT => (CALLEMEX.
				IAG)FUV;

		/// <summary>
		/// Gets the KN3030 Klingelnberg conical gear rating (pitting and bending) of the
		/// mesh.
		/// </summary>
		public override CALLEMEX.
			CAG FUV
		{
			get
			{
				// FT finds a rating already stored under this key and hands it back without
				// rebuilding, so MPGT runs only on a miss. XUV returns this same object, so one
				// cached rating serves pitting, bending and scuffing.
				if (!Cache.FT<CALLEMEX.CAG>(
"KlingeConicalRatingKN3030", out CALLEMEX.CAG kn3030r))
				{
					// The rating is built and stored in one chained assignment, so the object
					// returned is the one cached. UIGT casts this value to IAG, so anything stored
					// under this key must be an IAG or that cast throws.
					Cache["KlingeConicalRatingKN3030"] = kn3030r = new CALLEMEX.
						IAG(MPGT());
				}

				return kn3030r;
			}
		}

		/// <summary>
		/// Gets the KN3030 Klingelnberg conical gear rating (scuffing) of the mesh.
		/// </summary>
		public override CALLEMEX.
			CAG XUV => FUV;

		/// <summary>
		/// Gets the gear mesh rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Mesh")]
		public new CALLEMEX.
			UXU MFW => (CALLEMEX.
				UXU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// XXG"/> in the
		/// mesh.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Ratings")]
		public new System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			XXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			XXG>(base.
			NTGT));
	}

	/// <summary>
	/// Klingelnberg Cyclo-Palloid Hypoid Gear Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Hypoid Gear Rating")]
	public sealed class PXG : CALLEMEX.
			JAG
	{
		public PXG(CALLEMEX.
			WXU P, CALLEMEX.
			QAG TT) : base(P, TT) { }

		public PXG(System.Xml.XmlElement P, CALLEMEX.
			WXU TT, CALLEMEX.
			QAG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the member gear rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Hypoid Gear")]
		public new CALLEMEX.
			AXU MFW => (CALLEMEX.
				AXU)base.MFW;

		/// <summary>
		/// Gets the gear set rating.
		/// </summary>
		public new CALLEMEX.
			NXG QTGT => (CALLEMEX.
				NXG)base.QTGT;
	}

	/// <summary>
	/// Klingelnberg Cyclo-Palloid Hypoid Gear Set Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Hypoid Gear Set Rating")]
	public sealed class NXG : CALLEMEX.
			QAG
	{
		public NXG(CALLEMEX.
			KXU P, CALLEMEX.
			UUU TT) : base(P, TT) { }

		/// <summary>
		/// Restores a set rating from XML. Only the element and the gear set are passed.
		/// </summary>
		public NXG(System.Xml.XmlElement P, CALLEMEX.
			KXU TT) : base(P, TT) { }

		/// <summary>
		/// Gets the gear set rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Hypoid Gear Set")]
		public new CALLEMEX.
			KXU MFW => (CALLEMEX.
				KXU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// OXG"/> in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Hypoid Mesh Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			OXG> JTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			OXG>(base.
			JTGT));

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// PXG"/> in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Hypoid Gear Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			PXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			PXG>(base.
			NTGT));

		/// <summary>
		/// P must be an AXU that is also a WXU. Both casts run in turn, and either one throws
		/// InvalidCastException for any other gear type.
		/// </summary>
		public override CALLEMEX.
			NRG HTV(CALLEMEX.
				JCU P) => new CALLEMEX.
					PXG((CALLEMEX.
					WXU)((CALLEMEX.
					AXU)P), this);

		/// <summary>
		/// P must be a CXU or the cast throws.
		/// </summary>
		public override CALLEMEX.
			ORG HTV(CALLEMEX.
				CCU P) => new CALLEMEX.
					OXG((CALLEMEX.
					CXU)P, this);

		/// <summary>
		/// Same two-step cast as the factory above, applied to a gear restored from XML.
		/// </summary>
		protected override CALLEMEX.
			NRG TTV(System.Xml.XmlElement P, CALLEMEX.
				JCU TT) => new CALLEMEX.
					PXG(P, (CALLEMEX.
					WXU)((CALLEMEX.
					AXU)TT), this);

		/// <summary>
		/// TT must be a CXU or the cast throws. The restored mesh rating is owned by this set
		/// rating.
		/// </summary>
		protected override CALLEMEX.
			ORG GTV(System.Xml.XmlElement P, CALLEMEX.
				CCU TT) => new CALLEMEX.
					OXG(P, (CALLEMEX.
					CXU)TT, this);
	}

	/// <summary>
	/// Klingelnberg Cyclo-Palloid Hypoid Gear Mesh Rating.
	/// </summary>
	[System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Hypoid Gear Mesh Rating")]
	public sealed class OXG : CALLEMEX.
			RAG
	{
		public OXG(CALLEMEX.
			CXU P, CALLEMEX.
			QAG TT) : base(P, TT) { }

		/// <summary>
		/// Restores a mesh rating from XML. The mesh and the owning set rating come in as
		/// parameters.
		/// </summary>
		public OXG(System.Xml.XmlElement P, CALLEMEX.
			CXU TT, CALLEMEX.
			QAG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the rating of the <see cref="CALLEMEX.
		/// OXG"/> according to the KN3030 standard that also rates failure due to pitting and
		/// fatigue.
		/// </summary>
		[CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("KN3030 (Pitting and Bending) Klingelnberg Mesh Single Flank Rating")]
		public CALLEMEX.
			AAG UIGT => (CALLEMEX.
				AAG)FUV;

		/// <summary>
		/// Gets the KN3030 Klingelnberg conical gear rating (pitting and bending) of the
		/// mesh.
		/// </summary>
		public override CALLEMEX.
			CAG FUV
		{
			get
			{
				// On a miss the rating is built once and cached; later reads that find the key
				// skip MPGT.
				if (!Cache.FT<CALLEMEX.CAG>(
"KlingeConicalRatingKN3030", out CALLEMEX.CAG kn3030r))
				{
					// Stored as AAG because UIGT casts this value back to AAG.
					Cache["KlingeConicalRatingKN3030"] = kn3030r = new CALLEMEX.
						AAG(MPGT());
				}

				return kn3030r;
			}
		}

		/// <summary>
		/// Gets the rating of the <see cref="CALLEMEX.
		/// OXG"/> according to the KN3030 standard that also rates failure due to scuffing.
		/// </summary>
		[CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("KN3030 (Scuffing) Klingelnberg Mesh Single Flank Rating")]
		public CALLEMEX.
			AAG MIGT => (CALLEMEX.
				AAG)XUV;

		/// <summary>
		/// Gets the KN3030 Klingelnberg conical gear rating (scuffing) of the mesh.
		/// </summary>
		public override CALLEMEX.
			CAG XUV
		{
			get
			{
				// This key differs from the pitting and bending key, so the two ratings are cached
				// and rebuilt independently.
				if (!Cache.FT<CALLEMEX.CAG>(
"KlingeConicalRatingKN3030ForScuffing", out CALLEMEX.CAG kn3030r))
				{
					// The scuffing rating takes different input: the gear set's XCKT gets true
					// only when DDGT.XVV is Drive, and false for any other flank. It has its own
					// key so it never replaces the pitting and bending entry, and MIGT casts it to
					// AAG.
					Cache["KlingeConicalRatingKN3030ForScuffing"] = kn3030r = new CALLEMEX.
						AAG(MPGT(MFW.QTGT.XCKT(DDGT.XVV == CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank.Drive)));
				}

				return kn3030r;
			}
		}

		/// <summary>
		/// Gets the gear mesh rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Klingelnberg Cyclo-Palloid Hypoid Gear Mesh")]
		public new CALLEMEX.
			CXU MFW => (CALLEMEX.
				CXU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// PXG"/> in the
		/// mesh.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Klingelnberg Cyclo-Palloid Hypoid Gear Ratings")]
		public new System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			PXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			PXG>(base.
			NTGT));
	}

	/// <summary>
	/// Zerol Bevel Gear Mesh Rating.
	/// </summary>
	[System.ComponentModel.Description("Zerol Bevel Gear Mesh Rating")]
	public sealed class VXG : ZAG
	{
		public VXG(ICU P, WXG TT) : base(P, TT) { }

		public VXG(System.Xml.XmlElement P, ICU TT, WXG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the gear mesh being rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Zerol Bevel Gear Mesh")]
		public new CALLEMEX.
			ICU MFW => (CALLEMEX.
				ICU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the gear ratings in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Zerol Bevel Gear Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			LXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			LXG>(base.
			NTGT));
	}

	/// <summary>
	/// Zerol Bevel Gear Rating.
	/// </summary>
	[System.ComponentModel.Description("Zerol Bevel Gear Rating")]
	public sealed class LXG : CALLEMEX.
			VAG
	{
		public LXG(CALLEMEX.
			NCU P, CALLEMEX.
			WXG TT) : base(P, TT) { }

		public LXG(System.Xml.XmlElement P, CALLEMEX.
			NCU TT, CALLEMEX.
			WXG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the gear rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Zerol Bevel Gear")]
		public new CALLEMEX.
			NCU MFW => (CALLEMEX.
				NCU)base.MFW;

		/// <summary>
		/// Every constructor here takes a WXG owner, so this cast matches ratings built through
		/// them.
		/// </summary>
		public new CALLEMEX.
			WXG QTGT => (CALLEMEX.
				WXG)base.QTGT;
	}

	/// <summary>
	/// Zerol Bevel Gear Set Rating.
	/// This class cannot be inherited.
	/// </summary>
	[System.ComponentModel.Description("Zerol Bevel Gear Set Rating")]
	public sealed class WXG : CALLEMEX.
			LAG
	{
		public WXG(CALLEMEX.
			ACU P, CALLEMEX.
			UUU TT) : base(P, TT) { }

		/// <summary>
		/// This overload passes the override rating methods to the base. The shorter overload
		/// leaves them to the base.
		/// </summary>
		public WXG(CALLEMEX.
			ACU P, CALLEMEX.
			UUU TT, CALLEMEX.Gears.GearDesigns.Bevel.
			OverrideRatingMethods GT) : base(P, TT, GT) { }

		/// <summary>
		/// Restores a set rating from XML. The override rating methods are not passed on this path.
		/// </summary>
		public WXG(System.Xml.XmlElement P, CALLEMEX.
			ACU TT) : base(P, TT) { }

		/// <summary>
		/// Gets the gear set rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Zerol Bevel Gear Set")]
		public new CALLEMEX.
			ACU MFW => (CALLEMEX.
				ACU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.
		/// VXG"/> in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Zerol Bevel Mesh Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			VXG> JTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			VXG>(base.
			JTGT));

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the gear ratings in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Zerol Bevel Gear Ratings")]
		public System.
			Collections.
			Generic.
			IReadOnlyList<CALLEMEX.
			LXG> NTGT => System.
			Linq.
			Enumerable.
			ToList(System.
			Linq.
			Enumerable.
			Cast<CALLEMEX.
			LXG>(base.
			NTGT));

		/// <summary>
		/// P must be an NCU or the cast throws. The gear rating is owned by this set.
		/// </summary>
		public override CALLEMEX.
			NRG HTV(CALLEMEX.
				JCU P) => new CALLEMEX.
					LXG((CALLEMEX.
					NCU)P, this);

		/// <summary>
		/// P must be an ICU or the cast throws.
		/// </summary>
		public override CALLEMEX.
			ORG HTV(CALLEMEX.
				CCU P) => new CALLEMEX.
					VXG((CALLEMEX.
					ICU)P, this);

		/// <summary>
		/// Restores a Zerol gear rating from XML. TT must be an NCU.
		/// </summary>
		protected override CALLEMEX.
			NRG TTV(System.Xml.XmlElement P, CALLEMEX.
				JCU TT) => new CALLEMEX.
					LXG(P, (CALLEMEX.
					NCU)TT, this);

		/// <summary>
		/// Restores a Zerol mesh rating from XML. TT must be an ICU.
		/// </summary>
		protected override CALLEMEX.
			ORG GTV(System.Xml.XmlElement P, CALLEMEX.
				CCU TT) => new CALLEMEX.
					VXG(P, (CALLEMEX.
					ICU)TT, this);
	}

	/// <summary>
	/// Straight Bevel Gear Mesh Rating.
	/// </summary>
	[System.ComponentModel.Description("Straight Bevel Gear Mesh Rating")]
	public sealed class YXG : CALLEMEX.ZAG
	{
		public YXG(MFU P, ZXG TT) : base(P, TT) { }

		public YXG(System.Xml.XmlElement P, MFU TT, ZXG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Updates the given status with additional details about safety factors, hazards, or
		/// warnings.
		/// </summary>
		/// <param name="status"> The status object to be updated with additional information. </param>
		protected override void updateStatus(HAL status)
		{
			// The base status is filled first, so this override only adds to what the base reports
			// and never drops its entries.
			base.updateStatus(status);

			// The check is strict, so a value of exactly 1 adds nothing. Only values below 1 raise
			// the extra entry.
			if (MFW.FYGT < 1)
			{
				// The entry is added to the same status object the base call has just filled.
				PXL.JT(status, IOU.DT);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the mesh has straight bevel geometry.
		/// </summary>
		/// <value>
		/// <c>true</c> if mesh has straight bevel geometry; otherwise, <c>false</c>.
		/// </value>
		protected override bool AUV => true;

		/// <summary>
		/// Gets the gear mesh rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			ExpandablePropertyAttribute("Straight Bevel Gear Mesh")]
		public new CALLEMEX.MFU MFW => (CALLEMEX.MFU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the gear ratings in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property.
			NamedObjectListAttribute("Straight Bevel Gear Ratings")]
		public System.Collections.Generic.IReadOnlyList<CALLEMEX.BXG> NTGT => 
			System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<CALLEMEX.BXG>(
			base.NTGT));
	}

	/// <summary>
	/// Straight Bevel Gear Rating.
	/// </summary>
	[System.ComponentModel.Description("Straight Bevel Gear Rating")]
	public sealed class BXG : CALLEMEX.VAG
	{
		public BXG(QFU P, ZXG TT) : base(P, TT) { }

		public BXG(System.Xml.XmlElement P, QFU TT, ZXG GT) : base(P, TT, GT) { }

		/// <summary>
		/// Gets the gear rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property
			.ExpandablePropertyAttribute("Straight Bevel Gear")]
		public new CALLEMEX.QFU MFW => (CALLEMEX.QFU)base.MFW;

		/// <summary>
		/// Gets the gear set rating.
		/// </summary>
		public new CALLEMEX.ZXG QTGT => (CALLEMEX.ZXG)base.QTGT;
	}

	/// <summary>
	/// Represents a straight bevel gear set rating.
	/// This class cannot be inherited.
	/// </summary>
	[System.ComponentModel.Description("Straight Bevel Gear Set Rating")]
	public sealed class ZXG : LAG
	{
		public ZXG(DFU P, UUU TT) : base(P, TT) { }

		/// <summary>
		/// This overload passes the override rating methods to the base. The shorter overload
		/// leaves them to the base.
		/// </summary>
		public ZXG(DFU P, UUU TT, CALLEMEX.Gears.GearDesigns.Bevel.OverrideRatingMethods GT) : base(P, TT, GT) { }

		/// <summary>
		/// Restores a set rating from XML. The override rating methods are not passed on this path.
		/// </summary>
		public ZXG(System.Xml.XmlElement P, DFU TT) : base(P, TT) { }

		/// <summary>
		/// Creates the rating-settings object, <see cref="PEU"/>, for the <see cref="ZXG"/>.
		/// </summary>
		/// <returns> <see cref="PEU"/>. </returns>
		protected override PEU YDV() => new BMU(this);

		/// <summary>
		/// Gets the gear set rated.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property
			.ExpandablePropertyAttribute("Straight Bevel Gear Set")]
		public new CALLEMEX.DFU MFW => (CALLEMEX.DFU)base.MFW;

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the <see cref="CALLEMEX.YXG"/> in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), CALLEMEX.Utility.Property
			.NamedObjectListAttribute("Straight Bevel Mesh Ratings")]
		public System.Collections.Generic.IReadOnlyList<CALLEMEX.YXG> JTGT => 
			System.Linq.Enumerable.ToList((System.Linq.Enumerable.Cast<CALLEMEX.YXG>(
			base.JTGT)));

		/// <summary>
		/// Gets a <see cref="List{T}"/> of the straight bevel gear ratings in the gear set.
		/// </summary>
		[System.ComponentModel.Browsable(false), 
			CALLEMEX.Utility.Property.NamedObjectListAttribute("Straight Bevel Gear Ratings")]
		public System.Collections.Generic.IReadOnlyList<CALLEMEX.BXG> NTGT => 
			System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<CALLEMEX.BXG>(
			base.NTGT));

		/// <summary>
		/// P must be a QFU or the cast throws InvalidCastException.
		/// </summary>
		public override CALLEMEX.NRG HTV(CALLEMEX.JCU P) => new BXG((QFU)P, this);

		/// <summary>
		/// P must be an MFU or the cast throws.
		/// </summary>
		public override CALLEMEX.ORG HTV(CALLEMEX.CCU P) => new YXG((MFU)P, this);

		/// <summary>
		/// TT must be a QFU, and the restored gear rating is owned by this set.
		/// </summary>
		protected override CALLEMEX.NRG TTV(System.Xml.XmlElement P, JCU TT) => 
			new BXG(P, (QFU)TT, this);

		/// <summary>
		/// TT must be an MFU, and the restored mesh rating is owned by this set.
		/// </summary>
		protected override ORG GTV(System.Xml.XmlElement P, CCU TT) => 
			new YXG(P, (MFU)TT, this);
	}
}
