/*
 * Builds a cutter setup from a JKD design: one of two cutter collections is taken from the design,
 * the initial name comes from that collection, and the clearance constraints are derived from
 * loaded creation settings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX {
    [Description( "Suitable Cutter Setup" )]
    public sealed class DQD : CALLEMEXNameableObject {
        #region Fields

        private readonly JRD cutterCollection;
        private string name;
        private readonly RWD creationSettings;
        private readonly EZD operationConstraints;

        #endregion

        #region Constructors

        public DQD( JKD design, bool useAlternateCutters ) {
            cutterCollection = useAlternateCutters ? ERD.TT( design.PEET ) : ERD.GT( design.LYHT );
            // Runs after cutterCollection is assigned because the Name setter reads that
            // collection's existing item names.
            Name = cutterCollection.NewItemName;
            creationSettings = KUL.DT<RWD>(LDM.LYY.BLXT);
            // Reads creationSettings, so it must follow the previous line; the same
            // useAlternateCutters flag that chose the collection is passed on.
            operationConstraints = creationSettings.OKJT( useAlternateCutters );
        }

        #endregion

        #region Public properties

        [SFL( "Name" )]
        public override sealed string Name {
            get { return name; }
            // Every assignment, the constructor's included, goes through LJV.CU together with all
            // current item names in the collection.
            set { name = LJV.CU( value, cutterCollection.XCV.Select( item => item.Name ), ' ', StringComparison.CurrentCulture ); }
        }

        [ExpandableProperty( "Rough Cutter Creation Settings" )]
        public RWD CutterCreationSettings {
            get {
                return creationSettings;
            }
        }

        [ExpandableProperty( "Tool Clearances" )]
        public EZD ManufacturingOperationConstraints {
            get {
                return operationConstraints;
            }
        }

        #endregion
    }
}
