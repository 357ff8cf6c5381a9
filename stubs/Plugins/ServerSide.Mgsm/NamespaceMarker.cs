// Stand-in for ServerSide.Mgsm: imported by UIUserDataHeader, which uses nothing from it; this only makes the namespace exist.
namespace ServerSide.Mgsm
{
    internal static class NamespaceMarker
    {
    }
}
