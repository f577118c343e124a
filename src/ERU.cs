using System;
using System.ComponentModel;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX {

        

   /// <summary>
        /// Conical Mesh FE Model
        /// </summary>
        [Description("Conical Mesh FE Model")]
   public sealed class ERU : RQU
   {
		// Fields

			// Position constants:
		private double HMM;
		private double TMM;
		private double GMM;
		private double DMM;
			// Triangulation:
		private JRU UMM;

		public ERU(WIU P, CRU TT) : base((CCU) P, (WQU) TT)
		{
		}

		public ERU(XmlElement P, WIU TT, CRU GT) : base(P, (CCU) TT, (CKG) GT)
		{
		}

		// Properties


		public SQU ITGT
		{
				get
				{
					return (SQU)base.ITGT;
				}
		}
		public SQU PTGT {
				get {
					return (SQU)base.PTGT;
				}
		}

		public CRU QTGT {
				get {
					return (CRU)base.QTGT;
				}
		}

		public WIU MFW {
				get {
					return (WIU)base.MFW;
				}
		}

		public JRU EPRT {
				get {
					// Only a model whose flanks come from the macro design has this triangulation (SQU.NIRT
					// reads it then); flanks from manufacturing data throw.
					if (QTGT.CPRT != CALLEMEX.Gears.FEModel.Conical.FlankDataSource.MacroDesign)
					{
						throw new InvalidOperationException("Shouldn't call this method! ");
					}
					// Built on first access and then cached. IOO clears it, so the next access
					// rebuilds it from the current gear properties.
					if (UMM == null)
					{
						UMM = new JRU(MFW, this);
					}
					return UMM;
				}
		}


   #region Geometric Properties

         /// <summary>
         /// Returns the combined triangulation of the pinion and the wheel, after
         /// positioning the pinion's triangulation relative to the wheel.
         /// </summary>
         /// <returns>Triangulation of the gear set.</returns>
		public override YIN WBV()
		{
			YIN vl = new YIN();
			// The shift sign depends on which gear QTGT.MFW names. It is +LJL when that is the
			// pinion and -LJL otherwise.
			double delRight = ((HXCT)QTGT.MFW.HandOfSpiral == HXCT.Pinion)?MFW.LJL: - MFW.LJL;

			EZP origin = EZP.YVOT;
			EZP shift = new EZP(delRight, 0, 0);
			// Only the pinion is rotated by HZV() and shifted by delRight; the wheel's
			// triangulation is added as it is.
			this.ITGT.JXRT.OT(HZV(), ref origin, ref shift);
			YIN pinVL = this.ITGT.JXRT;
			YIN wheelVL = this.PTGT.JXRT;

			vl.QT(pinVL);

			vl.QT(wheelVL);
			return vl;
		}

        
         /// <summary>
         /// Clears out the individual gear's triangulation. The whole gear set's trianguation needs
         /// to be re-done after altering some gear property (such as tilt from the tilt correction
         /// event).
         /// </summary>
		public override void IOO()
		{
			base.IOO();
			// Dropping UMM makes EPRT rebuild the triangulation on its next access.
			this.UMM = null;
		}


   #endregion

        public double JPRT
        {
            get
            {
                return this.HMM;
            }
            set
            {
                this.HMM = value;
            }
        }

        public double QPRT
        {
            get
            {
                return this.TMM;
            }
            set
            {
                this.TMM = value;
            }
        }

        public double RPRT
        {
            get
            {
                return this.GMM;
            }
            set
            {
                this.GMM = value;
            }
        }

        public double KPRT
        {
            get
            {
                return this.DMM;
            }
            set
            {
                this.DMM = value;
            }
        }

        


   #region Position Properties

         /// <summary>
         /// The gear set's axial distance (apex to apex).
         /// 
         /// </summary>
        public override double SBV()
        {
            return -(this.ITGT.MFW.AJL(this.PTGT.MFW));
        }


   #endregion


   #region FE Properties (for positioning meshing nodes)

               /// <summary>
               /// FE Meshing line start node
               /// </summary>
         public override QZP YBV()
         {
            // The start node begins on the z axis at the axial distance. It then gets the same
            // rotation and signed shift as the pinion in WBV.
            QZP p = new QZP(0.0, 0.0, this.SBV());
            p = JZP.CT(ref p, HZV());

             double delRight = ((HXCT)QTGT.MFW.HandOfSpiral == HXCT.Pinion) ? MFW.LJL : -MFW.LJL;

             p = p.VQUG(delRight);

            return p;
         }


         public override double HZV()
         {
            // For example, DWET = π/2 gives -π/2, and DWET = π gives 0, which means no rotation.
            return -(Math.PI - this.MFW.DWET);
         }


         public override QZP BBV()
         {
            return QZP.KOA;
         }


   #endregion

        public override string TZV(GearFlanks P, GearFlanks TT)
        {
            string value = "";
            double delRight = ((HXCT)QTGT.MFW.HandOfSpiral == HXCT.Pinion) ? MFW.LJL : -MFW.LJL;
            EZP offset = EZP.YVOT;
            // These steps follow the same order as WBV: rotate the pinion, then shift it. The
            // NMODIF line and the wheel's mounting offset come after.
            value += ITGT.JXRT.AT.AG(HZV(), ref offset);
            offset = new EZP(delRight, 0, 0);
            value += ITGT.JXRT.AT.XG(ref offset);

            // The solver line takes the rotation angle in degrees, not radians.
            value += "NMODIF," + YCRT.CQWT + ",,,,," + QEV.RT(UnitConversions.ToDegrees(HZV())) + "," + Environment.NewLine;
            QZP mounting = BBV();
            offset = new EZP(ref mounting);
            value += PTGT.JXRT.AT.XG(ref offset);
            return value;
        }


        public override int ZBV()
        {
            return (1);
        }

    }
}
