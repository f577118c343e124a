namespace CALLEMEX.GleasonCALLEMEXLink
{
    // The cutter kind the Gleason CAGE link designs for.
    public enum CutterType
    {
        FaceMilling,
        FaceHobbing,
    }
}
