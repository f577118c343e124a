/*
 * Abstract base for scuffing result rows at one point of mesh. It stores the geometry and
 * load-sharing values that both shown subclasses inherit. Flash and contact temperature stay
 * abstract, so each subclass supplies its own storage for them. A row's text comes from its EVG
 * point of mesh, and sorting reaches through the pinion's profile measurement, so QSDT must be set
 * before the text is read and GAGT with its TT before rows are sorted.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Scuffing Results Row")]
    public abstract class FVG : IComparable, OEV
    {
        /// <summary>
        /// Left null by the constructor. KSDT, Name and ToString throw NullReferenceException until
        /// QSDT is assigned.
        /// </summary>
        private EVG pointOfMesh;

        /// <summary>
        /// CompareTo reads through this field. It must be non-null, with TT set, on every row being
        /// sorted.
        /// </summary>
        private XVG pinion;

        private double pinionFlankTransverseRadiusOfCurvature;

        private double wheelFlankTransverseRadiusOfCurvature;

        private double loadSharingFactor;

        private double normalRelativeRadiusOfCurvature;

        private double lineOfActionParameter;

        /// <summary>
        /// Each subclass overrides this with its own backing field and repeats the attribute on its
        /// override.
        /// </summary>
        [SFL("Flash Temperature", "&Theta;<sub>fl</sub>", MeasurementType.Temperature, new UVL[0])]
        public abstract double SEV
        {
            get;
            set;
        }

        [SFL("Contact Temperature", "&Theta;<sub>B</sub>", MeasurementType.Temperature, new UVL[0])]
        public abstract double HJV
        {
            get;
            set;
        }

        /// <summary>
        /// Protected because the class is abstract. Every field starts at its default.
        /// </summary>
        protected FVG()
        {
        }

        public string Name
        {
            get
            {
                return "Point " + this.KSDT;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public EVG QSDT
        {
            get
            {
                return this.pointOfMesh;
            }
            set
            {
                this.pointOfMesh = value;
            }
        }

        [SFL("Index Label", new UVL[0])]
        public string KSDT
        {
            get
            {
                return this.QSDT.ToString();
            }
        }

        [ExpandableProperty("Pinion", new UVL[0])]
        public XVG GAGT
        {
            get
            {
                return this.pinion;
            }
            set
            {
                this.pinion = value;
            }
        }

        [SFL("Pinion Flank Transverse Radius Of Curvature", "&rho;<sub>1</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double RHUT
        {
            get
            {
                return this.pinionFlankTransverseRadiusOfCurvature;
            }
            set
            {
                this.pinionFlankTransverseRadiusOfCurvature = value;
            }
        }

        [SFL("Wheel Flank Transverse Radius Of Curvature", "&rho;<sub>2</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double KHUT
        {
            get
            {
                return this.wheelFlankTransverseRadiusOfCurvature;
            }
            set
            {
                this.wheelFlankTransverseRadiusOfCurvature = value;
            }
        }

        [SFL("Load Sharing Factor", "X<sub>&Gamma;</sub>", MeasurementType.Dimensionless, new UVL[0])]
        public double XSDT
        {
            get
            {
                return this.loadSharingFactor;
            }
            set
            {
                this.loadSharingFactor = value;
            }
        }

        [SFL("Normal Relative Radius Of Curvature", "&rho;<sub>rel</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double LSDT
        {
            get
            {
                return this.normalRelativeRadiusOfCurvature;
            }
            set
            {
                this.normalRelativeRadiusOfCurvature = value;
            }
        }

        /// <summary>
        /// The line-of-action parameter is stored here but plays no part in CompareTo, which uses
        /// the pinion profile's NSDT instead.
        /// </summary>
        [SFL("Line Of Action Parameter", "&Gamma;", MeasurementType.Dimensionless, new UVL[0])]
        public double CHUT
        {
            get
            {
                return this.lineOfActionParameter;
            }
            set
            {
                this.lineOfActionParameter = value;
            }
        }

        /// <summary>
        /// Sorts ascending by GAGT.TT.NSDT. The cast is to FVG, so a KVG row and an RVG row can be
        /// compared with each other. It throws if obj is not an FVG, or if GAGT or TT is null on
        /// either row.
        /// </summary>
        public int CompareTo(object obj)
        {
            FVG other = (FVG)obj;
            return this.GAGT.TT.NSDT.CompareTo(other.GAGT.TT.NSDT);
        }
    }
}
