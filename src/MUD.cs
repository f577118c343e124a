/*
 * KUD subclass in which RT wraps the given TMD in a new WJD, and QT, with NT.VT true until it
 * ends, fills the same inherited values as EUD's QT from AYCT's array, zeroing VD, QG and BD and
 * setting CD to VT less QD.KEL.
 */
#region Using Directives

using CALLEMEX.Utility.Translation;

#endregion

namespace CALLEMEX
{
    public sealed class MUD : KUD
    {
        #region Constructors

        public MUD(YOU P, HNU TT) : base(P, TT) { }

        #endregion

        #region Method Overrides

        public override LJD RT(TMD P)
        {
            return new WJD(P);
        }

        public override void QT()
        {
            NT.VT = true;

            double[] global54 = ((SOU)QD.CQCT).AYCT(RD.OXV);
            VD = 0;
            QG = 0;
            VT = global54[127];
            JG = global54[129];
            OT = global54[136];
            FD = QD.CRCT;
            OD = global54[123];
            BD = 0;
            CD = (VT - QD.KEL);

            NT.VT = false;
        }

        #endregion
    }
}
