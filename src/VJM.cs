/*
 * Models a bias modification on a cylindrical gear flank. It is bounded by a lower and an upper
 * face position and a lower and an upper profile position, with a slope change stored at each end.
 * JDTT loads these values from XML. Public properties read and write the limits through REGT's
 * conversions and CGM's alternative measurement forms, which all feed the stored profile limits.
 * The pressure-angle properties convert to and from the stored slope changes using the span
 * between the profile limits. A zero-bias point is stored as a ratio between the profile limits
 * and exposed in diameter form.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Bias Modification")]
    public sealed class VJM : KCG
    {
        public VJM( CCG owner ) : base( owner )
        {
        }

        public VJM( XmlElement element , CCG owner ) : base( element , owner )
        {
        }

        public void JDTT( XElement element , bool reversed )
        {
            // An explicit double cast of an XElement throws when the element is absent or its text
            // does not parse, so all three child elements are required.
            var slopeChangeMinus = ( double )element.Element( "BiasSlopeChangeMinus" );
            var slopeChangePlus = ( double )element.Element( "BiasSlopeChangePlus" );
            var zeroBiasProfileRatio = ( double )element.Element( "ZeroBiasProfileRatio" );

            // The limits start as the full ranges REGT reports: VUGT spans the face and OUGT the
            // profile.
            QUGT = REGT.VUGT.KMGT;
            JUGT = REGT.VUGT.CMGT;
            KUGT = REGT.OUGT.KMGT;
            RUGT = REGT.OUGT.CMGT;
            AUGT   = zeroBiasProfileRatio;
            // When reversed is true, the plus slope change goes to the lower lead limit and the
            // minus one to the upper, which mirrors the bias.
            FUGT = ( reversed ? slopeChangePlus : slopeChangeMinus );
            CUGT = ( reversed ? slopeChangeMinus : slopeChangePlus );
        }

        /// <summary>
        /// The cast throws InvalidCastException if the base owner is not a YJM.
        /// </summary>
        public new YJM REGT => ( YJM )base.REGT;

        private YJM Owner => REGT;

        public double XGAT
        {
            get => REGT.QGV( JUGT );
            set
            {
                // The face position is checked in display units before RGV converts it to the
                // stored value.
                if( !REGT.IZO.VZFT( value ) )
                    throw new ArgumentException( "Evaluation Upper Limit must be between 0 and the face width of the gear (" + ( ( GFV )SCV.SD ).TEQG( REGT.JRV , true ) + ")" );

                JUGT = REGT.RGV( value );
            }
        }

        public double AGAT
        {
            get => REGT.QGV( QUGT );
            set
            {
                if( !REGT.IZO.VZFT( value ) )
                    throw new ArgumentException( "Evaluation Lower Limit must be between 0 and the face width of the gear (" + ( ( GFV )SCV.SD ).TEQG( REGT.JRV , true ) + ")" );

                QUGT = REGT.RGV( value );
            }
        }

        public double IGAT
        {
            get => REGT.HGV( RUGT );
            set
            {
                // OZFT is called only for its check; its result is not used, and the value is
                // stored after TGV converts it.
                REGT.IZO.OZFT( value );

                RUGT = REGT.TGV( value );
            }
        }

        [BPV]
        public double PGAT
        {
            get => REGT.HGV( KUGT );
            set
            {
                REGT.IZO.OZFT( value );

                KUGT = REGT.TGV( value );
                // Of the limit setters, only the lower profile limit calls PGV after storing its
                // value.
                PGV();
            }
        }

        [VKL( 0d , 0.001 )]
        public double NGAT
        {
            // Each of these three properties rewrites IGAT, the upper profile limit, through a
            // pair of CGM conversions that undo each other; the matching property set below does
            // the same for PGAT, the lower one.
            get => CGM.DD( Owner.IZO , IGAT );
            set => IGAT = CGM.ED( Owner.IZO , value );
        }

        public double OGAT
        {
            get => CGM.CD( Owner.IZO , IGAT );
            set => IGAT = CGM.MD( Owner.IZO , value );
        }

        public double VGAT
        {
            get => CGM.RD( Owner.IZO , IGAT );
            set => IGAT = CGM.HD( Owner.IZO , value );
        }

        [VKL( 0d , 0.001 )]
        public double LGAT
        {
            get => CGM.DD( Owner.IZO , PGAT );
            set => PGAT = CGM.ED( Owner.IZO , value );
        }

        public double WGAT
        {
            get => CGM.CD( Owner.IZO , PGAT );
            set => PGAT = CGM.MD( Owner.IZO , value );
        }

        public double YGAT
        {
            get => CGM.RD( Owner.IZO , PGAT );
            set => PGAT = CGM.HD( Owner.IZO , value );
        }

        /// <summary>
        /// This span divides the slope change in the pressure-angle conversion, so the result
        /// depends on the two profile limits differing.
        /// </summary>
        public double BGAT => IGAT - PGAT;

        /// <summary>
        /// The slope change is taken as a fraction of BGAT, then scaled with DVGT's cosine,
        /// converted through MBO and offset by JBO. SlopeChangeFor inverts these steps one by one.
        /// For example, a slope change of 0 gives acos(cos DVGT) = DVGT, so the result is atan(tan
        /// DVGT · cos MBO) − JBO.
        /// </summary>
        private double PressureAngleModificationFor( double slopeChange ) => Math.Atan
        (
            Math.Tan
            (
                Math.Acos
                (
                    ( 1.0 - slopeChange / BGAT ) * Math.Cos
                    (
                        Owner.IZO.DVGT
                    )
                )
            ) * Math.Cos
            (
                Owner.IZO.MBO
            )
        ) - Owner.IZO.JBO;

        private double SlopeChangeFor( double pressureAngleModification )
        {
            var angle = Owner.IZO.JBO + pressureAngleModification;
            var transverseAngle = Math.Atan( Math.Tan( angle ) / Math.Cos( Owner.IZO.MBO ) );
            var slopeChange = ( 1.0 - Math.Cos( transverseAngle ) / Math.Cos( Owner.IZO.DVGT ) ) * BGAT;

            return slopeChange;
        }

        [Description("Pressure Angle Modification At Lead Evaluation Upper Limit")]
        public double HDAT
        {
            get
            {
                var modification = PressureAngleModificationFor( CUGT );

                // A value that XBP.NG flags at tolerance 1E-10 is returned as exactly 0, so
                // round-off from the trigonometric round trip does not appear as a tiny
                // modification.
                return ( XBP.NG( modification , 1E-10 ) ? 0 : modification );
            }
            set
            {
                var slopeChange = SlopeChangeFor( value );
                // Setting the angle stores the slope change that SlopeChangeFor derives from it,
                // snapped to 0 by the same tolerance rule.
                CUGT = ( XBP.NG( slopeChange , 1E-10 ) ? 0 : slopeChange );
            }
        }

        [Description("Pressure Angle Modification At Lead Evaluation Lower Limit")]
        public double TDAT
        {
            get
            {
                // TDAT follows the same path as HDAT, but works on the lower-limit slope change
                // FUGT.
                var modification = PressureAngleModificationFor( FUGT );

                return ( XBP.NG( modification , 1E-10 ) ? 0 : modification );
            }
            set
            {
                var slopeChange = SlopeChangeFor( value );
                FUGT = ( XBP.NG( slopeChange , 1E-10 ) ? 0 : slopeChange );
            }
        }

        public override double ZTV
        {
            get
            {
                // IZO.CBFT is converted to a profile position, and PUGT expresses it as a ratio
                // between the stored lower and upper profile limits. This is the same mapping that
                // the EvaluationPoint setter uses to store AUGT.
                var value = Owner.IZO.CBFT;
                var converted = REGT.TGV( value );
                var result = REGT.PUGT( KUGT , RUGT , converted );
                return result;
            }
        } 

        [System.ComponentModel.Browsable( false )]
        public STM FHAT => STM.RNXT( Owner.IZO , EvaluationPoint , SetEvaluationPoint );

        private double EvaluationPoint
        {
            get
            {
                // IUGT turns the stored ratio AUGT back into a profile position, which is then
                // shown in diameter form.
                var position = REGT.IUGT( KUGT, RUGT, AUGT );
                var converted = REGT.HGV( position );
                return CGM.DD( REGT.IZO , converted );
            }
            set
            {
                var converted = CGM.ED( REGT.IZO , value );

                // The bounds are exclusive, so a point equal to either profile limit throws.
                if( !new DoubleRange( PGAT , IGAT ).ContainsStrictly( converted ) )
                    throw new ArgumentException( "Value must be between the Evaluation Lower Limit " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG( CGM.PD( REGT.IZO , PGAT ) , true ) + ") and the Evaluation Upper Limit " + YDM.LYY.GWXT + " (" + YDM.LYY.MWXT.TEQG( CGM.PD( REGT.IZO , IGAT ) , true ) + ")" );


                var position = REGT.TGV( converted );
                AUGT = REGT.PUGT( KUGT, RUGT, position );
            }
        }

        [WUL( ApiName = "ReliefOf" )]
        public double GDAT( double facePosition , double profilePosition ) => BTV( REGT.RGV( facePosition ) , REGT.TGV( profilePosition ) );

        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach( var result in base.hiddenReportableProperties )
                    yield return result;

                // When REGT.IGV is 0, the face limits and every measurement form of the profile
                // limits are hidden. Otherwise only the raw stored face limits JUGT and QUGT are
                // hidden.
                if( REGT.IGV == 0 )
                {
                    yield return () => XGAT;
                    yield return () => AGAT;

                    foreach( var result in DiameterProperties )
                        yield return result;

                    foreach( var result in RollDistanceProperties )
                        yield return result;

                    foreach( var result in RollAngleProperties )
                        yield return result;

                    foreach( var result in RadiusProperties )
                        yield return result;
                }
                else
                {
                    yield return () => JUGT;
                    yield return () => QUGT;
                }
            }
        }

        private IEnumerable<Expression<GXL>> RollDistanceProperties
        {
            get
            {
                yield return () => PGAT;
                yield return () => IGAT;
            }
        }

        private IEnumerable<Expression<GXL>> RollAngleProperties
        {
            get
            {
                yield return () => YGAT;
                yield return () => VGAT;
            }
        }

        private IEnumerable<Expression<GXL>> DiameterProperties
        {
            get
            {
                yield return () => LGAT;
                yield return () => NGAT;
            }
        }

        private IEnumerable<Expression<GXL>> RadiusProperties
        {
            get
            {
                yield return () => WGAT;
                yield return () => OGAT;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach( var result in base.invalidReportableProperties )
                    yield return result;

                // Each form whose group does not match the current measurement type is reported
                // invalid, so for any of the four listed types three groups are excluded.
                var measurementType = YDM.LYY.EWXT;

                if( measurementType != CylindricalGearProfileMeasurementType.Diameter )
                    foreach( var result in DiameterProperties )
                        yield return result;

                if( measurementType != CylindricalGearProfileMeasurementType.Radius )
                    foreach( var result in RadiusProperties )
                        yield return result;

                if( measurementType != CylindricalGearProfileMeasurementType.RollAngle )
                    foreach( var result in RollAngleProperties )
                        yield return result;

                if( measurementType != CylindricalGearProfileMeasurementType.RollDistance )
                    foreach( var result in RollDistanceProperties )
                        yield return result;
            }
        }

        /// <summary>
        /// Wraps the private property setter as a method so it can be passed to STM.RNXT as a
        /// delegate.
        /// </summary>
        private void SetEvaluationPoint(double value)
        {
            EvaluationPoint = value;
        }
    }
}
