using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

using TranslatableString_0 = CALLEMEX.Utility.Translation.TranslatableString0Parameters;


namespace CALLEMEX {
	[Description ("Process Calculation")]
	public abstract class YFD:HDV,  ZSO {

		
		///  Index range of blades that could be active, placed in derived as needs override
		private NWD ZZD;
		
		///  Centre Distance
		private double SZD=0;

		///  Shaft Angle
		private double HSD=0;
		
		///  SettingAngle
		private double TSD=0;

		/// <summary>
		/// Maximum number of points in z of cutter tooth
		/// </summary>
		protected int GSD=0;

		/// <summary>
		/// Axial Feed
		/// </summary>
		protected double DSD=0;

		/// <summary>
		/// Radial Feed (possibly predetermined)
		/// </summary>
		protected double USD=0;

		/// <summary>
		/// Length of cutter per step - only used in addendum and void cal, so could be local?
		/// </summary>
		private double MSD=0;

		///  Maximum active height offset
		protected int ESD=0;
		
		///  How much material is cut by 
		private int JSD=0;
		
		/// <summary>
		/// Rotation for tilted cutter
		/// </summary>
		protected double QSD;

		/// <summary>
		/// Cr/d
		/// </summary>
		protected double RSD;


		/// <summary>
		/// THe distance between points on cutter (radial distance)
		/// </summary>
		private double CSD;


		/// <summary>
		/// pressure angle sign
		/// </summary>
		protected int FSD;

		/// <summary>
		/// Basically reversed cutter, false should be considered true.
		/// </summary>
		protected bool XSD=false;

		/// <summary>
		/// Minimum cutter tooth to cut,used for setting the bottom of cutting range
		/// </summary>
		protected int ASD;
		/// <summary>
		/// maximum cutter tooth to cut, used for setting the bottom of cutting range
		/// </summary>
		protected int ISD;
		/// <summary>
		/// Parameters for ease off calculation
		/// </summary>
		private readonly  GXD PSD;
		
		/// <summary>
		/// metal cutting lookup
		/// </summary>
		protected List<UZP> NSD = null;

		///  metal cutting lookup for non active flanks
		protected List<UZP> OSD = null;

		/// <summary>
		///  exact transform to cutter frame of reference
		/// </summary>
		private OOP VSD;

		/// <summary>
		///  exact transform to cutter frame of reference
		/// </summary>
		private OOP LSD;

		/// <summary>
		/// rotation of axis about x for external cutter
		/// </summary>
		private EZP WSD;

		/// <summary>
		/// rotation of axis about x for external workpiece	
		/// </summary>
		private EZP YSD;

		/// <summary>
		/// modifiers to apply to vector
		/// </summary>
		private OOP BSD;

		/// <summary>
		///  relative speed at point of contact for cutter - allows to distinguish between over and undercut.
		/// </summary>
		protected double ZSD;
		/// <summary>
		/// calculated for flank surface of cutter
		/// </summary>
		protected FYP SSD;
		/// <summary>
		/// calculated for flank surface of cut gear
		/// </summary>
		protected FYP HHU;
		/// <summary>
		///  Centre Distance Variation (variable centre distance can be used for parametric modifications
		/// </summary>
		private double THU;

		/// <summary>
		/// centre distance equation
		/// </summary>
		private double GHU;
		/// <summary>
		/// half linear pitch on cutter
		/// </summary>
		private double DHU;

		/// <summary>
		/// Pitch angle on the cutter x transform
		/// </summary>
		private double UHU;

		/// <summary>
		/// modification switch 
		/// </summary>
		private bool MHU;

		/// <summary>
		/// var modification switch 
		/// </summary>
		private bool EHU;

		/// <summary>
		/// slice vector modification switch
		/// </summary>
		private bool JHU;
		///  Cutter constant pitch angle circumference
		private bool QHU;

		///  Haigh's Diameter factor 1 / Cr / DRB.NUT
		private double RHU;
		
		/// <summary>
		/// Whether the variation in centre distance can be calculated
		/// </summary>
		private bool KHU;

		/// <summary>
		/// bessel parameters
		/// </summary>
		protected double CHU;
		/// <summary>
		/// crowning parameter 
		/// </summary>
		private double FHU;
		
		/// <summary>
		/// helix angle of crowning
		/// </summary>
		private double XHU;
		///  View from top - view from top row multiplier
		private double AHU;
		///  View from top - view from second row multiplier
		private double IHU;
		///  View from top - view from third row multiplier
		private double PHU;
		///  View from side - view from top row multiplier
		private double NHU;
		///  View from side - view from second row multiplier
		private double OHU;
		///  View from side - view from third row multiplier
		private double VHU;
		///  View from back - view from top row multiplier
		private double LHU;
		///  View from back - view from second row multiplier
		private double WHU;
		///  View from back - view from third row multiplier
		private double YHU;
		///  _Note_ : can't be static, clear when static, clear when needed: Can't be static, referenced by re-entrant classes, if done right only needs to be used by Shaft Mark, otherwise is a useless calculation.
		protected double BHU;
		/// <summary>
		/// mark calculated for flank surface of cut gear
		/// </summary>
		protected FYP SHU;
		protected double HTU;
		protected bool TTU=false;

		///  First tooth in roll range
		private int GTU;
		///  Last tooth in roll range
		private int DTU;
		/// <summary>	
		/// Mesh and range of teeth calculations (mesh is used for example crossed calc etc
		/// </summary>
		private ITM MTU;

		protected abstract void HIV();

		protected abstract NWD TIV {get;}
		protected abstract void GIV();
		protected abstract List<GSM> DIV {get;}
		protected abstract List<GSM> UIV {get;}
		protected abstract List<PCD> MIV {get;}
		public abstract List<GSM> EIV {get;}
		public abstract List<GSM> JIV {get;}
		/// <summary>
		/// Inside to out is negative, and will not use the mesh.  
		/// Can also match to the worst point for excessive thinning or point width
		/// </summary>
		/// <param name="P"></param>
		/// <returns></returns>
		protected abstract List<UZP> ZAV(bool P,TaskProgress TT);
		/// <summary>
		/// used for the top of the tooth profile
		/// </summary>
		/// <param name="P"></param>
		/// <returns></returns>
		protected abstract FYP SAV(bool P,TaskProgress TT);
		
		protected abstract List<UZP> QIV(int P,double TT,int GT,int DT,List<GSM> UT,double MT,out List<QZP> ET,bool JT= false);

		public abstract KGM RIV {get;}
		protected CALLEMEX.MathUtility.DoubleRange KSD = new CALLEMEX.MathUtility.DoubleRange();
		protected double ZHU = double.NaN;
		protected YFD(GXD P)
		{
			PSD = P;
			P.Changed = BSO.TT(P.Changed,this);
		}
		protected YFD(GXD P,int TT,int GT) {
			PSD = P;
			P.Changed = BSO.TT(P.Changed,this);
			ISD = TT;
			ASD = GT;
			// This constructor fixes the tooth limits ISD and ASD and sets XSD.
			XSD = true;
		}
		/// <summary>
		/// TU81.027
		/// </summary>
		private static readonly TranslatableString_0 UTU = "Manufacturing configuration is not set.";
		protected DZU GXM {
			get {
				return YAET.BNL;
			}
		}

		/// <summary>
		/// A configuration change discards every result and sets ZWET and HYET, so the next run
		/// recomputes the idle distance and the centre distance variation.
		/// </summary>
		void ZSO.CallBack(object P) {
			CIV();
			onPropertyChanged();
			XVET.ZWET = true;
			XVET.HYET = true;
		}
		/// <summary>
		/// CVET reads TIV and RIV and sets the values GLET uses (SZD, ZSD, QLET, RLET), so this
		/// order must be kept.
		/// </summary>
		public virtual void BAV(TaskProgress P){
			HIV();
			CVET();
			GIV();
			using(TaskProgress TT = P.CreateNewTask( "calculate", 2 )){
				GLET(TT);
				FVET(TT);
			}
		}
		/// <summary>
		/// Must be called after cutter geometry is updated
		/// </summary>
		protected void CVET() {
			ZZD = TIV;
			HTU = CGM.DT((EYM)RIV) / 2;
			HSD = CGM.YG(GXM) - ZZD.MCJT + Math.PI / 2 + XVET.CYET; //TS94.117a
			DHU = System.Math.Sin(HSD);
			UHU = System.Math.Cos(HSD);

			DSD = XVET.GYET;
			CHU = DSD / (Math.PI * 2);

			TSD = HSD - Math.PI / 2;
			// rotation angle for roll
			QSD = CGM.AT((EYM)RIV);
			JSD = TWET.TCJT;
			CSD = System.Math.Abs(ZZD.NGUT);
			FSD = TWET.VKJT == Hand.Right ? 1 : -1;
			// With MBO zero the ratio is JSD / RBO, for example 1 / 40 = 0.025. Otherwise the
			// denominator corrects it for axial feed and hand.
			if (((EYM)RIV).MBO == 0) {
				USD = JSD / ((EYM)RIV).RBO;
			}
			else {
				USD = JSD / ((EYM)RIV).RBO / (1 - FSD * DSD * System.Math.Tan(CGM.YG(RIV)) / (Math.PI * CGM.RT((EYM)RIV)));
			}
			// TLET reads USD, JSD, CSD, TSD and DSD, so it must run after they are set here.
			TLET();
			MHU = XVET.XYET.HTJT;
			FHU = XVET.XYET.BHJT;
			XHU = XVET.XYET.ZHJT;
			EHU = XVET.XYET.SHJT;
			JHU = XVET.AYET.ZSET;
			QHU = XVET.IYET.OHJT;
			// VSD, YSD and the AHU..YHU multipliers are set only here. PLET, OLET and VLET read
			// them only when EHU is set.
			if (EHU) {
				ZLET(XVET.XYET);
			}
			// BLET always runs, so LSD and WSD are at least identity and default when JHU is
			// false.
			BLET(XVET.AYET);
			// HWET reads QHU, which is assigned above.
			BSD = HWET();
			ZSD = XVET.TYET;
			RHU = CGM.NT(RIV, RIV.XNV);
			TTU = XVET.JYET == Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew.AnalysisMethod.NewtonRaphson;
		}
		
		/// <summary>
		/// This just adds a an idle distance on to the idle distance calculated in derived
		/// </summary>
		/// <param name="P"></param>
		public void FVET(TaskProgress P) {
			// The idle distance is recomputed only when ZWET is set. Otherwise the stored value is
			// kept and only widens the range below.
			if (PSD.ZWET) {
				using(TaskProgress TT = P.CreateNewTask("Calculating Idle Distance", 2, true)) {
					double A = FLET(true,TT);
					double F = FLET(false,TT);
					XVET.DLET = System.Math.Max(A,F);
				}
			}
			// A NaN idle distance is replaced by zero and the roll range is left as TLET set it.
			if (double.IsNaN(XVET.DLET)) {
				XVET.DLET = 0;
			}
			else {
				// The roll range is widened by enough teeth to cover the idle distance. DLET = 5
				// and DSD = 2 widen it to at least -3..3. Min and Max keep repeated calls with the
				// same DLET from growing it further.
				RLET = System.Math.Min(RLET,-(int)System.Math.Ceiling(PSD.DLET / DSD)); //TS94.125.4
				QLET = System.Math.Max(QLET,(int)System.Math.Ceiling(PSD.DLET / DSD)); //TS94.125.4
			}
		}
		[ExpandableProperty("Inputs", new UVL[] { })]
		public GXD XVET {
			get {
				return PSD;
			}
		}

		[SFL("Calculate Modifications", new UVL[] { }, Shorthand = " ")]
		public JOV AVET {
			get {
				JOV O;
				O = new JOV("Calculate",EWET);
				O.GLQG = true;
				O.DLQG = "Calculating Modifications";
				return O;
			}
		}

		[SFL("Calculate Left Modifications", new UVL[] { }, Shorthand = " ")]
		public JOV IVET {
			get {
				JOV O;
				O = new JOV("Calculate",JWET);
				O.GLQG = true;
				O.DLQG = "Calculating Modifications";
				return O;
			}
		}
		[SFL("Calculate Right Modifications", new UVL[] { }, Shorthand = " ")]
		public JOV PVET {
			get {
				JOV O;
				O = new JOV("Calculate",QWET);
				O.GLQG = true;
				O.DLQG = "Calculating Modifications";
				return O;
			}
		}
		[SFL("Calculate Left Total Modifications", new UVL[] { }, Shorthand = " ")]
		public JOV NVET {
			get {
				JOV O;
				// The sub-task count grows by one when ZWET is set and by one when HYET is set. It
				// must stay in step with the work done inside.
				int E = PSD.ZWET?2:1;
				E = E + (PSD.HYET?1:0);
				O = new JOV("Calculate Left Flank", delegate(TaskProgress P) {
					using(TaskProgress TT = P.CreateNewTask("Calculating", E, true)) {
						BAV(TT);
						SSD = SAV(true,TT);
						if (P.IsAborting) {
							CIV();
						}
						onPropertyChanged();
					}
				});
				O.GLQG = true;
				O.DLQG = "Calculating Modifications";
				return O;
			}
		}
		[SFL("Calculate Right Total Modifications", new UVL[] { }, Shorthand = " ")]
		public JOV OVET {
			get {
				JOV O;
				O = new JOV("Calculate Right Flank",RWET);
				O.GLQG = true;
				O.DLQG = "Calculating Modifications";
				return O;
			}
		}
		[SFL("Calculate Idle Distance", new UVL[] { }, Shorthand = " ")]
		public JOV VVET {
			get {
				JOV O;
				O = new JOV("Calculate Idle Distance",KWET);
				O.GLQG = true;
				O.DLQG = "Calculating Idle Distance";
				return O;
			}
		}
		[SFL("Calculate Maximum Shaft Mark Length", new UVL[] { }, Shorthand = " ")]
		public JOV LVET {
			get {
				JOV O;
				O = new JOV("Calculate Mark Length ",CWET);
				O.GLQG = true;
				O.DLQG = "Calculating Maximum Shaft Mark Length";
				return O;
			}
		}
		[SFL("Calculate Shaft Mark", new UVL[] { }, Shorthand = " ")]
		public JOV WVET {
			get {
				JOV O;
				O = new JOV("Calculate Mark Shape",FWET);
				O.GLQG = true;
				O.DLQG = "Calculating Shaft Mark";
				return O;
			}
		}

		protected virtual double YAV(TaskProgress P) {
			return double.NaN;
		}
		/// <summary>
		///  TS98.143.33
		/// </summary>
		/// <param name="P"></param>
		/// <param name="TT"></param>
		/// <returns></returns>
		protected double YVET(TaskProgress P,double TT) {
			double A = System.Math.Sqrt(KWP.RT(TWET.HWO / 2) - KWP.RT(HDUT - TT)) + DLET + RIV.JRV / 2 + System.Math.Abs(MLET * System.Math.Cos(DWET)); //TS98.143.2 
			DoubleRange F = new DoubleRange(-RIV.JRV / 2 - DLET,-A);
			// G is the starting tooth index. For example ZSD = 0, DLET = 3, JRV = 20 and DSD = 2
			// give floor(13 / 2) = 6.
			int G = (int)System.Math.Floor((ZSD + (DLET + RIV.JRV / 2)) / DSD);
			using(TaskProgress H = P.CreateNewTask("Calculating Shaft Mark Length", 20,true)) {
				System.Func<double, object[], double> Y = delegate(double TTU, object[] YSDU) {
					int L = G;
					List<QZP> I;
					List<UZP> J = QIV((int)((EYM)RIV).RBO - 1,TTU,L,L + RLET,JIV,TT,out I);
					List<QZP> K;
					List<UZP> M = QIV((int)((EYM)RIV).RBO - 1,TTU,L,L + RLET,EIV,TT,out K);
					// The objective counts contact points on both flanks minus one. It is a step
					// function of whole counts, so the solver uses FindBestX rather than a smooth
					// root.
					double N = J.Count + M.Count - 1;
					H.IncrementProgress(1);
					return N;
				};
				IRN R = new IRN(new CRN(Y.Invoke), F, 1e-8, 1e-8);
				R.QD(F.Max - F.Spread * 0.75); // arbitrary hill climb from right to left
				R.FM = CALLEMEX.MathUtility.InterpolationMethods.FindBestX;
				double S = ((FRN)R).FU();
				// If the solver returns NaN, a mark length of zero is reported.
				if (!double.IsNaN(S)) {
					return S;
				}
			}
			return 0;
		}
		public virtual FYP WAV(TaskProgress P){
			return null;
		}
		protected FYP BVET(TaskProgress P,double TT,int GT,int DT){		
			// ZHU is computed only once. CIV resets it to NaN, which forces this to run again.
			if (double.IsNaN(ZHU)) {
				ZHU = YAV(P);
			}
			// UWET is GXM.TSJT * 0.9, so this is GXM.TSJT * 0.98. For example TSJT = 100 gives
			// UWET = 90 and A = 98.
			double A = UWET * 0.98 / 0.9;
			CALLEMEX.MathUtility.DoubleRange F = new CALLEMEX.MathUtility.DoubleRange(A, TT);
			IEnumerable<double> G = F.GriddedValues(GT,false);
			int H = (int)System.Math.Floor((ZSD + (DLET + RIV.JRV / 2)) / DSD);
			List<List<QZP>> I = new List<List<QZP>>();
			List<QZP> J = new List<QZP>();
			CALLEMEX.MathUtility.DoubleRange K = new CALLEMEX.MathUtility.DoubleRange(-RIV.JRV / 2, ZHU);
			int N = (int)((EYM)RIV).RBO - 1;
			using(TaskProgress Q = P.CreateNewTask("Calculating point per transverse Plane", DT,true)) {
				// Planes are visited from ZHU down to -JRV / 2.
				foreach(double Ti in K.GriddedValues(DT, false).OrderByDescending(delegate(double UZR){return UZR;})) {
					double T = Ti;
					List<QZP> S = new List<QZP>();
					List<QZP> Zii = new List<QZP>();
					List<QZP> U = new List<QZP>();
					// The tooth window slides with the transverse plane by M teeth.
					double M = System.Math.Floor((ZSD - T) / DSD);
					int FB = QLET + (int)M;
					int XB = RLET + (int)M;
					// When the window would pass H, it is pinned to end at H and keeps its width
					// of QLET + |RLET|. For example QLET = 4, RLET = -3 and H = 10 give FB = 10
					// and XB = 3.
					if (FB > H) {
						FB = H;
						XB = H - QLET - System.Math.Abs(RLET);
					}
					double V = QSD * (T + RIV.JRV / 2);
					// The body runs in parallel, so S and Zii are filled under locks in no fixed
					// order. They are sorted afterwards.
					OHV.GT.ET<double>(G, delegate (double W,ParallelLoopState E) {
						if (Q.IsAborting) {
							E.Break();
						}
						UZP RB = ILET(N,T,FB,XB,JIV,W,true);
						lock(S) {
							if (!RB.IJUG) {
								QZP RP = RB.WOIT(T);
								// The two flanks are shifted half a step CLET in opposite
								// directions.
								S.Add(JZP.JT(ref RP,-CLET / 2));
							}
						}
						UZP FB1 = ILET(N,T,FB,XB,EIV,W,false);
						lock(Zii) {
							if (!FB1.IJUG) {
								QZP FP = FB1.WOIT(T);
								Zii.Add(JZP.JT(ref FP,CLET / 2));
							}
						}
					}, true);
					if (S.Count != 0 || Zii.Count != 0) {
						List<QZP> YBB = S.OrderBy(delegate(QZP SA){return JZP.YT(ref SA);}).ToList();
						List<QZP> UC = Zii.OrderByDescending(delegate(QZP SB){return JZP.YT(ref SB);}).ToList();
						List<double> MC = YBB.Select(delegate(QZP SC){return JZP.YT(ref SC);}).ToList();
						List<double> IC = UC.Select(delegate(QZP SD){return JZP.YT(ref SD);}).ToList();
						if (Zii.Count != 0 && S.Count != 0) {
							// The radial grid for the next plane is rebuilt from the span found on
							// this plane, so each plane narrows the search for the one after it.
							G = KWP.MT(MC).ExpandedToInclude(KWP.MT(IC)).GriddedValues(GT, false);
						}
						else if (Zii.Count == 0) {
							G = KWP.MT(MC).GriddedValues(GT, false);
						}
						else {
							G = KWP.MT(IC).GriddedValues(GT, false);
						}
						if (((EYM)RIV).MBO != 0) {
							U.AddRange(UC.Select(delegate(QZP QQ){return JZP.JT(ref QQ,V);}));
							U.AddRange(YBB.Select(delegate(QZP KK){return JZP.JT(ref KK,V);}));
						}
						else {
							// UC is in descending order and YBB ascending, so joining them traces
							// one flank and then the other as a single continuous path.
							U.AddRange(UC);
							U.AddRange(YBB);
						}
						List<QZP> QDD = U.Select(delegate(QZP EE){return new QZP(EE.IOA,EE.QOA,EE.ROA);}).ToList();
						int RH = QDD.Count;
						// The list is padded to at least four points before ZQN is built from it.
						for(int RBR = RH; RBR < 4; RBR++) {
							QDD.Add(VUV.WT(QDD));
						}
						ZQN<Vector4D> S1R = new ZQN<Vector4D>(QDD.Select(delegate(QZP SQ){return new Vector4D(ref SQ);}),false);
						I.Add(S1R.NT(40).Select(delegate(Vector4D QSR){return new QZP(QSR);}).ToList()); 
						J.AddRange(QDD);
					}
				Q.IncrementProgress(1);
				}
			}return new FYP(I);
		}
		protected void ZVET() {
			SHU = null;
		}
		[SFL("Shaft Mark Length", MeasurementType.Length, new UVL[] { })]
		public double SVET {
			get {
				// Example: ZHU = -15 and JRV = 20 give 5. The result is NaN until ZHU is
				// calculated.
				double A = System.Math.Abs(ZHU) - RIV.JRV / 2;
				return A;
			}
		}
		protected static MTM HLET(NWD P) {
			// EBO is true for every hand except Right.
			bool A = P.VKJT != Hand.Right;
			MTM O = new MTM() {
				RBO = P.TCJT,
				UBO = P.UBO, 
				JBO = P.JBO,
				XNV = P.XNV,
				MBO = System.Math.Abs(P.MBO),
				QBO = InternalExternalType.External
			};//TS94.117.54
			// NPV selects whether twice VPV or twice XPV is taken off HWO.
			if (P.NPV) {
				O.HWO = P.HWO - P.VPV * 2;
			}
			else {
				O.HWO = P.HWO - P.XPV * 2;//TS94.117.49
			}
			O.QWO = P.HWO - P.TUL * 2;//TS94.117.49
			O.EBO = A;
			O.JRV = P.ZSY;
			return O;
		}
		private void TLET() {
			MTM A = HLET(TWET);
			MWET = new PTM(RIV, A);
			BHU = MWET.YAXT / 2;//TZ94.109.46
			// BHU is never below CGM.GT of the gear.
			if (BHU < CGM.GT((EYM)RIV)) {
				BHU = CGM.GT((EYM)RIV);
			}
			// SZD is reset to the mesh value here. GLET later adds any offset or variation.
			SZD = MWET.HDUT; //TS98.117.43
			ESD = (int)System.Math.Ceiling(MWET.SAXT / 2) + 2 * JSD;

			RSD = (1 / USD - ((EYM)RIV).RBO / JSD) * Math.PI * 2;//TS94.117.33
			KSD = new DoubleRange(Math.PI / 2 - CLET * 0.5,Math.PI / 2 + CLET * 0.5);
			double E = MWET.AAXT;//TS94.117.36
			double I = MWET.DUJT;
			double J = CGM.GT((EYM)RIV);//TS94.117.37
			double K = MWET.EIXT;//TS94.117.37
			// HDUT returns SZD, which was assigned from MWET just above. Moving this line before
			// that assignment would read a stale centre distance.
			double DUXT = E - (HDUT - TWET.HWO / 2);
			double EBMU = DUXT / System.Math.Tan(I); //TS94.117.43
			double FBMU = (System.Math.Sqrt(KWP.RT(RIV.HWO / 2) - KWP.RT(J)) - System.Math.Sqrt(KWP.RT(E) - KWP.RT(J))) * System.Math.Cos(K); //ts98.110.14
			double A98 = EBMU > FBMU?2 * EBMU:2 * FBMU;
			double A99 = A98 / System.Math.Cos(TSD);
			// Example: A99 = 10, CSD = 0.5 and JSD = 1 give GSD = 20 + 2 = 22.
			GSD = (int)System.Math.Ceiling(A99 / CSD) + 2 * JSD;
			// GSD is raised by one whenever XBP.NT rejects the count.
			GSD = XBP.NT(GSD)?GSD:GSD + 1;
			int ABU = (int)System.Math.Ceiling(EBMU * System.Math.Tan(System.Math.Abs(OML)) / DSD);
			int BBU = (int)System.Math.Ceiling(FBMU * System.Math.Tan(System.Math.Abs(OML)) / DSD);
			// With MBO zero the range is fixed. Otherwise EBO swaps which of ABU and BBU bounds
			// each end.
			if (((EYM)RIV).MBO == 0) {
				RLET = -BBU;
				QLET = ABU;
			}
			else {
				RLET = ((EYM)RIV).EBO?-ABU:-BBU;
				QLET = ((EYM)RIV).EBO?BBU:ABU;
			}
		}
		protected void GLET(TaskProgress P) {//TS98.143.41
			KHU = true;
			if (XVET.DYET == Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew.CentreDistanceOffsetMethod.ConstantCentreDistanceOffset) {
				// A fixed offset UYET is added and the variation is disabled, so the centre
				// distance is constant in this mode.
				SZD = MWET.HDUT + XVET.UYET;
				KHU = false;
			} 
			else if (XVET.DYET == Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew.CentreDistanceOffsetMethod.SpecifiedGearLeadModification) {
				if (PSD.HYET) {
					if (XVET.MYET != 0){
						double BCIN = RIV.HWO - ((JYM)RIV).QWO;//TS98.143.2
						double CCIN = XVET.EYET / 2;
						double BYB = BCIN / KWP.RT(CCIN) / 4;
						double AYB = XVET.MYET > 0?1:-1;
						double BYB1 = AYB * BYB;
						double CYB = AYB * XVET.MYET / System.Math.Cos(CGM.UT((EYM)RIV) + CGM.IT(RIV,RIV.XNV)) / KWP.RT(CCIN);//TS98.143.231
						// BYB1 carries the sign of MYET, so the search range runs from -BYB1 to
						// zero on the side that matches the requested modification.
						DoubleRange DYB = new DoubleRange (-BYB1,0);
						// GHU is cleared so that only the quadratic term THU shapes the centre
						// distance in this mode.
						GHU = 0;//TS98.143.23
						double EYB = CGM.RT((EYM)RIV) / 2;//TS98.143.23
						int AB = (int)System.Math.Floor((ZSD - CCIN) / DSD);
						// The tooth window is widened by three teeth on each side of the tooth at
						// CCIN.
						int RC = QLET + AB + 3;
						int SC = RLET + AB - 3;
						using(TaskProgress P4 = P.CreateNewTask("Calculating Centre Distance Variation", 20,true)) {
							System.Func<double, object[], double> TCX = delegate(double XYB, object[] FYB) {
								// THU is assigned inside the objective, so every trial value is
								// live while XLET evaluates it. After the search, THU holds either
								// the solution or the last trial. KHU decides whether it is used.
								THU = XYB;
								QZP GXB;
								UZP SGB = XLET(0,CCIN,RC,SC,UIV,EYB,out GXB,true);//TS98.144.9
								// The residual is zero when the lead deviation at CCIN equals
								// -MYET.
								double IXB = SGB.ROA + XVET.MYET;
								P4.IncrementProgress(1);
								return IXB;
							};
							IRN JXB = new IRN(new CRN(TCX.Invoke), DYB, 1e-8, 1e-8) {FM = CALLEMEX.MathUtility.InterpolationMethods.FindBestX};
							// There are three starting guesses: zero, the estimate CYB and twice
							// CYB.
							JXB.QD(0); // close to correct
							JXB.QD(CYB);
							JXB.QD(CYB * 2);
							double U = ((FRN)JXB).FU();
							if (!double.IsNaN(U)) {
								THU = U;
								XVET.SWET = THU;
							}
							else {
								// If the solver fails, variation is switched off and the stored
								// parameter is reset to zero. Later runs then do not reuse a
								// failed value.
								KHU = false;
								XVET.SWET = 0;
							}
						}
					}
					else {
						KHU = false;
					}
				}
				else {
					// When HYET is false the search is skipped and the previously stored parameter
					// is reused.
					THU = XVET.SWET;
				}
			}
			else {
				List<UZP> CB = XVET.RYET.Select(delegate(UZP TH){return new UZP(TH[0],TH[1]);}).ToList();//TS98.144.24c
				// The parabola is fitted only if at least one point has a non-zero offset. With
				// all offsets zero there is no variation.
				int M = CB.Where(delegate(UZP RZ){return RZ.ROA != 0;}).ToList().Count;
				if (M > 0) {
					// Exactly three points are required. Any other count throws, even if some
					// offsets are non-zero.
					if (CB.Count == 3) {
						double[] BI = XBP.PJ(CB[0].QOA,CB[0].ROA,CB[1].QOA,CB[1].ROA,CB[2].QOA,CB[2].ROA);
						THU = BI[0];
						GHU = BI[1];
					}
					else {
						throw new System.IO.InvalidDataException("Required 3 points to calculate parabola curve for centre distance");
					}
				}
				else {
					KHU = false;
				}
			}
		}
		[SFL("Idle Distance", MeasurementType.Length, new UVL[] { })]
		public double DLET {
			get {
				return PSD.DLET;
			}
		}
		[SFL("Centre Distance Parabolic Parameter", MeasurementType.Length, new UVL[] { })]//TS94.144a
		public double ULET {
			get {
				return PSD.SWET;
			}
		}		
		[SFL("Cutter Minimum Effective Length", MeasurementType.Length, new UVL[] { })]
		public double MLET {
			get {
				double A = GSD * CSD;
				return A;
			}
		}
		
		[SFL("Minimum Allowable Neck Width", MeasurementType.Length, new UVL[] { })] //TS98.142
		public double ELET {
			get {
				double A = System.Math.Abs(TSD);
				double B = 0.5 * MLET * System.Math.Sin(System.Math.Abs(A)) + DLET + System.Math.Cos(A) * TWET.HWO / 2;
				return B;
			}
		}
		
		[SFL("Neck Width", MeasurementType.Length, new UVL[] { })]
		public double JLET {
			get {
				double A = System.Math.Abs(TSD);
				double B = 0.5 * TWET.ZSY * System.Math.Sin(System.Math.Abs(A)) + DLET + System.Math.Cos(A) * TWET.HWO / 2;
				return B;
			}
		}
		/// <summary>
		/// First tooth in roll range
		/// </summary>
		public int QLET {
			get {
				return GTU;
			}
			private set {
				GTU = value;
			}
		}
		/// <summary>
		/// Last tooth in roll range
		/// </summary>
		public int RLET {
			get {
				return DTU;
			}
			private set {
				DTU = value;
			}
		}

		[SFL("Cutter Gear Rotation Ratio", MeasurementType.AngularSpeed, new UVL[] { })]
		public double KLET {
			get {
				return USD;
			}
		}		
		protected double CLET {
			get {
				// A value of 0 marks MSD as not yet computed. CIV clears it.
				if (MSD == 0) {
					MSD = Math.PI * 2 / ((EYM)RIV).RBO;
				}
				return MSD;
			}
		}
		private double FLET(bool P,TaskProgress TT) {
			int A = (int)((EYM)RIV).RBO - 1;
			double F = -RIV.JRV / 2;
			DoubleRange G = new DoubleRange(BHU,((JYM)RIV).LOV / 2);
			List<UZP> I = new List<UZP>();
			List<double> K = new List<double>();
			int M = (int)System.Math.Floor((ZSD - F) / DSD);
			int N = M + 1;
			int O = RLET + M - 2;
			List<GSM> U = P?DIV:UIV;
			int B = 5;
			// Five gridded radii plus four points 1/40 and 2/40 of the spread inside each end. For
			// example a spread of 20 gives J = 0.5.
			List<double> E = G.GriddedValues(B,false).ToList();
			double J = G.Spread / 40;
			E.Add((GXM.IQQT / 2) + J);
			E.Add((((JYM)RIV).LOV / 2) - J);
			E.Add((GXM.IQQT / 2) + J*2);
			E.Add((((JYM)RIV).LOV / 2) - J*2);
			double FG = 0;
			List<UZP> OU = new List<UZP>();
			using(TaskProgress F1 = TT.CreateNewTask("Calculating Idle Distance", B)) {
				OHV.GT.ET<double>(E,delegate(double VU,ParallelLoopState Y) {
					if(F1.IsAborting) {
						Y.Break();
					}
					QZP Q3;
					UZP TU = XLET(A,F,N,O,U,VU,out Q3,true);
					lock(I) {
						I.Add(new UZP(VU,TU.ROA));
					}
					if (!double.IsNaN(TU.ROA)) {
						lock(K) {
							K.Add(TU.QOA);
						}
					}
					F1.IncrementProgress(1);
				}, true);
				if (K.Count != 0) {
					FG = F - VUV.UT(K,delegate(double FF){return FF;});
				}
				List<UZP> XU = I.OrderByDescending(delegate(UZP T1){return T1.QOA;}).ToList();
				List<int> AV = new List<int>();
				for(int C = 0; C < XU.Count; C++) {
					AV.Add(C);
				}
				// Each pass tries the next tooth at every radius and keeps the lower value. The
				// loop stops on the first pass where no radius improves, and it runs at most QLET
				// + 19 times.
				for(int Z = 1; Z < QLET + 20; Z++) {
					List<UZP> QB = new List<UZP>();
					int R = N + Z;
					bool QF = true;
					OHV.GT.ET<int>(AV,delegate(int FV,ParallelLoopState XI) {
						if (F1.IsAborting) {
							XI.Break();
						}
						double FB = XU[FV].QOA;
						QZP BC;
						UZP EJ = XLET(A,F,R,R,U,FB,out BC,true);
						if (EJ.ROA < XU[FV].ROA) {
							lock(QB) {
								QB.Add(new UZP(FB,EJ.ROA));
							}
							// QF is only ever cleared, so unsynchronised writes from parallel
							// iterations still leave it false if any radius improved.
							QF = false;
						}
						else {
							lock(QB) {
								QB.Add(XU[FV]);
							}
						}
						if (!double.IsNaN(EJ.QOA)) {
							lock(OU) {
								OU.Add(EJ);
							}
						}
						F1.IncrementProgress(1);
					}, true);
					if (QF) {
						break;
					}
					XU = new List<UZP>(QB.ToList().OrderByDescending(delegate(UZP SCR){return SCR.QOA;}));
				}
			}
			if (OU.Count == 0) {
				return FG;
			}
			else {
				double JF = F - VUV.UT(OU,delegate(UZP UTH){return UTH.QOA;}).QOA;
				// The larger of the two candidate distances is returned. FG stays zero when no
				// radius gave contact.
				return System.Math.Max(JF,FG);
			}
		}
		/*TS98.144 shoulder radius */
		protected UZP XLET(int P,double TT,int GT,int DT,List<GSM> UT,double MT,out QZP ET,bool JT= false) {
			List<QZP> QT;//TS98.144.11
			List<UZP> BD = QIV(P,TT,GT,DT,UT,MT,out QT,JT); 
			List<bool> CD = BD.Select(delegate(UZP FS){return FS.IJUG;}).ToList();
			// The result is returned only if some point has IJUG false. Otherwise a NaN pair and a
			// default point are returned.
			if (CD.Contains(false)) {
				UZP AS = VUV.UT(BD,delegate(UZP BS){return BS.ROA;});
				int US = BD.IndexOf(AS);
				// QIV must return QT in the same order as BD for this index to pick the matching
				// point.
				ET = QT[US];
				return AS;
			}
			else {
				ET = default(QZP);
				return new UZP(double.NaN,double.NaN);
			}
		}
		protected List<UZP> ALET(int P,double TT,int GT,int DT,List<GSM> UT,double MT) {//TS98.144.12
			List<QZP> HU;
			QIV(P,TT,GT,DT,UT,MT, out HU); 
			if (HU.Count != 0) {
				return HU.Select(delegate(QZP IU){return new UZP(IU.QOA,IU.ROA);}).ToList();
			}
			else {
				return new List<UZP>();
			}
		}
				
		protected UZP ILET(int P,double TT,int GT,int DT,List<GSM> UT,double MT,bool ET) {
			List<UZP> AV = ALET(P,TT,GT,DT,UT,MT);
			if (AV.Count != 0) {
				int T = ET?-1:1;
				// When ET is true only points with QOA < 0 are kept, otherwise only points with
				// QOA > 0. Points at zero are always dropped.
				List<UZP> TV = AV.Where(delegate(UZP EC){return EC.QOA * T > 0;}).ToList(); //TS98.108.9a - this removes non hobbing comtact - e.g. contact below origin
				if (TV.Count != 0) {
					return VUV.UT(TV,delegate(UZP FC){return T * (Math.PI / 2 - FC.PXET);}); //TS94.108.29
				}
			}
			return new UZP(double.NaN,double.NaN);	
		}
		protected double PLET(double P,DoubleRange TT,double GT,GSM DT,out double UT,double MT,double ET,out QZP JT) {
			QZP AV = DT.FD(ET);
			// GSD / 2 is integer division, so the z shift is CSD * (0.5 - floor(GSD / 2)). With
			// GSD = 22 or 23 it is -10.5 * CSD. OLET and VLET apply the same shift, so all three
			// must change together.
			QZP GC = new QZP(AV.QOA,AV.ROA,AV.IOA + CSD * (0.5 - GSD / 2)); 
			QZP SC = GC;
			if (EHU) {
				QZP SB = QZP.FUCT(ref GC,ref YSD);
				double DB = SB.QOA;
				double EB = SB.ROA;
				double EE = SB.IOA;
				double JD = AHU * DB + IHU * EB + PHU * EE;
				double DC = NHU * DB + OHU * EB + VHU * EE;
				double KD = LHU * DB + WHU * EB + YHU * EE;
				SC = new QZP(JD,DC,KD); //TS98.118.19
			}
			double Q = 0;
			QZP QM = default(QZP);
			System.Func<double, object[], double> BZ = delegate(double FU, object[] XB) {
				double AU = NLET(GT,SC,out Q,MT,FU,out QM);
				return AU;
			};
			IRN J95Z = new IRN(new CRN(BZ.Invoke), TT,1e-9,1e-9) {FM = CALLEMEX.MathUtility.InterpolationMethods.FindBestX};
			double J4B = ((FRN)J95Z).FU();
			// A NaN or non-converged solve yields NaN, a default point and UT = 0.
			if (double.IsNaN(J4B) || !J95Z.NM) {
				JT = default(QZP);
				UT = 0;
				return double.NaN;
			}
			JT = QM;
			UT = Q;
			return JZP.YT(ref JT) - P;
		}
		

		/// <summary>
		/// function for calculating cutting distance
		/// </summary>
		/// <param name="P"></param>
		/// <param name="TT"></param>
		/// <param name="GT"></param>
		/// <returns></returns>
		private double NLET(double P,QZP TT,out double GT,double DT,double UT, out QZP MT) {
			double A = DT + UT;
			double Z = A * USD;
			double AC = ZSD - CHU * Z; //TS98.118.25
			double B = SZD;
			if (KHU) {
				// The centre distance follows a parabola in AC, the axial position. For example
				// SZD = 100, THU = 0.001, GHU = 0 and AC = 10 give B = 100.1. When KHU is false,
				// THU and GHU are ignored even if they hold values left from an earlier search.
				B = SZD + THU * KWP.RT(AC) + GHU*AC;
			}
			GT = AC;
			if (MHU) {
				double C = TT.IOA + FHU / 2 * System.Math.Cos(A - XHU);
				TT = new QZP(TT.QOA,TT.ROA,C);
			}
			MT = WLET(Z * FSD,A,ref TT,B,AC);
			return MT.IOA - P;
		}
		// The cutter simulation's own check that its cutter can cut the gear (NSD.TKQT), made before any search: a
		// cutter that is not of the gear's normal base pitch is refused with the cutter simulation's reason.
		protected static void TZET(NSD P) {
			HAL A = P.MQL.FAJT(P.LRQT, P.VRQT, P.Name);
			if (A.EHGT) {
				throw new InvalidOperationException(A.WOY(Utility.ModelValidation.StatusItemSeverity.Error, false));
			}
		}
		// Whether a root search over the range can find one: the function's values at the range's ends lie on
		// both sides of zero, or one lies within the tolerance of it or cannot be had.
		protected static bool BracketsRoot(Func<double, object[], double> function, DoubleRange range, double tolerance) {
			double atMin = function(range.Min, null), atMax = function(range.Max, null);
			return !(System.Math.Abs(atMin) > tolerance && System.Math.Abs(atMax) > tolerance && System.Math.Sign(atMin) == System.Math.Sign(atMax));
		}
		protected UZP OLET(double P,double TT,[System.Runtime.InteropServices.In, CEG] ref QZP GT,ref double DT,double UT,out QZP MT) {
			QZP B = new QZP(GT.QOA,GT.ROA,GT.IOA + CSD * (0.5 - GSD / 2)); //TZ93.108.5
			QZP C = B;
			if (EHU) {
				QZP Z = QZP.FUCT(ref B,ref YSD);
				C = QZP.SOIT(VSD,Z);
			}
			double F = UT * USD;
			double E = ZSD - CHU * F; //ts98.118.3
			double A = SZD; //TZ98.117.43
			if (KHU) {
				A = SZD + THU * KWP.RT(E) + GHU*E; //TS98.118.7a
			}
			DT = E;
			if (MHU) {
				double I = C.IOA + FHU / 2 * System.Math.Cos(UT - XHU);
				C = new QZP(C.QOA,C.ROA,I);
			}
			MT = WLET(F * FSD,UT,ref C,A,E); //TS98.106.59ab
			double J = MT.IOA - TT;
			double K = JZP.YT(ref MT) - P;
			UZP O = new UZP(K,J);
			return O;
		}
		protected void VLET(double P,double TT,[System.Runtime.InteropServices.In, CEG] ref QZP GT,ref double DT,double UT,out QZP MT,[System.Runtime.InteropServices.In, CEG] ref EZP ET,out UZP JT,out UZP QT) { //TS98.108.23
			QZP B = new QZP(GT.QOA,GT.ROA,GT.IOA + CSD * (0.5 - GSD / 2)); //TZ93.108.5
			EZP C = ET;
			QZP D = B;
			EZP E = C;
			if (EHU) {
				QZP Z = QZP.FUCT(ref B,ref YSD);
				D = QZP.SOIT(VSD,Z);
				E = EZP.SOIT(VSD,C);
			}
			double F = UT * USD;
			double G = USD;
			double E1 = ZSD - CHU * F; //ts98.118.3
			double K1 = -CHU * G; //ts98.118.3
			DT = E1;

			/* note E below is effectively the appilcation of the multiplier F,G mentioned below, what doesn't have the Q at the end of the variable name is the chain rule multiple 
			 */
			double A = SZD; //TZ98.117.43
			double I1 = 0;
			if (KHU) {
				A = SZD + THU * KWP.RT(E1) + GHU*E1; 
				// I1 is the derivative of the centre distance with respect to UT. It is (2 * THU *
				// E1 + GHU) * K1, where K1 = -CHU * USD is dE1/dUT. It must stay consistent with
				// the parabola on the line above.
				I1 = 2 * THU * E1 * K1 + GHU * K1;
			}
			EZP M1 = new EZP();
			if (MHU) {
				double N1 = D.IOA + FHU / 2 * System.Math.Cos(UT - XHU); //TS98.106.71
				D = new QZP(D.QOA,D.ROA,N1); //TS98.106.71
				// M1 is the derivative of the crowning term FHU / 2 * cos(UT - XHU) with respect
				// to UT. It stays zero when crowning is off.
				M1 = new EZP(0,0,-FHU / 2 * System.Math.Sin(UT - XHU)); //TS98.106.71
			}
			MT = WLET(F * FSD,UT,ref D,A,E1); //TS98.106.59ab
			EZP KT;
			EZP CT;
			YLET(F * FSD,UT,ref D,A,E1,G,ref M1,I1,K1,ref E,out KT,out CT);
			double R1 = KT.IOA;
			// S1 is the component of KT along the radial direction of MT in the x-y plane. R1 is
			// its z component. Both are NaN-prone when MT lies on the axis.
			double S1 = MT.QOA / JZP.YT(ref MT) * KT.QOA + MT.ROA / JZP.YT(ref MT) * KT.ROA;
			JT = new UZP(S1,R1);
			EZP CV = new EZP(CT.QOA,CT.ROA,CT.IOA);
			double R2 = CV.IOA;
			double S2 = MT.QOA / JZP.YT(ref MT) * CV.QOA + MT.ROA / JZP.YT(ref MT) * CV.ROA;
			QT = new UZP(S2,R2);
		}
		protected double LLET([System.Runtime.InteropServices.In, CEG] ref QZP P,KGM TT,out UZP GT) {
			double Z = double.NaN; // the interference size
			double A = JZP.YT(ref P);
			double Q = CGM.GT((EYM)TT);
			double YB = P.QOA > 0?1:-1;
			bool X = P.QOA < 0;
			// Acos and Sqrt give NaN when the point radius A is below Q. That NaN is passed on as
			// the interference size.
			double W = System.Math.Acos(Q / A);
			double AB = -System.Math.Atan(P.ROA / P.QOA) + Math.PI / 2 *YB;
			double SB = W + (X?AB:-AB);
			double TT2 = RHU + SB;
			double WB = TT2 * Q; // the y value to return:
			double XB = System.Math.Sqrt(KWP.RT(A) - KWP.RT(Q));
			// XB is NaN when A < Q, and both outputs are then NaN.
			if (!double.IsNaN(XB)) {
				Z =  XB - WB;
				GT = new UZP(WB,Z);
			}
			else {
				GT = new UZP(double.NaN,double.NaN);
			}
			return Z;
		}

		protected QZP WLET(double P,double TT,[System.Runtime.InteropServices.In, CEG] ref QZP GT,double DT,double UT) {			
			double OBB = Math.PI / 2 + TT;
			MZP A95 = new MZP(ref GT);
			//P63.1.9.3.6
			A95.CT(OBB);
			A95.KT(DWET);
			A95.AT();
			A95.QT(0,0,UT);
			if (QHU) {
				A95.XT(BSD);
			}
			A95.QT(0,DT,0);
			A95.CT(P);
			if (JHU) {
				A95.XT(LSD);
				A95.QT(-WSD.QOA,-WSD.ROA,-WSD.IOA);
			}
			return MZP.ET(A95);
		}
		protected void YLET(double P,double TT,[System.Runtime.InteropServices.In, CEG] ref QZP GT,double DT,double UT,double MT,[System.Runtime.InteropServices.In, CEG] ref EZP ET,double JT,double QT,[System.Runtime.InteropServices.In, CEG] ref EZP RT,out EZP KT,out EZP CT) {
			double C = Math.PI;
			double E = C / 2 + TT;
			double F = System.Math.Sin(E);
			double ED = System.Math.Cos(E);
			double TEC = ED;
			double UE = -F;
			double AE = System.Math.Cos(DWET);
			double BE = System.Math.Sin(DWET);
			int CE = -1;
			int A = 0;
			double DE = GT.QOA;
			double EE = GT.ROA;
			double FE = GT.IOA;
			double GE = BSD.ST * -(UHU * (DE * ED - EE * F) + DHU * FE) + BSD.HG * -(EE * ED + DE * F) + BSD.TG * (-DHU * (DE * ED - EE * F) + UHU * FE + UT); //vector[0]
			double HE =	BSD.UG * -(UHU * (DE * ED - EE * F) + DHU * FE) + BSD.EG * -(EE * ED + DE * F) + BSD.JG * (-DHU * (DE * ED - EE * F) + UHU * FE + UT) + DT; //vector[1]
			double IE = BSD.ST * -(UHU * (DE * UE - EE * TEC)) + BSD.HG * -(EE * UE + DE * TEC) + BSD.TG * (-DHU * (DE * UE - EE * TEC) + QT); //vector[0]
			double JE = BSD.UG * -(UHU * (DE * UE - EE * TEC)) + BSD.EG * -(EE * UE + DE * TEC) + BSD.JG * (-DHU * (DE * UE - EE * TEC) + QT) + JT;  //vector[1]
			double KE = BSD.RG * -(UHU * (DE * UE - EE * TEC)) + BSD.KG * -(EE * UE + DE * TEC) + BSD.FG * (-DHU * (DE * UE - EE * TEC) + QT); //vector[2]
			double LE = System.Math.Cos(P);
			double ME = -System.Math.Sin(P) * MT;
			double NE = System.Math.Sin(P);
			double OE = System.Math.Cos(P) * MT;
			double PE = (IE * LE - JE * NE) + (GE * ME - HE * OE);
			double QE = (JE * LE + IE * NE) + (HE * ME + GE * OE);
			/*I have simplified this, but not the roll angle
				 * Basically roll angle is Sin(j)=Sin(P) * M / ZWT.TCJT - where j is the rolling angle.
				 * M is the distance normal to centre using sin(j)= M / ZWT.TCJT - danger that small
				 * changes can result in large swings in angles, but something like TS94.108.28 is used
				 * 
				 */
			double RE,SE,TE;
			if (JHU) {
				RE = LSD.ST * PE + LSD.HG * QE + LSD.TG * KE;
				SE = LSD.UG * PE + LSD.EG * QE + LSD.JG * KE;
				TE = LSD.RG * PE + LSD.KG * QE + LSD.FG * KE;
				KT = new EZP(RE,SE,TE);
			}
			else {
				KT = new EZP(PE,QE,KE);
			}
			double UO = RT.QOA;
			double VE = RT.ROA;
			double WE = RT.IOA; //Slightly different from above to make this easy to paste into mathcad
			EZP XE = new EZP((((UO * ED - VE * F) * AE + WE * BE) * CE - (VE * ED + UO * F) * A),((VE * ED + UO * F) * CE + ((UO * ED - VE * F) * AE + WE * BE) * A),(WE * AE - (UO * ED - VE * F) * BE));
			EZP YE = EZP.SOIT(BSD,XE);
			YE = new EZP(YE.QOA,YE.ROA,YE.IOA);
			QZP EF;//Temp
			QZP ZBRT3 = new QZP(YE.QOA,YE.ROA,YE.IOA);
			EF = JZP.JT(ref ZBRT3,P);
			if (!JHU) {
				CT = new EZP(EF.QOA,EF.ROA,EF.IOA);
			}
			else {
				QZP KC = QZP.SOIT(LSD,EF);
				CT = new EZP(KC.QOA,KC.ROA,KC.IOA);
			}
		}
		private void BLET(NND P) {//TZ94.060
			if (JHU) {
				EZP HH = EZP.ZVOT;
				EZP FH;
				EZP DH = SLET(P, out FH);
				LSD = BBP.VMUG(ref HH,ref DH);
				WSD = FH;
			}
			else {
				LSD = OOP.AT();
				WSD = default(EZP);
			}
		}
		
		private void ZLET(NND P) {//TZ94.060 T A98.4.6
			EZP HH = EZP.ZVOT;
			EZP FH;
			EZP DH = SLET(P, out FH);
			VSD = BBP.VMUG(ref DH,ref HH);
			YSD = FH;
			AHU = VSD.ST;
			IHU = VSD.HG;
			PHU = VSD.TG;
			NHU = VSD.UG;
			OHU = VSD.EG;
			VHU = VSD.JG;
			LHU = VSD.RG;
			WHU = VSD.KG;
			YHU = VSD.FG;
		}
		private static EZP SLET(NND P, out EZP TT) {//TZ94.061
			double C = P.VTJT;
			// The two points sit at +C/2 and -C/2 in z.
			QZP A = new QZP(P.ITJT * System.Math.Cos(P.NTJT),P.ITJT * System.Math.Sin(P.NTJT),C / 2);
			EZP B = new EZP(P.PTJT * System.Math.Cos(P.OTJT),P.PTJT * System.Math.Sin(P.OTJT),-C / 2);
			QZP D = QZP.EYDG(QZP.FUCT(ref A,ref B),2);
			double F = JZP.YT(ref D);
			double E = JZP.UG(ref D);
			EZP G = QZP.HVIT(ref A,ref D);
			TT = new EZP(-F * System.Math.Cos(E),-F * System.Math.Sin(E),0);
			return G;
		}
		private OOP HWET() {
			// With QHU off this is the identity, so WLET and YLET apply no modifier.
			if (!QHU) {
				return OOP.AT();
			}
			double A = 0;
			// A zero denominator leaves that component at zero rather than dividing.
			if (XVET.IYET.AHJT != 0) {
				A = XVET.IYET.PHJT / XVET.IYET.AHJT;
			}
			double B = 0;
			if (XVET.IYET.IHJT != 0) {
				B = XVET.IYET.NHJT / XVET.IYET.IHJT;
			}
			EZP C = new EZP(A,B,1);
			EZP D = EZP.ZVOT;
			OOP E = BBP.VMUG(ref D,ref C);
			return E;
		}
		/// <summary>
		/// Used for comparing to conical for idle distance
		/// </summary>
		public NWD TWET {
			get {
				return ZZD;
			}
		}
		
		public JKD YAET {
			get {	
				return PSD.YAET;
			}
		}

		public virtual void KIV(){
			CIV();//TZ98.144.17
		}
		public int GWET {
			get {
				return GSD;
			}
		}
		[SFL("Centre Distance", "a", MeasurementType.Length, new UVL[] { })]
		public double HDUT {
			get {
				return SZD;
			}
		}
		[SFL("Shaft Angle", "Σ", MeasurementType.PlaneAngle, new UVL[] { })]
		public double DWET {
			get {
				return HSD;
			}
		}
		[SFL("Setting Angle", MeasurementType.PlaneAngle, new UVL[] { })]
		public double OML {
			get {
				return TSD;
			}
		}
		/// <summary>
		/// TZ93.801.009 Manufacturing configuration is not set.
		/// </summary>
		/// <param name="status"></param>
		protected override void updateStatus(HAL status) {
			base.updateStatus(status);
            if ((object)YAET == null) {
                status.ET(UTU);
            }
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
                // Getters are looked up by name through reflection. Renaming IVET, PVET, NVET,
                // OVET, DLET, ELET, JLET or SVET breaks these lookups at run time, not at build
                // time.
                foreach (var p in base.invalidReportableProperties) yield return p;
				Expression<GXL> R;
				if (((CALLEMEXObjectBase)this).Status.EHGT) {
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_IVET", new System.Type[0])));
					yield return R;
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_PVET", new System.Type[0])));
					yield return R;
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_NVET", new System.Type[0])));
					yield return R;
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_OVET", new System.Type[0])));
					yield return R;
				}
				if (this.NSD != null) {
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_IVET", new System.Type[0])));
					yield return R;
				}
				if (this.OSD != null) {
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_PVET", new System.Type[0])));
					yield return R;
				}
				if ((object)this.SSD != null) {
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_NVET", new System.Type[0])));
					yield return R;
				}
				if ((object)this.HHU != null) {
					R = Expression.Lambda<GXL>(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_OVET", new System.Type[0])));
					yield return R;
				}
				if ((object)this.TWET == null || XVET.ZWET) {
					R = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_DLET", new System.Type[0])), typeof(object)));
					yield return R;
					R = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_ELET", new System.Type[0])), typeof(object)));
					yield return R;
					R = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_JLET", new System.Type[0])), typeof(object)));
					yield return R;
				}
				if (double.IsNaN(this.ZHU)) {//TS98.144.31
					R = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this, typeof(YFD)), typeof(YFD).GetMethod("get_SVET", new System.Type[0])), typeof(object)));
					yield return R;
				}
			}
		}

		///  Must clear calcs when configuration changes
		protected virtual void CIV() {
			// Results are cleared so that nothing computed under an older configuration is shown.
			this.NSD = null;
			this.OSD = null;
			this.SSD = null;
			this.HHU = null;
			SHU = null;
			ZHU = double.NaN;
			MSD = 0;
		}
		public override string Name {
			get {
				return "Process Calculation" ; 
			}
		}
		public double UWET {
			get {
				return GXM.TSJT * 0.9;
			}
		}
		[ExpandableProperty("Crossed Axes Mesh", new UVL[] { (UVL)28 })] //TS98.117.36
		public ITM MWET {
			get {
				return MTU;
			}
			private set {
				MTU = value;
			}
		}
		private void EWET(TaskProgress P) {
			int A = PSD.ZWET?3:2;
			A = A + (PSD.HYET?1:0);
			using(TaskProgress TT = P.CreateNewTask("Calculating", A,true)) {
				BAV(TT);
				NSD = ZAV(true,TT);
				OSD = ZAV(false,TT);
				if (TT.IsAborting) {
					CIV();
				}
			}
			onPropertyChanged();
		}
		
		private void JWET(TaskProgress P) {
			BAV(P);
			NSD = ZAV(true,P);
			if (P.IsAborting) {
				CIV();
			}
			onPropertyChanged();
		}
		private void QWET(TaskProgress P) {
			BAV(P);
			OSD = ZAV(false,P);
			if (P.IsAborting) {
				CIV();
			}
			onPropertyChanged();
		}
		private void RWET(TaskProgress P) {
			BAV(P);
			HHU = SAV(false,P);
			if (P.IsAborting) {
				CIV();
			}
			onPropertyChanged();
		}
		private void KWET(TaskProgress P) {
			using(TaskProgress TT = P.CreateNewTask("Calculating", 1, true)) {
				BAV(TT);
				FVET(TT);
				if (TT.IsAborting) {
					CIV();
				}
			}
			onPropertyChanged();
		}
		private void CWET(TaskProgress P) {
			int A = XVET.ZWET?2:1;
			A = A + (PSD.HYET?1:0);
			using(TaskProgress TT = P.CreateNewTask("Calculating", A, true)) {
				BAV(TT);
				FVET(TT);
				ZHU = YAV(TT);	
				if (TT.IsAborting) {
					// On abort ZHU returns to NaN together with every other result.
					CIV();
				}
			}
			onPropertyChanged();
		}
		private void FWET(TaskProgress P) {
			int A = XVET.ZWET?2:1;
			A = A + (PSD.HYET?1:0);
			if (double.IsNaN(ZHU)) {
				A = A + 1;
			}
			using(TaskProgress TT = P.CreateNewTask("Calculating", A, true)) {
				BAV(TT);
				FVET(TT);
				SHU = WAV(TT);	
				// An abort clears only the shaft mark. Other results from this run are kept.
				if(TT.IsAborting) {
					ZVET();
				}
			}
			onPropertyChanged();
		}
	}
}
