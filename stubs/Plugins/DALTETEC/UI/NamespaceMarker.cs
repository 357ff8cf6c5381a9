// Stand-in for DALTETEC.UI: imported by UIToggleGameObjectSwapper, which uses nothing from it; this only makes the namespace exist.
namespace DALTETEC.UI
{
    internal static class NamespaceMarker
    {
    }
}
