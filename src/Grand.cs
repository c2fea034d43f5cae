// MG_02_Beam.cs, Scene_01_shore_ho.cs and Scene_01_zoom_key.cs say `using Grand;` but use nothing
// from it; this declaration only makes the namespace exist so that those lines compile.
namespace Grand
{
}
