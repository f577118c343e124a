using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// A rating report for a CylindricalGearMeshLoadAndConditionsReport.
    /// </summary>
    [Description("Cylindrical Mesh Duty Cycle Rating")]
    public sealed class NLG : EXG
    {
        #region  Constructors

        /// <summary>
        /// Constructs a mesh duty cycle rating using an existing load case report.
        /// </summary>
        /// <param name="P">The cylindrical gear mesh load and conditions report for this rating.</param>
        public NLG(QYU P, LLG TT) : base(P,TT) { }
        /// <summary>
        /// Creates a cylindrical gear mesh rating from loading it
        /// from an Xml data file.
        /// </summary>
        /// <param name="P">The Xml element containing the cylindrical gear mesh data to be loaded.</param>
        public NLG(XmlElement P, QYU TT, LLG GT) : base(P,TT,GT) { } 
        #endregion
        
        #region Min Support 
        [Description("The minimum of micropitting safety factors for all meshes")]
        [SFL("Micropitting Safety Factor", "S<sub>λ</sub>",MeasurementType.VolumeDisplacement,
            new UVL[] { UVL.Properties_MinSafetyFactors }, StringToDisplayIfNaN = "Not Rateable")]
        public double TQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                // NaN here is shown as "Not Rateable". Only the first rating's method is checked,
                // and it decides for every load case. No ratings, or the 1978 Lehr curves method,
                // means no micropitting value.
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return double.NaN; }
                // Enumerable.Min over doubles returns NaN if any load case gives NaN, so one
                // unrateable case makes the whole duty cycle NaN.
                return ZFGT.Min(P => P.LQUT.YUMT);
            }
        }

        [SFL("Load Case with Lowest Micropitting Safety Factor", PropertyRestrictions.ReadOnly, UVL.Properties_MinSafetyFactors)]
        [Browsable(false)]
        public ROV GQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return null; }
                // A negative index means no load case was picked, and the name is then null rather
                // than an indexing error.
                KWP.WT(ZFGT, P => P.LQUT.YUMT, out int index);
                if (index < 0) { return null; }
                // ZFGT builds a new list on each access, so this index matches only while the base
                // collection keeps its order between the two calls.
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        [Description("The minimum of scuffing safety factors (flash temperature method) for all meshes")]
        [SFL("Scuffing Safety Factor - Flash Temperature Method", "S<sub>B</sub>", MeasurementType.VolumeDisplacement,
            new UVL[] { UVL.Ratings_IntegralTemperature }, StringToDisplayIfNaN = "Not Rateable")]
        public double DOGT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                // This uses the same first-rating guard as the micropitting factor, so the 1978
                // Lehr curves method also gives NaN for the flash temperature scuffing factor.
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return double.NaN; }
                return ZFGT.Min(P => P.LQUT.DOGT);
            }
        }

        [SFL("Load Case with Lowest Scuffing Safety Factor - Flash Temperature Method", PropertyRestrictions.ReadOnly, UVL.Ratings_IntegralTemperature)]
        [Browsable(false)]
        public ROV DQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                // A null name here goes with the NaN factor above, so the name and the value are
                // both missing in the same cases.
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return null; }
                KWP.WT(ZFGT, P => P.LQUT.DOGT, out int index);
                if (index < 0) { return null; }
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        [Description("The minimum of scuffing safety factors (integral temperature method) for all meshes")]
        [SFL("Scuffing Safety Factor - Integral Temperature Method", "S<sub>intS</sub>", MeasurementType.VolumeDisplacement,
            new UVL[] {UVL.Ratings_IntegralTemperature}, StringToDisplayIfNaN = "Not Rateable")]
        public double UQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                // The integral temperature factor takes the lowest value over all load cases,
                // because the weakest case governs the duty cycle.
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return double.NaN; }
                return ZFGT.Min(P => P.LQUT.UQUT);
            }
        }

        [SFL("Load Case with Lowest Scuffing Safety Factor - Integral Temperature Method", PropertyRestrictions.ReadOnly,UVL.Ratings_IntegralTemperature)]
        [Browsable(false)]
        public ROV MQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return null; }
                KWP.WT(ZFGT, P => P.LQUT.UQUT, out int index);
                if (index < 0) { return null; }
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        [Description("The minimum of scuffing load safety factors (integral temperature method) for all meshes")]
        [SFL("Scuffing Load Safety Factor - Integral Temperature Method", "S<sub>SI</sub>", MeasurementType.VolumeDisplacement,
            new UVL[] {UVL.Ratings_IntegralTemperature}, StringToDisplayIfNaN = "Not Rateable")]
        public double EQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                // The scuffing load factor is kept apart from the integral temperature factor
                // above, each with its own minimum and load case.
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return double.NaN; }
                return ZFGT.Min(P =>P.LQUT.EQUT);
            }
        }

        [SFL("Load Case with Lowest Scuffing Load Safety Factor - Integral Temperature Method", PropertyRestrictions.ReadOnly,UVL.Ratings_IntegralTemperature)]
        [Browsable(false)]
        public ROV JQUT
        {
            get
            {
                CXG firstRating = QTGT.RXGT.FirstOrDefault();
                if (firstRating == null || ((YLG)firstRating).XKUT == CylindricalGearRatingMethods._1978LehrCurvesEtc) { return null; }
                // The same selector as the minimum above is passed, so the reported load case is
                // the one that gave that value.
                KWP.WT(ZFGT, P => P.LQUT.EQUT, out int index);
                if (index < 0) { return null; }
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        #endregion
        #region  Public Properties

        /// <summary>
        /// Gets the cylindrical gear duty cycle load  report used to construct this duty cycle rating report.
        /// </summary>
        public QYU MFW => (QYU)base.MFW;
        /// <summary>
        /// Gets the report describing the properties of the mesh that is being rated.
        /// </summary>
        public LLG QTGT => (LLG)base.QTGT;
        /// <summary>
        /// Gets the ratings applied to each of the cylindrical mesh load cases considered.
        /// </summary>
        [NamedObjectList("Cylindrical Mesh Ratings")]
        public IReadOnlyList<VLG> ZFGT => base.ZFGT.Cast<VLG>().ToList();
        /// <summary>
        /// Gets the highest torque load case in the cylindrical mesh rating.
        /// </summary>
        [ExpandableProperty("Highest Torque Load Case")]
        public VLG QQUT => ZFGT.MT(P=>Math.Abs(P.KAGT));

        #endregion
        #region Deformation Support STEP 1/2
        /// <summary>
        /// Gets the permanent deformation safety factor step 1 for the mesh 
        /// (only available when deformation analysis is calculated by MASTA).
        /// Correponds to the Hertz stress shell method.
        /// </summary>
        [SFL("Permanent Deformation Safety Factor Step 1", MeasurementType.VolumeDisplacement)]
        public double RQUT
        {
            get
            {
                // Only the highest-torque load case is used. Positive infinity means no limiting
                // value, so it never wins a minimum.
                if (!QQUT.VQUT) { return double.PositiveInfinity; }
                // The value is read only when the load case's DDGT.AXGT is set. Otherwise it is
                // again positive infinity.
                return QQUT.DDGT.AXGT ? QQUT.OQUT.SCUT : double.PositiveInfinity;
            }
        }
        /// <summary>
        /// Gets the permanent deformation safety factor step 2 for the mesh 
        /// (only available when deformation analysis is calculated by MASTA).
        /// Correponds to the recommended root and flank method.
        /// </summary>
        [SFL("Permanent Deformation Safety Factor Step 2", MeasurementType.VolumeDisplacement)]
        public double KQUT
        {
            get
            {
                // This gives the same fallbacks as step 1, so both steps are missing together for
                // the highest-torque case.
                if (!QQUT.VQUT) { return double.PositiveInfinity; }
                return QQUT.DDGT.AXGT ? QQUT.OQUT.HFUT : double.PositiveInfinity;
            }
        }

        #endregion
        #region Torque Loading Cases
        #region  Max Support 

        #region  Static Radial 

        /// <summary>
        /// Gets the maximum separating load across all the load cases in the duty cycle.
        /// </summary>
        [SFL("Maximum Radial Separating Load", MeasurementType.Force)]
        public double CQUT => ZFGT.Max(P => P.FUV.YLZ); 
        /// <summary>
        /// Gets the name of the load case with the maximum separating load.
        /// </summary>
        [SFL("Maximum Radial Separating Load - Load Case Name", PropertyRestrictions.ReadOnly)]
        [Browsable(false)]
        public ROV FQUT
        {
            get
            {
                // The index from LT is used directly, with no negative check as in the minimum
                // lookups.
                KWP.LT(ZFGT, P => P.FUV.YLZ, out int index);
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        #endregion

        #region  Static Thrust

        /// <summary>
        /// Gets the maximum static thrust load across all the load cases in the duty cycle.
        /// </summary>
        [SFL("Maximum Nominal Axial Force", MeasurementType.Force)]
        public double XQUT => ZFGT.Max(P => P.FUV.XDUT); 
        /// <summary>
        /// Gets the name of the load case with the maximum static thrust load.
        /// </summary>
        [SFL("Maximum Nominal Axial Force - Load Case Name",PropertyRestrictions.ReadOnly)]
        [Browsable(false)]
        public ROV AQUT
        {
            get
            {
                // The axial maximum takes the largest value as signed, so a large negative thrust
                // does not count as the maximum.
                KWP.LT(ZFGT, P => P.FUV.XDUT, out int index);
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        #endregion
        #region  Static Tangential 

        /// <summary>
        /// Gets the maximum static tangential load across all the load cases in the duty cycle.
        /// </summary>
        [SFL("Maximum Nominal Tangential Load", MeasurementType.Force)]
        public double IQUT => ZFGT.Max(P => P.FUV.KDUT);
        /// <summary>
        /// Gets the name of the load case with the maximum static tangential load.
        /// </summary>
        [SFL("Maximum Nominal Tangential Load - Load Case Name",PropertyRestrictions.ReadOnly)]
        [Browsable(false)]
        public ROV PQUT
        {
            get
            {
                // The tangential load case is found with the same selector as IQUT, so the name
                // matches the reported maximum.
                KWP.LT(ZFGT, P => P.FUV.KDUT, out int index);
                return ZFGT[index].QTGT.DDGT.GTO;
            }
        }

        #endregion 
        #endregion
        #endregion
        #region  Interface Implementation: ISerialiseToXmlElement 
        public override void PDV(bool P) {
            // Each load case rating gets the same flag before the base class handles its own
            // state.
            foreach (VLG Pg in ZFGT)
                Pg.PDV(P);
            base.PDV(P);
        }
        #endregion
    }
}
