/*
 * Solves pinion machine settings by nesting three one-dimensional root searches, each an IRN over
 * a CRN-wrapped objective. EXV searches the pitch angle with OBMT. For each trial, OBMT first
 * solves ZNMT in WBMT, whose objective YBMT sets the curvature and reruns BBMT until DNMT matches
 * YPMT. It then solves BNMT in VBMT, whose objective LBMT matches the outer-section point, and
 * finally returns the inner-section mismatch. BBMT turns the current pitch angle and curvature
 * into every setting, writing both the inherited members and this class's fields. JXV rejects the
 * result when any of the three solved values is NaN.
 */
#region Using Directives

using System;
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI;

#endregion

namespace CALLEMEX
{
    [System.ComponentModel.Description("Pinion Machine Settings CALLEMEX")]
    public sealed class UUD : KDD
    {
        #region Fields

        #region RBMT
        /// <summary>
        /// Apart from pitchAngle, which EXV and OBMT set and BBMT reads, these fields are written
        /// only at the end of BBMT and read through the getters of the same region names.
        /// </summary>
        private double tiltedRootAngle;
        #endregion RBMT
        #region KBMT
        private double horizontalOffset;
        #endregion KBMT
        #region CBMT
        private double verticalOffset;
        #endregion CBMT
        #region FBMT
        private double swivelAngle;
        #endregion FBMT
        #region XBMT
        private double tiltAngle;
        #endregion XBMT
        #region ABMT
        private double rotationAngle;
        #endregion ABMT
        #region IBMT
        private double cutterDistance;
        #endregion IBMT
        #region MBMT
        private double coneDistance;
        #endregion MBMT
        #region PBMT
        private double pitchAngle;
        #endregion PBMT

        #endregion

        #region Constructors

        public UUD(TMD P, WED TT) : base(P, TT) { }

        #endregion

        #region Properties and Indexers

        /// <summary>
        /// Casts base.BPMT to BJD on every read so that QXV can read IG; the cast throws if the
        /// base holds another type.
        /// </summary>
        public new BJD BPMT => (BJD)base.BPMT;

        #region MBMT

        /// <summary>
        /// This getter and the others that return a private field each call FOMT first.
        /// </summary>
        public double MBMT
        {
            get
            {
                FOMT();

                return coneDistance;
            }
        }

        #endregion

        #region EBMT
        /// <summary>
        /// BBMT resets this to 0 on each run and LBMT recomputes it afterwards. A BBMT call outside
        /// LBMT, such as EXV's when no pitch angle is found, therefore leaves it 0.
        /// </summary>
        private double sliderOffset;
        public double EBMT
        {
            get
            {
                FOMT();

                return sliderOffset;
            }
        }
        #endregion

        #region JBMT
        private double rootAngle;

        public double JBMT
        {
            get
            {
                FOMT();

                return this.rootAngle;
            }
        }
        #endregion

        #region QBMT
        /// <summary>
        /// Set only by YBMT, before it runs BBMT, which reads it back through QBMT.
        /// </summary>
        private double curvature;

        public double QBMT
        {
            get
            {
                FOMT();

                return curvature;
            }
        }
        #endregion QBMT

		public double RBMT
        {
            get
            {
                FOMT();

                return tiltedRootAngle;
            }
        }
		public double KBMT
        {
            get
            {
                FOMT();

                return horizontalOffset;
            }
        }
		public double CBMT
        {
            get
            {
                FOMT();

                return verticalOffset;
            }
        }
        public double FBMT
        {
            get
            {
                FOMT();

                return swivelAngle;
            }
        }
        public double XBMT
        {
            get
            {
                FOMT();

                return tiltAngle;
            }
        }
        public double ABMT
        {
            get
            {
                FOMT();

                return rotationAngle;
            }
        }
        public double IBMT
        {
            get
            {
                FOMT();

                return cutterDistance;
            }
        }
        public double PBMT
        {
            get
            {
                FOMT();

                return pitchAngle;
            }
        }

        /// <summary>
        /// Range searched for ZNMT in WBMT: 0 to 1 when YTET is false. With YTET true, it is -1 to
        /// 1 when QTGT.YFCT holds and the method is not Helixform, and 0 to 2 otherwise.
        /// </summary>
        private DoubleRange NBMT
        {
            get
            {
                if (!NPMT.CAMT.YTET)
                {
                    return new DoubleRange(0.0, 1.0);
                }
                else
                {
                    if (QTGT.YFCT)
                    {
                        if (NPMT.CAMT.BKDT == ConicalManufactureMethods.Helixform)
                        {
                            return new DoubleRange(0, 2.0);
                        }
                        else
                        {
                            return new DoubleRange(-1.0, 1.0);
                        }
                    }
                    else
                    {
                        return new DoubleRange(0.0, 2.0);
                    }
                }
            }
        }
        #endregion

        #region Method Overrides

        /// <summary>
        /// Searches the pitch angle within ±25% of GAGT.CRCT, starting from CRCT. For example, 0.4
        /// gives the range 0.3 to 0.5; a sign change where the objective jumps is no root there, and the
        /// search goes on past it. Where that range holds no root, the pitch angles
        /// between 0 and 90 deg are scanned for a sign change, which is then refined.
        /// </summary>
        public override void EXV()
        {
            DoubleRange global16 = new DoubleRange(GAGT.CRCT * 0.75, GAGT.CRCT * 1.25);
			IRN global30 = new IRN(new CRN(OBMT), global16, 1E-14, 1E-11) { YM = true };
			global30.QD(GAGT.CRCT);
            pitchAngle = global30.FU();
            if (Double.IsNaN(pitchAngle))
            {
                // The scan stops 0.001 short of 0 and π/2, so the sine and tangent of the pitch
                // angle, which BBMT divides by, stay finite and nonzero.
                IRN scan = new IRN(new CRN(OBMT), new DoubleRange(0.001, 0.5 * Math.PI - 0.001), 1E-14, 1E-11);
                scan.QD(GAGT.CRCT);
                pitchAngle = scan.FU();
                // A sign change where the objective jumps (the tilt's half turn) is no root.
                if (!scan.RM)
                    pitchAngle = Double.NaN;
            }
            // Where no pitch angle is found the settings are worked out at it (NaN), so that none of the
            // last trial's is left to be taken as solved.
            if (Double.IsNaN(pitchAngle))
                BBMT();
        }

        private static readonly TranslatableString0Parameters YID =
            ("Machine Setting cannot be calculated for the given control parameters. ");

        protected override double QXV => BPMT.IG;

        /// <summary>
        /// pitchAngle is set before the inner searches so that each BBMT run they trigger uses this
        /// trial. WBMT must run first because LBMT passes the solved ZNMT to YBMT, and the || skips
        /// VBMT when WBMT fails.
        /// </summary>
        private double OBMT(double value, params object[] args)
        {
            pitchAngle = value;
            // The offset that ZNMT is solved for does not change with BNMT, so ZNMT is solved once
            // for each pitch angle.
            if (!WBMT() || !VBMT())
            {
                return Double.NaN;
            }

            QZP innerPoint = HLMT(Sections.Inner);
            double innerDistance = innerPoint.BT();
            QZP machinePoint = GAGT.CCCT(QXV);
            // Zero when the inner-section point and the CCCT point for QXV give equal BT values;
            // the outer search looks for that zero.
            return innerDistance - machinePoint.BT();
        }

        private bool VBMT()
        {
            // Searches BNMT from a quarter to one and a half times GAGT.IRL / LNMT, starting at
            // DAGT.BEL + DAGT.IRL − OPMT.KK.QX; for IRL = 20 and LNMT = 4, the range is 1.25 to
            // 7.5.
            DoubleRange global16 = new DoubleRange(0.25 * GAGT.IRL / LNMT, 1.5 * GAGT.IRL / LNMT);
			IRN global30 = new IRN(new CRN(LBMT), global16, 1E-11, 1E-11);
			double global31 = DAGT.BEL + DAGT.IRL - OPMT.KK.QX;
            global30.QD(global31);
            BNMT = global30.FU();

            return !Double.IsNaN(BNMT);
        }

        /// <summary>
        /// Objective for BNMT. It works out the settings at the solved ZNMT, then compares the
        /// outer-section distance with the machine point.
        /// </summary>
        private double LBMT(double value, params object[] args)
        {
            BNMT = value;
            YBMT(ZNMT);

            // Must run after YBMT, because BBMT sets sliderOffset to zero on every run. The
            // properties used here also call FOMT.
            sliderOffset = MBMT * Math.Tan(pitchAngle) * Math.Sin(XBMT) - IBMT * Math.Cos(XBMT) - DNMT * Math.Tan(XNMT) / Math.Tan(ABMT);
            QZP outerPoint = HLMT(Sections.Outer);
            double outerDistance = outerPoint.BT();
            QZP machinePoint = GAGT.FCCT(QXV);
            // Zero when the outer-section point and the FCCT point for QXV give equal BT values.
            return outerDistance - machinePoint.BT();
        }

        private bool WBMT()
        {
            double global56;
            // Start point: with YTET true, 0.6 when ZRGT converts to 0 and -0.6 otherwise; with
            // YTET false, 0.5, the middle of NBMT's range of 0 to 1.
            if (NPMT.CAMT.YTET)
            {
                global56 = (int)ZRGT == 0 ? 0.6 : -0.6;
            }
            else
            {
                global56 = 0.5;
            }

            // A sign change where the objective jumps (the tilt's half turn) is no root: the search goes on past it.
            IRN global30 = new IRN(new CRN(YBMT), NBMT, 1E-11, 1E-11) { YM = true };
			global30.QD(global56);
			global30.WU = 0.01;
            ZNMT = global30.FU();
            return !double.IsNaN(ZNMT);
        }

        /// <summary>
        /// The curvature is the trial value plus a base term that depends on YTET and ZRGT; with
        /// YTET false, it is the value itself. For example, with YTET true, ZRGT nonzero, DAGT.ARCT
        /// = 0.1 and QTGT.QRL = 4, the base is 0.1 / 2 = 0.05, and a value of 0.02 gives 0.07.
        /// </summary>
        private double YBMT(double value, params object[] args)
        {
            ZNMT = value;
            if (NPMT.CAMT.YTET)
            {
                if ((int)ZRGT == 0)
                {
                    curvature = (Math.Sin(QIGT.GQL) / (QTGT.QRL * Math.Tan(DAGT.ARL) / 2.0)) + value;
                }
                else
                {
                    curvature = (DAGT.ARCT / (QTGT.QRL / 2.0)) + value;
                }
            }
            else
            {
                curvature = value;
            }

            BBMT();
            double global56;

            // Returns DNMT's relative gap from YPMT, or DNMT itself when YPMT is 0, which avoids
            // dividing by zero. For DNMT = 3 and YPMT = 2.5 the result is 0.2; the root is where
            // DNMT equals YPMT.
            if (YPMT == 0)
            {
                global56 = DNMT;
            }
            else
            {
                global56 = (DNMT - YPMT) / YPMT;
            }

            return global56;
        }

        /// <summary>
        /// Turns the trial pitch angle, QBMT and the OPMT contact data into every setting in one
        /// pass, and each call writes all of them again from the current inputs.
        /// </summary>
        private void BBMT()
        {
            QZP crossingPoint = OPMT.UM;
            EZP axisDirection = OPMT.EM;
            EZP pathDirection = OPMT.JM;
            // YNJT scales NE and IE alike, while PE enters unsigned.
            int sign = GAGT.YNJT;
            double curvatureN = sign * OPMT.NE;
            double curvatureI = sign * OPMT.IE;
            // For a right hand, the crossing point and both directions are replaced by the results
            // of VT with the axes shown; a left hand uses them as given.
            if (GAGT.YSRT == Hand.Right)
            {
                crossingPoint = crossingPoint.VT(Axis.Y);
                axisDirection = axisDirection.VT(Axis.X, Axis.Z);
                pathDirection = pathDirection.VT(Axis.X, Axis.Z);
            }

            double sinPitch = Math.Sin(pitchAngle);
            double cosPitch = Math.Cos(pitchAngle);
            double tanPitch = sinPitch / cosPitch;
            // Atan keeps the rotation between -π/2 and π/2; ROA = 0 gives an infinite quotient and
            // ±π/2.
            double rotation = Math.Atan(crossingPoint.IOA / crossingPoint.ROA);
            EZP unitY = new EZP(0.0, 1.0, 0.0);
            EZP rotatedY = unitY.JT(pitchAngle);
            EZP normal = rotatedY.WJUG(rotation);
            double root = Math.Asin(normal.NT(axisDirection));
            EZP tangent = EZP.EYDG(EZP.SOIT(axisDirection, normal), Math.Cos(root));
            EZP binormal = EZP.SOIT(axisDirection, tangent);
            EZP unitX = new EZP(1.0, 0.0, 0.0);
            EZP rotatedX = unitX.JT(pitchAngle);
            EZP axial = rotatedX.WJUG(rotation);
            double spiralAngle = tangent.RQUG(axial);
            double tanSpiral = Math.Tan(spiralAngle);
            double pathAngle = Math.Atan(pathDirection.NT(binormal) / pathDirection.NT(tangent));
            double sinPath = Math.Sin(pathAngle);
            double cosPath = Math.Cos(pathAngle);
            // The denominator curvatureI·curvatureN − PE² makes principalRadius infinite or NaN
            // when it is zero, and the ratio, difference and angle below carry that value on.
            double principalRadius = LNMT * (curvatureN * cosPath * cosPath + 2.0 * OPMT.PE * sinPath * cosPath + curvatureI * sinPath * sinPath) / (curvatureI * curvatureN - OPMT.PE * OPMT.PE);
            double principalRatio = (principalRadius * curvatureI - LNMT * cosPath * cosPath) / (principalRadius * OPMT.PE + LNMT * sinPath * cosPath);
            double curvatureDifference = LNMT / principalRadius - curvatureI - curvatureN;
            double principalAngle = Math.Atan(principalRatio) - pathAngle;
            double tanPrincipal = Math.Tan(principalAngle);
            double reducedCurvature = curvatureDifference * Math.Cos(principalAngle) * Math.Cos(principalAngle);
            // For BT = 50 and a pitch angle of π/6, cone is 50 / 0.5 = 100 and coneFactor is 100 ×
            // tan(π/6) ≈ 57.74.
            double cone = crossingPoint.BT() / sinPitch;
            double coneFactor = cone * tanPitch;
            double curvatureTerm = reducedCurvature * (Math.Sin(root) + tanPrincipal * tanSpiral) - 1.0 / coneFactor;
            double spiralTerm = 1.0 / (cone * Math.Cos(spiralAngle)) - tanSpiral * Math.Tan(root) / coneFactor;
            spiralTerm = spiralTerm - tanSpiral / principalRadius + tanPrincipal * (curvatureTerm + 1.0 / coneFactor) / Math.Cos(root);
            double curvatureDelta = QBMT - curvatureTerm;
            double curvatureSum = QBMT + 1.0 / coneFactor;
            // The swivel's correction over curvatureDelta, so that the cutter distance keeps its finite limit where the
            // correction and curvatureDelta are both zero (no offset: swivel = spiral angle).
            double swivelRate = curvatureSum / (reducedCurvature * (tanPrincipal * curvatureDelta + spiralTerm * Math.Cos(root)));
            // For tanSpiral = 0.7, swivelRate = 2 and curvatureDelta = 0.1, swivel is atan(0.5) ≈
            // 0.464.
            double swivel = Math.Atan(tanSpiral - swivelRate * curvatureDelta);
            double sinSwivel = Math.Sin(swivel);
            double cosSwivel = Math.Cos(swivel);
            double tanSwivel = sinSwivel / cosSwivel;
            double swivelTerm = swivelRate * spiralTerm - Math.Tan(root) * (1.0 + tanSwivel * tanSpiral);
            double distance = tanSpiral / (cosSwivel * curvatureSum * swivelTerm + sinSwivel / (cone * Math.Cos(spiralAngle)));
            // For distance = 100 and QBMT = 0.005, tilt is atan(2) ≈ 1.107.
            double tilt = Math.Atan(1.0 / (distance * QBMT));
            double sinTilt = Math.Sin(tilt);
            double cosTilt = Math.Cos(tilt);
            // Equals distance·sin(tilt)·cos(swivel) over BT·cos(spiralAngle).
            double rollRatio = 1.0 / (crossingPoint.BT() * Math.Cos(spiralAngle) / (distance * sinTilt * cosSwivel));
            double spiralDifference = spiralAngle - swivel;
            double tiltedRoot = root - ANMT;
            double sinTiltedRoot = Math.Sin(tiltedRoot);
            double cosTiltedRoot = Math.Cos(tiltedRoot);
            double projection = cosTiltedRoot * cosTilt - sinTiltedRoot * sinTilt * sinSwivel;
            double workAngle = Math.Atan(projection / (sinTiltedRoot * cosSwivel));
            // Asin gives NaN when the size of projection over sin(workAngle) exceeds 1; KNMT then
            // takes that NaN.
            double blankAngle = Math.Asin(projection / Math.Sin(workAngle));
            double sinMachineRoot = sinPitch * sinTilt - cosPitch * cosTilt * Math.Cos(spiralDifference);
            double machineRoot = Math.Asin(sinMachineRoot);
            double cosMachineRoot = Math.Cos(machineRoot);
            double rotationValue = Math.Asin(cosPitch * Math.Sin(spiralDifference) / cosMachineRoot);
            double sinRotation = Math.Sin(rotationValue);
            double cosRotation = Math.Cos(rotationValue);
            double radial = distance * sinTilt + cone * tanPitch * cosTilt;
            double offset = radial * sinRotation;
            double sliding = cone / cosPitch - radial * cosRotation / cosMachineRoot;
            double cutterRadius = principalRadius - AAD * VNMT / Math.Cos(root);
            // Rounds to five decimals by adding half a unit and truncating. For example, 3.1234567
            // becomes 3.12346; NaN stays NaN.
            cutterRadius = Math.Truncate((cutterRadius + 0.000005) * 100000) / 100000.0;
            double horizontal = cutterRadius * cosTiltedRoot - WPMT * sinTiltedRoot + AAD * Math.Tan(root);
            double vertical = cutterRadius * sinTiltedRoot + WPMT * cosTiltedRoot - AAD;
            double radialX = (distance - horizontal * sinSwivel) * sinTilt - vertical * cosTilt;
            double radialY = horizontal * cosSwivel;
            // Atan alone cannot tell the sign of radialX. The Math.PI shift is added only when
            // radialX is negative.
            double cradleAngle = Math.Atan(radialY / radialX);
            // For radialX = -1 and radialY = 1, Atan gives -π/4 and the shift makes it 3π/4.
            if (radialX < 0.0)
            {
                cradleAngle += Math.PI;
            }

            double radialDistance = Math.Sqrt(radialX * radialX + radialY * radialY);
            double cradleRotation = cradleAngle + rotationValue;
            double cradleWorkAngle = cradleAngle + workAngle + Math.PI;
            double basePosition = vertical * sinTilt + (cone * Math.Cos(spiralDifference) - horizontal * sinSwivel) * cosTilt + sliding * sinMachineRoot - WPMT;
            double headPosition = cone * cosPitch - EOMT - GAGT.PRL;
            double correctedHead = headPosition - sliding;
            double machineCenter = correctedHead + GAGT.PRL;
            // Writes the inherited settings; UNMT is called with cutterRadius rather than
            // assigned.
            DNMT = offset;
            UNMT(cutterRadius);
            MNMT = machineCenter;
            ENMT = basePosition;
            QNMT = cradleRotation;
            RNMT = cradleWorkAngle;
            KNMT = blankAngle;
            CNMT = radialDistance;
            FNMT = rollRatio;
            XNMT = machineRoot;
            tiltedRootAngle = tiltedRoot;
            horizontalOffset = horizontal;
            verticalOffset = vertical;
            swivelAngle = swivel;
            tiltAngle = tilt;
            rotationAngle = rotationValue;
            cutterDistance = distance;
            coneDistance = cone;
            sliderOffset = 0.0;
            this.rootAngle = root;
        }

        /// <summary>
        /// Fails with the YID message when the pitch angle, BNMT or ZNMT is NaN, for example after
        /// EXV finds no pitch angle. It then returns false without calling ET when HG returns true
        /// for the HOMT check, and sets WAD only when both checks pass.
        /// </summary>
        protected override bool JXV(HAL P)
        {
            if (Double.IsNaN(PBMT) || Double.IsNaN(BNMT) || Double.IsNaN(ZNMT))
            {
                P.ET(YID);
                return false;
            }

            if (P.P<UUD, double>(this, x => x.HOMT).HG())
            {
                return false;
            }

            WAD = true;

            return true;
        }


        #endregion
    }
}
