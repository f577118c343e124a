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
        PinionCutter,
        VariableProfileAngle,
        k40hP,
        // The ISO 10300 rating (CPG) names face milling and face hobbing so.
        OneWidth = FaceMilling,
        TiltRollSkive = FaceHobbing,
    }
}
