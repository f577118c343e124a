using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Mesh single flank rating under its short names: the rateable mesh (PKGT), the two gear
    /// flank ratings (ZKGT, SKGT), the standard name (TDV) and the flank rating factory (HDV).
    /// </summary>
    [Description("Mesh Single Flank Rating")]
    public abstract class QFG : MeshSingleFlankRating
    {
        protected QFG(RXG P) : base(P) { }

        protected abstract JFG HDV(QXG P);

        protected sealed override GearSingleFlankRating CreateFlankRating(QXG gear) => HDV(gear);

        public abstract string TDV { get; }

        public sealed override string StandardName => TDV;

        public RXG PKGT { get => Rating; set => Rating = value; }

        public JFG ZKGT { get => (JFG)Drive; set => Drive = value; }

        public JFG SKGT { get => (JFG)Coast; set => Coast = value; }

        // The power transmitted by the mesh (magnitude of the drive gear's power), in W.
        public double BKGT => Power;

        protected List<T> DCGT<T>() where T : GearSingleFlankRating => OrderedFlanks<T>();
    }
}
