using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Class of rating for efficiency and other duty cycle assessment at gear mesh level
    /// </summary>
    [Description("Mesh Duty Cycle Rating")]
    public abstract class EXG : AFG
    {
        /// <summary>
        /// Construct new empty instance for parent rating
        /// </summary>
        /// <param name="P">Parent mast object</param>
        /// <param name="TT">Meshing gears pair rating that this mesh rating belong to</param>
        protected EXG( CCU P, UXG TT ) : base( P, TT )
        {

        }

        /// <summary>
        /// Construct new empty instance for inherited objects
        /// </summary>
        /// <param name="P">Xml element to load from</param>
        /// <param name="TT">Parent mast object</param>
        /// <param name="GT">Mast part that this rating associate with</param>
        protected EXG( XmlElement P, CCU TT, UXG GT ) : base( P, TT, GT )
        {

        }

        /// <summary>
        /// Parent gear pairs rating
        /// </summary>
        public UXG QTGT
        {
            get { return (UXG)base.QTGT; }
        }

        /// <summary>
        /// Total loss energy in kJ
        /// </summary>
        [SFL("Total Energy", MeasurementType.Energy)]
        public double BXGT
        {
            // Sums over every mesh rating, so with no meshes the total is 0.
            get { return ZFGT.Sum( P => P.BXGT ); }
        }

        /// <summary>
        /// Loss energy in kJ
        /// </summary>
        [SFL("Energy Loss", MeasurementType.Energy)]
        public double ZXGT
        {
            // This is 0 when there are no meshes.
            get { return ZFGT.Sum( P => P.ZXGT ); }
        }

        /// <summary>
        /// Gears within the mesh that this rating is for
        /// </summary>
        [NamedObjectList("Gear Duty Cycle Ratings",DoNotInspectDerivedPropertyReturnTypes =true)]
        public IReadOnlyList<GXG> Gears
        {
            get
            {
                // Builds a new list on every access. It throws if any gear rating is not a GXG.
                return NTGT.Cast<GXG>().ToList();
            }
        }


        /// <summary>
        /// Average mesh efficiency
        /// </summary>
        [SFL("Mesh Efficiency", MeasurementType.Efficiency)]
        public override double NDV
        {
            // Mesh efficiency is one minus the ratio of summed loss to summed energy, for example
            // 1 - 6 / 200 = 0.97. If there are no meshes, or the total energy is zero, the result
            // is NaN or infinite.
            get { return 1 - ZXGT / BXGT; }
        }



        /// <summary>
        /// Individual mesh duty cycle rating
        /// </summary>
        public List<JXG> ZFGT
        {
            get { return Cache.LT( "MeshRatings", () => HAGT()); }
        }


        /// <summary>
        /// Get detail gear ratings for a failure mode
        /// </summary>
        /// <returns></returns>
        public List<JXG> SXGT( FailureModes P )
        {
            var DT = this.ZFGT;
            var ET = new List<JXG>();

            foreach( var MT in DT )
            {
                // A mesh is listed once even when both of its gears report the failure mode. If no
                // gear reports it, the list is empty.
                if( MT.ITGT.IHV.Contains( P ) || MT.PTGT.IHV.Contains( P ) )
                    ET.Add( MT );
            }

            return ET;
        }

        /// <summary>
        /// Gets whether this rating has already been performed successfully
        /// </summary>
        public bool AXGT
        {
            // This is false when there are no meshes.
            get { return ZFGT.Any( P => P.DDGT.AXGT ); }
        }

        /// <summary>
        /// Is this rating performed on a gear flank
        /// </summary>
        public override bool IDV( GearFlanks P )
        {
            // This is false when there are no meshes.
            return ZFGT.Any( TT => TT.IDV( P ) );
        }

        /// <summary>
        /// Cycles of a gear over the duty cycle: the sum, over the load case meshes, of the cycles
        /// of that gear's load case rating in each.
        /// </summary>
        public override double EDV( XFG P )
        {
            IEnumerable<YFG> ratings = P is GXG duty ? duty.BFGT : P is YFG single ? new[] { single } : Enumerable.Empty<YFG>();
            return ZFGT.Sum( mesh => mesh.NTGT.Where( ratings.Contains ).Sum( gear => mesh.EDV( gear ) ) );
        }

        /// <summary>
        /// Get individual mesh rating for each mesh
        /// </summary>
        /// <returns></returns>
        private List<JXG> HAGT()
        {
            var P = new List<JXG>();

            // Builds one rating per mesh of the parent pair, in the order of RXGT. The cast throws
            // if PCW returns anything that is not a JXG.
            foreach( var TT in this.QTGT.RXGT )
                P.Add( (JXG)TT.PCW( this ) );

            return P;
        }


    }
}
