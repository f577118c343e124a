/*
 * Models a gear set as a finite-element model. It works through per-gear models (PQU) and per-mesh
 * models (RQU), which it casts from the base class's collections, and it holds settings such as
 * element order and the number of coupled teeth. Stiffnesses and stress influence coefficients are
 * produced by each gear model, driven through OHV.Default.ET over the gears or flanks. The
 * clearing methods discard those results from the gears and meshes. NSV picks one of two design
 * databases through MFW, advanced LTCA or TIFF, and ITV and VTV look the model up there. Copies
 * are made by writing the model to an XmlDocument and building a new instance from it.
 */
namespace CALLEMEX
{

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;

    using System.Xml;

    using CALLEMEX.Gears;
    using CALLEMEX.Gears.FEModel;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.NodalAnalysis;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Translation;

    [Description( "Gear Set FE Model" )]
    [WriteStateLoad( Exclude = true )]
    [ReadStateLoad( typeof( XmlElement ), typeof( DCU ), Exclude = true )]
    public abstract class WQU : CKG, LTW, IResettable, ICopyPasteable<YGW>, IReportable, IDisposable
    {
        private bool isActive;
        [Serialisation.Transient]
        private FEToolSettings toolSettings;
        [StateField( "ElementOrder" )]
        private ElementOrder elementOrder;
        private bool isSelected;

        public abstract IEnumerable<UVL> TSV { get; }
        public abstract IEnumerable<UVL> GSV { get; }
        public abstract List<CKG> KSV { get; }

        [StateField("NumberOfCoupledTeethEitherSide")]
        protected int OUM = -1;
        [StateField( "Comment" )]
        private string comment = "";

        protected WQU( XmlElement element, DCU design ) : base( element, design )
        {
        }

        protected WQU( DCU design ) : base( design, false )
        {
        }

        protected WQU( DCU design, ElementOrder elementOrder ) : this( design )
        {
            this.elementOrder = elementOrder;
        }

        /// <summary>
        /// The {0} placeholder is filled with the gear's Name by CheckGearsHaveStiffness.
        /// </summary>
        [ParameterDescription( "gear name" )]
        private static readonly TranslatableString1Parameter noFlankStiffnessModel = (TranslatableString1Parameter)"{0} does not have a calculated flank stiffness model, which is required when using Advanced LTCA";
        public static readonly TranslatableString0Parameters EarlierVersionMessage = (TranslatableString0Parameters)"FE Model created with an earlier version of MASTA";

        /// <summary>
        /// Reads the "Gears" child element. For each gear element it finds the matching gear model
        /// by its "GearID" attribute through RGGT, and that gear model then reads its own data from
        /// the element.
        /// </summary>
        public void ReadData( XmlElement input )
        {
            XmlElement gears = input[ "Gears" ];
            foreach (XmlElement gear in gears.Cast<XmlElement>())
            {
                PQU obj = (PQU)RGGT( HRV.ReadAttribute<int>( gear, "GearID" ), -1 );
                obj.ReadData(gear);
            }
        }

        public virtual bool USV { get { return false; } set { ;} }

        /// <summary>
        /// Returns the earlier-version message when LBO.JT reports true for the owning document's
        /// FG and the current FE model version, otherwise an empty string.
        /// </summary>
        public virtual string MSV( XmlElement element )
        {
            QTV thisdoc = HRV.HG( element.OwnerDocument );
            if ( LBO.JT( thisdoc.FG, ZGV.FEModelVersion ) )
            {
                return EarlierVersionMessage.ToString() ;
            }
            else
                return "";
        }

        [NamedObjectList( "Mesh FE Models" )]
        public IReadOnlyList<RQU> MeshInSetFEModels
        {
            get { return this.JTGT; }
        }
        /// <summary>
        /// ToList builds a new list on every read, so adding to or removing from the returned list
        /// does not change the model's meshes.
        /// </summary>
        public List<RQU> JTGT => Meshes.Cast<RQU>().ToList();

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        public List<RQU> MeshFEModelsSorted => CollectionUtility.Sorted( JTGT, ( first, second ) => first.Name.CompareTo( second.Name ) );
        #region Corrected coupling
        [SFL( "Number of Coupled Teeth Either Side", MeasurementType.Number ) ]
        public virtual int JSV
        {
            // Normalises an unset -1 to 0 in the field itself, without raising OnChanged. Later
            // reads return the stored value.
            get
            {
                if ( OUM == -1 )
                {
                    OUM = 0;
                }

                return OUM;
            }
            set
            {
                // OnChanged is raised only when the count really changes.
                if ( OUM != value )
                {
                    OUM = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Sets the field without calling OnChanged and skips the -1 to 0 normalisation, so
        /// passing -1 here leaves the value unset.
        /// </summary>
        public void HIRT( int value )
        {
            OUM = value;
        }

        #endregion Corrected coupling
        #region ElementOrder

        [PropertySheetField( "Element Order", MeasurementType.Number )]
        public virtual ElementOrder QSV
        {
            // Outside advanced LTCA the getter always answers Linear, but the stored order is kept
            // and returned again once the usage is LTCA.
            get
            {
                if (NSV != FEModelUsage.AdvancedLtca)
                {

                    return ElementOrder.Linear;
                }
                return this.elementOrder;
            }
            // Unlike JSV, this setter raises OnChanged even when the value is unchanged.
            set
            {
                this.elementOrder = value;
                OnChanged();
            }
        }

        #endregion ElementOrder

        /// <summary>
        /// Adds QSV to the base class's invalid properties outside LTCA, because there its reported
        /// value is forced to Linear.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach ( Expression<GXL> property in base.invalidReportableProperties )
                {
                    yield return property;
                }
                if (NSV != FEModelUsage.AdvancedLtca)
                {
                    yield return () => QSV;
                       
                }
            }
        }

        #region generate fe

        public void ClearMeshStiffnesses()
        {
            foreach ( RQU m in JTGT )
            {
                m.ClearStiffnesses();
            }  
        }

        /// <summary>
        /// When disposing, it clears mesh and gear stiffnesses and both flanks' coefficients, then
        /// removes itself by Key from the database returned with create-on-demand false. If no such
        /// database exists yet, nothing is removed.
        /// </summary>
        protected override void UTV( bool disposing )
        {
            if ( disposing )
            {
                ClearMeshStiffnesses();
                ClearStiffnesses();
                ClearStressInfluenceCoefficients( GearFlanks.FlankA );
                ClearStressInfluenceCoefficients( GearFlanks.FlankB );
                GearSetFEModelDatabase database = MFW.getFeModelDataBaseCreateOnDemand( false );
                database?.Remove( Key );
            }
            base.UTV( disposing );
        }

        public FEToolSettings ToolSettings
        {
            get
            {
                // Created on demand with the default FeAnalysisTool value.
                if ( this.toolSettings == null )
                {
                    this.toolSettings = new FEToolSettings( default( FeAnalysisTool ) );
                }
                return this.toolSettings;
            }
            set
            {
                this.toolSettings = value;
            }
        }

        public override IEnumerable<CKG> ITV
        {
            get
            {
                // Passing false looks up the database without creating it, so a design with no
                // database of this usage gives an empty sequence.
                GearSetFEModelDatabase database = NSV == FEModelUsage.AdvancedLtca ? MFW.getFeModelDataBaseCreateOnDemand( false ) : MFW.getTiffFeModelDataBaseCreateOnDemand( false );
                if ( database == null )
                {
                    return Enumerable.Empty<CKG>();
                }
                IEnumerable<CKG> items = database;
                return items;
            }
        }

        protected sealed override RKG PTV( LDU definition, GearSetModes modes )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        protected sealed override KKG NTV( string name )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        public bool DIRT
        {
            get { return this.isActive; }
            set
            {
                if ( this.isActive != value )
                {
                    this.isActive = value;
                }
            }
        }

        /// <summary>
        /// Clears the stiffnesses and stress influence coefficients of the gears and what the mesh
        /// models have calculated.
        /// </summary>
        public void ClearAllResults()
        {
            // Clears the gear results first, then lets each mesh discard its results through LTV.
            ClearStiffnesses();
            ClearStressInfluenceCoefficients( GearFlanks.FlankA );
            ClearStressInfluenceCoefficients( GearFlanks.FlankB );
            LTV();
        }

        public void ClearStiffnesses()
        {
            foreach ( PQU gear in Gears )
            {
                gear.ClearStiffnesses();
            }
        }

        public void ClearStressInfluenceCoefficients( GearFlanks flank )
        {
            foreach ( PQU gear in Gears )
            {
                gear.ClearStressInfluenceCoefficients( flank );
            }
        }

        [PropertySheetField( "Generate Stiffness From FE", HideName = true )]
        [Browsable(false)]
        public TaskRequest GenerateStiffnessTask => new TaskRequest("", RunGenerateStiffnesses){ TaskCentric=true, ProgressReportTitle= "Calculating Gear Stiffness" };

        [WUL(ApiName ="CalculateStiffnessFromFE")]
        public void GenerateStiffnesses() { GenerateStiffnesses( TaskProgress.NullTaskProgress ); }

        [WUL(ApiName ="CalculateStiffnessFromFE")]
        public void GenerateStiffnesses( TaskProgress progress )
        {
            // Each gear model generates its own stiffness. When progress is aborting, the loop
            // state is asked to break. The last argument is Environment.Is64BitProcess.
            OHV.Default.ET(Gears,
                (m, state) =>
                                                   {
                                                       if(progress.IsAborting)
                                                           state.Break();
                                                       m.GenerateStiffnesses(progress);
                                                       
                                                   }, Environment.Is64BitProcess);
        }
        /// <summary>
        /// The base class generates coefficients for FlankA only. A subclass overrides this list to
        /// add flanks.
        /// </summary>
        protected virtual List<GearFlanks> StressFlanks => new List<GearFlanks>{GearFlanks.FlankA};

        [PropertySheetField( "Generate Stress Influence Coefficients From FE", HideName = true )]
        [Browsable(false)]
        public TaskRequest GenerateInfluenceCoefficientsTask => new TaskRequest( "", RunGenerateInfluenceCoefficients ){ TaskCentric = true, ProgressReportTitle = "Calculating Stress Influence Coefficients" };

        /// <summary>
        /// Runs over every flank in StressFlanks, and for each flank over every gear, through the
        /// overload below.
        /// </summary>
        public void GenerateInfluenceCoefficients(TaskProgress progress )
        {
            OHV.Default.ET(this.StressFlanks,
                (f, state) =>
                    {
                        if ( progress.IsAborting )
                            state.Break();
                        GenerateInfluenceCoefficients(f, progress);
                    }, true);
            
        }

        public void GenerateInfluenceCoefficients( GearFlanks flank, TaskProgress progress )
        {
            OHV.Default.ET(Gears,
                m => m.GenerateInfluenceCoefficients( flank, progress ), true);

        }

        public void RemoveStiffnessFromFE()
        {
            ClearAllResults();
        }

        #endregion generate fe

        #region member data consumed by other objects

        [NamedObjectList( "Gear FE Models" )]
        public IReadOnlyList<PQU> GearFEModels
        {
            get { return Gears; }
        }

        public new List<PQU> Gears => base.Gears.Cast<PQU>().ToList();

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        public List<PQU> GearsSorted => CollectionUtility.Sorted( Gears, ( first, second ) => first.Name.CompareTo( second.Name ) );

        /// <summary>
        /// Builds a throwaway MessageList. The result is true only when CheckGearsHaveStiffness
        /// adds no message, that is when every gear has a FlankStiffness.
        /// </summary>
        public bool AllGearsHaveStiffness
        {
            get
            {
                MessageList messages = new MessageList();
                CheckGearsHaveStiffness( messages );
                return !messages.HasMessages;
            }
        }

        /// <summary>
        /// Makes a two-step sub-task per gear: stiffness, then coefficients for the Worst flank.
        /// Aborting is checked before each step, and returning leaves any later gears untouched
        /// while earlier gears keep their results.
        /// </summary>
        public void GenerateFEData( TaskProgress progress )
        {
            try
            {
                foreach ( PQU gear in Gears )
                {
                    using ( TaskProgress task = progress.CreateNewTask( "Generating FE Data for " + gear.MFW.Name, 2, true, false, false ) )
                    {
                        if ( task.IsAborting )
                        {
                            return;
                        }
                        gear.GenerateStiffnesses( task );
                        if ( task.IsAborting )
                        {
                            return;
                        }
                        gear.GenerateInfluenceCoefficients( GearFlanks.Worst, task );
                    }
                }
            }
            catch ( GearAnalysisException )
            {
                throw;
            }
        }

        /// <summary>
        /// Adds one message per gear with no FlankStiffness to the caller's list, which is never
        /// cleared here, so messages build up on top of what the list already holds.
        /// </summary>
        public void CheckGearsHaveStiffness( MessageList message )
        {
            foreach (PQU m in Gears)
            {
                if ( m.FlankStiffness == null )
                {
                    TranslatedMessages.Add( message, noFlankStiffnessModel, m.Name );
                }
            }
        }

        [PropertySheetField( "Comment" )]
        [XmlHandle]
        public string Comment { get => comment; set => comment = value; }
        public bool IsSelected { get => isSelected; set => isSelected = value; }

        #endregion member data consumed by other objects

        void IResettable.Reset()
        {
            ClearAllResults();
        }

        /// <summary>
        /// Key wraps Name, so setting Key renames the model.
        /// </summary>
        public YGW Key
        {
            get { return new YGW( Name ); }
            set { Name = value.Name; }
        }

        /// <summary>
        /// Anything that is not a WQU is never identical. Otherwise AGV.QT compares the two models
        /// with the two tolerance arguments.
        /// </summary>
        public bool IsIdentical( ICopyPasteable<YGW> other )
        {
            WQU model = other as WQU;
            return model != null && AGV.QT( this, model, new StringBuilder(), 1e-08, 1e-07 );
        }

        /// <summary>
        /// The source is written into a pooled XmlDocument and this model loads itself from the
        /// element named by SHV. Non-WQU or identical sources are skipped, so OnChanged fires only
        /// on a real change.
        /// </summary>
        public void Paste( ICopyPasteable<YGW> source )
        {
            WQU model = source as WQU;
            if ( model != null && !IsIdentical( source ) )
            {
                using ( RQV pooled = new RQV() )
                {
                    XmlDocument document = pooled.UD;
                    model.ZHV( document );
                    KUL.JT( this, document[ SHV ], null );
                }
                OnChanged();
            }
        }

        /// <summary>
        /// Writes this model under a "Clone" element, then builds the same runtime type through its
        /// (XmlElement, DCU) constructor, using this model's design.
        /// </summary>
        ICopyPasteable<YGW> ICopyPasteable<YGW>.Copy()
        {
            using ( RQV pooled = new RQV() )
            {
                XmlDocument document = pooled.UD;
                KUL.MT( this, document, "Clone", null, false, false );
                ICopyPasteable<YGW> copy = ReadStateLoad.CreateInstance<ICopyPasteable<YGW>>( GetType(), new object[] { document[ "Clone" ], MFW } );
                return copy;
            }
        }

        public bool SupportsHistory
        {
            get { return false; }
        }

        /// <summary>
        /// Called by the database before it adds a model. This base version throws for every usage
        /// other than advanced LTCA, so a model type used for TIFF must override it.
        /// </summary>
        public virtual void PSV( FEModelUsage usage )
        {
            if ( usage != FEModelUsage.AdvancedLtca )
            {
                throw new NotSupportedException( "Gear set only supports LTCA for FE models" );
            }
        }

        public virtual FEModelUsage NSV
        {
            get { return FEModelUsage.AdvancedLtca; }
        }

        /// <summary>A copy of the model for the same design, made through its saved form.</summary>
        public override CKG OTV()
        {
            // The document element is read back by the design's BSV. PSV then applies this model's
            // usage to the copy, which keeps the same name.
            var document = new XmlDocument();
            ZHV( document );
            WQU copy = MFW.BSV( document.DocumentElement );
            copy.PSV( NSV );
            return copy;
        }

        /// <summary>A copy of the model under a name of its own, added to the model's database.</summary>
        public override CKG VTV()
        {
            var copy = (WQU)OTV();
            // LJV.CU derives the new name from the copy's name and the items already in ITV, using
            // a space as separator. The copy is then added to the database of the matching usage,
            // created if needed.
            copy.Name = LJV.CU( copy.Name, ITV, ' ', StringComparison.CurrentCulture );
            ( NSV == FEModelUsage.AdvancedLtca ? MFW.getFeModelDataBaseCreateOnDemand( true ) : MFW.getTiffFeModelDataBaseCreateOnDemand( true ) ).FGO( copy );
            return copy;
        }

        // The options the decks of the model are written with.
        public HIN GIRT { get; } = new HIN();

        /// <summary>
        /// Discards what the mesh models have calculated, after a change that makes it stale.
        /// </summary>
        public new virtual void LTV()
        {
            // Each mesh model's IOO is called in turn.
            foreach ( RQU mesh in JTGT ) mesh.IOO();
        }

        /// <summary>
        /// Passed to the TaskRequest in GenerateStiffnessTask, which supplies the progress.
        /// </summary>
        private void RunGenerateStiffnesses( TaskProgress progress )
        {
            this.GenerateStiffnesses( progress );
        }

        /// <summary>
        /// Passed to the TaskRequest in GenerateInfluenceCoefficientsTask.
        /// </summary>
        private void RunGenerateInfluenceCoefficients( TaskProgress progress )
        {
            GenerateInfluenceCoefficients( progress );
        }
    }
}
