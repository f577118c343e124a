using System.Collections.Generic;

namespace CALLEMEX
{
    // A design that design constraints check: the design itself, its gears and its meshes.
    public interface IInputUnitOfMeasurementChecking
    {
        IEnumerable<MacroGeometryD1> gearDescrption { get; }

        IEnumerable<MacroGeometryD2> gearDescrption2 { get; }
    }
}
