namespace CALLEMEX.GleasonCALLEMEXLink
{
    public enum CutterMethod
    {
        CutterDesignedSet,
        FaceHobbing,
        FaceMilled,
        FaceMilling,
        FinishOnly,
        HFT,
        OneWidth,
        PinionCutter,
        TiltRollSkive,
        VariableProfileAngle,
        k40hP,
    }
}
