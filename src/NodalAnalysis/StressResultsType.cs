/*
 * Kinds of nodal result that can be chosen, from displacement and stiffness to principal, von
 * Mises and single-component stresses. Members are numbered from 0 in declaration order, so
 * inserting one shifts every later value.
 */
namespace CALLEMEX.NodalAnalysis
{
    public enum StressResultsType
    {
        DisplacementMagnitude,
        KStiffness,
        MaxPrincipalStress,
        MidPrincipalStress,
        MinPrincipalStress,
        Principal_Stress_1,
        RootStress,
        Stress_von_Mises,
        ThetaX,
        ThetaY,
        ThetaZ,
        UVV,
        VMS,
        VonMisesStress,
        X,
        Y,
        Z,
    }
}
