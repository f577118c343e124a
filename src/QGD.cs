/*
 * QGD is a GGD for a tooth that holds load strip points and a weight for each point. RT builds one
 * LTD for each load strip point, pairing it with the AT entry and the weight at the same index.
 * The resulting array is stored in P under a fixed key, and later reads return the stored array
 * when P.FT finds it. WT and YT expose the same two lists under other names.
 */
using System.Collections.Generic;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
	public sealed class QGD : GGD
	{
		public QGD(WTD tooth)
			: base(tooth)
		{
			// The lists start empty, so RT built from a fresh object holds zero points.
			TT = new List<KNM>();
			GT = new List<KNM>();
			LoadStrip = new List<KNM>();

			LoadStripWeight = new List<double>();
		}

		public override ZDD[] RT
		{
			get
			{
				string key = "LoadStripPoints";
				ZDD[] cachedPoints;
				// Once an array is stored, later changes to LoadStrip are not picked up while P.FT
				// still finds the key.
				if (P.FT<ZDD[]>(key, out cachedPoints))
					return cachedPoints;

				ZDD[] result = new ZDD[LoadStrip.Count];

				// AT and LoadStripWeight must each have at least LoadStrip.Count entries.
				for (int i = 0; i != LoadStrip.Count; ++i)
				{
					KNM loadStripPoint = LoadStrip[i];
					KNM accessorPoint = AT[i];
					double weight = LoadStripWeight[i];

					ZDD point = new LTD(accessorPoint, loadStripPoint, this, weight);
					result[i] = point;
				}
				P[key] = result;
				return result;

			}
		}


		/// <summary>
		/// The pinion points of the load strip (LoadStrip), matched by index with AT.
		/// </summary>
		public List<KNM> WT
		{
			get { return LoadStrip; }
		}

		/// <summary>
		/// The flank separations at the load strip points (LoadStripWeight).
		/// </summary>
		public List<double> YT
		{
			get { return LoadStripWeight; }
		}

		private List<KNM> _LoadStrip;
		public List<KNM> LoadStrip
		{
			get { return _LoadStrip; }
			set { _LoadStrip = value; }
		}


		private List<double> _LoadStripWeight;
		public List<double> LoadStripWeight
		{
			get { return _LoadStripWeight; }
			set { _LoadStripWeight = value; }
		}

	}
}
