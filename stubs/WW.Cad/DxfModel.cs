// Stand-in for WW.Cad.Model.DxfModel of the WW.Cad DXF library: a drawing that holds the entities added to it.
using System.Collections.Generic;
using WW.Cad.Model.Entities;

namespace WW.Cad.Model
{
    public class DxfModel
    {
        public List<DxfEntity> Entities { get; } = new List<DxfEntity>();
    }
}
