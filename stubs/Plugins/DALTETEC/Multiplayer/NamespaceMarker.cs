// Stand-in for DALTETEC.Multiplayer: imported by UIIngame, which uses nothing from it; this only makes the namespace exist.
namespace DALTETEC.Multiplayer
{
    internal static class NamespaceMarker
    {
    }
}
