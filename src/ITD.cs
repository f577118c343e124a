/*
 * Sealed config built from a VTD that narrows RAMT to PTD. It takes UXV from RAMT's Pinion_Concave
 * and MXV from its Pinion_Convex, and these feed every base grid collection.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility;
    using System.ComponentModel;

    /// <summary>
    /// Conical Mesh Micro Geometry Config
    /// </summary>
    [Description("Conical Mesh Micro Geometry Config")]
    public sealed class ITD : ATD
    {


        #region Constructors



        public ITD(WIU P, VTD TT) : base(P, TT) { }
        public ITD(System.Xml.XmlElement P, WIU TT, VTD GT) : base(P, TT, GT) { }



        #endregion Constructors



        public new PTD RAMT => (PTD)base.RAMT;
        public override FTD UXV => RAMT.Pinion_Concave;
        public override FTD MXV => RAMT.Pinion_Convex;
    }
}
