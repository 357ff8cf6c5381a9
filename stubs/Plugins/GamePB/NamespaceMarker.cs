// Stand-in for GamePB: imported by Hole, which uses nothing from it; this only makes the namespace exist.
namespace GamePB
{
    internal static class NamespaceMarker
    {
    }
}
