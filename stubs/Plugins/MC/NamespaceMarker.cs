// Stand-in for MC: imported by UIUserDataHeader, which uses nothing from it; this only makes the namespace exist.
namespace MC
{
    internal static class NamespaceMarker
    {
    }
}
