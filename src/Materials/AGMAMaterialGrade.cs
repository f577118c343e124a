/*
 * Enum of three material grades, numbered one to three.
 */
namespace CALLEMEX.Materials
{
    public enum AGMAMaterialGrade
    {
        Grade1,
        Grade2,
        Grade3
    }
}
