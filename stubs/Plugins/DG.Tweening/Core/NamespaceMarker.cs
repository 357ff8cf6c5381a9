// Stand-in for DG.Tweening.Core: imported by UIBoxItem, which uses nothing from it; this only makes the namespace exist.
namespace DG.Tweening.Core
{
    internal static class NamespaceMarker
    {
    }
}
