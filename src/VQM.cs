/*
 * Holds micro geometry for a whole gear set, with one JQM per gear and one TQM per mesh, and acts
 * as the factory for those children and for LQM instances. One constructor fills the two gears'
 * SJM and OQM settings from a WKV import and optional files. Copies are made by writing this set
 * to an XML document and reading it back. ZUGT runs on every gear and needs the geometry loaded,
 * so DTV, IOO and PTV call it after their other steps. GOO copies gear data from another set,
 * pairing planet and RT indices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.MicroGeometry;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;
using System.Xml;

namespace CALLEMEX
	{
	/// <summary>
	/// Gear Set Micro Geometry comprising of the Micro Geometry of each gear
	/// </summary>
	[Description("Cylindrical Gear Set Micro Geometry")]
	public sealed class VQM :
		CKG, FXG, CLV
		{
		public const string XIE = @"WTG Microgeometry Report";

		public VQM(PWU P ,bool TT=false) :
			base(P,TT)
			{
			Name=LJV.CU("Micro Geometry",ITV);
			}

		public VQM(PWU P,WKV TT) :
			base(P,false)
			{
			// The import pairs exactly two gears, so any other count throws before anything is
			// changed.
			if (NTGT.Count!=2)
				{
				throw new InvalidOperationException("LDP Import can only be used for gear sets with two gears");
				}

			// NT is the gear with the smaller MFW.SYO and NW the other; on a tie NT becomes the PT
			// gear and NW the DG gear, so the two never refer to the same gear.
			JQM NT=(VUV.DG(NTGT).MFW.SYO<VUV.PT(NTGT).MFW.SYO) ? VUV.DG(NTGT) : VUV.PT(NTGT);
			JQM NW=(VUV.DG(NTGT).MFW.SYO<VUV.PT(NTGT).MFW.SYO) ? VUV.PT(NTGT) : VUV.DG(NTGT);

			YJM NE=NT.OEAT;
			YJM NO=NW.OEAT;
			// NL, the first mesh of NT's gear, also supplies the UVGT limit used for NW below.
			QYU NL=NT.MFW.JTGT.First();

			if (TT.VI)
				{
				double NYT=(TT.II) ? NT.MFW.JTGT.First().IXFT(NT.MFW,0.0) : 0.0;
				double NX=(TT.II) ? NT.MFW.JTGT.First().IXFT(NT.MFW,NL.UVGT) : NT.MFW.JRV;
				// Start values are shifted by NYT and end values by NAJ. With II false both are
				// zero, so the imported values pass through unchanged. With NYT 2, NX 31 and JRV
				// 30, NAJ is 1, so a DN of 5 becomes 7 and an RN of 20 becomes 21.
				double NAJ=NX-NT.MFW.JRV;

				SJM NOJ=NE.VUGT;
				NOJ.XUAT=NYT;
				NOJ.AUAT=NX;
				NOJ.TMGT=TT.IN;
				NOJ.DMAT=TT.NN;
				NOJ.JUAT=TT.DN+NYT;
				NOJ.QUAT=TT.RN+NAJ;
				NOJ.GMGT=TT.JN;
				NOJ.UMGT=TT.XN;
				NOJ.KUAT=TT.VN+NYT;
				NOJ.CUAT=TT.HO+NAJ;
				NOJ.EMGT=TT.WN;
				NOJ.QMGT=TT.GO;

				OQM NEJ=NE.OUGT;
				NEJ.SEGT=LocationOfRootReliefEvaluation.LowerEvaluationLimit;
				if (!TT.AI)
					{//use computed value
					NEJ.YRAT=NT.MFW.IQQT;
					}
				else
					{//use estimated value, which comes from old version
					NEJ.RRAT=TT.NI;
					}
				NEJ.CMGT=1.0;
				NEJ.DJGT=TT.FP;
				NEJ.SUGT=TT.AP;
				// A zero import value counts as absent and leaves the current JRAT, MRAT, XRAT or
				// ERAT in place.
				if (TT.WI!=0.0)
					{
					NEJ.JRAT=TT.WI;
					}
				if (TT.MP!=0.0)
					{
					NEJ.MRAT=TT.MP;
					}
				NEJ.EJGT=TT.DP;
				NEJ.UJGT=TT.RP;
				if (TT.PP!=0.0)
					{
					NEJ.XRAT=TT.PP;
					}
				if (TT.YP!=0.0)
					{
					NEJ.ERAT=TT.YP;
					}
				NEJ.JJGT=TT.OP;
				NEJ.MJGT=TT.ZP;
				}

			if (TT.LI)
				{
				// Same mapping as for NT, using the second gear's import fields.
				double NYW=(TT.II) ? NW.MFW.JTGT.First().IXFT(NW.MFW,0.0) : 0.0;
				double NGT=(TT.II) ? NW.MFW.JTGT.First().IXFT(NW.MFW,NL.UVGT) : NW.MFW.JRV;
				double NQT=NGT-NW.MFW.JRV;

				SJM NWT=NO.VUGT;
				NWT.XUAT=NYW;
				NWT.AUAT=NGT;
				NWT.TMGT=TT.PN;
				NWT.DMAT=TT.ON;
				NWT.JUAT=TT.UN+NYW;
				NWT.QUAT=TT.KN+NQT;
				NWT.GMGT=TT.QN;
				NWT.UMGT=TT.AN;
				NWT.KUAT=TT.LN+NYW;
				NWT.CUAT=TT.TO+NQT;
				NWT.EMGT=TT.YN;
				NWT.QMGT=TT.DO;

				OQM NTT=NO.OUGT;
				NTT.SEGT=LocationOfRootReliefEvaluation.LowerEvaluationLimit;
				if (!TT.AI)
					{//use computed value
					NTT.YRAT=NW.MFW.IQQT;
					}
				else
					{//use estimated value, which comes from old version
					NTT.RRAT=TT.OI;
					}
				NTT.CMGT=1.0;
				NTT.DJGT=TT.XP;
				NTT.SUGT=TT.IP;
				if (TT.HP!=0.0)
					{
					NTT.JRAT=TT.HP;
					}
				if (TT.EP!=0.0)
					{
					NTT.MRAT=TT.EP;
					}
				NTT.EJGT=TT.UP;
				NTT.UJGT=TT.KP;
				if (TT.NP!=0.0)
					{
					NTT.XRAT=TT.NP;
					}
				if (TT.BP!=0.0)
					{
					NTT.ERAT=TT.BP;
					}
				NTT.JJGT=TT.VP;
				NTT.MJGT=TT.SP;
				}

			// File.Exists returns false for a null or empty path, so an absent file name skips
			// loading.
			if (System.IO.File.Exists(TT.XV))
				{
				NE.HUAT(TT.XV);
				// Unless IV is set, both settings loaded from the file get XMGT switched off.
				if (!TT.IV)
					{
					NE.VUGT.XMGT=false;
					NE.OUGT.XMGT=false;
					}
				}

			if (System.IO.File.Exists(TT.FV))
				{
				NO.HUAT(TT.FV);
				if (!TT.AV)
					{
					NO.VUGT.XMGT=false;
					NO.OUGT.XMGT=false;
					}
				}

			// NEAT(true) runs on both gears only after all imported settings and files have been
			// applied.
			NW.NEAT(true);
			NT.NEAT(true);
			}

		public VQM(System.Xml.XmlElement P,PWU TT) :
			base(P,TT)
			{
			}

		public void ZUGT()
			{
			foreach (var CurGearMicro in NTGT)
				{
				CurGearMicro.ZUGT();
				}
			}

		#region CKG Overrides
		public override NRG HTV(JCU P)
			{
			return new JQM((DZU)P,this);
			}

		public override ORG HTV(CCU P)
			{
			return new TQM((QYU)P,this);
			}

		protected override NRG TTV(XmlElement P,JCU TT)
			{
			return new JQM(P,(DZU)TT,this);
			}

		protected override ORG GTV(System.Xml.XmlElement P,CCU TT)
			{
			return new TQM(P,(QYU)TT,this);
			}

		/// <summary>
		/// Sets of this kind create their LQM instances with this set as the parent.
		/// </summary>
		protected override KKG NTV(string P)
			{
			return new LQM(this,P);
			}

		public override IEnumerable<CKG> ITV
			{
			get
				{
				return MFW.BWKT(false);
				}
			}

		[Browsable(false)]
		public PWU MFW
			{
			get
				{
				return (PWU)base.MFW;
				}
			}

		protected override void DTV()
			{
			base.DTV();
			//Note ZUGT assumes geometry loaded, so must be called after GGGT
			ZUGT();
			}

		protected override RKG PTV(LDU P,GearSetModes TT)
			{
			ZUGT();//This needs the gear geometry to work, and in the event we need to switch to non-deep learning mode we need this
			NDU NE=new NDU(this,(HUU)P,false);
			// Only this mode sets AXQT on each RDU; other modes return the NDU as constructed.
			if (TT==GearSetModes.MicroGeometryAdvancedLTCA)
				{//deep learning method
				foreach (RDU NW in NE.JTGT)
					{
					NW.AXQT=true;
					}
				}
			return NE;
			}

		public override CKG OTV()
			{
			return OTV(MFW);
			}

		public CKG OTV(PWU P)
			{
			// The copy is built from the XML that ZHV writes into the RQV document, and RQV is
			// disposed once the new VQM exists.
			using (RQV LHEL=new RQV())
				{
				System.Xml.XmlDocument NO=LHEL.UD;
				ZHV(NO);

				VQM NT=new VQM(NO["GearSetImplementationDetail"],P);
				return NT;
				}
			}
		public override CKG VTV()
			{
			// The clone is renamed with LJV.CU against the existing sets and registered through
			// SWKT, and only then is GGGT run.
			VQM NT=(VQM)OTV();

			NT.Name=LJV.CU(NT.Name,MFW.BWKT(false));

			MFW.SWKT(NT);

			NT.GGGT();

			return NT;
			}
		public CKG GFAT()
			{
			// Any MFW that is not an SDM throws before anything is created.
			if (!(MFW is SDM))
				{
				throw new InvalidOperationException("Only valid for planetary gear set micro geometries");
				}

			VQM NE=new VQM(MFW,true);
			NE.Name=LJV.CU(Name+" (Separate Micro Geometry for each Planet)",MFW.BWKT(false));
			// The new set is filled from this one by GOO before SWKT registers it.
			NE.GOO(this,true);
			MFW.SWKT(NE);
			return NE;
			}
		#endregion
		public YLG MHL(HUU P,CylindricalGearRatingMethods TT)
			{
			YLG NT=new YLG(this,P,TT);
			return NT;
			}
		#region Input Type Event Handlers
		public override void IOO()
			{
			base.IOO();
			foreach (var CurGearMicro in NTGT)
				{
				((DynamicReportablePropertyCached)CurGearMicro).IOO();
				}
			//Note ZUGT assumes geometry loaded, so must be called after GGGT
			ZUGT();
			}
		#endregion

		public IReadOnlyList<JQM> NTGT
			{
			get
				{
				return base.NTGT.Cast<JQM>().ToList();
				}
			}

		[Browsable(false)]
		public IReadOnlyList<TQM> JTGT
			{
			get
				{
				return base.JTGT.Cast<TQM>().ToList();
				}
			}

		public QVG CUV(QYU P,SDU TT,bool GT,bool DT)
			{
			QVG NT=new QVG((TQM)PCW(P),TT,GT,DT);
			return NT;
			}

		public override UZV JTV(CustomReporterDisplayTypes P)
			{
			if (P==CustomReporterDisplayTypes.Open3DViewer)
				{
				// Open3DViewer gets no reporter here; every other display type goes to the base.
				return null;
				}
			return base.JTV(P);
			}

		public void GOO(VQM P,bool TT)
			{
			foreach (var CurGearMicro in NTGT)
				{
				// RT starts at -1, so an EBRT of 2 gives three passes: -1, 0 and 1.
				for (int RT=(-1);RT<CurGearMicro.MFW.EBRT;RT++)
					{
					if (CurGearMicro.OTL)
						{
						if (HGGT&&P.HGGT)
							{//Matching pair of planetary associated gear sets
							for (int DT=0;DT<CurGearMicro.VTL;DT++)
								{
								// Each planet index DT in this set takes the entry at the same
								// index in P.
								JQM WYT=(JQM)P.RGGT(CurGearMicro.HYTT,DT,RT);
								JQM EP=(JQM)RGGT(CurGearMicro.HYTT,DT,RT);
								EP.PEAT(WYT,TT);
								}
							}
						else if (HGGT)
							{//Set 1 has specific micro geometry for each planet, set 2 all uses the one provided
							JQM CT=(JQM)P.RGGT(CurGearMicro.HYTT,-1,RT);
							for (int DT=0;DT<CurGearMicro.VTL;DT++)
								{
								JQM EP=(JQM)RGGT(CurGearMicro.HYTT,DT,RT);
								EP.PEAT(CT,TT);
								}
							}
						else
							{//single micro geometry for each gear
							// Only P's entry at index 0 is used, even when P keeps one entry per
							// planet.
							JQM WYT=(JQM)P.RGGT(CurGearMicro.HYTT,0,RT);
							CurGearMicro.PEAT(WYT,TT);
							}
						}
					else
						{//non specific gear (ring gear?), use the one provided
						JQM WYT=(JQM)P.RGGT(CurGearMicro.HYTT,-1,RT);
						CurGearMicro.PEAT(WYT,TT);
						}
					}
				}
			// LTV runs once, after every gear has been copied.
			LTV();
			}

		public override bool BHV
			{
			get
				{
				// Always false for this class.
				return false;
				}
			}
		} //VQM
	}
