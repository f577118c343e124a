// Stand-in for WW.Cad.Model.Entities.DxfEntity of the WW.Cad DXF library: an entity on a named layer.
namespace WW.Cad.Model.Entities
{
    public abstract class DxfEntity
    {
        public string Layer { get; set; } = "0";
    }
}
