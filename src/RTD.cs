using System.ComponentModel;
using System.Xml;

namespace CALLEMEX {
	/// <summary>
	/// Contains the micro geometry of a conical gear wheel.
	/// </summary>
	[Description("Conical Gear Micro Geometry Config")]
	public class RTD : QTD {
		#region Constructors
		/// <summary>
		/// Creates an instance of <see cref="RTD"/>.
		/// </summary>
		/// <param name="design">The design of the conical gear.</param>
		/// <param name="config">The configuration that this contains the adjusted micro geometry of.</param>
		public RTD(RNU design, VTD config) : base(design, config) {
		}
		/// <summary>
		/// Creates an instance of <see cref="RTD"/> from an <see cref="XmlElement"/>.
		/// </summary>
		/// <param name="element">An <see cref="XmlElement"/> to construct the <see cref="RTD"/> from.</param>
		/// <param name="design">The design of the conical gear.</param>
		/// <param name="config">The configuration that this contains the adjusted micro geometry of.</param>
		public RTD(XmlElement element, RNU design, VTD config) : base(design, config) {
			// Base constructor has already linked the design and config, so the XML contents are
			// read in only after that.
			WHV(element);
		}
		#endregion
		/// <summary>
		/// Gets the manufactured geometry, cached after the first use.
		/// </summary>
		public override IPU VFV {
			get {
				string key = "ManufacturedGeometry";
				IPU geometry;
				// The manufactured geometry is built only on the first read and stored under this
				// key. Later reads get the same stored object until that cache entry is cleared.
				if (!Cache.FT<IPU>(key, out geometry)) {
					Cache[key] = geometry = MFW.VFV.AFL();
				}
				return geometry;
			}
		}
	}
}
