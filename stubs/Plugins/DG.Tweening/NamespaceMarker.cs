// Stand-in for DG.Tweening: imported by UIBalloon, UIBoxItem and ProgressiveRewardAdContent, which use nothing from it; this only makes the namespace exist.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
