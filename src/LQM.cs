/*
 * Exposes a parent VQM through IKL, creates its gear and mesh children as QQM and GQM (from DZU
 * and QYU inputs or from XML), and builds a combined rating on demand. The rating in HBU is
 * disposed and rebuilt on each read of SAGT, and disposed again when UTV runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;
using System.Xml;

namespace CALLEMEX
	{
	/// <summary>
	/// Cylindrical Gear Set Micro Geometry Duty Cycle
	/// </summary>
	[Description("Cylindrical Gear Set Micro Geometry Duty Cycle")]
	public sealed class LQM :
		KKG
		{
		/// <summary>
		/// Holds the rating last built by SAGT, so it can be disposed when replaced or when UTV
		/// runs.
		/// </summary>
		private LLG HBU=null;

		public LQM(CKG P,string TT) :
			base(P,true,TT)
			{
			}

		public override NRG HTV(JCU P)
			{
			return new QQM((DZU)P,this);
			}

		public override ORG HTV(CCU P)
			{
			return new GQM((QYU)P,this);
			}

		protected override NRG TTV(XmlElement P,JCU TT)
			{
			return new QQM(P,(DZU)TT,this);
			}

		protected override ORG GTV(System.Xml.XmlElement P,CCU TT)
			{
			return new GQM(P,(QYU)TT,this);
			}

		public int AWY
			{
			get
				{
				return YDGT.Count;
				}
			}

		public new VQM IKL
			{
			get
				{
				return (VQM)VHV;
				}
			}

		protected override void UTV(bool P)
			{
			// HBU is disposed before the base runs, so the rating goes away together with the
			// object.
			DFAT();
			base.UTV(P);
			}

		private void DFAT()
			{
			HBU?.Dispose();
			HBU=null;
			}

		public List<GQM> JTGT
			{
			get
				{
				return Meshes.Cast<GQM>().ToList();
				}
			}

		[NamedObjectList("Meshes")]
		public IReadOnlyList<GQM> MTRT
			{
			get
				{
				// A mesh is kept only when its FEAT has at least one element; each read builds a
				// new list.
				return JTGT.Where(CurMesh=>CurMesh.FEAT.Any()).ToList();
				}
			}

		[ExpandableProperty("Rating")]
		public LLG SAGT
			{
			get
				{
				// Each read disposes the previous rating, so an instance taken from an earlier
				// read is disposed by the next one.
				DFAT();
				HBU=(LLG)MFW.EHL(LMB);
				foreach (var CurMesh in YDGT.Cast<NDU>())
					{
					HBU.CXGT(CurMesh.SAGT);
					}
				return HBU;
				}
			}
		public PWU QTGT
			{
			get
				{
				return (PWU)base.QTGT;
				}
			}
		public bool XEAT
			{
			get
				{
				// Stops at the first NDU with MDGT set; an empty YDGT gives false.
				foreach (NDU WWT in YDGT.Cast<NDU>())
					{
					if (WWT.MDGT)
						{
						return true;
						}
					}
				return false;
				}
			}
		} //LQM
	} //CALLEMEX
