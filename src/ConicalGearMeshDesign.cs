using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public abstract class ConicalGearMeshDesign : WIU, IGearSetAlgorithm
    {
        [BJV("TotalBacklash")]
        private double totalBacklash;

        protected ConicalGearMeshDesign(DCU P) : base(P)
        {
        }

        protected ConicalGearMeshDesign(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        [ParameterDescription("gear name", "limit")]
        public static readonly TranslatableString2Parameters JNM = (TranslatableString2Parameters)"The first limited value of {0} is greater than its limit ({1}).";

        [ParameterDescription("gear name", "limit")]
        public static readonly TranslatableString2Parameters QNM = (TranslatableString2Parameters)"The second limited value of {0} is greater than its limit ({1}).";

        public new AGMAGleasonConicalGearSetDesign QTGT => (AGMAGleasonConicalGearSetDesign)base.QTGT;

        public new XVU ITGT => (XVU)base.ITGT;

        public new XVU PTGT => (XVU)base.PTGT;

        public new XVU DAGT => (XVU)base.DAGT;

        public new XVU GAGT => (XVU)base.GAGT;

        /// <summary>
        /// The tooth contact calculation of the mesh from its gears' cutters, with the toplands of
        /// both members along the face; kept until the cache is cleared.
        /// </summary>
        public BMD VCKT
        {
            get
            {
                if (!Cache.FT("ToothContact", out BMD toothContact))
                {
                    Cache["ToothContact"] = toothContact = new BMD(this);
                }
                return toothContact;
            }
        }

        /// <summary>
        /// Elastic coefficient C_p of the pair's materials (AGMA 2003-C10, Z_E):
        /// sqrt(1 / (pi ((1 - nu_1^2) / E_1 + (1 - nu_2^2) / E_2))), 190 sqrt(N/mm^2) for steel on steel.
        /// </summary>
        public double PTFT => Math.Sqrt(1 / (Math.PI * ((1 - GAGT.SDV.DWHT * GAGT.SDV.DWHT) / GAGT.SDV.ELO
            + (1 - DAGT.SDV.DWHT * DAGT.SDV.DWHT) / DAGT.SDV.ELO)));

        /// <summary>
        /// Lengthwise curvature factor for bending (AGMA 2003 K_x): 1 for straight and zerol teeth, for
        /// spiral teeth 0.211 (rc / Am)^q + 0.789 with q = 0.279 / log10(sin βm), from the cutter
        /// radius and the wheel's mean cone distance and mean spiral angle. The mesh keeps it in its
        /// Tooth Lengthwise Curvature Factor (ZBDT).
        /// </summary>
        public double CalculatedLengthwiseCurvatureFactor
        {
            get
            {
                double spiralAngle = Math.Abs(DAGT.KDL);
                if (spiralAngle < 1e-9)
                {
                    return 1.0;
                }
                double exponent = 0.279 / Math.Log10(Math.Sin(spiralAngle));
                return 0.211 * Math.Pow(QTGT.VQL / DAGT.XQL, exponent) + 0.789;
            }
        }

        public override void WHV(XmlElement P, DCU TT)
        {
            base.WHV(P, TT);
            ReadXml(P, null);
        }

        /// <summary>
        /// Further reading of a mesh from its element, after its saved members are read.
        /// </summary>
        public virtual void ReadXml(XmlElement node, IStatusCallBack statusBar)
        {
        }

        public ConicalGearDesign Pinion => (ConicalGearDesign)GAGT;

        public ConicalGearDesign Wheel => (ConicalGearDesign)DAGT;

        public IReadOnlyList<JCU> AllLevelGears => NTGT;

        public IReadOnlyList<BNU> MeshedGears => SZRT;

        public BNU MeshedGearFor(ConicalGearDesign gear) => SZRT.First(m => m.RIV == gear);

        public BNU PinionMeshedGear => MeshedGearFor(Pinion);

        public BNU WheelMeshedGear => MeshedGearFor(Wheel);

        public ConicalGearSetDesign DesignSettings => (ConicalGearSetDesign)QTGT;

        /// <summary>
        /// The face width that pinion and wheel have in common, along the pitch cones from their
        /// common apex: each gear spans its outer cone distance less its face width.
        /// </summary>
        public virtual double NetFacewidth
        {
            get
            {
                RNU pinion = GAGT, wheel = DAGT;
                double pinionOuter = pinion.JEL / (2.0 * Math.Sin(pinion.GQL));
                double wheelOuter = wheel.JEL / (2.0 * Math.Sin(wheel.GQL));
                return Math.Min(pinionOuter, wheelOuter) - Math.Max(pinionOuter - pinion.JRV, wheelOuter - wheel.JRV);
            }
        }

        /// <summary>
        /// The mean sliding velocity along the pitch line for a pitch line velocity factor. The
        /// pitch cones of bevel gears roll on each other without sliding, so it is zero here;
        /// offset (hypoid) meshes give their own.
        /// </summary>
        public virtual double SlidingVelocityPitchLineAvg(double PITCHD) => 0.0;

        /// <summary>
        /// The hypoid offset of the set; zero for a bevel set.
        /// </summary>
        public double Offset => QTGT.LJL;

        /// <summary>
        /// The right-hand mesh whose geometry stands for this left-hand one, if any.
        /// </summary>
        public ConicalGearMeshDesign MirroredRight { get; set; }

        public bool LeftHandGeometry => MirroredRight != null;

        /// <summary>
        /// Whether the total backlash was last set automatically, and the value it had before.
        /// </summary>
        public bool NewAutomaticTotalBacklash_ { get; set; }

        public double PreviousTotalBacklash_ { get; set; }

        public double TotalBacklash
        {
            get { return totalBacklash; }
            set
            {
                if (totalBacklash != value)
                {
                    NewAutomaticTotalBacklash_ = NewAutomaticTotalBacklash_ && value == PreviousTotalBacklash_;
                    totalBacklash = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// The mesh's normal backlash at the outer end, j_n: the value given where one is, else the
        /// outer transverse circular backlash B taken to the normal at the wheel's spiral and
        /// pressure angles, j_n = B cos(beta) cos(alpha_n).
        /// </summary>
        public bool IsNormalBacklashSpecified { get; set; }

        public double SpecifiedNormalBacklash { get; set; }

        public double NormalBacklash
        {
            get => IsNormalBacklashSpecified ? SpecifiedNormalBacklash : TotalBacklash * Math.Cos(Wheel.KDL) * Math.Cos(((Gears.GearDesigns.Bevel.BevelGearSetDesign)QTGT).MeanNormalPressureAngle);
            set => TotalBacklash = value / (Math.Cos(Wheel.KDL) * Math.Cos(((Gears.GearDesigns.Bevel.BevelGearSetDesign)QTGT).MeanNormalPressureAngle));
        }

        /// <summary>
        /// A member's share of the backlash by the set's distribution rule: all on the pinion, all
        /// on the wheel, or half each.
        /// </summary>
        private double BacklashShare(bool isPinion)
        {
            switch (QTGT is AGMAGleasonConicalGearSetDesign set ? set.BacklashDistributionRuleSetting : Gears.GearDesigns.Conical.BacklashDistributionRule.DistributedEqually)
            {
                case Gears.GearDesigns.Conical.BacklashDistributionRule.AllOnPinion:
                    return isPinion ? 1.0 : 0.0;
                case Gears.GearDesigns.Conical.BacklashDistributionRule.AllOnWheel:
                    return isPinion ? 0.0 : 1.0;
                default:
                    return 0.5;
            }
        }

        /// <summary>
        /// The backlash a member's transverse circular thickness is thinned by at the outer end, its
        /// share of B; at the mean section in proportion to the cone distance, and there in the
        /// normal section (times cos(beta_m)).
        /// </summary>
        public double OuterBacklashThicknessAllowance(bool isPinion) => BacklashShare(isPinion) * TotalBacklash;

        public double MeanBacklashThicknessAllowance(bool isPinion) => OuterBacklashThicknessAllowance(isPinion) * ((LNU)QTGT).UXCT / ((LNU)QTGT).GXCT;

        public double MeanNormalBacklashAllowance(bool isPinion) => MeanBacklashThicknessAllowance(isPinion) * Math.Cos(Wheel.KDL);

        // The hypoid offset of the pinion, as the CAGE link takes it.
        public double PinionOffset => Offset;

        /// <summary>
        /// The drawing of the mesh with the options chosen; by default the set's.
        /// </summary>
        public virtual VYM CreateDrawable(params string[] selectedDrawingOptions) => QTGT.EOV(selectedDrawingOptions);

        /// <summary>
        /// Reads the mesh from a legacy design's element; the base reads nothing.
        /// </summary>
        public virtual void ConstructFromXML(System.Xml.Linq.XElement designXML)
        {
        }

        /// <summary>
        /// The error of the strength balance at the set's current tooth thicknesses against the
        /// strength factor k wanted: k = 1 - sigma_1 / sigma_2, the pinion's bending stress on its
        /// drive flank over the wheel's. At one tangential force the AGMA 2003 / Gleason root
        /// stress of each member goes as 1 / (F J), the other factors being the mesh's, so
        /// sigma_1 / sigma_2 = F_2 J_2 / (F_1 J_1), J the geometry factor of the meshed gear's drive
        /// flank (SOU). Equal stress is k = 0; equal life k = 0.18, the pinion, which turns u times
        /// as often, the less stressed.
        /// </summary>
        public double StrengthFactorError(double strengthFactor)
        {
            double pinionStrength = Pinion.JRV * DriveGeometryFactor(Pinion);
            double wheelStrength = Wheel.JRV * DriveGeometryFactor(Wheel);
            return 1.0 - wheelStrength / pinionStrength - strengthFactor;
        }

        private double DriveGeometryFactor(ConicalGearDesign gear)
        {
            var meshed = (SOU)MeshedGearFor(gear);
            return gear.MRCT(Gears.GearDesigns.Conical.ActiveConicalFlank.Drive) == Gears.GearDesigns.Conical.ConicalFlanks.Concave ? meshed.CUL : meshed.YWCT;
        }

        /// <summary>
        /// A change to the set forgets the mesh's calculated values (DCU.InvokeRecalculationRequired
        /// clears the set, its gears and its meshes) and with them its meshed gears', which stand on
        /// the set's tooth thickness (their J factors, thicknesses and tip points).
        /// </summary>
        public override void IOO()
        {
            base.IOO();
            foreach (BNU meshed in SZRT)
            {
                meshed?.IOO();
            }
        }

        /// <summary>
        /// The toplands the mesh's topland report can show: those of each meshed gear whose mean
        /// normal topland could be worked out, and the pinion's root space at each section of the
        /// tooth contact (BMD.NE: the section's number, the normal and the transverse width) where
        /// its root space lines could be worked out (BMD.ZU).
        /// </summary>
        public ToplandCheckInfo CheckedForToplandInfos
        {
            get
            {
                var info = new ToplandCheckInfo
                {
                    PinionOK = MeshedGearFor(Pinion) is WVU pinion && !double.IsNaN(pinion.FVKT),
                    WheelOK = MeshedGearFor(Wheel) is WVU wheel && !double.IsNaN(wheel.FVKT),
                };
                if (info.PinionOK && VCKT.ZU)
                {
                    foreach (QZP space in VCKT.NE)
                    {
                        info.PinionRootSpaceDataCollection.Add(new ToplandCheckInfo.RootSpaceData
                        {
                            ColumnTitle = space.QOA.ToString(System.Globalization.CultureInfo.CurrentCulture),
                            NormalRS = space.ROA,
                            TransverseRS = space.IOA,
                        });
                    }
                }
                return info;
            }
        }

        // Each member's data for the Gleason special-profile rating.
        public GleasonGearRatingData PinionGearData { get; } = new GleasonGearRatingData();

        public GleasonGearRatingData WheelGearData { get; } = new GleasonGearRatingData();

        /// <summary>
        /// The overload (application) factor of the mesh: its transmission's.
        /// </summary>
        public Overridable<double> OverloadFactor => QTGT.CDGT.TEB.VXTT;

        // New CAGE link data: the mesh's results are worked out again.
        public void RefreshCage() => OnChanged();

        /// <summary>
        /// The design is still valid but its results are out of date.
        /// </summary>
        protected void SetValid_NotOutputed() => OnChanged();

        /// <summary>
        /// The properties that a redesign of the mesh sets.
        /// </summary>
        protected virtual IEnumerable<Expression<GXL>> redesignProperties => Enumerable.Empty<Expression<GXL>>();
    }
}
