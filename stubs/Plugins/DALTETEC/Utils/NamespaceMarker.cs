// Stand-in for DALTETEC.Utils: imported by UIUserElement and UIUserDataHeader, which use nothing from it; this only makes the namespace exist.
namespace DALTETEC.Utils
{
    internal static class NamespaceMarker
    {
    }
}
