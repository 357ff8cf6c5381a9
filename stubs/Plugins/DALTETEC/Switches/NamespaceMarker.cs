// Stand-in for DALTETEC.Switches: imported by UIUserDataHeader, which uses nothing from it; this only makes the namespace exist.
namespace DALTETEC.Switches
{
    internal static class NamespaceMarker
    {
    }
}
