/*
 * Keeps the gear set FE models of one design in an ItemDatabase. It is fixed at construction as
 * either the advanced LTCA or the TIFF kind, and that flag sets Usage, the names shown and the
 * usage given to new models. Models are built by the design: YSV for a new one and BSV when
 * reading XML. Each model then has PSV called before it is added.
 */
namespace CALLEMEX
{

    using System;
    using System.Xml;

    using CALLEMEX.Gears.FEModel;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Reflection;

    public sealed class GearSetFEModelDatabase : ItemDatabase<WQU>
    {
        private readonly bool tiff;
        private readonly DCU design;

        /// <summary>
        /// The chained constructor sets the design and kind first, so CreateItem sees them while
        /// the XML is loaded.
        /// </summary>
        public GearSetFEModelDatabase( XmlElement element, DCU design, bool ttif, TaskProgress progress ) : this( design, ttif )
        {
            base.LoadFromXml( element, progress );
        }

        public GearSetFEModelDatabase( DCU design, bool ttif )
        {
            tiff = ttif;
            this.design = design;
        }

        /// <summary>
        /// Cloning always throws, so a database of this type cannot be cloned.
        /// </summary>
        [Obsolete( "This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected GearSetFEModelDatabase( GearSetFEModelDatabase other )
        {
            throw new NotSupportedException("A gear set FE model database cannot be copied.");
        }

        private static readonly TypeReference editorReference = new TypeReference( CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.GearSetFEModelEditor" );

        public DCU Design
        {
            get { return this.design; }
        }

        public override WQU NewItem => null;

        public override string DefaultItemName => "None";

        public override string NewItemName => Usage == FEModelUsage.AdvancedLtca ? "New FE Model" : "New FE Model for TIFF";

        public override string Name => Usage == FEModelUsage.AdvancedLtca ? "FE Model Database" : "FE Model Database for TIFF";

        /// <summary>
        /// The model gets this database's usage before it is added, so the non-LTCA check inside
        /// PSV runs first.
        /// </summary>
        public override WQU CreateItem( YGW key )
        {
            WQU res = Design.YSV();
            res.PSV( Usage );
            Add( key, res );
            return res;
        }


        /// <summary>
        /// Always gives the model Tiff2D usage, whatever kind this database is.
        /// </summary>
        public WQU NewTiffGearSet( YGW key )
        {
            WQU res = Design.YSV();
            res.PSV( FEModelUsage.Tiff2D );
            Add( key, res );
            return res;
        }

        public FEModelUsage Usage => IsTiff ? FEModelUsage.Tiff2D : FEModelUsage.AdvancedLtca;

        public bool IsTiff => tiff;

        /// <summary>
        /// An element whose "Type" attribute is "None" yields null. The model is read from a
        /// "FEModel" child if there is one, else from the element itself. Item-level state is then
        /// read from the outer element.
        /// </summary>
        public override WQU CreateItem( XmlElement element, TaskProgress progress )
        {
            string str1;
            if ( HRV.VT<string>( element, "Type", out str1 ) && str1 == "None" )
            {
                return null;
            }

            XmlElement modelElement = element[ "FEModel" ] ?? element;

            WQU set = Design.BSV( modelElement );
            base.ReadItemState( set, element );

            return set;
        }

        public override EditorDescriptor Editor => (EditorDescriptor)editorReference.Resolve();

        public override bool CanMakeNew => false;

        public override bool AllowLink => true;

    }
}
