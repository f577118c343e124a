/*
 * Lets the line colour of a model be read and set.
 */
using System.Drawing;

namespace CALLEMEX
{
    public interface IGeometricModel
    {
        Color LineColor { get; set; }
    }
}
