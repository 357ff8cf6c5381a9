// Stand-in for UnityEngine.Assertions: imported by UIBoxItem, which uses nothing from it; this only makes the namespace exist.
namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}
