/*
 * Declares DLU, a sealed LKU subclass that adds only a parameterless constructor.
 */
namespace CALLEMEX
{
    public sealed class DLU : LKU
    {        
    
    #region Constructors
    public DLU() { }
    #endregion
    }
}
