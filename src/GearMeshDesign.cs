/*
 * Abstract base of a mesh between two gears (JCU) of one gear set (DCU). The constructor and the
 * XML reader WHV both go through initialize, which lets the set choose which gear is the pinion,
 * registers the mesh with both gears and with the set, and so fixes the order that every pinion or
 * wheel member later relies on. Each side also carries a clone index, which defaults to -1. The
 * speed and torque ratios come from the abstract WGL. The validity check adds a warning when the
 * hunting tooth factor is above the design's maximum.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    using CALLEMEX.Gears;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Materials.Efficiency;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Translation;
    using CALLEMEX.UtilityGUI;

    [Description("Gear Mesh Design")]
    public abstract class CCU : RCU, IGearMeshDesign
    {
        /// <summary>
        /// Clone index of the pinion side, kept in XML as CloneIDA. Any value above -1 makes
        /// IsOneSideMesh true.
        /// </summary>
        [XmlSerialized("CloneIDA")]
        private int _pinionID = -1;

        [XmlSerialized("CloneIDB")]
        private int _wheelID = -1;

        /// <summary>
        /// Only initialize assigns the two gears. They stay null until then, and WHV tests this to
        /// avoid initializing a mesh a second time.
        /// </summary>
        private JCU _pinionDesign;

        private JCU _wheelDesign;

        /// <summary>
        /// Ratio for the given gear of the mesh. SpeedRatio takes it at Pinion, GetTorqueRatio
        /// inverts it and changes its sign, and GetAbsoluteTeethRatio takes its magnitude.
        /// </summary>
        public abstract double WGL(JCU gear);

        public override DynamicReportablePropertyCached CacheLockOwner => Set;

        public JCU ITGT => Pinion;

        public JCU PTGT => Wheel;

        public DCU QTGT => Set;

        /// <summary>
        /// Builds a new two-element array on each call, with the pinion always first.
        /// </summary>
        public IReadOnlyList<JCU> NTGT => new[] { Pinion, Wheel };

        // This mesh's model in the gear set's active FE model, null when there is none.
        public RQU UUGT => QTGT.MXQT?.JTGT.FirstOrDefault(model => model.MFW == this);

        public int FTGT
        {
            get => PinionID;
            set => PinionID = value;
        }

        public int XTGT
        {
            get => WheelID;
            set => WheelID = value;
        }

        public int UTGT(JCU P) => CloneID(P);

        public int UTGT(int P) => CloneID(P);

        public JCU OACT(JCU P) => OTGT(P);

        public void EZRT(int P, int TT) => RefreshCloneIDForDeletionOf(P, TT);

        /// <summary>
        /// Tells the set that the gears and meshes need recalculation after a change to the mesh.
        /// </summary>
        internal void LTGT() => QTGT.AWRT();

        /// <summary>
        /// Turns an angle of gear <paramref name="P"/> into one of the other gear: z_P / z_other, as
        /// WDU.ATRT takes it (gear B's speed is gear A's over IJMT(B), its torque gear A's times it).
        /// </summary>
        public double IJMT(JCU P) => WGL(P);

        public double ZYW => SpeedRatio;

        public double LZRT => ConstantContactRatio;

        public double MeshRatio => ConstantContactRatio;

        /// <summary>
        /// Folds a ratio to one of at least 1: 0.5 gives 2, and 2.5 stays 2.5.
        /// </summary>
        public double GetUnitlessMeshRatio(double P) => P < 1.0 ? 1.0 / P : P;

        /// <summary>
        /// Pitch line velocity of the mesh when its first gear turns at the angular speed P (signed,
        /// rad/s), as the friction models take it; a mesh type with a pitch line overrides this, and
        /// it is not defined (NaN) for one without.
        /// </summary>
        public virtual double SGL(double P) => double.NaN;

        public double QYRT => MinimumApproxTransverseContactRatio;

        public double RYRT => MinimumApproxAxialContactRatio;

        public double JYRT => MinimumApproxTransverseAndAxialContactRatio;

        /// <summary>
        /// Matches on the gear ID (HYTT) and checks the pinion first, so when both gears share an
        /// ID the pinion's clone index is returned. An ID that matches neither gear throws.
        /// </summary>
        public int CloneID(int ID)
        {
            if (ID == Pinion.HYTT)
            {
                return PinionID;
            }

            if (ID == Wheel.HYTT)
            {
                return WheelID;
            }

            throw new ArgumentException("Unknown gear in CloneID(GearDesign gear)");
        }

        /// <summary>
        /// Matches by reference, so a different object with the same ID is not found and throws.
        /// </summary>
        public int CloneID(JCU gear)
        {
            if (gear == Pinion)
            {
                return PinionID;
            }

            if (gear == Wheel)
            {
                return WheelID;
            }

            throw new ArgumentException("Unknown gear in CloneID(GearDesign gear)");
        }

        /// <summary>
        /// Keeps clone indices dense after clone deletedID of gear ID is removed, by moving higher
        /// indices down one. A pinion clone 3 becomes 2 when clone 1 is deleted, and indices at or
        /// below deletedID stay unchanged. At most one side is decremented.
        /// </summary>
        public void RefreshCloneIDForDeletionOf(int ID, int deletedID)
        {
            if (ID == Pinion.HYTT && _pinionID > deletedID)
            {
                _pinionID--;
            }
            else if (ID == Wheel.HYTT && _wheelID > deletedID)
            {
                _wheelID--;
            }
        }

        public int PinionID
        {
            get => _pinionID;

            set => _pinionID = value;
        }

        public int WheelID
        {
            get => _wheelID;

            set => _wheelID = value;
        }

        /// <summary>
        /// Both gears must be in one set. Because initialize may swap them, the clone indices
        /// follow the gears: if A ends up as the wheel, pinionID is stored as the wheel's index.
        /// </summary>
        protected CCU(JCU A, JCU B, int pinionID, int wheelID)
        {
            if (A.QTGT != B.QTGT)
            {
                throw new InvalidOperationException("Attempt to mesh gears in different sets!");
            }

            initialize(A, B, A.QTGT);

            if (A == _pinionDesign)
            {
                _pinionID = pinionID;
                _wheelID = wheelID;
            }
            else
            {
                _pinionID = wheelID;
                _wheelID = pinionID;
            }
        }

        /// <summary>
        /// Leaves Pinion and Wheel null until initialize runs, so members that read them must not
        /// be used before then.
        /// </summary>
        protected CCU()
        {
        }

        protected CCU(DCU set)
        {
        }

        /// <summary>
        /// The {0} is filled with the design's maximum when updateValidityMessage adds this
        /// message.
        /// </summary>
        [ParameterDescription("specified maximum")]
        private static readonly TranslatableString1Parameter HuntingToothFactorTooLargeMessage = (TranslatableString1Parameter)"The tooth numbers have a Hunting Tooth Factor larger than the maximum specified on the Design ({0}). The Hunting Tooth Factor is the highest common factor of the tooth numbers divided by the larger number of teeth. For instance, 21 to 21 would give a factor of 1, the worst possible, but 21 to 42 would give 0.5. Ideally the value should be less than 0.25.";

        /// <summary>
        /// Reads the properties through HRV.UG, then reads the two gear IDs from the PinionID and
        /// WheelID attributes and looks up those gears in setDesign. The IDs are gear IDs (HYTT),
        /// as ZHV writes them.
        /// </summary>
        public virtual void WHV(XmlElement xml, DCU setDesign)
        {
            HRV.UG<CCU>(xml, this);

            int pinionGearID = HRV.ReadAttribute<int>(xml, "PinionID");

            int wheelGearID = HRV.ReadAttribute<int>(xml, "WheelID");

            if (_pinionDesign == null)
            {
                initialize(setDesign.GetGearWithID(pinionGearID), setDesign.GetGearWithID(wheelGearID), setDesign);
            }
        }

        /// <summary>
        /// When the set's ITL(A, B) is true, B becomes the pinion. The mesh is then attached to the
        /// pinion, the wheel and the set, in that order.
        /// </summary>
        protected void initialize(JCU A, JCU B, DCU GearSetDesignObj)
        {
            if (A.QTGT.ITL(A, B))
            {
                _pinionDesign = B;
                _wheelDesign = A;
            }
            else
            {
                _pinionDesign = A;
                _wheelDesign = B;
            }

            _pinionDesign.JGGT(this);
            _wheelDesign.JGGT(this);
            Set.ReturnNotifiedMesh(this);
        }

        public virtual void WriteGearMeshDesignXml(XElement xml)
        {
        }

        /// <summary>
        /// Detaches the mesh from the set and from both gears.
        /// </summary>
        public virtual void LGL()
        {
            Set.notifyDeletion(this);
            Pinion.QGGT(this);
            Wheel.QGGT(this);
        }

        /// <summary>
        /// Writes a GearMesh element holding the two gear IDs, adds any subclass data through
        /// WriteAdditionalXml, and then passes the element to AUL.ET.
        /// </summary>
        public void ZHV(XmlElement xmlParent)
        {
            XmlElement element = HRV.WT(xmlParent, "GearMesh");
            HRV.NT(element, "PinionID", Pinion.HYTT.ToString());
            HRV.NT(element, "WheelID", Wheel.HYTT.ToString());

            WriteAdditionalXml(element);

            AUL.ET(element, this);
        }

        /// <summary>
        /// True when either gear is true for OTL.
        /// </summary>
        public bool OTL => Pinion.OTL || Wheel.OTL;

        /// <summary>
        /// Takes the pinion's value when the pinion's OTL is set; in every other case it takes the
        /// wheel's, even when the wheel's OTL is false.
        /// </summary>
        public int VTL
        {
            get
            {
                if (Pinion.OTL)
                {
                    return Pinion.VTL;
                }

                return Wheel.VTL;
            }
        }

        public virtual void WriteAdditionalXml(XmlElement element)
        {
        }

        [InheritInCloneMode]
        public JCU Pinion => _pinionDesign;

        [InheritInCloneMode]
        public JCU Wheel => _wheelDesign;

        [Browsable(false)]
        [Nomenclature("Name", MeasurementType.Identifier)]
        public override string Name
        {
            // The name is derived from both gears' clone descriptors, so the setter discards any
            // value; readOnlyProperties also lists Name for this reason.
            get => PinionToWheelDescriptor + " to " + WheelToPinionDescriptor;
            set
            {
            }
        }

        /// <summary>
        /// The pinion's descriptor for its own clone index, through CBRT.
        /// </summary>
        public string PinionToWheelDescriptor => Pinion.CBRT(PinionID);

        public string WheelToPinionDescriptor => Wheel.CBRT(WheelID);

        public override string ToString()
        {
            return Name;
        }

        public override string FullName => Set.FullName + " (" + Name + ")";

        /// <summary>
        /// Gives the clone index of the other gear, so passing the pinion returns WheelID. A gear
        /// not in the mesh throws.
        /// </summary>
        public int QZRT(JCU gear)
        {
            if (Pinion == gear)
            {
                return WheelID;
            }

            if (Wheel == gear)
            {
                return PinionID;
            }

            throw new InvalidOperationException("Cannot find the other gear, specified gear does not exist in mesh");
        }

        public JCU OTGT(JCU gear)
        {
            if (Pinion == gear)
            {
                return Wheel;
            }

            if (Wheel == gear)
            {
                return Pinion;
            }

            throw new InvalidOperationException("Cannot find the other gear, specified gear does not exist in mesh");
        }

        /// <summary>
        /// Read from the pinion. The constructor has checked that both gears share this set.
        /// </summary>
        public DCU Set
        {
            get
            {
                return Pinion.QTGT;
            }
        }

        public virtual bool ZTL(CCU other, StringBuilder sb)
        {
            return AGV.QT(this, other, sb, 1e-12, 1e-09);
        }

        public double GetAbsoluteTeethRatio(JCU gear)
        {
            return Math.Abs(WGL(gear));
        }

        public double GetTorqueRatio(JCU gear)
        {
            // With WGL(gear) = 2 this returns -0.5: the inverse of the ratio with its sign
            // changed.
            return -1 / WGL(gear);
        }

        [Nomenclature("Speed Ratio A to B", MeasurementType.Ratio)]
        public double AbsoluteSpeedRatio => Math.Abs(SpeedRatio);

        [Nomenclature("Torque Ratio A to B", MeasurementType.Ratio)]
        public double AbsoluteTorqueRatio => Math.Abs(TorqueRatio);

        public double SpeedRatio
        {
            // Ratio seen from the pinion. AbsoluteSpeedRatio and ConstantContactRatio take its
            // magnitude.
            get
            {
                return WGL(Pinion);
            }
        }

        public double TorqueRatio
        {
            get
            {
                return GetTorqueRatio(Pinion);
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.readOnlyProperties)
                {
                    yield return property;
                }

                yield return () => Name;
            }
        }

        public override void Render(RenderRequestEventArgs e)
        {
            Set.Render(e);
        }

        public string BothGearsDescriptor
        {
            get
            {
                return Pinion.Name + " to " + Wheel.Name;
            }
        }

        /// <summary>
        /// The base mesh draws nothing, so it returns an empty drawing at any phase.
        /// </summary>
        public virtual VYM DrawingAtPhase(double phase, params string[] drawingOptions)
        {
            return new VYM();
        }

        public virtual string DrawingName => Name;

        /// <summary>
        /// A factor of 1.0 for any method, force and flank unless a mesh type overrides it.
        /// </summary>
        public virtual double YGL(EfficiencyRatingMethod method, double meshForce, GearFlanks flank)
        {
            return 1.0;
        }

        public virtual string BGL(EfficiencyRatingMethod method)
        {
            return EnumHelper.GetDescription(method);
        }

        protected virtual double NominalContactRatio
        {
            get
            {
                return 1.0;
            }
        }

        public virtual double GetTeethRatioAccuracy(double A)
        {
            return double.NaN;
        }

        [Nomenclature("Highest Common Factor of Teeth Numbers")]
        [Description("A Hunting Ratio is one where the numbers of teeth of the two meshing gears have no common factors higher than one.")]
        public int HighestCommonFactorOfTeeth
        {
            get
            {
                // For 20 and 30 teeth this gives 10, so HasHuntingRatio is false. For 21 and 22 it
                // gives 1.
                int result = MathHelper.HighestCommonFactor(Pinion.SYO, Wheel.SYO);
                return result;
            }
        }

        [Nomenclature("Has Hunting Ratio?")]
        [Description("A Hunting Ratio is one where the numbers of teeth of the two meshing gears have no common factors higher than one.")]
        public bool HasHuntingRatio
        {
            get
            {
                bool result = HighestCommonFactorOfTeeth == 1;
                return result;
            }
        }

        public virtual double MaterialDensity
        {
            get
            {
                return 1.0;
            }
        }

        [Nomenclature("Hunting Tooth Factor", MeasurementType.Ratio)]
        [Description("The Highest Common Factor of Teeth Numbers divided by the larger number of teeth")]
        public double HuntingToothFactor => GetHuntingToothFactor(Pinion.SYO, Wheel.SYO);

        /// <summary>
        /// For a mesh that has a clone on either side, this looks up the set's mesh between the
        /// same two gears with -1 on both sides. For a mesh with no clone side it returns null.
        /// </summary>
        public CCU MirrorGearMesh
        {
            get
            {
                if (!IsOneSideMesh)
                {
                    return null;
                }

                return Set.getMesh(Pinion.HYTT, Wheel.HYTT, -1, -1);
            }
        }

        public bool IsOneSideMesh => _pinionID > -1 || _wheelID > -1;

        /// <summary>
        /// Runs the base checks first, then adds the hunting tooth factor warning when the factor
        /// is above the design's XSTT.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);

            if (HuntingToothFactor > Set.CDGT.XSTT)
            {
                StatusMessages.AddMessage(status, HuntingToothFactorTooLargeMessage, Set.CDGT.XSTT.ToString());
            }
        }

        /// <summary>
        /// The cast keeps the division from being integer division. For 21 and 42 teeth the factor
        /// is 21 / 42 = 0.5, and for 20 and 30 it is 10 / 30 ≈ 0.333.
        /// </summary>
        public static double GetHuntingToothFactor(int pinionTeeth, int wheelTeeth)
        {
            int hcnumbers = MathHelper.HighestCommonFactor(pinionTeeth, wheelTeeth);
            return hcnumbers / (double)Math.Max(pinionTeeth, wheelTeeth);
        }

        public double ConstantContactRatio
        {
            get
            {
                // Takes the magnitude of the speed ratio and folds it to at least 1: a speed ratio
                // of -0.4 gives 0.4, which becomes 2.5.
                double cw = AbsoluteSpeedRatio;

                if (cw < 1.0)
                {
                    return 1.0 / cw;
                }

                return cw;
            }
        }

        /// <summary>
        /// Base value 0.0. Mesh types that can estimate the ratio override it.
        /// </summary>
        protected virtual double ApproximateMinimumAxialContactRatio()
        {
            return 0.0;
        }

        protected virtual double ApproximateMinimumTransverseContactRatio()
        {
            return 0.0;
        }

        [Nomenclature("Axial Contact Ratio Rating For NVH", MeasurementType.Ratio, PropertyCategory.NVH)]
        public double MinimumApproxAxialContactRatio
        {
            get
            {
                return ApproximateMinimumAxialContactRatio();
            }
        }

        [Nomenclature("Transverse Contact Ratio Rating For NVH", MeasurementType.Ratio, PropertyCategory.NVH)]
        public double MinimumApproxTransverseContactRatio
        {
            get
            {
                return ApproximateMinimumTransverseContactRatio();
            }
        }

        [Nomenclature("Transverse and Axial Contact Ratio Rating For NVH", MeasurementType.Ratio, PropertyCategory.NVH)]
        public double MinimumApproxTransverseAndAxialContactRatio
        {
            get
            {
                // The smaller of the two approximations; in the base class both are 0.0.
                return Math.Min(MinimumApproxAxialContactRatio, MinimumApproxTransverseContactRatio);
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                IEnumerable<Expression<GXL>> properties = base.invalidReportableProperties;
                // Each of the three contact ratio properties is passed to VUV.AT together with the
                // condition !Set.SBRT(), in transverse, combined, axial order.
                properties = VUV.AT(properties, !Set.SBRT(), () => MinimumApproxTransverseContactRatio);
                properties = VUV.AT(properties, !Set.SBRT(), () => MinimumApproxTransverseAndAxialContactRatio);
                properties = VUV.AT(properties, !Set.SBRT(), () => MinimumApproxAxialContactRatio);
                return properties;
            }
        }
    } // class CCU
}
