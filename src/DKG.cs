/*
 * Abstract analysis layer over GKG that narrows the inherited QTGT to RKG and resolves MKG and WDU
 * companions through PCW lookups on it. It also exposes a settable RJC string and three boolean
 * status flags. The flags are kept in the base Cache, cast to MGV<string, object>, under the
 * string keys AnalysisFailed, ResultsReady and ValidResultsReady.
 */
using System.ComponentModel;
using System.Xml;


namespace CALLEMEX
{
	#region Class - DKG

	[Description("Gear Mesh Implementation Analysis")]
	public abstract class DKG : GKG
	{
		#region Instance Variables

		private string textValue;

		#endregion Instance Variables

		#region Constructors

		protected DKG (CCU P, RKG TT) : base (P, TT)
			{
			}

		protected DKG (XmlElement P, CCU TT, RKG GT) : base (P, TT, GT)
			{
			}

		#endregion Constructors

		#region Properties

		public MKG UDGT => (MKG) QTGT.VHV.PCW (MFW);
		/// <summary>
		/// Hides the base QTGT with the same object cast to RKG, so the cast throws if the base
		/// holds some other type.
		/// </summary>
		public new RKG QTGT => (RKG) base.QTGT;

		/// <summary>
		/// Passes this instance, typed as ORG, to PCW on QTGT.DDGT and casts the result to WDU.
		/// </summary>
		public WDU DDGT => (WDU) QTGT.DDGT.PCW ((ORG) this);

		public string RJC
			{
				get { return textValue; }
				set { textValue = value; }
			}

		public bool MDGT
			{
				get { return ((MGV<string, object>) base.Cache).PT("AnalysisFailed"); }
				set 
					{
						// True stores the key with the value true, while false removes the key
						// instead of storing false, so a cleared flag leaves no Cache entry.
						if (value)
							((MGV<string, object>) base.Cache).set_CT("AnalysisFailed",true);
						else
							((MGV<string, object>) base.Cache).AT("AnalysisFailed");
					}
			}

		public bool EDGT
			{
				get { return ((MGV<string, object>) base.Cache).PT("ResultsReady"); }
				set 
					{
						// Same store-or-remove pattern as MDGT, under the ResultsReady key.
						if (value)
							((MGV<string, object>) base.Cache).set_CT("ResultsReady",true);
						else
							((MGV<string, object>) base.Cache).AT("ResultsReady");
					}
			}

		public bool JDGT
			{
				get { return ((MGV<string, object>) base.Cache).PT("ValidResultsReady"); }
				set 
					{
						// Same store-or-remove pattern, under the ValidResultsReady key.
						if (value)
							((MGV<string, object>) base.Cache).set_CT("ValidResultsReady",true);
						else
							((MGV<string, object>) base.Cache).AT("ValidResultsReady");
					}
			}

		#endregion Properties
	}

	#endregion Class - DKG
}
