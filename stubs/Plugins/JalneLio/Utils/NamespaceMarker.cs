// Stand-in for JalneLio.Utils: imported by GolfInApps and GolfFakeValidator, which use nothing from it; this only makes the namespace exist.
namespace JalneLio.Utils
{
    internal static class NamespaceMarker
    {
    }
}
