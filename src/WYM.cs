namespace CALLEMEX
{
    using Prodige.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Something drawn in a 2D drawing: its style, and the rotation about the origin and the
    /// position that place its own geometry in the drawing.
    /// </summary>
    public abstract class WYM
    {
        public BBM EU { get; set; } = new BBM();

        public double Rotation { get; private set; }

        public UZP JU { get; set; } = UZP.KOA;

        // Rotates the drawable by P about the drawing's origin.
        public void MU(double P)
        {
            Rotation += P;
            JU = Rotate(JU, P);
        }

        // A point of the drawable's own geometry placed in the drawing.
        public UZP Place(UZP P) => UZP.FUCT(Rotate(P, Rotation), JU);

        protected static UZP Rotate(UZP P, double angle) =>
            new UZP(P.QOA * Math.Cos(angle) - P.ROA * Math.Sin(angle), P.QOA * Math.Sin(angle) + P.ROA * Math.Cos(angle));

        // Points of the drawable as placed in the drawing, enough to bound it: its position when
        // it has no outline of its own.
        public virtual IEnumerable<UZP> Outline => new[] { JU };

        public virtual Element CU => new Group { Location = new PointF((float)JU.QOA, (float)JU.ROA) };
    }
}
