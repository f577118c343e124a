/*
 * A named database of JBD tools, built on ZRD<JBD> with fixed default-item, storage and display
 * names. Instance fetches the shared database of this type through XGW.OT.GT.
 */
namespace CALLEMEX
{
	[System.ComponentModel.Description("Cylindrical Worm Grinder Database")]
    public sealed class QBD : ZRD<JBD>
	{
		#region Protected Constructors

        [System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected QBD(QBD P) : base(P) { }

		#endregion Protected Constructors

		#region Public Constructors

        public QBD() : base("New Worm Grinder", "CylindricalWormGrinderDatabase", "Cylindrical Worm Grinder Database") { }
		#endregion Public Constructors

        public static QBD Instance => XGW.OT.GT<QBD>();
    }
}
