namespace CALLEMEX
{
    // An accuracy grade set with one selected grade.
    public interface IAccuracyGrade
    {
        int SelectedAccuracyGrade { get; set; }
    }
}
