/*
 * Defines two gear set load distribution analyses. AGU builds an EMD contact point set from its
 * set and pair, creates QGU zones and MGU analyses through its HTV factories, and after base
 * processing runs RLQT on every zone unless the status EHGT flag is set; IOO then fills the
 * contact point set with IGGT. FaceGearSetLoad_mTE is built from a ZAU design and a cylindrical
 * set, and Create carries the first mesh's settings over to the face mesh.
 */
using System;

using System.ComponentModel;

using System.Linq;

using System.Xml;



namespace CALLEMEX



{

    [Description( "Conical Gear Set Load Distribution Analysis" )]

    public sealed class AGU : ITU

    {
        private readonly EMD m_etc;


        public AGU( OTD set, UUU pair )
            : base( (CKG)set, (LDU)pair, false )
        {

            this.m_etc = new EMD( set, pair );

        }



        public new LNU MFW => (LNU)base.MFW;



        public new UUU DDGT => (UUU)base.DDGT;



        public OTD GearSetDesign

        {

            get
            {

                return ( (OTD)( this.VHV ) );

            }

        }



        public EMD ContactPointSet => this.m_etc;



        protected override void XTV()
        {

            base.XTV();



            // Zones are updated only while EHGT is false; every mesh must be a QGU or Cast throws.
            if ( !base.Status.EHGT )
            {

                foreach ( var zone in Meshes.Cast<QGU>() )

                {

                    zone.RLQT();

                }

            }



        }



        public override void IOO()
        {

            base.IOO();



            // IGGT runs only after base.IOO has finished.
            this.ContactPointSet.IGGT();

        }



        public override NRG HTV( JCU t )

        {

            return ( new MGU( (RNU)t, this ) );

        }



        public override ORG HTV( CCU p )

        {

            return ( new QGU( (WIU)p, this ) );

        }


        // The analyses hold no state of their own to read back: they are made again from the design.

        protected override NRG TTV( XmlElement element, JCU t ) => HTV( t );

        protected override ORG GTV( XmlElement element, CCU p ) => HTV( p );



        protected override HEU ATV()
        {
            // No HEU object is made for this analysis; callers get null.
            return null;
        }



    }



    [Description( "Face Gear Set Load Distribution Analysis" )]

    public sealed class FaceGearSetLoad_mTE : NDU

    {

        private readonly ZAU m_pair;





        public FaceGearSetLoad_mTE( ZAU set, VQM pair, HUU inp, bool test_mode = false )
            : base( pair, inp, test_mode )
        {
            this.m_pair = set;
        }



        /// <summary>
        /// Built this way, m_pair is never assigned, so PairDesign returns null.
        /// </summary>
        public FaceGearSetLoad_mTE( XmlElement Element, DCU setNode )
            : base( Element, setNode )


        {

        }



        /// <summary>
        /// Takes the first mesh of cylindricalSet and the first mesh of the HUU that GHL returns
        /// for the design's MFW. It copies UGRT, VTRT, the ITGT value of RGRT, VHMT and UCUT onto
        /// the face mesh, and sets ZGRT from WSL.DT&lt;CSG&gt; with a null type.
        /// </summary>
        public static FaceGearSetLoad_mTE Create( ZAU set, PUU cylindricalSet, bool test = false )

        {

            var mesh = (IUU)cylindricalSet.Meshes[0];



            var design = set.PWKT;

            var setDesign = (HUU)design.MFW.GHL();



            var faceMesh = (SDU)setDesign.Meshes[0];



            faceMesh.ATRT( mesh.UGRT, mesh.VTRT, mesh.RGRT( mesh.ITGT ) );

            faceMesh.ZGRT = WSL.DT<CSG>( (Type)null );

            faceMesh.VHMT = mesh.VHMT;

            faceMesh.UCUT = mesh.UCUT;



            return ( new FaceGearSetLoad_mTE( set, design, setDesign, false ) );

        }





        public ZAU PairDesign => this.m_pair;



    }

}
