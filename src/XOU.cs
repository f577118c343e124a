using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Mesh Design.
    /// </summary>
    public abstract class XOU : AGMAGleasonConicalGearMeshDesign
    {
        protected XOU(DCU P) : base((AGMAGleasonConicalGearSetDesign)P)
        {
        }

        protected XOU(JCU P, JCU TT, int GT, int DT) : base((AGMAGleasonConicalGearDesign)P, (AGMAGleasonConicalGearDesign)TT, GT, DT)
        {
        }

        /// <summary>
        /// The bevel set (spiral, Zerol, straight bevel and differential sets) of this mesh.
        /// </summary>
        public new AGMAGleasonConicalGearSetDesign QTGT => (AGMAGleasonConicalGearSetDesign)base.QTGT;

        public new YOU DAGT => (YOU)base.DAGT;

        /// <summary>
        /// A bevel mesh's calculated lengthwise curvature factor for bending is AGMA 2003's K_x.
        /// </summary>
        public override double ToothLengthwiseCurvatureFactor_Yb => CalculatedLengthwiseCurvatureFactor;

        public new YOU GAGT => (YOU)base.GAGT;

        /// <summary>
        /// Net face width: the length of the pitch cone element that both faces cover, the mesh design's, which
        /// takes the pinion's face width offset (the members' outer cone distances, worked out from the pitch
        /// diameters, are one).
        /// </summary>
        [SFL("Net Face Width", "F'", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.LengthShort)]
        public override double TQL => NetFacewidth;

        // The meshed gears of a bevel mesh are bevel meshed gears.
        public new SOU EIGT => (SOU)base.EIGT;

        public new SOU QIGT => (SOU)base.QIGT;


        /// <summary>
        /// The pinion's section distance of a section given by the wheel's: the pitch cones of a
        /// bevel pair share their apex, so a section lies at the same cone distance on both.
        /// </summary>
        public virtual double TICT(double wheelSectionDistance)
        {
            return wheelSectionDistance;
        }

        /// <summary>
        /// Transverse contact ratio of the mesh: that of its ISO 10300 method B1 virtual cylindrical
        /// gears (drive flank), with the mesh's effective face width factor.
        /// </summary>
        public double FYGT => new BevelVirtualCylindricalGearSet(this, true, WheelEffectiveFaceWidthFactor).FYGT;

        /// <summary>
        /// A gear's share of the backlash at the outer end, taken off its chordal thickness: half
        /// to each member, pinion or wheel, as the Gleason straight bevel dimension sheet takes it
        /// (t<sub>c</sub> = t − t³ / 6D² − B / 2).
        /// </summary>
        public double FICT(bool isPinion) => 0.5 * TotalBacklash;

        public override VYM CreateDrawable(params string[] P) => EOV(P);

        /// <summary>
        /// Mesh efficiency with the coefficient of friction P: the loss of the sliding along the
        /// profiles of the mesh's ISO 10300 method B1 virtual cylindrical gears, eta = 1 - mu H_V,
        /// with their tooth loss factor H_V = pi (u_v + 1) / (z_v1 u_v cos(beta_vb)) (1 - eps_va +
        /// eps_1^2 + eps_2^2), as a cylindrical pair's (ISO/TR 14179-2); the worst flank is the
        /// less efficient.
        /// </summary>
        public override double YGL(CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod P, double TT, CALLEMEX.Gears.GearFlanks GT)
        {
            if (GT == CALLEMEX.Gears.GearFlanks.Worst)
            {
                return System.Math.Min(YGL(P, TT, CALLEMEX.Gears.GearFlanks.FlankA), YGL(P, TT, CALLEMEX.Gears.GearFlanks.FlankB));
            }
            var virtualSet = new BevelVirtualCylindricalGearSet(this, GT == CALLEMEX.Gears.GearFlanks.FlankA, WheelEffectiveFaceWidthFactor);
            GPG pinion = virtualSet.VirtualPinion, wheel = virtualSet.VirtualWheel;
            double ratio = wheel.NSGT / pinion.NSGT;
            double baseHelixAngle = System.Math.Asin(System.Math.Sin(pinion.MBO) * System.Math.Cos(QTGT.PressureAngle));
            double lossFactor = System.Math.PI * (ratio + 1) / (pinion.NSGT * ratio * System.Math.Cos(baseHelixAngle))
                * (1 - virtualSet.FYGT + pinion.ZOGT * pinion.ZOGT + wheel.ZOGT * wheel.ZOGT);
            return 1 - TT * lossFactor;
        }

        /// <summary>
        /// The outer and inner section distances of the mesh: the wheel's outer cone distance
        /// A_o = d_e2/(2 sin delta_2) and A_o - F (SOU.RLCT, SOU.KLCT).
        /// </summary>
        public double BACT => YACT - DAGT.JRV;
        public double YACT => DAGT.JEL / (2.0 * System.Math.Sin(DAGT.GQL));
        /// <summary>
        /// The mean section distance of the mesh: the wheel's mean cone distance R_m, from which the
        /// meshed gears' mean sections (SOU.WDKT) and mean radii R_m sin(delta) are taken.
        /// </summary>
        public double WACT => (EIGT.VRL ? EIGT : QIGT).RIV.XQL;

        // The AGMA 2003 / Gleason geometry factors I and J, on the virtual spur gears of the mean
        // normal section (the meshed gears' r_N = SOU.BLCT, r_bN = ZLCT, r_oN = SLCT), with the load
        // sharing of ISO 10300 method B2 (contact lines a normal base pitch p_N apart in a path of
        // m_o p_N, each carrying in proportion to the cube of its length).
        private SOU PinionSection => (SOU)MeshedPinion;
        private SOU WheelSection => (SOU)MeshedWheel;
        private double NormalPressureAngle => QTGT.PressureAngle;
        private double BaseSpiralAngle => System.Math.Asin(System.Math.Sin(QTGT.KDL) * System.Math.Cos(NormalPressureAngle));
        private static double Approach(SOU gear) => System.Math.Sqrt(gear.SLCT * gear.SLCT - gear.ZLCT * gear.ZLCT);

        /// <summary>The sum of the meshed gears' mean normal pitch radii, r_N1 + r_N2.</summary>
        public double SPCT => PinionSection.BLCT + WheelSection.BLCT;

        /// <summary>Length of action in the mean normal section, Z_N.</summary>
        private double PathOfAction => Approach(PinionSection) + Approach(WheelSection) - SPCT * System.Math.Sin(NormalPressureAngle);

        /// <summary>Mean normal base pitch p_N = 2 pi r_m1 cos(psi) cos(phi_n) / z_1.</summary>
        private double NormalBasePitch => System.Math.PI * GAGT.CQL * System.Math.Cos(QTGT.KDL) * System.Math.Cos(NormalPressureAngle) / GAGT.SYO;

        /// <summary>
        /// Modified contact ratio m_o = sqrt(m_p^2 + m_F^2): profile m_p = Z_N cos^2(psi_b) / p_N, face
        /// m_F = F tan(psi) / p_m.
        /// </summary>
        private double ModifiedContactRatio
        {
            get
            {
                double profile = PathOfAction * System.Math.Pow(System.Math.Cos(BaseSpiralAngle), 2) / NormalBasePitch;
                double face = TQL * System.Math.Tan(QTGT.KDL) * GAGT.SYO / (System.Math.PI * GAGT.CQL);
                return System.Math.Sqrt(profile * profile + face * face);
            }
        }

        /// <summary>
        /// The load point on the path of action from its middle: one base pitch from its end for
        /// m_o up to 2 (towards the tip for bending, the root for contact), else the middle.
        /// </summary>
        private double LoadPoint(bool bending)
        {
            double offset = ModifiedContactRatio > 2 ? 0 : NormalBasePitch * (1 - ModifiedContactRatio / 2);
            return bending ? offset : -offset;
        }

        /// <summary>Share of the load on the contact line at y, ISO 10300-3 B2 (eq 59, 68, 69).</summary>
        private double LoadSharing(double y)
        {
            double pathLength = ModifiedContactRatio * NormalBasePitch;
            System.Func<double, double> cube = at => System.Math.Pow(System.Math.Max(pathLength * pathLength - 4 * at * at, 0), 1.5);
            double sum = 0;
            for (int line = -(int)ModifiedContactRatio - 1; line <= (int)ModifiedContactRatio + 1; line++)
            {
                sum += cube(y + line * NormalBasePitch);
            }
            return cube(y) / sum;
        }

        /// <summary>Distance along the path of action from its start to the bending load point (concave, convex).</summary>
        public double BICT => PathOfAction / 2 + LoadPoint(true);
        public double ZICT => BICT;

        /// <summary>Length along the face over which the load stands, the contact pattern W F, within the spread of a contact line Z_N / tan(psi_b).</summary>
        public double HNCT => System.Math.Min(WheelEffectiveFaceWidthFactor * TQL, PathOfAction / System.Math.Tan(BaseSpiralAngle));

        /// <summary>Load sharing ratio for bending, m_N.</summary>
        public double TNCT => LoadSharing(LoadPoint(true));

        /// <summary>Load sharing ratio for contact, m_NI, and the length of the contact line through its load point, W F / cos(psi_b).</summary>
        public double ContactLoadSharingRatio => LoadSharing(LoadPoint(false));
        public double ContactLineLength => WheelEffectiveFaceWidthFactor * TQL / System.Math.Cos(BaseSpiralAngle);

        /// <summary>Inertia factor K_i = C_i = 2 / m_o below a modified contact ratio of 2, else 1 (ISO 10300-2 eq 44).</summary>
        public double KIGT => ModifiedContactRatio < 2 ? 2 / ModifiedContactRatio : 1;

        /// <summary>
        /// Pitting resistance geometry factor I: s_c = C_p sqrt(2 T_1 / (F d_1^2 I)) is Hertz's
        /// C_p sqrt(W_N / (L rho)) for the normal load W_N = 2 T_1 / (d_m1 cos(phi_n) cos(psi)) on the
        /// contact line through the load point, of length W F / cos(psi_b), carrying m_NI of it:
        /// I = rho cos(phi_n) cos(psi) W A_m / (cos(psi_b) m_NI C_i d_1 A_o), rho the relative profile
        /// radius of curvature there.
        /// </summary>
        public double OYGT
        {
            get
            {
                double pinionRadius = SPCT * System.Math.Sin(NormalPressureAngle) - Approach(WheelSection) + PathOfAction / 2 + LoadPoint(false);
                double wheelRadius = SPCT * System.Math.Sin(NormalPressureAngle) - pinionRadius;
                double curvature = pinionRadius * wheelRadius / (pinionRadius + wheelRadius);
                return curvature * System.Math.Cos(NormalPressureAngle) * System.Math.Cos(QTGT.KDL) * WheelEffectiveFaceWidthFactor * WACT
                    / (System.Math.Cos(BaseSpiralAngle) * LoadSharing(LoadPoint(false)) * KIGT * GAGT.JEL * YACT);
            }
        }
        public double TPCT { get; set; }
        public double GPCT { get; set; }
        public double BLGT { get; set; }
        public double LLGT { get; set; }
        public double ZLGT { get; set; }
        /// <summary>
        /// The spiral angle at the outer section (the wheel's, at A_o), at which the meshed gears' outer
        /// normal thickness is taken to the transverse section (SOU.PLCT) for the outer rack section of
        /// their tooth model, as the mean one is at the mean spiral angle (SOU.ALCT).
        /// </summary>
        public double EICT => DAGT.SpiralAngleAt(YACT);
        public double JNCT { get; set; }
        public double FPCT { get; set; }
        public double QPCT { get; set; }
        public double FTCT { get; set; }
        public double XTCT { get; set; }

        /// <summary>
        /// The contact size factor the meshed gears' durability factors Z take (SOU): the mesh's
        /// Size Factor (Contact) where it is overridden, else C_s = 0.00492 b + 0.4375 (b the wheel's
        /// face width in mm, 12.7 to 114.3; 0.5 below, 1 above), AGMA 2003's and Gleason's alike; the
        /// elastic coefficient C_p the mesh's.
        /// </summary>
        public Overridable<double> TLGT => SizeFactorContact;

        public double EPCT
        {
            get
            {
                double faceWidth = DAGT.JRV * 1000;
                return faceWidth < 12.7 ? 0.5 : faceWidth > 114.3 ? 1 : 0.00492 * faceWidth + 0.4375;
            }
        }

        public double MPCT => EPCT;

        public double ITFT => PTFT;
    }
}
