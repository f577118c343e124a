namespace CALLEMEX.Materials
{
    /// <summary>
    /// Material quality grades of ISO 6336-5, lowest first.
    /// </summary>
    public enum QualityGrade
    {
        ML,
        MQ,
        ME,
        Standard = ML,
        High = MQ,
        ISO_1 = ML,
        Grade1 = ML,
        MQ_2 = MQ,
        ME_1 = ME,
    }
}
